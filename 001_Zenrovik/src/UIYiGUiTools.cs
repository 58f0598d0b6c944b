/*
 * Wires the cabinet editor's tool bar: the generate buttons under m_shengchengTrans, clear, undo
 * and redo, the closet and board mode buttons, and the selection menu's product tools. A generate
 * click records which line or part type was picked in the static EnumList.OnIsXian, logs an
 * analytics event, closes the clicked panel and opens the confirm window. Start also hooks UIctr
 * and YiMenMgr.BuildYiMen onto YiMenMgr's static delegates, and OnDestroy removes them again.
 * Closet and board mode differ in the selection mode written to Define and in whether the
 * cabinets' colliders take clicks.
 */
using UnityEngine;
using script;
using UnityEngine.UI;
using Aliyun.OSS;

public class UIYIGUiTools : MonoBehaviour
{
    #region 变量
    public Button mClearBtn;//清空键
    public Button mYimenBtn;//衣柜按钮    
    public Transform m_shengchengTrans;//生成

    public Button m_btnCloset;//衣柜Btn
    public Button m_btnBoard;//板件Btn
    public Button m_btnOpenDoor;//开门Btn
    
    public Button m_btnRevoke;//撤销Btn
    public Button m_btnRecover;//恢复Btn

    public Transform m_showStateTrans;//选中状态
    #endregion

    private void Start()
    {
        //生成
        for (int i = 0; i < m_shengchengTrans.childCount; i++)
        {
            // Every direct child of m_shengchengTrans gets OnBtn, and the child's GameObject name
            // decides which type OnBtn picks.
            UIEventTriggerListener.Get(m_shengchengTrans.GetChild(i).gameObject).onClick = OnBtn;
        }
        // UIctr is added only while the delegate is empty, so if another handler is already there
        // this instance does not stack a second one.
        if (YiMenMgr.UImgr == null)
        {
            YiMenMgr.UImgr += UIctr;
        }
        // UIYiMen's confirm builds the doors on the selected cabinet.
        if (YiMenMgr.DownYiMen == null)
        {
            YiMenMgr.DownYiMen += YiMenMgr.BuildYiMen;
        }
        // Only the closet and board buttons are bound here; m_btnOpenDoor gets no listener in this
        // class.
        EnterClosetModeEvtHdl();
        mClearBtn.onClick.AddListener(OnClear);
        m_btnRevoke.onClick.AddListener(BtnRevokeOnClick);
        m_btnRecover.onClick.AddListener(BtnRecoverOnClick);
        BindSelectTools();
    }

    /// <summary>
    /// The selection tool bar (UIYiGUI/menu) acts on the object ModelSelect.UIToolplaneNew last
    /// showed it for: each button of the whole-cabinet group Six is the product tool of its name,
    /// and the delete buttons of the board group Four and the door group Three delete.
    /// </summary>
    private void BindSelectTools()
    {
        // The child paths "Six", "Four/btn4" and "Three/btn3" must exist under the returned menu,
        // or Find returns null and the binding throws.
        Transform menu = CommonUtils.SetProductToolNew();
        foreach (Button btn in menu.Find("Six").GetComponentsInChildren<Button>(true))
        {
            // The name is read once at binding, so each listener keeps the tool name its button
            // had at that moment.
            string tool = btn.name;
            btn.onClick.AddListener(() => OverrideModelToolPlaneController.CommonFun(tool, null));
        }
        menu.Find("Four/btn4").GetComponent<Button>().onClick.AddListener(() => OverrideModelToolPlaneController.CommonFun("Del", null));
        menu.Find("Three/btn3").GetComponent<Button>().onClick.AddListener(() => OverrideModelToolPlaneController.CommonFun("Del", null));
    }

    private void OnCabinetsShow(bool m_ison, int m_index)
    {
    }

    private void EnterClosetModeEvtHdl()
    {
        m_btnCloset.onClick.AddListener(() =>
        {
            SelectModeChanged(m_btnCloset.gameObject, Define.DefaultType.YiGui);
        });
        m_btnBoard.onClick.AddListener(() =>
        {
            SelectModeChanged(m_btnBoard.gameObject, Define.DefaultType.YiGuiBanJian);
        });
    }

    private void SelectModeChanged(GameObject btn, Define.DefaultType type)
    {        
        // Any current selection is cleared first, so nothing picked in the old mode stays selected
        // in the new one.
        SelecteUtil.UnSelecteAll();
        if (type == Define.DefaultType.YiGuiBanJian)
        {
            // Each direct child of the scene object named YiGui must carry a BoxCollider; board
            // mode turns them off and closet mode turns them back on.
            foreach (Transform obj in GameObject.Find("YiGui").transform)
            {
                obj.GetComponent<BoxCollider>().enabled = false;
            }
            Define.defType = Define.DefaultType.YiGuiBanJian;
            Define.selectMode = Define.SelectStatus.Board;
        }
        if (type == Define.DefaultType.YiGui)
        {
            foreach (Transform obj in GameObject.Find("YiGui").transform)
            {
                obj.GetComponent<BoxCollider>().enabled = true;
            }
            Define.defType = Define.DefaultType.YiGui;
            Define.selectMode = Define.SelectStatus.Closet;
        }
    }

    private void OpenAllDoor()
    {

    }

    /// <summary>
    /// 撤销方法
    /// </summary>
    private void BtnRevokeOnClick()
    {
        // A click here only dispatches the Revoke analytics event.
        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.Revoke });
    }

    /// <summary>
    /// 恢复方法
    /// </summary>
    private void BtnRecoverOnClick()
    {
        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.Recovery });
    }

    /// <summary>
    /// tips触发返回柜子的信息
    /// </summary>
    /// <param name="m_obj"></param>
    static void OnBtn(GameObject m_obj)
    {
        string m_name = m_obj.name;
        // Only the six names below set a type and log an event; any other name leaves OnIsXian
        // unchanged but still closes the panel and opens the confirm window.
        if (m_name == "taimianBtn")
        {
            EnumList.OnIsXian = EnumList.IsXian.TaiMian;
            MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.Mesa });
        }
        else if (m_name == "dingxianBtn")
        {
            EnumList.OnIsXian = EnumList.IsXian.dingxian;
            MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.TopLine });
        }
        else if (m_name == "jiaoxianBtn")
        {
            EnumList.OnIsXian = EnumList.IsXian.jiaoxian;
            MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.AngularLine });
        }
        else if (m_name == "yimenBtn")
        {
            EnumList.OnIsXian = EnumList.IsXian.YiMen;
            MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.SlidingDoor });
        }
        else if (m_name == "IsWaterTank")
        {
            EnumList.OnIsXian = EnumList.IsXian.waterTank;
            MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.WaterTank });
        }
        else if (m_name == "IsCookingBench")
        {
            EnumList.OnIsXian = EnumList.IsXian.cookingBench;
            MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.CookingBRn });
        }
        // The clicked button itself is handed to ClosePnl, and the confirm window opens with no
        // data.
        CommonUtils.ClosePnl(m_obj);
        CommInter.OnOpenWindow(EnumList.PanelName.UISureAndCancle, null, true);
    }

    /// <summary>
    /// 清空按钮
    /// </summary>
    void OnClear()
    {
        //埋点
        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.Cleans });
        // The analytics event above is sent before the user answers, so a cancelled clear is
        // counted too.
        CommInter.OnOpenWindow(EnumList.PanelName.UICommonTips, new UICommonTipData("温馨提示", "是否清空当前界面所有衣柜？", "", TipsType.sureAndCancel, null, () =>
        {
            // Cleaning runs only from the tip's confirm callback.
            SystemEvt.CleanData.Invoke();
        }), true);
    }

    void OnDestroy()
    {        
        if (YiMenMgr.UImgr != null)
        {
            YiMenMgr.UImgr -= UIctr;
        }
        // BuildYiMen is removed without the null check used for UIctr, so it comes off whether or
        // not this instance added it.
        YiMenMgr.DownYiMen -= YiMenMgr.BuildYiMen;
    }

    /// <summary>
    /// The flag is ignored; every call closes the UIYiMen window.
    /// </summary>
    public void UIctr(bool m_ison)
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIYiMen, true);
    }
}
