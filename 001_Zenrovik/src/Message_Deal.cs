/*
 * Holds static display flags and builds tooltip and detail panels, while each instance reacts to
 * tag-mode messages and model selection. The constructor subscribes OnIsTagType to IsTagType
 * messages, which the static IsTagType helper dispatches, and OnSelectModel to
 * UFrame.SelectModelEvt, so these handlers run only once an instance exists. OnIsTagType records
 * the main state and hands visibility to ViewModelPanelShow; UISmallTips and UITips instantiate
 * hidden panels and fill them, the latter loading its image in a coroutine.
 */
using UnityEngine;
using UnityEngine.UI;

public class Message_Deal
{
    public static bool ShowRoomName = true;
    public static bool ShowArea = true;
    public static bool ShowTopFurniture = false;
    public static bool ShowBottomFurniture = true;
    public static WaitForEndOfFrame IEwaitForEndOfFrame = new WaitForEndOfFrame();

    public static bool m_selectModel = false;

    public static int floorMaxID = 1;
    public static int floorMinID = 0;

    public static bool IsCloseDetails = false;
    public Message_Deal()
    {
        MessageInterface<MessageDef.IsTagType>.msgHandler += OnIsTagType;

        UFrame.SelectModelEvt += OnSelectModel;
    }
    void OnSelectModel(bool m_ison)
    {
        m_selectModel = m_ison;
    }
    private void OnIsTagType(MessageDef.IsTagType arg)
    {
        EnumList.MainState _state = arg.m_State;
        bool _falg = arg.arg_flag;
        // A true flag enters the given state and hides the bottom menu; false returns to General,
        // shows the menu and restores the General panels. Either way the given state's panels are
        // then set: for Ceiling with false, FloorTile is hidden and the tool, render and nav
        // buttons are shown.
        if (_falg)
        {
            EnumList.m_mainState = _state;
            Singleton<UIManager>.Instance.WindowState(false);      //  在贴图 天花板  墙饰的时候，隐藏脚下菜单
        }
        else
        {
            EnumList.m_mainState = EnumList.MainState.General;
            Singleton<UIManager>.Instance.WindowState(true);        //  在贴图 天花板  墙饰不显示，显示脚下菜单
            ViewModelPanelShow(EnumList.m_mainState, true);      //  显示隐藏

        }
        ViewModelPanelShow(_state, _falg);      //  显示隐藏
    }

    void ViewModelPanelShow(EnumList.MainState m_type, bool m_flag)
    {
        if (m_type == EnumList.MainState.Ceiling || m_type == EnumList.MainState.YingZhuang)
        {          //瓷砖  or   贴图
            CommonUtils.SmallPanelState("UIComm/FloorTile", m_flag);
        }
        else if (m_type == EnumList.MainState.Rending)
        {
            CommonUtils.SmallPanelState("UITitle", !m_flag);
        }
        else if (m_type == EnumList.MainState.ReplacementModel)
        {
            CommonUtils.SmallPanelState("UITitle", !m_flag);
            CommonUtils.SmallPanelState("UIComm/ProductTool", false);//主场景选材面板
        }

        // The tool, render and nav buttons follow m_flag only for General and its inverse for
        // every other state, so entering a special state hides them.
        if (m_type == EnumList.MainState.General)
        {
            CommonUtils.SmallPanelState("UIComm/GongJu", m_flag);
            CommonUtils.SmallPanelState("UIComm/xuanran/xuanran_Btn", m_flag);
            CommonUtils.SmallPanelState("UIComm/UnitNav/UnitNavBtn", m_flag);
        }
        else
        {
            CommonUtils.SmallPanelState("UIComm/GongJu", !m_flag);
            CommonUtils.SmallPanelState("UIComm/xuanran/xuanran_Btn", !m_flag);
            CommonUtils.SmallPanelState("UIComm/UnitNav/UnitNavBtn", !m_flag);

        }


    }
    #region Tips
    public static void UISmallTips(string m_str, Transform m_parent)
    {
        // The panel is created hidden under m_parent; the caller shows it later.
        GameObject tipsPnl = Singleton<UIManager>.Instance.AddPrefabs(m_parent, "TipsPnl", Vector3.zero);
        tipsPnl.name = "Pnl";
        tipsPnl.SetActive(false);//设置的时候，设置为true；

        TipsPnl tip = tipsPnl.GetComponent<TipsPnl>();
        tipsPnl.transform.localPosition = new Vector3(0, -44, 0);

        if (tip)
        {
            tip.m_text.text = m_str;
            int _strlength = m_str.Length;
            // Two-character text gets a 60-wide panel and three-character text 70; any other
            // length keeps the prefab size.
            if (_strlength == 2)
            {
                tip.m_rectTrans.sizeDelta = new Vector2(60, 37);
            }
            else if (_strlength == 3)
            {
                tip.m_rectTrans.sizeDelta = new Vector2(70, 37);
            }
        }
    }


    public static void IsTagType(bool m_ison,EnumList.MainState m_state=EnumList.MainState.General) {
        MessageInterface<MessageDef.IsTagType>.Dispatch(new MessageDef.IsTagType
        {
            arg_flag = m_ison,
            m_State = m_state

        });
    
    }
    #endregion

    #region 装饰画等信息详情
    public static void UITips(EnumList.TipsData m_data, Transform m_parent)
    {
        // Null data returns before anything is instantiated.
        if (m_data == null)
        {
            return;
        }
        GameObject infoPnl = Singleton<UIManager>.Instance.AddPrefabs(m_parent, "infoPanel", Vector3.zero);
        infoPnl.name = "Pnl";
        infoPnl.SetActive(false);//设置的时候，设置为true；
        InfoPanel info = infoPnl.GetComponent<InfoPanel>();
        infoPnl.transform.localPosition = new Vector3(0, 20, 0);

        info.m_nameText.text = m_data.m_name;
        info.m_priceText.text = m_data.m_price;
        info.m_sizeText.text = "尺寸: " + m_data.m_size;
        info.m_businessText.text = "商家: " + m_data.m_business;

        SystemEvt.StartCoroutineAction(LoadTexture(info.m_RawImg, m_data.m_img));
        info.m_buyBtn.onClick.AddListener(() =>
        {
        });
    }
    private static System.Collections.IEnumerator LoadTexture(RawImage m_img, string m_ImgUrl)
    {
        var _imgEnu = DownTextures.GetTextur(m_ImgUrl);
        // The download enumerator is stepped by hand, waiting one end of frame per step, and its
        // last Current is read as the result; a value that is not a Texture2D becomes null.
        while (_imgEnu.MoveNext())
        {
            yield return new WaitForEndOfFrame();
        }
        Texture2D _img = _imgEnu.Current as Texture2D;
        // The Unity null check skips the assignment when the RawImage was destroyed during the
        // download.
        if (m_img)
        {
            m_img.texture = _img;
        }
    }
    #endregion
}
