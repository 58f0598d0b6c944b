/*
 * Hooks a click handler onto a menu button that switches the app into one of three editing modes,
 * chosen by the button's name at click time. Each mode hides the button's grandparent, needs a
 * ROOT object in the scene, sets the main state and default type, and opens that mode's window.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ToolController
{
    public static int ID=-1;//加载模型时标记
    public static string currentMenuID = "";
    public static void GetBtn(GameObject m_obj)
    {
        if (m_obj != null)
        {
            Button btn = m_obj.GetComponent<Button>();
            // The handler first clears every selection; button names other than the three below do
            // nothing more.
            btn.onClick.AddListener(() =>
            {
                SelecteUtil.UnSelecteAll();
                string p_name = btn.name;
                switch (p_name)
                {
                    case "yigui": 
                        // The menu is hidden before the ROOT check, so it closes even when the
                        // house tip is shown and the handler returns early.
                        m_obj.transform.parent.parent.gameObject.SetActive(false);
                        if (GameObject.Find("ROOT") == null)
                        {
                            CommonUtils.SetHouseTips(true);
                            return;
                        }
                        Message_Deal.IsTagType(true, EnumList.MainState.YiGui);
                        EnumList.payProject = EnumList.PayProjec.YiGui;
                        Define.defType = Define.DefaultType.YiGui;

                        MessageInterface<MessageDef.OnEditeDefine>.Dispatch(new MessageDef.OnEditeDefine() { arg_type = Define.defType});
                        // The window gets UIYinZ(true) only when the main panel has exactly five
                        // children; any other count uses the default constructor.
                        if (GameObject.Find("Canvas").transform.Find("UIMain/bg/panel").childCount == 5)
                        {
                            CommInter.OnOpenWindow(EnumList.PanelName.UIYiGUI, new UIYinZ(true), true, null, UIManager.UITrasType.DefUI);
                        }
                        else
                        {
                            CommInter.OnOpenWindow(EnumList.PanelName.UIYiGUI, new UIYinZ(),true, null, UIManager.UITrasType.DefUI);
                        }
                        break;
                    // Follows the same steps as yigui and opens the same UIYiGUI window, differing
                    // only in the main state, default type and pay project it sets.
                    case "chugui":
                        m_obj.transform.parent.parent.gameObject.SetActive(false);
                        if (GameObject.Find("ROOT") == null)
                        {
                            CommonUtils.SetHouseTips(true);
                            return;
                        }
                        Message_Deal.IsTagType(true, EnumList.MainState.ChuGui);
                        Define.defType = Define.DefaultType.ChuGui;
                        MessageInterface<MessageDef.OnEditeDefine>.Dispatch(new MessageDef.OnEditeDefine() { arg_type = Define.defType });

                        EnumList.payProject = EnumList.PayProjec.ChuGui;
                       
                        if (GameObject.Find("Canvas").transform.Find("UIMain/bg/panel").childCount == 5)
                        {
                            CommInter.OnOpenWindow(EnumList.PanelName.UIYiGUI, new UIYinZ(true), true, null, UIManager.UITrasType.DefUI);
                        }
                        else
                        {
                            CommInter.OnOpenWindow(EnumList.PanelName.UIYiGUI, new UIYinZ(),true, null, UIManager.UITrasType.DefUI);
                        }
                        break;
                    case "YingZhuang":
                        m_obj.transform.parent.parent.gameObject.SetActive(false);
                        if (GameObject.Find("ROOT") == null)
                        {
                            CommonUtils.SetHouseTips(true);
                            return;
                        }
                        // Besides the shared steps, this mode sends a hard-clothing event,
                        // initialises HouseDeco, leaves Free view for the 3D view, opens the
                        // hard-fitting window and closes the slider panel.
                        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.HardClothing });
                        Message_Deal.IsTagType(true, EnumList.MainState.YingZhuang);
                        Define.defType = Define.DefaultType.YinZhuang;
                        HouseDeco.Initialize();
                        if (EnumList.viewMode == EnumList.ViewType.Free)
                        {
                            ViewState.OnViewState(EnumList.ViewType.ThreeD);
                        }

                        if(GameObject.Find("Canvas").transform.Find("UIMain/bg/panel").childCount == 5)
                        {
                            CommInter.OnOpenWindow(EnumList.PanelName.UIHardFitting,new UIYinZ(true), true, null, UIManager.UITrasType.DefUI);

                        }
                        else {

                            CommInter.OnOpenWindow(EnumList.PanelName.UIHardFitting, new UIYinZ(), true, null, UIManager.UITrasType.DefUI);
                        }
                        CommInter.OnCloseWindow(EnumList.PanelName.UICommSliderPanel);

                        // Clears the command collection that rotate releases in OperateTool add to
                        // through ForwardCommand.
                        CollectCommandManager.Clear();
                        break;

                    default:
                        break;
                }
            });
        }
    }
}
