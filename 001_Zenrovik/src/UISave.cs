/*
 * Runs a two-tab save dialog. The basic tab edits project name, user name, phone, room style and
 * room type, and each edit goes at once into the static PlaneUIMgr.BaseInfo. The plan tab stores
 * build type and estate into PlaneUIMgr.PlaneInfo and shows the areas and room counts passed in
 * UISaveData. Style and type dropdowns are filled from the server first, after which inputs and
 * captions are restored from BaseInfo. Confirming saves the order when a project name is set and
 * copies BaseInfo to PlayerPrefs either way; the return button reloads BaseInfo from PlayerPrefs
 * before closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using LitJson;

public class UISave : UIBase
{
    Transform trans;
    public Toggle jibenBtn;
    public Toggle fanganBtn;
    public GameObject jiBenObj;
    public GameObject fangAnObj;
    //基本信息阶段
    public Text jibenText;
    //设计方案阶段
    public Text fangAnText;
    public Button sureBtn;
    public Button closeBtn;
    public Button returnBtn;
    public Dropdown roomStyleBtn;
    public Dropdown roomTypeBtn;
    public Dropdown choiceEstateBtn;
    public Dropdown bulidType;
    public Button cityBtn;
    public GameObject cityObjGrid;//定位城市一级Grid选择
    public GameObject cityErjiGrid;//定位城市二级Grid选择
    public Text cityText;
    public Text Built_upAreaText;//建筑面积
    public Text inAreaText;//套内面积
    public Text shiText;
    public Text tingText;
    public Text weiText;
    public Text chuText;
    InputField projectNameInput;//项目名下面的输入框
    InputField userNameInput;
    InputField userNumberInput;
    /// <summary>
    /// Static, so the last tab chosen is shared by every instance and stays after the dialog
    /// closes.
    /// </summary>
    public static InfoType infoType = InfoType.Base;
    /// <summary>
    /// Lets OnInit fill the plan tab only on its first opening.
    /// </summary>
    public bool m_fristIson = true;
    UISaveData mMyData;
    /// <summary>
    /// mMyData is null for any other data type, and both OnInit and OnSure read it, so they expect
    /// a UISaveData here.
    /// </summary>
    public override bool Init(object data)
    {
        mMyData = data as UISaveData;
        // Start looks up children through trans, so Init must run before Start.
        trans = gameObject.transform;
        return true;
    }
    /// <summary>
    /// Start
    /// </summary>
    protected override void Start()
    {
        base.Start();
        //显示房屋类型的图
        trans.Find("bg/jibenPanel/Bg/btn").GetComponent<RawImage>().texture = CommonUtils.CADtex;
        //保存：基本信息阶段
        Transform yesTxt = trans.Find("bg/jibenPanel");
        projectNameInput = yesTxt.Find("InputField").GetComponent<InputField>();
        userNameInput = yesTxt.Find("name").GetComponent<InputField>();
        userNumberInput = yesTxt.Find("number").GetComponent<InputField>();
        projectNameInput.onEndEdit.AddListener((string _str) => { OnRoomName(_str); });
        userNameInput.onEndEdit.AddListener((string _str) => { OnUserName(_str); });
        userNumberInput.onEndEdit.AddListener((string _str) => { OnUserNumber(_str); });
        //下拉列表选择
        jibenBtn.onValueChanged.AddListener((bool ison) => { OnJiben(ison); });
        fanganBtn.onValueChanged.AddListener((bool ison) => { OnFangAn(ison); });
        sureBtn.onClick.AddListener(OnSure);
        closeBtn.onClick.AddListener(OnClose);
        returnBtn.onClick.AddListener(OnLateChooseClose);
        // Dropdown indices become dictionary keys through an offset: for style, index 0 becomes
        // "1"; for type, index 0 becomes "3". OnRoomStyle and OnRoomType then look those keys up
        // in FunctionInterFace.
        roomStyleBtn.onValueChanged.AddListener((int value) => { OnRoomStyle((value + 1).ToString()); });
        roomTypeBtn.onValueChanged.AddListener((int value) => { OnRoomType((value + 3).ToString()); });
        // Index 0 puts the placeholder text back in the caption; other indices keep the option the
        // Dropdown shows.
        choiceEstateBtn.onValueChanged.AddListener((int value) => { if (value == 0) { choiceEstateBtn.captionText.text = "选择楼盘/小区"; } });
        bulidType.onValueChanged.AddListener((int value) => { if (value == 0) { bulidType.captionText.text = "房屋类型"; } });
        //保存：设计方案阶段
        Transform noTxt = trans.Find("bg/fanganPanel");
        Dropdown m_buildTypeBtn = noTxt.Find("buildType").GetComponent<Dropdown>();
        Dropdown choiceEstate = noTxt.Find("choiceEstateBtn").GetComponent<Dropdown>();
        m_buildTypeBtn.onValueChanged.AddListener((int value) => { OnStyleBuildType(value, m_buildTypeBtn); });
        choiceEstate.onValueChanged.AddListener((int value) => { OnChoiceEstate(value); });
        SystemEvt.StartCoroutineAction(WaitShow());
    }
    IEnumerator WaitShow()
    {
        // Both refreshes finish before the saved values are applied to inputs and captions.
        yield return FunctionInterFace.RefreshDropList(EnumList.OnGoodsClass.getRoomStyle, IUrl._instance.roomStyle, roomStyleBtn, "房间风格");
        yield return FunctionInterFace.RefreshDropList(EnumList.OnGoodsClass.getRoomType, IUrl._instance.roomType, roomTypeBtn, "房间类型");
        projectNameInput.text = PlaneUIMgr.BaseInfo.planeName;
        userNameInput.text = PlaneUIMgr.BaseInfo.UserName;
        userNumberInput.text = PlaneUIMgr.BaseInfo.telphone;
        OnRoomStyle(PlaneUIMgr.BaseInfo.fengge);
        OnRoomType(PlaneUIMgr.BaseInfo.houseType);
    }
    void OnRoomName(string str)
    {
        PlaneUIMgr.BaseInfo.planeName = str;
    }
    /// <summary>
    /// Stores m_value in BaseInfo even when m_styleRoom has no entry for it; the caption shows the
    /// placeholder for empty or "0", and otherwise the looked-up label, which is empty when the key
    /// is missing.
    /// </summary>
    void OnRoomStyle(string m_value)
    {
        string m_str = "";
        if (!string.IsNullOrEmpty(m_value))
        {
            if (FunctionInterFace.m_styleRoom.ContainsKey(m_value))
            {
                m_str = FunctionInterFace.m_styleRoom[m_value];
            }
        }
        PlaneUIMgr.BaseInfo.fengge = m_value;
        if (string.IsNullOrEmpty(m_value) || m_value == "0")
        {
            roomStyleBtn.captionText.text = "房间风格";
        }
        else
        {
            roomStyleBtn.captionText.text = m_str;
        }
    }
    /// <summary>
    /// Same rule as OnRoomStyle, against m_RoomType and houseType.
    /// </summary>
    void OnRoomType(string m_value)
    {
        string m_str = "";
        if (!string.IsNullOrEmpty(m_value))
        {
            if (FunctionInterFace.m_RoomType.ContainsKey(m_value))
            {
                m_str = FunctionInterFace.m_RoomType[m_value];
            }
        }
        PlaneUIMgr.BaseInfo.houseType = m_value;
        if (string.IsNullOrEmpty(m_value) || m_value == "0")
        {
            roomTypeBtn.captionText.text = "房间类型";
        }
        else
        {
            roomTypeBtn.captionText.text = m_str;
        }
    }
    void OnUserNumber(string str)
    {
        PlaneUIMgr.BaseInfo.telphone = str;
    }
    void OnUserName(string str)
    {
        PlaneUIMgr.BaseInfo.UserName = str;
    }
    /// <summary>
    /// Index 0 stores an empty string; any other index stores the caption, which the Dropdown has
    /// already updated to the chosen option when onValueChanged fires.
    /// </summary>
    void OnStyleBuildType(int value, Dropdown m_drop)
    {
        string m_text = "";
        if (value != 0)
        {
            m_text = m_drop.captionText.text;
        }
        PlaneUIMgr.PlaneInfo.buildType = m_text;
    }
    /// <summary>
    /// Index 0 stores an empty string; other indices store the entry of m_GetChoiceEstate at that
    /// index.
    /// </summary>
    void OnChoiceEstate(int value)
    {
        string m_str = "";
        if (value != 0)
        {
            if (FunctionInterFace.m_GetChoiceEstate[value] != null)
            {
                m_str = FunctionInterFace.m_GetChoiceEstate[value];
            }
        }
        PlaneUIMgr.PlaneInfo.propertiesType = m_str;
    }
    void OnJiben(bool ison)
    {
        // Only a toggle turning on switches tabs; turning off is ignored.
        if (ison) { infoType = InfoType.Base; OnBtn(true); }
    }
    void OnFangAn(bool ison)
    {
        if (ison)
        {
            infoType = InfoType.Programme; OnBtn(false);
            // The plan labels are filled on the first opening only; later openings keep the text
            // as it is.
            if (m_fristIson)
            {
                m_fristIson = false;
                OnInit();
            }
        }
    }
    public void OnInit()
    {
        Built_upAreaText.text = mMyData.m_Built_upArea;
        inAreaText.text = mMyData.m_inArea;
        shiText.text = string.Format("{0}室", mMyData.m_shiLab);
        tingText.text = string.Format("{0}厅", mMyData.m_tingLab);
        weiText.text = string.Format("{0}卫", mMyData.m_weiLab);
        chuText.text = string.Format("{0}厨", mMyData.m_chuLab);
    }
    void OnClose()
    {//关闭保存窗口
        DrawHouseUnit.Active = false;
        CommInter.OnCloseWindow(EnumList.PanelName.UISave, true);
    }
    void OnLateChooseClose()
    {//保存窗口稍后提示
        // Replaces BaseInfo and the inputs with what SaveBaseInfo last stored, dropping edits made
        // since then; keys never stored read back as empty strings, so the captions fall back to
        // their placeholders.
        GetBaseInfo();
        DrawHouseUnit.Active = false;
        CommInter.OnCloseWindow(EnumList.PanelName.UISave, true);
    }
    void GetBaseInfo()
    {
        projectNameInput.text = PlaneUIMgr.BaseInfo.planeName = PlayerPrefs.GetString("planeName");
        userNameInput.text = PlaneUIMgr.BaseInfo.UserName = PlayerPrefs.GetString("UserName");
        userNumberInput.text = PlaneUIMgr.BaseInfo.telphone = PlayerPrefs.GetString("telphone");
        OnRoomStyle(PlaneUIMgr.BaseInfo.fengge = PlayerPrefs.GetString("fengge"));
        OnRoomType(PlaneUIMgr.BaseInfo.houseType = PlayerPrefs.GetString("houseType"));
    }
    /// <summary>
    /// With a project name set, two SaveOrder coroutines are started back to back, the first with
    /// mMyData.edit and the second with true, HasCleaned is cleared between the two starts, the
    /// dialog closes and the render camera is reset. Without one, only a red tip is shown.
    /// SaveBaseInfo runs either way, so the fields persist even when no order was saved.
    /// </summary>
    void OnSure()
    {
        string m_projectName = PlaneUIMgr.BaseInfo.planeName;
        if (!string.IsNullOrEmpty(m_projectName))
        {
            //无论首次参数保存设计方案，方案中只能保存一个作品
            SystemEvt.StartCoroutineAction(OrderMgr.SaveOrder(mMyData.edit));
            MainFrame.HasCleaned = false;
            //保持清空逻辑
            SystemEvt.StartCoroutineAction(OrderMgr.SaveOrder(true));
            OnClose();
            GameObject render = GameObject.Find("RendCam(Clone)");
            if (render)
            {
                render.transform.localPosition = RendCamera.ResetRenderCameraPos();
            }
        }
        else
        {
            string m_str = "<color=red>请输入户型名称</color>";
            CommonUtils.SetTips(true, m_str, false);
        }
        SaveBaseInfo();
    }
    void SaveBaseInfo()
    {
        PlayerPrefs.SetString("planeName", PlaneUIMgr.BaseInfo.planeName);
        PlayerPrefs.SetString("UserName", PlaneUIMgr.BaseInfo.UserName);
        PlayerPrefs.SetString("telphone", PlaneUIMgr.BaseInfo.telphone);
        PlayerPrefs.SetString("fengge", PlaneUIMgr.BaseInfo.fengge);
        PlayerPrefs.SetString("houseType", PlaneUIMgr.BaseInfo.houseType);
    }
    /// <summary>
    /// true shows the basic tab and false the plan tab, with each label coloured to match.
    /// </summary>
    void OnBtn(bool m_flag)
    {
        jiBenObj.SetActive(m_flag);
        fangAnObj.SetActive(!m_flag);
        jibenText.color = CommonUtils.GetColor(m_flag, CommonUtils.SetColorType.SetWhite_Black);
        fangAnText.color = CommonUtils.GetColor(!m_flag, CommonUtils.SetColorType.SetWhite_Black);
    }
    public enum InfoType
    {
        Base, Programme
    }
}
/// <summary>
/// 数据类
/// </summary>
public class UISaveData : UIData
{
    /// <summary>
    /// OnInit shows the string fields as they are; edit is passed to the first SaveOrder call.
    /// </summary>
    public string m_Built_upArea;
    public string m_inArea;
    public string m_shiLab;
    public string m_tingLab;
    public string m_weiLab;
    public string m_chuLab;
    public bool edit;
    public UISaveData(string Built_upArea, string inArea, string shiLab, string tingLab, string weiLab, string chuLab, bool _edit)
    {
        m_Built_upArea = Built_upArea;
        m_inArea = inArea;
        m_shiLab = shiLab;
        m_tingLab = tingLab;
        m_weiLab = weiLab;
        m_chuLab = chuLab;
        edit = _edit;
    }
}
