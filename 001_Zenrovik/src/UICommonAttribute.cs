/*
 * Builds and drives an attribute panel for one selected model (a OneSubModels passed to Init).
 * Init clears the old parameter rows, then builds three areas in order: collapsible basic and
 * advanced parameter sections from SetAttrDiff; the placement, door cover, open direction and fit
 * widgets; and style labels grouped by sub-model category. Each label creates its style and
 * material rows on its first click and shows or hides them on later clicks. Heights are kept by
 * adding fixed steps to RectTransform sizeDelta values, and SetSortUI then recomputes the label
 * container from its children. Message bus handlers subscribed in OnEnable change the handle
 * block, and preview images load in coroutines through a goods info lookup followed by a texture
 * download.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Networking;
using MessageDef;
using static ModelAttrDiffFunc;
using script.loginRegister;

/// <summary>
/// Start and OnEnable call the UIBase versions before their own work. Init must run before the
/// message handlers that touch the style area, because Init assigns the cached transforms those
/// handlers use.
/// </summary>
public class UICommonAttribute : UIBase
{
    public Button closeBtn;
    public Text nameLab;
    /// <summary>
    /// Recreated as an empty five-slot array on every enable. OnOffgroundArg writes only into slot
    /// 4, and only when that slot holds an object.
    /// </summary>
    private InputField[] mInput;
    private Slider[] mSlider;
    public GameObject parameterObj;
    public GameObject precisionMovePanel;
    public GameObject styleLabelObj;
    public GameObject styleReplacementPanel;
    public GameObject placementMethodPanel;
    public GameObject caizhiWenliObj;
    public GameObject kaimenDir;
    public GameObject coverType;
    public GameObject fitRule;
    public GameObject virtualAccessoriesPanel;
    public RectTransform virtualRect;
    public ScrollRect scrollview;
    private PartContent styleContent;
    private List<GameObject> TempGos = new List<GameObject>();
    OnEditHandle styleHandle;
    /// <summary>
    /// styleRepRectTrans, styleLabelTrans and contentTrans are cached in Init. styleBashouTrans and
    /// styleBasoshouItemTrans point at the most recent handle block built by DrawDoorSpecial, and
    /// they stay unset until a sub-model with category 441 is found.
    /// </summary>
    Transform styleRepRectTrans, styleLabelTrans, styleBashouTrans, styleBasoshouItemTrans, contentTrans;
    private bool is_Drag = false;
    GameObject styleBaoShouAdd;
    /// <summary>
    /// Fixed height steps: 112 per handle item, 134 per style or material row, and 72 per handle
    /// direction message. Adding a step grows a container and subtracting it shrinks the container
    /// again.
    /// </summary>
    int baoshouItemValue = 112;
    int styleLabelValue = 134;
    int styleNode = 40;
    int baoshouNext = 72;

    private float width, depth, height, angle, offground;   //尺寸 角度
    UICommonAttributeData _mMyData;
    GameObject styleBaoshouHandel;
    /// <summary>
    /// Filled by SetAttrDiff in InitUI and emptied by ClearAtrri. The section click handlers read
    /// these lists later, so they always build rows from the latest Init.
    /// </summary>
    private List<UIEditorAttrPanelDataItem> basicVars = new List<UIEditorAttrPanelDataItem>();
    private List<UIEditorAttrPanelDataItem> advancedVars = new List<UIEditorAttrPanelDataItem>();
    /// <summary>
    /// The model last handed to Init. Every builder in the panel starts from this model.
    /// </summary>
    public OneSubModels zeroSubModels;
    public Toggle m_defaultTogg;//通用配件
    public Toggle m_jzTogg;// 结柜五金
    /// <summary>
    /// Shown when the m_jzTogg toggle is switched on, and hidden when the m_defaultTogg toggle is
    /// switched on.
    /// </summary>
    public GameObject m_JZObj;
    public Dropdown[] m_JzobjDrop;
    bool m_AngularLine = false;
    bool isAll = false;
    float m_KickingHeight;
    InputField m_KickingHeightInput;
    Dropdown m_AngularLineDrop;
    /// <summary>
    /// Filled by StyleDataUpdate. ContentCount gives its click handlers these same list objects,
    /// not copies, so a later StyleDataUpdate, which clears them, also empties what older handlers
    /// hold.
    /// </summary>
    List<OneSubModels> drawers = new List<OneSubModels>();
    List<OneSubModels> doors = new List<OneSubModels>();
    /// <summary>
    /// Each is set only when InitUI creates that section. Later height sums test them before
    /// reading their sizes.
    /// </summary>
    Transform basicTrans, advancedTrans;
    public GameObject m_canshuObj;
    /// <summary>
    /// The scene object found under ROOT by the model's name. It is passed to the material window
    /// opened from the 柜体 material row.
    /// </summary>
    public GameObject targetGo;
    private Text m_defaultText;
    private Text m_jzText;

    /// <summary>
    /// Wires the close button, both toggles and the pointer enter and exit events. It then caches
    /// each toggle's child named "Text", which OnShowObj recolours.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        closeBtn.onClick.AddListener(OnClose);
        m_defaultTogg.onValueChanged.AddListener(OnDefaultTogg);
        m_jzTogg.onValueChanged.AddListener(OnJZTogg);
        UIEventTriggerListener.Get(gameObject).onEnter = OnEnter;
        UIEventTriggerListener.Get(gameObject).onExit = OnExit;

        m_defaultText = m_defaultTogg.transform.Find("Text").GetComponent<Text>();
        m_jzText = m_jzTogg.transform.Find("Text").GetComponent<Text>();
    }

    /// <summary>
    /// The off event is ignored. Only the toggle being switched on drives the view.
    /// </summary>
    private void OnDefaultTogg(bool arg0)
    {
        if (arg0)
        {
            OnShowObj(arg0);
        }
    }

    /// <summary>
    /// Passes false, so OnShowObj shows m_JZObj and swaps the two text colours.
    /// </summary>
    private void OnJZTogg(bool arg0)
    {
        if (arg0)
        {
            OnShowObj(!arg0);
        }
    }

    /// <summary>
    /// arg0 true means the default view: m_JZObj is hidden, and the two labels get opposite colours
    /// from GetColor. Start must already have cached both Text components.
    /// </summary>
    private void OnShowObj(bool arg0)
    {
        m_JZObj.SetActive(!arg0);
        m_defaultText.color = CommonUtils.GetColor(arg0, CommonUtils.SetColorType.SetWhite_Black);
        m_jzText.color = CommonUtils.GetColor(!arg0, CommonUtils.SetColorType.SetWhite_Black);
    }

    /// <summary>
    /// data must be a OneSubModels. Any other type casts to null and fails once InitUI reads its
    /// name. With null data the parameter area is still emptied and true is still returned.
    /// </summary>
    public override bool Init(object data)
    {
        styleRepRectTrans = styleReplacementPanel.transform;
        styleLabelTrans = styleLabelObj.transform;
        contentTrans = scrollview.content.transform;
        // Runs before the null check, so even a null call leaves no stale parameter rows.
        ClearAtrri();
        if (data != null)
        {
            zeroSubModels = data as OneSubModels;

            // Order matters: InitUI fills basicVars and advancedVars, OnInit sets the single-value
            // widgets, and StyleDataUpdate rebuilds the style labels last.
            InitUI();
            OnInit();
            StyleDataUpdate();
        }

        return true;
    }

    /// <summary>
    /// Destroy is deferred until the end of the frame, so childCount stays fixed and the forward
    /// loop reaches every child. For that frame the old rows still sit next to the rows InitUI
    /// adds.
    /// </summary>
    private void ClearAtrri()
    {
        for (int i = 0; i < m_canshuObj.transform.childCount; i++)
        {
            Destroy(m_canshuObj.transform.GetChild(i).gameObject);
        }
        basicVars.Clear();
        advancedVars.Clear();
    }

    /// <summary>
    /// SetAttrDiff comes from the static import of ModelAttrDiffFunc. It splits the model's
    /// parameters into the basic and advanced lists before any section is created.
    /// </summary>
    private void InitUI()
    {
        nameLab.text = zeroSubModels.modelName;
        SetAttrDiff(basicVars, advancedVars, zeroSubModels);

        UIStyleLabel basicLabel = null;
        // Counts the created sections. The final height is 42 per section, so 84 when both exist.
        int cout = 0;
        if (basicVars.Count > 0)
        {
            cout++;
            GameObject basic = Singleton<UIManager>.Instance.AddPrefabs(m_canshuObj.transform, "UIStyleLabel", Vector3.zero);
            UIStyleLabel basicLable = basic.GetComponent<UIStyleLabel>();
            basicLable.nameText.text = "基本参数";
            basicLable.GetComponentInChildren<GridLayoutGroup>().cellSize = new Vector2(340, 35);
            basicTrans = basic.transform;
            basicLabel = basicLable;
            // The number passed tells InitAttriUI which list to use: 1 selects basicVars and 2
            // selects advancedVars. parentTrans is the label's row container, which receives the
            // rows.
            basicLable.btn.onClick.AddListener(() =>
            {
                InitAttriUI(basicLable, basicLable.parentTrans.gameObject, 1);
            });
        }
        if (advancedVars.Count > 0)
        {
            cout++;
            GameObject advanced = Singleton<UIManager>.Instance.AddPrefabs(m_canshuObj.transform, "UIStyleLabel", Vector3.zero);
            UIStyleLabel attanceLable = advanced.GetComponent<UIStyleLabel>();
            attanceLable.nameText.text = "高级参数";
            attanceLable.GetComponentInChildren<GridLayoutGroup>().cellSize = new Vector2(340, 35);
            advancedTrans = advanced.transform;
            attanceLable.btn.onClick.AddListener(() =>
            {
                InitAttriUI(attanceLable, attanceLable.parentTrans.gameObject, 2);
            });
        }
        // Only the basic section is expanded at Init. The advanced section builds its rows on its
        // first click.
        if (basicLabel)
        {
            InitAttriUI(basicLabel, basicLabel.parentTrans.gameObject, 1);
        }
        // Runs after the basic expansion above, so this value replaces any height that expansion
        // set. With both sections present the area becomes 330 by 84.
        m_canshuObj.GetComponent<RectTransform>().sizeDelta = new Vector2(330, 42 * cout);
        // Other project types leave targetGo as it was. The lookup assumes a ROOT object with a
        // YiGui or ChuGui child, matched by the model name shown in nameLab.
        switch (EnumList.payProject)
        {
            case EnumList.PayProjec.YiGui:
                if (GameObject.Find("ROOT").transform.Find("YiGui").Find(nameLab.text.ToString()) != null)
                {
                    targetGo = GameObject.Find("ROOT").transform.Find("YiGui").Find(nameLab.text.ToString()).gameObject;
                }
                break;
            case EnumList.PayProjec.ChuGui:
                if (GameObject.Find("ROOT").transform.Find("ChuGui").Find(nameLab.text.ToString()) != null)
                {
                    targetGo = GameObject.Find("ROOT").transform.Find("ChuGui").Find(nameLab.text.ToString()).gameObject;
                }
                break;
        }
    }

    /// <summary>
    /// styleLableFlag true means the rows are not built yet. The first call builds them and clears
    /// the flag, and later calls only show or hide the container and adjust the heights.
    /// </summary>
    private void InitAttriUI(UIStyleLabel label, GameObject m_StyleObj, int num)
    {
        if (label.styleLableFlag)
        {
            if (num == 1)
            {
                label.styleLableFlag = !label.styleLableFlag;
                for (int i = 0; i < basicVars.Count; i++)
                {
                    // Basic rows pass the raw value and the options straight to the input row.
                    Singleton<UIManager>.Instance.AddPrefabs(m_StyleObj.transform, "m_editorInput", Vector3.one).GetComponent<EditorInputItem>().InitData(basicVars[i].displayName, basicVars[i].value, basicVars[i].options);
                }
                // 35 per row plus 1.1 rows for the header. For example, four rows give 35 × 5.1 =
                // 178.5.
                basicTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(340, 35 * (basicVars.Count + 1.1f));
                if (basicTrans && advancedTrans)
                {
                    m_canshuObj.GetComponent<RectTransform>().sizeDelta = new Vector2(340, basicTrans.GetComponent<RectTransform>().sizeDelta.y + advancedTrans.GetComponent<RectTransform>().sizeDelta.y + 35);
                }
            }
            else
            {
                label.styleLableFlag = !label.styleLableFlag;
                for (int i = 0; i < advancedVars.Count; i++)
                {
                    EditorInputItem editor = Singleton<UIManager>.Instance.AddPrefabs(m_StyleObj.transform, "m_editorInput", Vector3.one).GetComponent<EditorInputItem>();
                    // When option pairs exist, the row shows their names and the current value is
                    // replaced by the name of the pair whose value matches it. For example, pairs
                    // A→"1" and B→"2" with value "2" show "B" from the list [A, B].
                    if (advancedVars[i].optionValues != null && advancedVars[i].optionValues.Count > 0)
                    {
                        List<string> ks = new List<string>();
                        var key = advancedVars[i].value;
                        foreach (var item in advancedVars[i].optionValues)
                        {
                            ks.Add(item.name);
                            // After a match, key holds a name, so later pairs compare their value
                            // with that name. An unmatched value is shown as it stands.
                            if (item.value == key)
                            {
                                key = item.name;
                            }
                        }
                        editor.InitData(advancedVars[i].displayName, key, ks);
                    }
                    else
                    {
                        editor.InitData(advancedVars[i].displayName, advancedVars[i].value, advancedVars[i].options);
                    }
                }
                advancedTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(340, 35 * (advancedVars.Count + 1.1f));
                // Both section heights plus 35 for the header gap.
                m_canshuObj.GetComponent<RectTransform>().sizeDelta = new Vector2(340, basicTrans.GetComponent<RectTransform>().sizeDelta.y + advancedTrans.GetComponent<RectTransform>().sizeDelta.y + 35);
            }
        }
        else
        {
            // The height change is 35 per existing row, for example 140 for four rows. It is added
            // when the rows become visible and subtracted when they hide.
            int m_cout = m_StyleObj.transform.childCount;
            float ms_obj = m_cout * 35;
            bool m_ison = !m_StyleObj.activeSelf;
            if (m_ison)
            {
                // UIStyleTransPo also calls UIStyleLabelPo, so the style label container changes
                // by twice ms_obj here, and SetSortUI later recomputes it from its children.
                UIStyleTransPo(m_StyleObj.transform.parent.gameObject, ms_obj);
                UIStyleLabelPo(ms_obj);
                // The parameter area is re-summed from whichever sections exist, without the extra
                // 35 used on first build.
                m_canshuObj.GetComponent<RectTransform>().sizeDelta = new Vector2(340, (basicTrans ? basicTrans.GetComponent<RectTransform>().sizeDelta.y : 0) + (advancedTrans ? advancedTrans.GetComponent<RectTransform>().sizeDelta.y : 0));
            }
            else
            {
                UIStyleTransPo(m_StyleObj.transform.parent.gameObject, -ms_obj);
                UIStyleLabelPo(-ms_obj);
                m_canshuObj.GetComponent<RectTransform>().sizeDelta = new Vector2(340, (basicTrans ? basicTrans.GetComponent<RectTransform>().sizeDelta.y : 0) + (advancedTrans ? advancedTrans.GetComponent<RectTransform>().sizeDelta.y : 0));
            }
            m_StyleObj.SetActive(m_ison);
        }
    }
    /// <summary>
    /// Each setter shows or hides its own widget from the model's parameters, and then the
    /// parameter panel is made visible.
    /// </summary>
    private void OnInit()
    {
        SetPlacement(zeroSubModels);    //放置方式
        SetCoverType(zeroSubModels);    //门盖关系
        SetOpenDoorDir(zeroSubModels);  //开门方向
        SetFitRule(zeroSubModels);      //结合规则

        parameterObj.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the style labels from scratch for zeroSubModels. The containers are zeroed first so
    /// that SetSortUI counts only the new children.
    /// </summary>
    public void StyleDataUpdate()
    {
        drawers.Clear();
        doors.Clear();
        //移除所有
        int labCount = styleLabelTrans.childCount;
        if (labCount > 0)
        {
            for (int i = labCount - 1; i >= 0; i--)
            {
                // DestroyImmediate removes each child at once, so the new labels, and the child
                // count SetSortUI reads, never include the old ones.
                DestroyImmediate(styleLabelTrans.GetChild(i).gameObject);
            }
        }
        styleLabelTrans.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        //获取相关内容
        var models = Singleton<ReadJson>.Instance.SetAllSubModels(zeroSubModels);   //当前柜子属性
        var type = new List<OneSubModels>();   //新的柜子类型
        var cateIDs = new List<int>();  //所有柜子cateId
        for (int i = 0; i < models.Count; i++)
        {
            cateIDs.Add(models[i].prodCatId);
        }
        // A model with a parent puts itself first, so it gets a label of its own category.
        if (zeroSubModels.parentModel != null) type.Add(zeroSubModels);    //赋值第一个柜子类型

        // Path for a selected model that is neither 1043 nor 498. The texture options block is
        // hidden and one label is made per category group.
        if (zeroSubModels.prodCatId != 1043 && zeroSubModels.prodCatId != 498)       //如果选中的不是抽屉
        {
            caizhiWenliObj.SetActive(false);
            if (cateIDs.Contains(1043))    //如果包含抽屉
            {
                // Only the first 1043 sub-model joins type, as the representative of its label.
                // The loop below collects every 1043 sub-model into drawers for that label's
                // click.
                var index = cateIDs.FindIndex(i => i.Equals(1043));
                type.Add(models[index]);
            }

            for (int i = 0; i < models.Count; i++)    //其他类型
            {
                if (models[i].prodCatId == 1043)
                {
                    drawers.Add(models[i]);
                }
            }
            //掩门
            bool isAdd = false; int temp = 0;
            for (int i = 0; i < models.Count; i++)
            {
                if (models[i].prodCatId == 498)
                {
                    // 498 sub-models whose parent is 1043 are left out, so doors nested inside
                    // drawers do not get the door label. temp keeps the last qualifying index, so
                    // the last such door represents the label.
                    if (models[i].parentModel == null || models[i].parentModel.prodCatId != 1043)
                    {
                        doors.Add(models[i]);
                        temp = i;
                        isAdd = true;
                    }
                }
            }
            if (isAdd)
            {
                type.Add(models[temp]);
            }

            //柜体
            if (zeroSubModels.parentModel == null && zeroSubModels.textureAvailable)
            {
                GameObject zero = Singleton<UIManager>.Instance.AddPrefabs(styleLabelTrans, "UIStyleLabel", Vector3.zero);
                UIStyleLabel zeroLable = zero.GetComponent<UIStyleLabel>();
                zeroLable.nameText.text = "柜体";

                zeroLable.btn.onClick.AddListener(() =>
                {
                    OnZeroStyleContent(zeroSubModels, zeroLable, zeroLable.parentTrans.gameObject, true);
                });
            }
            foreach (var item in type)
            {
                ContentCount(item, styleLabelTrans);
            }

        }
        // Path for a selected 1043 or 498 model. type here holds at most the selected model
        // itself, added above when it has a parent, so a top-level selection gets no
        // DrawDoorSpecial call.
        if (zeroSubModels.prodCatId == 1043 || zeroSubModels.prodCatId == 498)
        {

            if (zeroSubModels.prodCatId == 1043)
            {
                caizhiWenliObj.SetActive(true);
                // For a 1043 model, children 1 and 2 of the texture options block are hidden.
                // Children from index 3 onward are rebuilt, and indexes 0 to 2 are kept as the
                // fixed part.
                caizhiWenliObj.transform.GetChild(1).gameObject.SetActive(false);
                caizhiWenliObj.transform.GetChild(2).gameObject.SetActive(false);
                int len = caizhiWenliObj.transform.childCount;
                for (int i = len - 1; i >= 3; i--)
                {
                    DestroyImmediate(caizhiWenliObj.transform.GetChild(i).gameObject);
                }
                foreach (var item in type)
                {
                    DrawDoorSpecial(item, styleLabelTrans);
                }

            }
            else
            {
                caizhiWenliObj.SetActive(true);
                int len = caizhiWenliObj.transform.childCount;
                for (int i = len - 1; i >= 3; i--)
                {
                    DestroyImmediate(caizhiWenliObj.transform.GetChild(i).gameObject);
                }
                // textureAngleDegree "0" switches on toggle 1, "90" switches on toggle 2, and any
                // other value switches on toggle 3. texturePavingStyle "0" or "1" switches on
                // toggle 1 or 2, and other values leave those toggles as they are.
                foreach (var item in zeroSubModels.parameters.Values)
                {
                    //柜体材质  纹理排布样式
                    if (item.name == "textureAngleDegree")
                    {
                        if (item.value == "0")
                        {
                            caizhiWenliObj.transform.GetChild(1).GetChild(1).GetComponent<Toggle>().isOn = true;
                        }
                        else if (item.value == "90")
                        {
                            caizhiWenliObj.transform.GetChild(1).GetChild(2).GetComponent<Toggle>().isOn = true;
                        }
                        else
                        {
                            caizhiWenliObj.transform.GetChild(1).GetChild(3).GetComponent<Toggle>().isOn = true;
                        }
                    }
                    if (item.name == "texturePavingStyle")
                    {
                        if (item.value == "0")
                        {
                            caizhiWenliObj.transform.GetChild(2).GetChild(1).GetComponent<Toggle>().isOn = true;
                        }
                        else if (item.value == "1")
                        {
                            caizhiWenliObj.transform.GetChild(2).GetChild(2).GetComponent<Toggle>().isOn = true;
                        }
                    }
                }
                foreach (var item in type)
                {
                    DrawDoorSpecial(item, styleLabelTrans);
                }
            }
        }
        // Recomputes container heights after all labels have been added.
        SetSortUI();
    }

    public bool AllAttriEqual(List<OneSubModels> models)
    {
        return true;
    }

    /// <summary>
    /// Adds a label for a 1043 or 498 model whose click calls OnStyleContent. Every 441 sub-model
    /// then gets its own handle block inside caizhiWenliObj, holding one item. The handle fields
    /// keep the last block built, which the handle messages later resize.
    /// </summary>
    public void DrawDoorSpecial(OneSubModels drawOrdoor, Transform styleLableTrans)
    {
        if (drawOrdoor.prodCatId == 1043 || drawOrdoor.prodCatId == 498)
        {
            GameObject zero = Singleton<UIManager>.Instance.AddPrefabs(styleLabelTrans, "UIStyleLabel", Vector3.zero);
            UIStyleLabel zeroLable = zero.GetComponent<UIStyleLabel>();
            if (drawOrdoor.prodCatId == 1043)
            {
                zeroLable.nameText.text = "抽屉";

            }
            else if (drawOrdoor.prodCatId == 498)
            {
                zeroLable.nameText.text = "掩门";
            }

            zeroLable.btn.onClick.AddListener(() =>
            {
                OnStyleContent(drawOrdoor, zeroLable, zeroLable.parentTrans.gameObject, true);
            });
        }


        var models = Singleton<ReadJson>.Instance.SetAllSubModels(drawOrdoor);
        foreach (var data in models)
        {
            if (data.prodCatId == 441)
            {
                GameObject baoshou = Singleton<UIManager>.Instance.AddPrefabs(caizhiWenliObj.transform, "UIStyleBashou", Vector3.one);
                styleBaoshouHandel = baoshou;
                styleBashouTrans = baoshou.GetComponent<RectTransform>();
                UIStyleBashou baoshouScript = baoshou.GetComponent<UIStyleBashou>();

                // Opens the material window in handle mode with no source model or image.
                baoshouScript.addBtn.onClick.AddListener(() =>
                {
                    CommInter.OnOpenWindow(EnumList.PanelName.UIStyleMaterial, new UIStyleTypeData(0
                        , PartType.handle, AttrType.handle, null, null, null,
                        null), true, null, UIManager.UITrasType.DefUI);
                });
                baoshouScript.optionBtn.onClick.AddListener(() =>
                {
                    CommonUtils.SetErrorLog("把手全局设置按钮");
                });
                styleBaoShouAdd = baoshouScript.addBtn.gameObject;
                styleBasoshouItemTrans = baoshouScript.parentTrans;

                UIStyleBaShouItem baoshouItem = Singleton<UIManager>.Instance
                    .AddPrefabs(styleBasoshouItemTrans, "UIStyleBaShouItem", Vector3.one).GetComponent<UIStyleBaShouItem>();
                baoshouItem.InitData(data);
                // A handle item passed as the third argument routes the downloaded picture into
                // that item instead of a style row.
                GetIntroducePic(data, null, baoshouItem);

                // Sets the texture options block to the 282 height while it is active.
                SetBashouUI(false);
            }

        }
    }

    /// <summary>
    /// Makes one label per category representative and picks its text by prodCatId. For 1043 and
    /// 498 the shared drawers or doors list travels with the click. Other categories pass an empty
    /// but non-null list, so OnZeroStyleContent gathers no sub-models for them and relies on
    /// StyleContent2 with the model itself.
    /// </summary>
    public void ContentCount(OneSubModels model, Transform styleLabelTrans)
    {
        List<OneSubModels> tempModel = new List<OneSubModels>();
        GameObject zero = Singleton<UIManager>.Instance.AddPrefabs(styleLabelTrans, "UIStyleLabel", Vector3.zero);
        UIStyleLabel zeroLable = zero.GetComponent<UIStyleLabel>();
        if (model.prodCatId == 1043)
        {
            zeroLable.nameText.text = "抽屉";
            tempModel = drawers;
        }
        else if (model.prodCatId == 498)
        {
            zeroLable.nameText.text = "掩门";
            tempModel = doors;
        }
        else if (model.prodCatId == 957)
        {
            zeroLable.nameText.text = "空间组合";
        }
        else if (model.prodCatId == 713)
        {
            zeroLable.nameText.text = "板件";
        }
        else if (model.prodCatId == 953)
        {
            zeroLable.nameText.text = "装饰线";
        }
        else if (model.prodCatId == 799)
        {
            zeroLable.nameText.text = "门芯";
        }
        else if (model.prodCatId == 580)
        {
            zeroLable.nameText.text = "衣通";
        }
        else if (model.prodCatId == 712)
        {
            zeroLable.nameText.text = "楣板";
        }
        else if (model.prodCatId == 717)
        {
            zeroLable.nameText.text = "内嵌柜";
        }
        else if (model.prodCatId == 441)
        {
            zeroLable.nameText.text = "把手";
        }
        else if (model.prodCatId == 2000 || model.prodCatId == 988)
        {
            zeroLable.nameText.text = "五金电器";
        }
        // isSame is true when every listed model has the same obsBrandGoodId as the
        // representative, and also when the list is empty. It is worked out once, when the label
        // is created.
        bool isSame = true;
        foreach (var item in tempModel)
        {
            if (item.obsBrandGoodId != model.obsBrandGoodId)
                isSame = false;
        }
        zeroLable.btn.onClick.AddListener(() =>
        {
            OnZeroStyleContent(model, zeroLable, zeroLable.parentTrans.gameObject, isSame, tempModel);
        });

    }

    /// <summary>
    /// The pointer leaving or entering the panel clears or sets is_Drag and broadcasts the matching
    /// OnEditorAttributeDrag flag.
    /// </summary>
    private void OnExit(GameObject go)
    {
        is_Drag = false;
        MessageInterface<OnEditorAttributeDrag>.Dispatch(
            new OnEditorAttributeDrag { arg_ison = false }
        );
    }

    private void OnEnter(GameObject go)
    {
        is_Drag = true;
        MessageInterface<OnEditorAttributeDrag>.Dispatch(
            new OnEditorAttributeDrag { arg_ison = true }
        );
    }

    private void OnEditorAttributeArg(OnEditorAttribute arg)
    {
    }
    private void OnOffgroundArg(OnOffground arg)
    {
        if (mInput[4])
        {
            mInput[4].text = (arg.offground).ToString();
        }
    }

    /// <summary>
    /// Only top-level models show the placement panel. With no location parameter the dropdown is
    /// set to 1. A first location of "3" sets it to 0, and any other value leaves it as it was.
    /// </summary>
    private void SetPlacement(OneSubModels sub)     //放置方式
    {
        var temp = new List<UIEditorAttrPanelDataItem>();
        foreach (var item in sub.parameters.Values)
        {
            if (item.name == "location")        //放置方式
            {
                temp.Add(item);
            }
        }
        if (sub.parentModel == null)
        {
            placementMethodPanel.SetActive(true);
            if (temp.Count == 0)
            {
                placementMethodPanel.transform.Find("Dropdown").GetComponent<Dropdown>().value = 1;
            }
            else if (temp.Count > 0)
            {
                if (temp[0].value == 3.ToString())        //网格地面平滑
                    placementMethodPanel.transform.Find("Dropdown").GetComponent<Dropdown>().value = 0;
            }

        }
        else
        {
            placementMethodPanel.SetActive(false);
        }
    }

    /// <summary>
    /// For a 498 model the panel is shown and filled only when an openDirection parameter exists,
    /// and the parsed number becomes the dropdown index. int.Parse throws on a non-numeric value. A
    /// 498 model without the parameter leaves the panel in its previous state.
    /// </summary>
    private void SetOpenDoorDir(OneSubModels sub)   //开门方向
    {
        if (sub.prodCatId == 498)
        {
            foreach (var item in sub.parameters.Values)
            {
                if (item.name == "openDirection")       //开门方向
                {
                    kaimenDir.SetActive(true);
                    kaimenDir.transform.Find("Dropdown").GetComponent<Dropdown>().value = int.Parse(item.value);
                }
            }

        }
        else
        {
            kaimenDir.SetActive(false);
        }
    }

    /// <summary>
    /// Applies to 1043, to 712, and to 498 models not nested in a 1043. A coverType parameter sets
    /// the dropdown index by parsing its value. Matching models without that parameter leave the
    /// panel as it was.
    /// </summary>
    private void SetCoverType(OneSubModels sub)     //门盖关系
    {

        if (sub.prodCatId == 1043 || sub.prodCatId == 712 || (sub.prodCatId == 498 && (sub.parentModel == null || sub.parentModel.prodCatId != 1043)))        //盖住  全盖  空包
        {
            foreach (var item in sub.parameters.Values)
            {
                if (item.name == "coverType")       //门盖关系
                {
                    coverType.SetActive(true);
                    coverType.transform.Find("Dropdown").GetComponent<Dropdown>().value = int.Parse(item.value);
                }
            }

        }
        else
        {
            coverType.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the first fit parameter's raw value as text, or hides the widget when there is none.
    /// </summary>
    private void SetFitRule(OneSubModels sub)       //结合规则
    {
        var temp = new List<UIEditorAttrPanelDataItem>();
        foreach (var item in sub.parameters.Values)
        {
            if (item.name == "fit")
            {
                temp.Add(item);
            }
        }
        if (temp.Count != 0)
        {
            fitRule.SetActive(true);
            fitRule.transform.Find("Text").GetComponent<Text>().text = temp[0].value;
        }
        else
        {
            fitRule.SetActive(false);
        }
    }

    /// <summary>
    /// Grows or shrinks the handle block by 72 as the direction message turns on or off.
    /// </summary>
    private void OnIsHandPoDirArg(OnIsHandPoDir arg)
    {
        if (arg.arg_ison)    //增加空间size
        {
            UIBaoShouPo(baoshouNext);
        }
        else
        {
            UIBaoShouPo(-baoshouNext);
        }
    }

    /// <summary>
    /// Needs a handle block built by DrawDoorSpecial. An add replaces any existing first item: it
    /// shrinks by 112 and then grows by 112 in OnAddHandleComm, a net change of zero, and then
    /// hides the add button. A delete shows the add button again and shrinks the block by 112.
    /// </summary>
    private void OnEditHandle(OnEditHandle arg)
    {
        if (arg.arg_type == EditHandleType.add)
        {
            if (styleBasoshouItemTrans.childCount > 0)
            {
                // DestroyImmediate takes the old item out of the hierarchy before the new one is
                // added, so the item container holds only the new one.
                DestroyImmediate(((Transform)styleBasoshouItemTrans.transform.GetChild(0)).gameObject);//如果存在 移除
                UIBaoShouPo(-baoshouItemValue);
            }

            OnAddHandleComm(arg);  ////添加操作
            MessageInterface<OnIsHandle>.Dispatch(new OnIsHandle { arg_ison = false });
        }
        else if (arg.arg_type == EditHandleType.delete)
        {
            MessageInterface<OnIsHandle>.Dispatch(new OnIsHandle { arg_ison = true });
            UIBaoShouPo(-baoshouItemValue);
        }
        SetSortUI();
    }

    /// <summary>
    /// The position enum value is used as an index into positionTogg. An angle of 0 or 180 switches
    /// on direction toggle 0, 90 or 270 switches on toggle 1, and other angles change neither. The
    /// first two distances go into the two position inputs.
    /// </summary>
    private GameObject OnAddHandleComm(OnEditHandle editHand)
    {
        GameObject m_BaoshouItem = Singleton<UIManager>.Instance
            .AddPrefabs(styleBasoshouItemTrans, "UIStyleBaShouItem", Vector3.one);
        UIStyleBaShouItem baoshouItem = m_BaoshouItem.GetComponent<UIStyleBaShouItem>();

        if (editHand.arg_rawImg != null)
        {
            baoshouItem.img.texture = editHand.arg_rawImg;
        }

        UIBaoShouPo(baoshouItemValue);//更新把手高度

        baoshouItem.positionTogg[(int)editHand.arg_position].isOn = true;

        int m_angle = editHand.arg_angle;
        if (m_angle == 0 || m_angle == 180)
        {
            baoshouItem.directionTogg[0].isOn = true;
        }
        else if (m_angle == 90 || m_angle == 270)
        {
            baoshouItem.directionTogg[1].isOn = true;
        }
        baoshouItem.arg_obj = editHand.arg_obj;
        baoshouItem.po_Input[0].text = editHand.arg_dist[0].ToString();
        baoshouItem.po_Input[1].text = editHand.arg_dist[1].ToString();
        return m_BaoshouItem;
    }


    /// <summary>
    /// OnEditHandle sends false after an add and true after a delete, so this handler hides or
    /// shows the add button.
    /// </summary>
    private void OnIsHandleArg(OnIsHandle arg)
    {
        if (styleBaoShouAdd != null)
        {
            styleBaoShouAdd.gameObject.SetActive(arg.arg_ison);
        }
    }


    /// <summary>
    /// On the first click, sub-models are grouped by prodCatId into a dictionary that StyleContent1
    /// turns into rows. The 抽屉 label keeps 1043, 498 and 953, and the 掩门 label keeps 498, 441 and
    /// 953. Empty groups are never added, so StyleContent1 can always read element 0. A label with
    /// any other text builds nothing and keeps its flag set.
    /// </summary>
    public void OnStyleContent(OneSubModels model, UIStyleLabel label, GameObject m_StyleObj, bool equal/*是否相同*/)
    {
        var models = Singleton<ReadJson>.Instance.SetAllSubModels(model);
        if (label.styleLableFlag)
        {
            Dictionary<int, List<OneSubModels>> DD = new Dictionary<int, List<OneSubModels>>();
            // These locals hide the fields of the same name. Under the 掩门 label, drawers collects
            // 498 models and doors collects 441 models.
            var drawers = new List<OneSubModels>();
            var doors = new List<OneSubModels>();
            var jinggang = new List<OneSubModels>();
            if (label.nameText.text == "抽屉")
            {
                label.styleLableFlag = !label.styleLableFlag;
                for (int i = 0; i < models.Count; i++)
                {
                    if (models[i].prodCatId == 1043)
                    {
                        drawers.Add(models[i]);
                    }
                    else if (models[i].prodCatId == 498)
                    {
                        doors.Add(models[i]);
                    }
                    else if (models[i].prodCatId == 953)
                    {
                        jinggang.Add(models[i]);
                    }

                }
                if (drawers.Count != 0) DD.Add(1043, drawers);
                if (doors.Count != 0) DD.Add(498, doors);
                if (jinggang.Count != 0) DD.Add(953, jinggang);
            }
            else if (label.nameText.text == "掩门")
            {
                label.styleLableFlag = !label.styleLableFlag;
                for (int i = 0; i < models.Count; i++)
                {
                    if (models[i].prodCatId == 498)
                    {
                        drawers.Add(models[i]);
                    }
                    else if (models[i].prodCatId == 441)
                    {
                        doors.Add(models[i]);
                    }
                    else if (models[i].prodCatId == 953)
                    {
                        jinggang.Add(models[i]);
                    }
                }
                if (drawers.Count != 0) DD.Add(498, drawers);
                if (doors.Count != 0) DD.Add(441, doors);
                if (jinggang.Count != 0) DD.Add(953, jinggang);
            }

            StyleContent1(m_StyleObj, DD);
        }
        else
        {
            // Later clicks move by 134 per existing row, for example 402 for three rows, then flip
            // the container's visibility.
            int m_cout = m_StyleObj.transform.childCount;
            float ms_obj = m_cout * styleLabelValue;
            bool m_ison = !m_StyleObj.activeSelf;
            if (m_ison)
            {
                UIStyleTransPo(m_StyleObj.transform.parent.gameObject, ms_obj);
                UIStyleLabelPo(ms_obj);
            }
            else
            {
                UIStyleTransPo(m_StyleObj.transform.parent.gameObject, -ms_obj);
                UIStyleLabelPo(-ms_obj);
            }
            m_StyleObj.SetActive(m_ison);
        }
        SetSortUI();
    }
    /// <summary>
    /// DD, when given, lists the group members, and their sub-models are joined into one list.
    /// Without DD, the sub-models of subModel are used.
    /// </summary>
    public void OnZeroStyleContent(OneSubModels subModel, UIStyleLabel label, GameObject m_StyleObj, bool equal, List<OneSubModels> DD = null)
    {
        List<OneSubModels> models = new List<OneSubModels>();
        if (DD != null)
        {
            foreach (var item in DD)
            {
                // Concat plus ToList builds a fresh list on each pass, so earlier members'
                // sub-models come first.
                models = models.Concat(Singleton<ReadJson>.Instance.SetAllSubModels(item)).ToList();
            }
        }
        else
        {
            models = Singleton<ReadJson>.Instance.SetAllSubModels(subModel);
        }

        if (label.styleLableFlag)
        {
            Dictionary<int, List<OneSubModels>> tempModel = new Dictionary<int, List<OneSubModels>>();
            var drawers = new List<OneSubModels>();
            var doors = new List<OneSubModels>();
            var jinggang = new List<OneSubModels>();
            if (label.nameText.text == "抽屉")
            {
                label.styleLableFlag = !label.styleLableFlag;
                for (int i = 0; i < models.Count; i++)
                {
                    if (models[i].prodCatId == 1043)
                    {
                        drawers.Add(models[i]);
                    }
                    else if (models[i].prodCatId == 498)
                    {
                        doors.Add(models[i]);
                    }
                    else if (models[i].prodCatId == 953)
                    {
                        jinggang.Add(models[i]);
                    }

                }
                if (drawers.Count != 0) tempModel.Add(1043, drawers);
                if (doors.Count != 0) tempModel.Add(498, doors);
                if (jinggang.Count != 0) tempModel.Add(953, jinggang);
            }
            else if (label.nameText.text == "掩门")
            {
                label.styleLableFlag = !label.styleLableFlag;
                for (int i = 0; i < models.Count; i++)
                {
                    if (models[i].prodCatId == 498)
                    {
                        drawers.Add(models[i]);
                    }
                    else if (models[i].prodCatId == 441)
                    {
                        doors.Add(models[i]);
                    }
                    else if (models[i].prodCatId == 953)
                    {
                        jinggang.Add(models[i]);
                    }
                }
                if (drawers.Count != 0) tempModel.Add(498, drawers);
                if (doors.Count != 0) tempModel.Add(441, doors);
                if (jinggang.Count != 0) tempModel.Add(953, jinggang);
            }

            // Runs for every label. Under 柜体 or the single-model labels tempModel is empty, so
            // this adds no rows and only the blocks below add content.
            StyleContent1(m_StyleObj, tempModel);
            // The 柜体 label gets a single material row for subModel, and that row's window also
            // receives targetGo.
            if (label.nameText.text == "柜体")
            {
                label.styleLableFlag = !label.styleLableFlag;
                {
                    GameObject m_style = Singleton<UIManager>.Instance.AddPrefabs(m_StyleObj.transform, "UIStyleContent", Vector3.one);
                    UIStyleCotent _stylecotent = m_style.GetComponent<UIStyleCotent>();

                    _stylecotent.titleLab.text = "材质";

                    _stylecotent.nameLab.text = subModel.textureName;
                    GetTexture(subModel, _stylecotent);

                    _stylecotent.btn.onClick.AddListener(() =>
                    {
                        Debug.Log(subModel.ToString());
                        CommInter.OnOpenWindow(EnumList.PanelName.UIStyleMaterial, new UIStyleTypeData(subModel,
                            AttrType.material, _stylecotent.img, _stylecotent.nameLab
                            , _stylecotent.gameObject, targetGo), true, null, UIManager.UITrasType.DefUI);

                    });

                    // One row's step of 134. The parent label grows by 134 and the label container
                    // by 268, because UIStyleTransPo also calls UIStyleLabelPo.
                    UIStyleTransPo(m_StyleObj.transform.parent.gameObject, styleLabelValue);
                    UIStyleLabelPo(styleLabelValue);
                }
            }
            // These single-model labels skip grouping and hand the label's own model to
            // StyleContent2.
            if (label.nameText.text == "板件" || label.nameText.text == "装饰线" || label.nameText.text == "门芯" || label.nameText.text == "把手" ||
                label.nameText.text == "空间组合" || label.nameText.text == "衣通" || label.nameText.text == "楣板" || label.nameText.text == "内嵌柜"
                || label.nameText.text == "五金电器") //除抽屉和掩门分割
            {
                label.styleLableFlag = !label.styleLableFlag;
                StyleContent2(subModel, m_StyleObj);
            }

        }
        else
        {
            // Same show and hide step as in OnStyleContent, 134 per existing row.
            int m_cout = m_StyleObj.transform.childCount;
            float ms_obj = m_cout * styleLabelValue;
            bool m_ison = !m_StyleObj.activeSelf;
            if (m_ison)
            {
                UIStyleTransPo(m_StyleObj.transform.parent.gameObject, ms_obj);
                UIStyleLabelPo(ms_obj);
            }
            else
            {
                UIStyleTransPo(m_StyleObj.transform.parent.gameObject, -ms_obj);
                UIStyleLabelPo(-ms_obj);
            }
            m_StyleObj.SetActive(m_ison);
        }
        SetSortUI();
    }

    /// <summary>
    /// Adds one style row per category key, and a material row when that key's first model has
    /// a texture. Each row grows the containers by styleLabelValue (134). With two keys and a
    /// texture that makes four rows, or 536 units.
    /// </summary>
    public void StyleContent1(GameObject m_StyleObj, Dictionary<int, List<OneSubModels>> DD)    //除柜体画抽屉门把手  样式材质  柜体单独
    {
        // The keys are copied into a list so that each click handler can look up its category by
        // index.
        List<int> keys = new List<int>();
        foreach (var item in DD.Keys)
        {
            keys.Add(item);
        }
        for (int i = 0; i < keys.Count; i++)
        {
            // A C# for loop has one shared i, so each handler captures its own copy j. Without the
            // copy, every handler would read i after the loop had finished, which is past the last
            // key.
            int j = i;
            GameObject m_style = Singleton<UIManager>.Instance.AddPrefabs(m_StyleObj.transform, "UIStyleContent", Vector3.one);
            UIStyleCotent _stylecotent = m_style.GetComponent<UIStyleCotent>();
            Debug.Log(DD[keys[i]].Count);
            _stylecotent.nameLab.text = DD[keys[i]][0].modelName;
            GetIntroducePic(DD[keys[i]][0], _stylecotent);
            _stylecotent.btn.onClick.AddListener(() =>
            {
                if (keys[j] == 1043)
                {
                    // Each category opens the common material window with a query made from
                    // goods_by_cate plus its own suffix, and passes the whole group. Keys without
                    // a branch here make a row whose click does nothing.
                    CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(IUrl._instance.goods_by_cate + "&model_type=" + 46, _stylecotent.img, DD[keys[j]])
                        , true, null, UIManager.UITrasType.DefUI);
                }
                else if (keys[j] == 498)
                {
                    CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(IUrl._instance.goods_by_cate + "&model_type=" + 21, _stylecotent.img, DD[keys[j]])
                        , true, null, UIManager.UITrasType.DefUI);
                }
                else if (keys[j] == 953)
                {
                    CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(IUrl._instance.goods_by_cate + "2124", _stylecotent.img, DD[keys[j]])
                        , true, null, UIManager.UITrasType.DefUI);
                }
                else if (keys[j] == 799)
                {
                    CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(IUrl._instance.goods_by_cate + "2056", _stylecotent.img, DD[keys[j]])
                        , true, null, UIManager.UITrasType.DefUI);
                }
                else if (keys[j] == 441)
                {
                    CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(IUrl._instance.goods_by_cate + "&model_type=" + 132, _stylecotent.img, DD[keys[j]])
                        , true, null, UIManager.UITrasType.DefUI);
                }


            });

            // 441 gets a style title but no material title below, so its material row keeps the
            // prefab's title text.
            if (keys[i] == 1043)
            {
                _stylecotent.titleLab.text = "抽屉样式";
            }
            if (keys[i] == 498)
            {
                _stylecotent.titleLab.text = "掩门样式";
            }
            if (keys[i] == 799)
            {
                _stylecotent.titleLab.text = "门芯样式";
            }
            if (keys[i] == 953)
            {
                _stylecotent.titleLab.text = "装饰线样式";
            }
            if (keys[i] == 441)
            {
                _stylecotent.titleLab.text = "把手样式";
            }
            // Each row adds 134 to the parent label and, through the double call, 268 to the label
            // container.
            UIStyleTransPo(m_StyleObj.transform.parent.gameObject, styleLabelValue);
            UIStyleLabelPo(styleLabelValue);

            // The texture check and the material data use the row's own key, so each material
            // row shows its own group's texture.
            if (DD[keys[i]][0].textureAvailable)
            {
                GameObject _m_style = Singleton<UIManager>.Instance.AddPrefabs(m_StyleObj.transform, "UIStyleContent", Vector3.one);
                UIStyleCotent _stylecotent2 = _m_style.GetComponent<UIStyleCotent>();

                if (keys[i] == 1043)
                {
                    _stylecotent2.titleLab.text = "抽屉材质";
                }
                if (keys[i] == 498)
                {
                    _stylecotent2.titleLab.text = "掩门材质";
                }
                if (keys[i] == 799)
                {
                    _stylecotent2.titleLab.text = "门芯材质";
                }
                if (keys[i] == 953)
                {
                    _stylecotent2.titleLab.text = "装饰线材质";
                }
                _stylecotent2.nameLab.text = DD[keys[i]][0].textureName;
                GetTexture(DD[keys[i]][0], _stylecotent2);

                _stylecotent2.btn.onClick.AddListener(() =>
                {
                    //// 添加材质
                    CommInter.OnOpenWindow(EnumList.PanelName.UIStyleMaterial,
                        new UIStyleTypeData(DD[keys[j]][0], AttrType.material, _stylecotent2.img, _stylecotent2.nameLab, _stylecotent2.gameObject, null)
                        , true, null, UIManager.UITrasType.DefUI);
                });

                UIStyleTransPo(m_StyleObj.transform.parent.gameObject, styleLabelValue);
                UIStyleLabelPo(styleLabelValue);
            }
        }

    }

    /// <summary>
    /// Maps a category to the model_type passed to CommStyleContent. Several categories share 407.
    /// A category not listed adds nothing.
    /// </summary>
    public void StyleContent2(OneSubModels sub, GameObject m_StyleObj)
    {

        {
            if (sub.prodCatId == 713)
            {
                CommStyleContent(sub, m_StyleObj, 27);
            }
            if (sub.prodCatId == 953)
            {
                CommStyleContent(sub, m_StyleObj, 410);
            }
            if (sub.prodCatId == 957)
            {
                CommStyleContent(sub, m_StyleObj, 44);
            }
            if (sub.prodCatId == 580)
            {
                CommStyleContent(sub, m_StyleObj, 408);
            }
            if (sub.prodCatId == 799)
            {
                CommStyleContent(sub, m_StyleObj, 407);
            }
            if (sub.prodCatId == 712)
            {
                CommStyleContent(sub, m_StyleObj, 409);
            }
            if (sub.prodCatId == 441)
            {
                CommStyleContent(sub, m_StyleObj, 407);
            }
            if (sub.prodCatId == 717)
            {
                CommStyleContent(sub, m_StyleObj, 405);
            }
            if (sub.prodCatId == 2000 || sub.prodCatId == 988)
            {
                CommStyleContent(sub, m_StyleObj, 407);
            }
        }
    }



    /// <summary>
    /// Adds a style row named by modelBrandGoodName whose click opens the common material window
    /// with a one-item list. A second material row is added only when the model has a texture, and
    /// each row grows the containers by the 134 step.
    /// </summary>
    public void CommStyleContent(OneSubModels sub, GameObject m_StyleObj, int CateID)
    {
        List<OneSubModels> subs = new List<OneSubModels>();
        subs.Add(sub);
        GameObject m_style = Singleton<UIManager>.Instance.AddPrefabs(m_StyleObj.transform, "UIStyleContent", Vector3.one);
        UIStyleCotent _stylecotent = m_style.GetComponent<UIStyleCotent>();

        _stylecotent.titleLab.text = "样式";
        GetIntroducePic(sub, _stylecotent);


        _stylecotent.nameLab.text = sub.modelBrandGoodName;

        _stylecotent.btn.onClick.AddListener(() =>
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(IUrl._instance.goods_by_cate + "&model_type=" + CateID
            , _stylecotent.img, subs), true, null, UIManager.UITrasType.DefUI);
        });

        UIStyleTransPo(m_StyleObj.transform.parent.gameObject, styleLabelValue);
        UIStyleLabelPo(styleLabelValue);
        if (sub.textureAvailable)
        {
            GameObject mogameObject = Singleton<UIManager>.Instance.AddPrefabs(m_StyleObj.transform, "UIStyleContent", Vector3.one);
            UIStyleCotent _stylecotent2 = mogameObject.GetComponent<UIStyleCotent>();
            _stylecotent2.titleLab.text = "材质";
            _stylecotent2.nameLab.text = sub.textureName;
            GetTexture(sub, _stylecotent2);

            _stylecotent2.btn.onClick.AddListener(() =>
            {
                CommInter.OnOpenWindow(EnumList.PanelName.UIStyleMaterial, new UIStyleTypeData(sub, AttrType.material,
                    _stylecotent2.img, _stylecotent2.nameLab, _stylecotent2.gameObject, null), true, null, UIManager.UITrasType.DefUI);
            });

            UIStyleTransPo(m_StyleObj.transform.parent.gameObject, styleLabelValue);
            UIStyleLabelPo(styleLabelValue);
        }
    }


    /// <summary>
    /// Clears the scene selection before closing this window.
    /// </summary>
    private void OnClose()
    {
        SelecteUtil.UnSelecteAll();
        CommInter.OnCloseWindow(EnumList.PanelName.UICommonAttribute, true);
    }
    /// <summary>
    /// The coroutine runs through SystemEvt, not through this component.
    /// </summary>
    private void GetTexture(OneSubModels sub, UIStyleCotent content)
    {
        SystemEvt.StartCoroutineAction(TextureRead(sub, content));
    }

    /// <summary>
    /// A handle item, when passed, receives the picture. Otherwise the style row does.
    /// </summary>
    private void GetIntroducePic(OneSubModels sub, UIStyleCotent content, UIStyleBaShouItem bashou = null)
    {
        if (bashou)
        {
            SystemEvt.StartCoroutineAction(IntroducePicRead(sub, null, bashou));
        }
        else
        {
            SystemEvt.StartCoroutineAction(IntroducePicRead(sub, content));
        }

    }

    /// <summary>
    /// Two requests in sequence. The goods info lookup uses textureObsBrandGoodId and the login
    /// token. A response containing "code" and "data" with code "200" gives the image address from
    /// data.img, and any other response falls back to a fixed image address. A failed first request
    /// leaves the row's image unchanged.
    /// </summary>
    IEnumerator TextureRead(OneSubModels sub, UIStyleCotent content)
    {
        string url = IUrl._instance.goods_info + "&token=" + LoginSucces.tokens + "&id=" + sub.textureObsBrandGoodId;
        var www = UnityWebRequest.Get(url);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        if (www.isDone && www.error == null)
        {
            string m_url = "";
            if (www.downloadHandler.text.Contains("code") && www.downloadHandler.text.Contains("data"))
            {
                JsonData jsonD = JsonMapper.ToObject(www.downloadHandler.text);
                if ((jsonD["code"]).ToString() == "200")
                {
                    m_url = jsonD["data"]["img"].ToString();
                }
                else
                {
                    m_url = "http://images.catalog.example/upload/2018/05/29/201805291450348900.jpg";
                }
            }
            else
            {
                m_url = "http://images.catalog.example/upload/2018/05/29/201805291450348900.jpg";
            }

            // The texture download request is disposed by the using block once its texture has
            // been read.
            using (UnityWebRequest wt = UnityWebRequestTexture.GetTexture(m_url))
            {
                CommonUtils.SendHead(wt);
                yield return wt.SendWebRequest();
                if (wt.isDone && wt.error == null)
                {
                    content.img.texture = DownloadHandlerTexture.GetContent(wt);
                }
            }
        }
    }
    /// <summary>
    /// Same two-step load as TextureRead, except that it looks up obsBrandGoodId and writes into a
    /// handle item when one is given.
    /// </summary>
    IEnumerator IntroducePicRead(OneSubModels sub, UIStyleCotent content, UIStyleBaShouItem bashou = null)
    {
        string url = IUrl._instance.goods_info + "&id=" + sub.obsBrandGoodId + "&token=" + LoginSucces.tokens;
        var www = UnityWebRequest.Get(url);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        if (www.isDone && www.error == null)
        {
            string m_url = "";
            if (www.downloadHandler.text.Contains("code") && www.downloadHandler.text.Contains("data"))
            {
                JsonData jsonD = JsonMapper.ToObject(www.downloadHandler.text);
                if ((jsonD["code"]).ToString() == "200")
                {
                    m_url = jsonD["data"]["img"].ToString();
                }
                else
                {
                    m_url = "http://images.catalog.example/upload/2018/05/29/201805291450348900.jpg";
                }
            }
            else
            {
                m_url = "http://images.catalog.example/upload/2018/05/29/201805291450348900.jpg";
            }

            using (UnityWebRequest wt = UnityWebRequestTexture.GetTexture(m_url))
            {
                CommonUtils.SendHead(wt);
                yield return wt.SendWebRequest();
                if (wt.isDone && wt.error == null)
                {
                    if (bashou)
                    {
                        bashou.img.texture = DownloadHandlerTexture.GetContent(wt);
                    }
                    else
                    {
                        content.img.texture = DownloadHandlerTexture.GetContent(wt);
                    }
                }
            }
        }
    }


    /// <summary>
    /// The label container height becomes the sum of its children's heights, and the style panel
    /// gets 50 more at width 340. For example, children of 134, 402 and 50 give 586 and 636. This
    /// overwrites any drift left by the step-by-step adjustments.
    /// </summary>
    private void SetSortUI()
    {
        float y = 0;
        for (int i = 0; i < styleLabelTrans.childCount; i++)
        {
            y += styleLabelTrans.GetChild(i).GetComponent<RectTransform>().sizeDelta.y;
        }
        styleLabelTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(0, y);
        styleRepRectTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(340, y + 50);
    }
    /// <summary>
    /// 把手是否存在
    /// </summary>
    /// <param name="show"></param>
    public void SetBashouUI(bool show)
    {
        if (!show)
        {
            if (caizhiWenliObj.activeInHierarchy)
            {
                caizhiWenliObj.GetComponent<RectTransform>().sizeDelta = new Vector2(340, 282);
            }
        }
        else
        {
            if (caizhiWenliObj.activeInHierarchy)
            {
                caizhiWenliObj.GetComponent<RectTransform>().sizeDelta = new Vector2(340, 352);
            }
        }
    }

    /// <summary>
    /// Adds m_y to the label container height and keeps the width. A negative value shrinks it.
    /// </summary>
    void UIStyleLabelPo(float m_y)
    {
        Vector2 labV = styleLabelTrans.GetComponent<RectTransform>().sizeDelta;
        styleLabelTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(labV.x, labV.y + m_y);
    }
    /// <summary>
    /// Same adjustment for the current handle block. styleBashouTrans must already be set.
    /// </summary>
    void UIBaoShouPo(float m_y)
    {
        Vector2 BaV = styleBashouTrans.GetComponent<RectTransform>().sizeDelta;
        styleBashouTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(BaV.x, BaV.y + m_y);
    }
    /// <summary>
    /// Resizes the given object and then the label container by the same amount. Callers that also
    /// call UIStyleLabelPo move the container twice.
    /// </summary>
    void UIStyleTransPo(GameObject m_obj, float m_y)
    {
        Vector2 V = m_obj.GetComponent<RectTransform>().sizeDelta;
        m_obj.GetComponent<RectTransform>().sizeDelta = new Vector2(V.x, V.y + m_y);
        UIStyleLabelPo(m_y);
    }

    #region MyRegion
    /// <summary>
    /// Subscriptions are added on every enable and removed in OnDestroy. Each enable first removes
    /// any earlier copy, so each handler is held once.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        // Both arrays are replaced with empty ones on each enable, dropping any earlier entries.
        mSlider = new Slider[5];
        mInput = new InputField[5];

        MessageInterface<OnEditHandle>.msgHandler -= OnEditHandle;
        MessageInterface<OnIsHandle>.msgHandler -= OnIsHandleArg;
        MessageInterface<OnEditorAttribute>.msgHandler -= OnEditorAttributeArg;
        MessageInterface<OnOffground>.msgHandler -= OnOffgroundArg;
        MessageInterface<OnIsHandPoDir>.msgHandler -= OnIsHandPoDirArg;
        MessageInterface<EndDestroyObj>.msgHandler -= OnEndDestroyObj;

        MessageInterface<OnEditHandle>.msgHandler += OnEditHandle;         /////手工添加把手attr
        MessageInterface<OnIsHandle>.msgHandler += OnIsHandleArg;          /////锁定右键复原 item
        MessageInterface<OnEditorAttribute>.msgHandler += OnEditorAttributeArg;   /////当前物体的旋转角度
        MessageInterface<OnOffground>.msgHandler += OnOffgroundArg;        ////是否显示Y轴偏移量
        MessageInterface<OnIsHandPoDir>.msgHandler += OnIsHandPoDirArg;     /////判断把手方向

        MessageInterface<EndDestroyObj>.msgHandler += OnEndDestroyObj;
        MessageInterface<ChangeAdvAttr>.msgHandler += OnChangeAdvAttr;

    }
    protected override void OnDestroy()
    {
        // Removes the seven handlers that OnEnable adds.
        base.OnDestroy();
        MessageInterface<OnEditHandle>.msgHandler -= OnEditHandle;         /////手工添加把手attr
        MessageInterface<OnIsHandle>.msgHandler -= OnIsHandleArg;          /////锁定右键复原 item
        MessageInterface<OnEditorAttribute>.msgHandler -= OnEditorAttributeArg;   /////当前物体的旋转角度
        MessageInterface<OnOffground>.msgHandler -= OnOffgroundArg;        ////是否显示Y轴偏移量
        MessageInterface<OnIsHandPoDir>.msgHandler -= OnIsHandPoDirArg;     /////判断把手方向

        MessageInterface<EndDestroyObj>.msgHandler -= OnEndDestroyObj;
        MessageInterface<ChangeAdvAttr>.msgHandler -= OnChangeAdvAttr;
    }

    private int m_RetainID;
    private MessageDef.ParaAttr m_newParaAttr;
    /// <summary>
    /// Passing true keeps the style panels and resets only the parameter area height. The incoming
    /// attribute is stored afterwards in m_newParaAttr.
    /// </summary>
    private void OnChangeAdvAttr(ChangeAdvAttr arg)
    {
        OnCleanAttibute(true, m_RetainID);
        m_newParaAttr = arg.arg_attr;
    }



    private void OnEndDestroyObj(EndDestroyObj arg)
    {
        // The coroutine yields one frame before it calls the stop action.
        SystemEvt.StartCoroutineAction(EndDestroyObj(arg.arg_index));
    }

    IEnumerator EndDestroyObj(int m_index)
    {
        yield return null;

        SystemEvt.StopCorouttineAction(EndDestroyObj(m_index));
    }

    /// <summary>
    /// A full clean drops the handle reference, deletes style panel children after the first two,
    /// and deletes every label child, resetting the label height to zero. Both modes then set the
    /// parameter area to 0 by 224.
    /// </summary>
    private void OnCleanAttibute(bool m_OnlyClenCanshu = false, int m_index = -1)
    {
        if (!m_OnlyClenCanshu)
        {
            styleBaoshouHandel = null;
            #region 通用 样式面板
            int reCount = styleRepRectTrans.childCount;
            if (reCount > 2)
            {
                for (int i = reCount - 1; i >= 2; i--)
                {
                    // DestroyImmediate keeps the child indexes valid while the loop counts down to
                    // index 2.
                    DestroyImmediate(styleRepRectTrans.GetChild(i).gameObject);
                }
            }

            int labCount = styleLabelTrans.childCount;
            if (labCount > 0)
            {
                for (int i = labCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(styleLabelTrans.GetChild(i).gameObject);
                }
            }
            styleLabelTrans.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            #endregion

        }
        //参数菜单
        m_canshuObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 224);

    }
    #endregion
}
