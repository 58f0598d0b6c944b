/*
 * Runs the hard-fitting panel. Start opens the slider panel, wires three buttons that each ask to
 * reopen this panel for one Define.DefaultType, picks the menu container that DownYZGoods fills
 * for the current Define.defType, and asks DownYZGoods to read its data. A type switch closes and
 * reopens this window, so Start runs again with the new Define.defType. Close resets the mode's
 * global state and brings back the main UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHardFitting : UITagBase
{
    GameObject m_shuomodaObj;
    public EnumList.CommIngType commType;

    public Button button1;
    public Button button2;
    public Button button3;
    
    public GameObject content1;
    public GameObject content2;

    bool _isModel;

    Toggle m_currentTogg;
    GameObject go;

    /// <summary>
    /// Accepts any data and always returns true; _isModel is read only from a UIYinZ and is left
    /// unchanged otherwise.
    /// </summary>
    public override bool Init(object data)
    {
        UIYinZ m_UIYinZ = data as UIYinZ;
        if (m_UIYinZ != null)
        {
            _isModel = m_UIYinZ.isModel;
            return true;
        }
        return true;
    }
    protected override void Start()
    {
        CommInter.OnOpenWindow(EnumList.PanelName.UISliderPanel, new UISliderPanelData(EnumList.m_commType, ""));
        DownYZGoods.yigui_menu_content = content1;
        base.Start();
        
        button1.onClick.AddListener(() =>
        {
            OpenYigui(Define.DefaultType.YinZhuang);
        });
        button2.onClick.AddListener(() =>
        {
            OpenYigui(Define.DefaultType.YinZhuangFangAn);
        });
        button3.onClick.AddListener(() =>
        {
            OpenYigui(Define.DefaultType.YinZhuangSuCai);
        });

        // Picks the container that DownYZGoods.ReadJosnFile fills: content2 for YinZhuangSuCai and
        // content1 for the other two types. For YinZhuangFangAn it also hides button1's third
        // child. Any other type keeps the content1 set above.
        switch (Define.defType)
        {
            case Define.DefaultType.YinZhuang:
                DownYZGoods.yigui_menu_content = content1;
                break;
            case Define.DefaultType.YinZhuangFangAn:
                DownYZGoods.yigui_menu_content = content1;
                button1.transform.GetChild(2).gameObject.SetActive(false);
                break;
            case Define.DefaultType.YinZhuangSuCai:
                DownYZGoods.yigui_menu_content = content2;
                break;
        }

        DownYZGoods.ReadJosnFile(Define.defType);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Shows or hides m_shuomodaObj and rebuilds the grid layout at once so sizes are current. It
    /// then turns on the first toggle and calls OnTogg for it directly.
    /// </summary>
    void InitState(bool m_falg)
    {
        m_shuomodaObj.SetActive(m_falg);
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_grid.GetComponent<RectTransform>());
        //添加选中toggle事件
        m_togg[0].isOn = true;
        OnTogg(m_togg[0]);
    }

    //选择toggle事件
    void OnTogg(Toggle toggle)
    {
        // SetTagTogg runs whether the toggle turned on or off; the rest runs only for the toggle
        // turned on.
        CommonUtils.SetTagTogg(toggle);
        if (toggle.isOn)
        {
            m_currentTogg = toggle;
            //将toggle的name转化为枚举类型的序列号
            string m_toggName = toggle.name;
            int m_toggLen = m_toggName.Length;
            string m_uiNameStr;
            // m_toggLen - (m_toggLen - 6) is always 6, so this parses the name from its seventh
            // character and adds 50. For example, "Toggle3" gives 3 + 50 = 53, which is cast to
            // CommIngType. A name of six characters or fewer, or a non-numeric tail, throws.
            int m_intValue = int.Parse(m_toggName.Substring((m_toggLen - (m_toggLen - 6)))) + 50;
            EnumList.m_commType = (EnumList.CommIngType)int.Parse(m_intValue.ToString());
            commType = EnumList.m_commType;
            MessageInterface<MessageDef.IsTag>.Dispatch(new MessageDef.IsTag { m_IngType = commType });

            //统计
            MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly { arg_type = CommData.CountlyType.none, arg_commInyType = commType });


            m_uiNameStr = "";
            //设置toggle事件
            if (m_uiNameStr != "")
            {
                CommInter.OnCloseWindow(EnumList.PanelName.UIProgramme);
                CommInter.OnOpenWindow(EnumList.PanelName.UISliderPanel, new UISliderPanelData(EnumList.m_commType, m_uiNameStr));
                GameObject m_SliderPanelObj = GameObject.Find("UISliderPanel");
                if (m_SliderPanelObj != null)
                {
                    m_SliderPanelObj.GetComponent<UISliderPanel>().itemPage.PageData(1);
                }
            }
            else
            {
                CommInter.OnCloseWindow(EnumList.PanelName.UISliderPanel, false);
            }
            // The close button is shown only while m_shuomodaObj is inactive in the hierarchy.
            mCloseBtn.gameObject.SetActive(!m_shuomodaObj.activeInHierarchy);
        }
    }
    

    /// <summary>
    /// Leaves hard-fitting mode. It resets the pay project, tool ID and house decoration, closes
    /// the related panels and the surface tool box, then restores the main UI and clears
    /// collected commands.
    /// </summary>
    public override void Close()
    {
        EnumList.payProject = EnumList.PayProjec.NONE;
        //关掉寻找面板
        if(InputEvt.mNull!=null)
        InputEvt.mNull();
        ToolController.ID = 1;
        // A region edit still open ends first, so the plan is seen again.
        EditRegion.curEditRg?.OnDoneEditeBtn();
        HouseDeco.UnInitialize();
        bool IdType = false;
        EnumList.MainState MS = EnumList.MainState.YingZhuang;
        Message_Deal.IsTagType(IdType, MS);
        CommInter.OnCloseWindow(EnumList.PanelName.UIProgramme);
        CommInter.OnCloseWindow(EnumList.PanelName.UIHardFitting);
        CommInter.OnCloseWindow(EnumList.PanelName.UISliderPanel);
        CommInter.OnCloseWindow(EnumList.PanelName.UITools);

        // When _isModel is set, the model library slider panel opens under the panelTrans of a
        // UIMain already present in the scene.
        if (_isModel)
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UICommSliderPanel, new UICommSliderPanelData(EnumList.CommIngType.modelLibrary, 10, 1), true, FindObjectOfType<UIMain>().panelTrans, UIManager.UITrasType.DefUI);
        }
        CommInter.OnOpenWindow(EnumList.PanelName.UIMain, null, true);
        // UIMain() finds the object by name, so this works only if the window's object is named
        // "UIMain".
        GameObject m_UIMain = UIMain();
        if (m_UIMain != null)
        {
            m_UIMain.GetComponent<UIMain>().ReSetToggleContent();
        }
        MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull { arg_ison = false });
        //功能代码命令的清除
        CollectCommandManager.Clear();
    }

    GameObject UIMain()
    {
        GameObject m_UIMainObj = GameObject.Find("UIMain");
        return m_UIMainObj;
    }
    public void OpenYigui(Define.DefaultType type)
    {
        // While DownYZGoods.canClick is false only YinZhuang passes. Each accepted call clears
        // canClick, so later non-YinZhuang requests are ignored until canClick is set true again.
        if (!DownYZGoods.canClick && type != Define.DefaultType.YinZhuang) return;
        DownYZGoods.canClick = false;
        //打开界面
        CommInter.OnCloseWindow(EnumList.PanelName.UIHardFitting);
        Define.defType = type;
        CommInter.OnOpenWindow(EnumList.PanelName.UIHardFitting);

    }


}
/// <summary>
/// Init data for UIHardFitting; isModel is false unless true is passed.
/// </summary>
public class UIYinZ : UIData
{
    public bool isModel;

    public UIYinZ(bool trans = false)
    {
        isModel = trans;
    }
}
