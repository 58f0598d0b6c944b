/*
 * Drives the main screen's left-hand category toggles and the panels they show. Init runs OnInit,
 * which in Design state shows the tag column, rebinds each toggle in Togg1 and makes sure one is
 * on. Every switch goes through OnTogg, which turns the toggle's name into the global
 * EnumList.m_commType and, when allowed, calls OnPanel to show the matching panel_ child of
 * panelTrans and open or close the shared slider window. Start publishes panelTrans and the model
 * and combination containers through static fields for other code, and binds the draw toggle, menu
 * buttons and feedback button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using script.loginRegister;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主界面控制
/// </summary>
public class UIMain : UIBase
{
    /// <summary>
    /// 主界面菜单操作数据
    /// </summary>
    public class UIMenuData : UIData
    {
        /// <summary>
        /// 删除方法委托
        /// </summary>
        public delegate void DelFunc();

        /// <summary>
        /// 旋转方法委托
        /// </summary>
        public delegate void RotateFunc();

        /// <summary>
        /// 提示方法委托
        /// </summary>
        public delegate void TipsFunc();

        /// <summary>
        /// Keeps the tip data, the rotate, delete and tips callbacks and the position as given,
        /// with no checks.
        /// </summary>
        public UIMenuData(EnumList.TipsData _data, RotateFunc _rotateFunc, DelFunc _delFunc, TipsFunc _tipsFunc, Vector3 _po)
        {
            m_data = _data;
            OnRotateFunc = _rotateFunc;
            OnDelFunc = _delFunc;
            OnTipsFunc = _tipsFunc;
            m_po = _po;
        }

        public EnumList.TipsData m_data;

        /// <summary>
        /// 删除方法
        /// </summary>
        public DelFunc OnDelFunc { get; private set; }

        /// <summary>
        /// 旋转方法
        /// </summary>
        public RotateFunc OnRotateFunc { get; private set; }

        /// <summary>
        /// 提示方法
        /// </summary>
        public TipsFunc OnTipsFunc { get; private set; }

        public Vector3 m_po;
    }

    public GameObject logoImg;
    public GameObject Togg1Obj;
    public Toggle DrawToggle;

    public Toggle[] Togg1;
    public Toggle openToggle;
    public Transform panelTrans;
    /// <summary>主菜单按钮（衣柜、橱柜、硬装），由 ToolController.GetBtn 绑定</summary>
    public GameObject[] menuBtns;
    /// <summary>意见反馈</summary>
    public Button feedbackBtn;
    /// <summary>
    /// Static copy of panelTrans set in Start, so code without a UIMain reference can reach the
    /// panel parent; it stays null until Start has run.
    /// </summary>
    public static Transform share_panelTrans;
    public GameObject modelObj;
    public GameObject combinationObj;
    RectTransform modelRectTrans;
    RectTransform combinationTrans;
    GridLayoutGroup modelGrid;
    GridLayoutGroup combinationGrid;
    /// <summary>
    /// Mirrors EnumList.m_commType after each OnTogg, so it reflects the last toggle switched,
    /// whether on or off.
    /// </summary>
    public EnumList.CommIngType commType;
    public GameObject m_bgObj;
    private GameObject m_qigeObj;
    private GameObject m_shuomodaObj;
    GridLayoutGroup m_grid;
    UIWrapContent myContent;
    UIMy myUI;
    public override bool Init(object data)
    {
        OnInit();
        return true;
    }
    void Awake()
    {

    }
    /// <summary>
    /// 样板房解析后面板切换
    /// </summary>
    public void ReplaceModelOpen()
    {
        // Turns on each toggle whose Label child shows the text 模型库 and switches to it; toggles
        // with no Label child are skipped.
        for (int i = 0; i < Togg1.Length; i++)
        {
            Toggle m_toggle = Togg1[i];
            Transform name = m_toggle.transform.Find("Label");
            if (name != null)
            {
                if (name.GetComponent<Text>().text.Equals("模型库"))
                {
                    m_toggle.isOn = true;
                    OnTogg(m_toggle);
                }
            }
        }

    }
    /// <summary>
    /// 关闭模型库界面通知主界面重新打开模型库界面
    /// </summary>
    public void ReSetToggleContent()
    {
        // Re-runs OnTogg for openToggle, the toggle that OnInit's listeners last saw turn on, so
        // its panel is shown again.
        OnTogg(openToggle);
    }

    private void OnInit()
    {
        if (EnumList.m_mainState == EnumList.MainState.Design)
        {
            OnSetLeftTagShow(true);
            for (int i = 0; i < Togg1.Length; i++)
            {
                Toggle togg = Togg1[i];
                // Clearing first keeps repeated Init calls from stacking handlers on the same
                // toggle.
                togg.onValueChanged.RemoveAllListeners();
                // The listener fires when the toggle turns on and when it turns off; openToggle
                // only follows toggles turning on, but OnTogg runs either way.
                togg.onValueChanged.AddListener(delegate (bool m_bool)
                {
                    if (togg.isOn)
                    {
                        openToggle = togg;
                    }
                    OnTogg(togg);
                });
            }
            // Setting isOn raises onValueChanged only when the value changes, so the direct OnTogg
            // call also covers Togg1[0] being on already.
            if (openToggle == null || !openToggle.isOn)
            {
                Togg1[0].isOn = true;
                OnTogg(Togg1[0]);
            }

        }
        else if (EnumList.m_mainState != EnumList.MainState.YingZhuang)
        {
            // In YingZhuang state the tag column keeps whatever visibility it had; other
            // non-Design states hide it.
            OnSetLeftTagShow(false);

        }
    }
    override protected void Start()
    {
        base.Start();
        // These static assignments let OverrideGoodsCatalog and other code reach the containers;
        // the RectTransforms and grids are cached for the height sums in OnPanel.
        OverrideGoodsCatalog.modelObj = modelObj;
        OverrideGoodsCatalog.combinationObj = combinationObj;
        share_panelTrans = panelTrans;
        modelRectTrans = modelObj.GetComponent<RectTransform>();
        combinationTrans = combinationObj.GetComponent<RectTransform>();
        modelGrid = modelObj.GetComponent<GridLayoutGroup>();
        combinationGrid = combinationObj.GetComponent<GridLayoutGroup>();

        // Turning DrawToggle on starts house drawing through DrawHouseUnit, and turning it off
        // ends it.
        DrawToggle.onValueChanged.AddListener(DrawHouse);
        foreach (GameObject btn in menuBtns)
        {
            ToolController.GetBtn(btn);
        }
        feedbackBtn.onClick.AddListener(() => CommInter.OnOpenWindow(EnumList.PanelName.UIFeedback));
    }

    void DrawHouse(bool isOn)
    {
        if (isOn)
        {
            DrawHouseUnit.StartDraw();
        }
        else
        {
            DrawHouseUnit.EndDraw();
        }
    }
    /// <summary>
    /// 切换toggle
    /// </summary>
    /// <param name="toggle"></param>
    private void OnTogg(Toggle toggle)
    {
        CommonUtils.SetTagTogg(toggle);
        string name = toggle.name;
        int x = name.Length;
        // x - (x - 6) is 6, so str is the name after its first six characters: a toggle named like
        // Toggle12 gives 12, which must parse as an int.
        string str = name.Substring(x - (x - 6)); ;
        // In YingZhuang state the number is shifted by 50, so 12 becomes 62, and both the enum
        // value and the panel_62 name use the shifted value.
        if (EnumList.m_mainState==EnumList.MainState.YingZhuang)
        {
            str = (int.Parse(str) + 50).ToString();
        }
        // The global type is set even when the toggle is switching off.
        EnumList.m_commType = (EnumList.CommIngType)int.Parse(str);
        commType = EnumList.m_commType;

        if (toggle.isOn)
        {
            UICommSliderPanel.m_NewPingPai = "13";
            // Record, collection and template types open their panel without the house check;
            // every other type needs CommonUtils.SetHouseTips(true) to return true, except huxing,
            // which opens regardless.
            if (commType == EnumList.CommIngType.myRecord ||
                commType == EnumList.CommIngType.myCollect ||
                commType == EnumList.CommIngType.yangbanjian)
            {
                //这里继续加载数据
                OnPanel(str, toggle.isOn);

            }
            else
            {
                //先判断户型是否存在  存在继续执行 否则先弹出户型界面
                if (CommonUtils.SetHouseTips(true) || commType == EnumList.CommIngType.huxing)
                {
                    //这里继续加载数据
                    OnPanel(str, toggle.isOn);

                }
            }
            // The IsTag message goes out for every toggle turned on, whether or not its panel was
            // opened.
            MessageInterface<MessageDef.IsTag>.Dispatch(new MessageDef.IsTag() { m_IngType = commType });
        }
    }

    /// <summary>
    /// 打开面板
    /// </summary>
    private void OnPanel(string str, bool iSon)
    {
        // Only children named panel_ plus str stay active; with no match, every child is hidden.
        for (int i = 0; i < panelTrans.childCount; i++)
        {
            GameObject obj = panelTrans.GetChild(i).gameObject;
            if (obj.name == "panel_" + str)
            {
                obj.SetActive(true);
            }
            else
            {
                obj.SetActive(false);
            }
        }

        if (commType == EnumList.CommIngType.modelLibrary)
        {
            // The container height is one row per child: a cell height of 100, spacing of 10 and 5
            // children give 550, and the width is kept.
            modelRectTrans.sizeDelta = new Vector2(modelRectTrans.sizeDelta.x,
                (modelGrid.cellSize.y + modelGrid.spacing.y) * modelObj.transform.childCount);
            modelObj.SetActive(true);
        }
        else
        {
            modelObj.SetActive(false);
        }

        if (commType == EnumList.CommIngType.CombinatorialLibrary)
        {
            combinationTrans.sizeDelta = new Vector2(combinationTrans.sizeDelta.x,
                (combinationGrid.cellSize.y + combinationGrid.spacing.y) * combinationObj.transform.childCount);
            combinationObj.SetActive(true);
        }
        else
        {
            combinationObj.SetActive(false);
        }

        CommonUtils.SortUI(Togg1Obj.transform, 10);

        if (iSon)
        {

            CommonUtils.SortUI(Togg1Obj.transform, 10);
            if (iSon)
            {
                // The model and combination libraries open the shared slider window under
                // panelTrans; the other types close it.
                if (commType == EnumList.CommIngType.modelLibrary ||
                    commType == EnumList.CommIngType.CombinatorialLibrary)
                {
                    CommInter.OnOpenWindow(EnumList.PanelName.UICommSliderPanel,
            new UICommSliderPanelData(commType, 10, 1, null), true, panelTrans, UIManager.UITrasType.DefUI);
                }
                else if (commType == EnumList.CommIngType.brandHall)
                {
                    UIBrand.OnInit();
                    CommInter.OnCloseWindow(EnumList.PanelName.UICommSliderPanel, true);
                }
                else if (commType == EnumList.CommIngType.yangbanjian)
                {
                    // The panel's OnEnable has asked for the template list: it is filled once.
                    CommInter.OnCloseWindow(EnumList.PanelName.UICommSliderPanel, true);
                }
                else if (commType == EnumList.CommIngType.myCollect)
                {
                    
                    CommInter.OnCloseWindow(EnumList.PanelName.UICommSliderPanel, true);
                }
                else if (commType == EnumList.CommIngType.myRecord)
                {
                    // GameObject.Find only returns active objects, so this relies on panel_5
                    // having been activated by the loop above or earlier.
                    myUI = GameObject.Find("panel_5").GetComponent<UIMy>();
                    myContent = myUI.GetComponent<UIMy>().wrapContent;
                    // Emptied until the answer fills it, so no cell of the former list is clicked as it is replaced.
                    myContent.Init(0);
                    // The page-1 request runs as a separate coroutine; PageFresh then resets the
                    // pager.
                    IEnumerator coroutine = myUI.GetComponent<UIMy>().RefreshSpeciesList(1, myContent);
                    SystemEvt.StartCoroutineAction( coroutine);
                    myUI.PageFresh();
                    CommInter.OnCloseWindow(EnumList.PanelName.UICommSliderPanel, true);
                }
            }
        }
    }
    /// <summary>
    /// 样板间时隐藏左侧标签
    /// </summary>
    /// <param name="mFlag"></param>
    private void OnSetLeftTagShow(bool mFlag)
    {
        logoImg.SetActive(mFlag);
        Togg1Obj.SetActive(mFlag);
    }
}
