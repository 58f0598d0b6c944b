using UnityEngine;
using UnityEngine.UI;

public class UIWaterTank : UIBase
{
    public Button closeBtn;
    public Button sureBtn;
    public Button cancelBtn;
    public Text m_text;
    public Text m_topText;
    public UIWaterTankData mMyData;
    EnumList.IsXian m_xianType;
    public Button styleBtn;
    public Button waterTapBtn;
    public GameObject cookIngPanel;
    RawImage styleImg;
    RawImage waterTapImg;
    RawImage m_rawImg;
    string m_modeID;
    /// <summary>
    /// Must run before Start, because Start's OnData reads m_xianType to pick the labels and style
    /// image.
    /// </summary>
    public override bool Init(object data)
    {
        mMyData = data as UIWaterTankData;
        m_xianType = mMyData.m_isXian;
        return true;
    }
    protected override void Start()
    {
        base.Start();
        styleImg = styleBtn.transform.Find("Image").GetComponent<RawImage>();
        styleBtn.onClick.AddListener(OnStyle);
        waterTapImg = waterTapBtn.transform.Find("Image").GetComponent<RawImage>();
        waterTapBtn.onClick.AddListener(OnWaterTap);
        OnData();
        sureBtn.onClick.AddListener(OnSure);
        cancelBtn.onClick.AddListener(OnCancel);
        closeBtn.onClick.AddListener(OnCancel);
        MessageInterface<MessageDef.PartAttrStruct>.msgHandler += ChangeDoorAttrMsg;

    }

    protected override void OnDestroy()
    {
        // msgHandler is static, so the handler is removed here or it would keep running for a
        // destroyed panel.
        MessageInterface<MessageDef.PartAttrStruct>.msgHandler -= ChangeDoorAttrMsg;
    }
    /// <summary>
    /// Fills whichever image OnStyle or OnWaterTap last chose and keeps the picked model id.
    /// </summary>
    void ChangeDoorAttrMsg(MessageDef.PartAttrStruct arg)
    {
        m_rawImg.texture = arg.arg_attr.texture2D;
        m_modeID = arg.arg_attr.id;
    }
    void OnSure()
    {
        // Confirm and cancel both run the OnCancel callback and close the panel.
        OnCancel();
    }
    void OnCancel()
    {
        mMyData.OnCancel?.Invoke();
        CommInter.OnCloseWindow(EnumList.PanelName.UIWaterTank, true);
    }

    void OnWaterTap()
    {
        m_rawImg = waterTapImg;
        string m_url = IUrl._instance.goods_by_cate + "&position=" + 27 + "&token=" + script.loginRegister.LoginSucces.tokens;
        CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(m_url, m_rawImg, null), true, null, UIManager.UITrasType.DefUI);
    }

    void OnStyle()
    {
        m_rawImg = styleImg;
        // Stays 0 for any type other than sink or stove.
        int position = 0;
        if (m_xianType == EnumList.IsXian.waterTank)
        {
            position = 26;
        }
        else if (m_xianType == EnumList.IsXian.cookingBench)
        {
            position = 252;
        }
        string m_url = IUrl._instance.goods_by_cate + "&position=" + position + "&token=" + script.loginRegister.LoginSucces.tokens;
        CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(m_url, m_rawImg, null), true, null, UIManager.UITrasType.DefUI);
    }
    void OnData()
    {
        // The tap image loads for both types, but cookIngPanel is shown only for the sink.
        CommInter.OnLoadImg(waterTapImg, CommData.WaterTapID);
        if (m_xianType == EnumList.IsXian.waterTank)
        {
            m_modeID = CommData.WaterTankID;
            CommInter.OnLoadImg(styleImg, m_modeID);
            m_text.text = "水槽";
            m_topText.text = "生成水槽";
            cookIngPanel.SetActive(true);
        }
        else if (m_xianType == EnumList.IsXian.cookingBench)
        {
            m_modeID = CommData.KitchenHeadID;
            CommInter.OnLoadImg(styleImg, m_modeID);
            m_text.text = "灶台";
            m_topText.text = "生成灶台";
            cookIngPanel.SetActive(false);
        }
    }
}
