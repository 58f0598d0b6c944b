/*
 * Drives the main toolbar: view-dependent display toggles, clearing the scene or furniture, undo
 * and redo, save-as and Ctrl+Z / Ctrl+Y shortcuts. Awake resolves child controls by hierarchy path
 * and wires their listeners, Start subscribes to shared static events that OnDestroy removes, and
 * OnEnable lays out the display panel for the current view mode. currentID tracks a position in
 * HistroyRecodMgr.HistroyRecodList; AddListen moves it on undo and redo and derives the static
 * openType from it, which OpenBtn reads on each InputEvt.updateEvt to decide when to broadcast
 * IsBtnInter.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MainFrame : MonoBehaviour
{
    private int currentID = -1;
    public enum HistroyType
    {
        None,
        CheXiao,
        HuiFu
    }
    public static HistroyType histroyType = HistroyType.None;
    public enum OpenType
    {
        chexiao,
        huifu,
        noraml,
        none,
    }
    public static OpenType openType = OpenType.none;
    public static bool HasCleaned { get; set; } = false;
    Button chexiao;
    Button huifu;
    private GameObject ShowRoomNameObj;
    private GameObject ShowAreaObj;
    private GameObject ShowTopFurnitureObj;
    private GameObject ShowBottomFurnitureObj;
    private GameObject IsWallObj;
    private RectTransform pnlTrans;
    public Button newBuildBut;
    public Button replyHistoryBut;
    public Button editSchemeBut;

    public static Action<int> valueCount;
    /// <summary>
    /// While subscribed, a value other than -1 leaves currentID equal to value, so the comparison
    /// holds (barring int.MaxValue, where value + 1 wraps) and openType becomes noraml.
    /// </summary>
    private void GetCount(int value)
    {

        currentID = value;
        if (currentID != -1)
        {
            if (currentID < value + 1)
            {
                openType = OpenType.noraml;
            }
        }
    }

    private void Awake()
    {
        #region 获取控件得引用
        // Each child path must match the prefab hierarchy; a missing node makes Find return null
        // and the following call throw.
        Transform m_tansBtn = transform.Find("showBtn/Pnl");
        pnlTrans = m_tansBtn.GetComponent<RectTransform>();
        ShowRoomNameObj = m_tansBtn.Find("roomName").gameObject;
        ShowAreaObj = m_tansBtn.Find("area").gameObject;
        ShowTopFurnitureObj = m_tansBtn.Find("topFurniture").gameObject;
        ShowBottomFurnitureObj = m_tansBtn.Find("bottpmFurniture").gameObject;
        IsWallObj = m_tansBtn.Find("isWall").gameObject;
        // Toggle listeners fire on every change of isOn, including changes made from code such as
        // the one in PatternInit.
        ShowRoomNameObj.GetComponent<Toggle>().onValueChanged.AddListener(OnShowRoom);
        ShowAreaObj.GetComponent<Toggle>().onValueChanged.AddListener(OnShowArea);
        ShowTopFurnitureObj.GetComponent<Toggle>().onValueChanged.AddListener(OnTopFurniture);
        ShowBottomFurnitureObj.GetComponent<Toggle>().onValueChanged.AddListener(OnShowBottomFurniture);
        IsWallObj.GetComponent<Toggle>().onValueChanged.AddListener(OnIsWall);

        #endregion

        Transform m_trans = transform.Find("cleans/Pnl");
        Button furnitureBtn = m_trans.Find("furnitureBtn").GetComponent<Button>();
        Button canvasBtn = m_trans.Find("canvasBtn").GetComponent<Button>();
        furnitureBtn.onClick.AddListener(OnFurniture);
        canvasBtn.onClick.AddListener(OnCanvas);

        // New build reuses the clear-scene flow, so it asks for confirmation and does nothing when
        // the scene is already empty.
        newBuildBut.onClick.AddListener(() =>
        {
            OnCanvas();
        });
        replyHistoryBut.onClick.AddListener(() =>
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UIHistory, RegainHouseMgr.uIHistoryData);
        });
        editSchemeBut.onClick.AddListener(() =>
        {
            CommonUtils.UISave(true, "78.5", "82.6", "2", "1", "1", "1");
        });

    }

    void Start()
    {
        // These static subscriptions outlive this component unless OnDestroy removes them, so both
        // methods must stay in step.
        InputEvt.updateEvt += OpenBtn;
        InputEvt.updateEvt += KeyBoardCtr;
        SystemEvt.CleanData += CleanData;
        valueCount += GetCount;

        // Each name must be a direct child holding a Button; the undo and redo buttons are also
        // kept in fields and made interactable.
        string[] m_nodes = new string[] {"m_measureBg", "chexiao", "huifu", "newApartment", "save_as_btn" };
        for (int i = 0; i < m_nodes.Length; i++)
        {
            Button _button = transform.Find(m_nodes[i]).GetComponent<Button>();
            if (_button.name == "chexiao")
            {
                chexiao = _button;
                chexiao.interactable=true;
            }
            else if (_button.name == "huifu")
            {
                huifu = _button;
                huifu.interactable = true;
            }
            // _button is declared inside the loop body, so each lambda captures its own button
            // rather than the last one.
            _button.onClick.AddListener(() => AddListen(_button));
        }

        MessageInterface<MessageDef.OnViewState>.msgHandler += OnPatternchange_Mess;
    }

    private void OnEnable()
    {
        // Awake has already run when OnEnable is called, so the toggle references PatternInit uses
        // are set.
        PatternInit(EnumList.viewMode);
    }

    private void OnDestroy()
    {
        MessageInterface<MessageDef.OnViewState>.msgHandler -= OnPatternchange_Mess;
        InputEvt.updateEvt -= OpenBtn;
        InputEvt.updateEvt -= KeyBoardCtr;
        SystemEvt.CleanData -= CleanData;
        valueCount -= GetCount;
    }
    private void OnPatternchange_Mess(MessageDef.OnViewState arg)
    {
        PatternInit(arg.arg_viewTypee);
    }
    private void PatternInit(EnumList.ViewType m_type)
    {
        // Free view shows room name, area and bottom furniture in a 185-high panel; Top view shows
        // room name, area and top furniture in 145; any other mode keeps only the wall toggle in
        // 60.
        if (m_type == EnumList.ViewType.Free)
        {
            //3D
            ShowRoomNameObj.SetActive(true);
            ShowAreaObj.SetActive(true);
            ShowTopFurnitureObj.SetActive(false);
            ShowBottomFurnitureObj.SetActive(true);
            IsWallObj.SetActive(false);

            pnlTrans.sizeDelta = new Vector2(pnlTrans.sizeDelta.x, 185);

        }
        else if (m_type == EnumList.ViewType.Top)
        {
            //2D
            ShowRoomNameObj.SetActive(true);
            ShowAreaObj.SetActive(true);
            ShowTopFurnitureObj.SetActive(true);
            ShowBottomFurnitureObj.SetActive(false);
            IsWallObj.SetActive(false);

            pnlTrans.sizeDelta = new Vector2(pnlTrans.sizeDelta.x, 145);

        }
        else
        {
            ShowRoomNameObj.SetActive(false);
            ShowAreaObj.SetActive(false);
            ShowTopFurnitureObj.SetActive(false);
            ShowBottomFurnitureObj.SetActive(false);
            IsWallObj.SetActive(true);
            // Forcing the toggle on raises OnIsWall(true) if it was off, so the 3D house becomes
            // visible again in this mode.
            IsWallObj.GetComponent<Toggle>().isOn = true;

            pnlTrans.sizeDelta = new Vector2(pnlTrans.sizeDelta.x, 60);

        }
    }
    private void OnIsWall(bool arg0)
    {
        HouseMng.House3D.gameObject.SetActive(arg0);
    }

    void OnCanvas()
    {
        OnCleans();
    }

    private void OnFurniture()
    {
        CommInter.OnOpenWindow(EnumList.PanelName.UICommonTips, new UICommonTipData(
           "清空提示", "是否确认清空家具？", "仅清除家具布置，不包含硬装、定制方案。", TipsType.sureAndCancel, null,
           () =>
           {
               Clean.ReCleanFurniture(true);
           })
        );
    }

    void OnCleans()
    {
        // When Clean.AliveHouse() returns true the tip reports an empty scene and no dialog is
        // shown.
        if (Clean.AliveHouse())
        {
            CommonUtils.SetTips(true, "当前场景为空!");
            return;
        }
        // HasCleaned is set before the user answers, so it is already true if the dialog is
        // cancelled; a later save-as resets it to false.
        HasCleaned = true;
        CommInter.OnOpenWindow(EnumList.PanelName.UICommonTips, new UICommonTipData(
            "清空提示", "是否确认清空场景？", "如果不进行保存，您的修改将会丢失"
            , TipsType.sureAndCancel, null, () =>
            {
                // On confirmation the scene, rendered texture names, plan details and history data
                // are reset so a new plan starts blank.
                Clean.CleanScenes();
                Singleton<RendedTexturesList>.Instance.names.Clear();

                PlaneUIMgr.BaseInfo.planeName = null;
                PlaneUIMgr.BaseInfo.UserName = null;
                PlaneUIMgr.BaseInfo.telphone = null;
                PlaneUIMgr.BaseInfo.fengge = null;
                PlaneUIMgr.BaseInfo.houseType = null;

                RegainHouseMgr.uIHistoryData = null;

            }));
    }
    private void OnShowRoom(bool m_ison)
    {
        CreateHouse.OnShowRoom(m_ison);
    }
    private void OnShowArea(bool m_ison)
    {
        CreateHouse.OnShowArea(m_ison);
    }
    private void OnTopFurniture(bool m_ison)
    {
    }
    private void OnShowBottomFurniture(bool m_ison)
    {
    }

    public void Open()
    {
        valueCount += GetCount;
    }
    void AddListen(Button button)
    {
        if (valueCount != null)
        {
            // Taking GetCount off valueCount stops later broadcasts from overwriting currentID
            // until Open adds it back.
            valueCount -= GetCount;
        }
        string btn_Name = button.name;

        // Buttons other than undo, redo and save-as, such as m_measureBg and newApartment, pass
        // through the switch and only get the subscription removal and openType update below.
        switch (btn_Name)
        {
            case "chexiao":
                // When SetHouseTips(true) returns false the method exits at once, leaving
                // currentID, histroyType and openType as they were.
                if (!CommonUtils.SetHouseTips(true)) return;
                currentID--;

                histroyType = HistroyType.CheXiao;
                CommandEvent.InvokeRevokeEvnet();

                break;
            case "huifu":
                currentID++;
                histroyType = HistroyType.HuiFu;
                CommandEvent.InvokeRecoveryEvnet();

                break;
            case "save_as_btn":
                if (!CommonUtils.SetHouseTips(true)) return;
                // The plan details are stored in PlayerPrefs under fixed keys before saving.
                PlayerPrefs.SetString("planeName", PlaneUIMgr.BaseInfo.planeName);
                PlayerPrefs.SetString("UserName", PlaneUIMgr.BaseInfo.UserName);
                PlayerPrefs.SetString("telphone", PlaneUIMgr.BaseInfo.telphone);
                PlayerPrefs.SetString("fengge", PlaneUIMgr.BaseInfo.fengge);
                PlayerPrefs.SetString("houseType", PlaneUIMgr.BaseInfo.houseType);
                CommInter.OnCloseWindow(EnumList.PanelName.UIWallAttr, true);
                CommInter.OnCloseWindow(EnumList.PanelName.UIHoleAtt, true);
                // Outlines on every ModelInfo under the model are turned off, and a Model/ball
                // object is destroyed, before the save starts.
                if (DownAssetController.Model != null)
                {
                    ModelInfo[] modelInfoList = DownAssetController.Model.transform.GetComponentsInChildren<ModelInfo>();
                    for (int i = 0; i < modelInfoList.Length; i++)
                    {
                        if (modelInfoList[i].gameObject.GetComponent<OpenGLOutLine>())
                        {
                            modelInfoList[i].gameObject.GetComponent<OpenGLOutLine>().enabled = false;
                        }
                    }
                }
                if (DownAssetController.Model != null)
                {
                    if (GameObject.Find("Model/ball") != null)
                    {
                        Destroy(GameObject.Find("Model/ball").gameObject);
                    }
                }
                MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly
                {
                    arg_type = CommData.CountlyType.Save,
                });

                // With no plan name yet the save dialog opens for the user to enter details;
                // otherwise the order is saved straight away in a coroutine.
                if (String.IsNullOrEmpty(PlaneUIMgr.BaseInfo.planeName))
                {

                    CommonUtils.UISave(false, "78.5", "82.6", "2","1","1","1");
                    
                }
                else
                {
                    SystemEvt.StartCoroutineAction(OrderMgr.SaveOrder(true));
                }

                HasCleaned = false;
                break;
        }
        // openType marks the history edges: with 3 records, currentID 0 gives chexiao and
        // currentID 2 gives huifu, while currentID 1 leaves it unchanged. An empty list leaves it
        // unchanged too.
        if (HistroyRecodMgr.HistroyRecodList.Count != 0)
        {
            if (currentID - 1 < 0)
            {
                openType = OpenType.chexiao;
                return;
            }
            if (currentID + 1 >= HistroyRecodMgr.HistroyRecodList.Count)
            {
                openType = OpenType.huifu;
                return;
            }
        }
    }
    private void OpenBtn()
    {
        // In Top and Free view IsBtnInter goes out on each update regardless of history; in other
        // modes only when there is history and openType is chexiao, huifu or noraml.
        if (EnumList.viewMode == EnumList.ViewType.Top || EnumList.viewMode == EnumList.ViewType.Free)
        {
            MessageInterface<MessageDef.IsBtnInter>.Dispatch(new MessageDef.IsBtnInter { });
            return;
        }
        if (HistroyRecodMgr.HistroyRecodList.Count != 0)
        {
            if (openType != OpenType.none)
            {
                switch (openType)
                {
                    case OpenType.chexiao:
                        MessageInterface<MessageDef.IsBtnInter>.Dispatch(new MessageDef.IsBtnInter { });
                        break;
                    case OpenType.huifu:
                        MessageInterface<MessageDef.IsBtnInter>.Dispatch(new MessageDef.IsBtnInter { });
                        break;
                    case OpenType.noraml:
                        MessageInterface<MessageDef.IsBtnInter>.Dispatch(new MessageDef.IsBtnInter { });
                        break;
                }
            }
        }

    }
    private void KeyBoardCtr()
    {
        // GetKeyDown makes each shortcut fire once per press while Ctrl is held. These shortcuts
        // change neither currentID nor histroyType and skip the SetHouseTips check.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (Input.GetKeyDown(KeyCode.Z))
            {
                CommandEvent.InvokeRevokeEvnet();
                return;
            }
        }
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (Input.GetKeyDown(KeyCode.Y))
            {
                CommandEvent.InvokeRecoveryEvnet();
            }
        }
    }
    private void CleanData()
    {
        // Resets the static history state and record list when SystemEvt.CleanData is raised,
        // leaving currentID untouched.
        openType = OpenType.none;
        histroyType = HistroyType.None;
        HistroyRecodMgr.HistroyRecodList.Clear();
    }
}
