/*
 * Wires the editor's top toolbar. Start binds each button and the vertex colour field to a
 * handler, and each non-empty drawing handler first dispatches a WriteInCountly message tagged
 * with its CountlyType and then switches the matching UModelerEditor tool. The view buttons go
 * through UModelerEditor.Switch3D, and the undo, redo and wipe buttons go through
 * CollectCommandManager. The CAD buttons hand off to the DrawCADManager and CADExport singletons.
 * Several handlers are empty, so their buttons do nothing when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FloorTop : MonoBehaviour
{
    public GameObject m_inputGrid;

    public Button m_huifuBtn; //恢复画布
    public Button m_chexiaoBtn; //撤销修改
    public Button m_cleanBtn; //清除画布
    public Button m_showBtn; //显示/隐藏墙
    public Button[] m_PatternBtn;
    public GameObject m_PatternObj; //Pattern下面的
    public Button m_pingmainBtn; //平面视图
    public Button m_topmainBtn; //三维视图
    public Text m_2dText; //文本

    public Button m_straightLineBtn; //直线
    public Button m_rectangleBtn; //矩形
    public Button m_circleBtn; //圆
    public Button m_circularArcBtn; //圆弧

    public Button m_stretchingBtn; //拉伸
    public Button m_loftingBtn; //放样
    public Button m_deviationBtn; //偏移
    public Button m_lightBeltBtn; //灯带
    public Button m_measureBgBtn; // 测量按钮
    public Button m_referenceLineBgBtn;// 参考线按钮
    public Button m_materialbrushBgBtn;// 材质刷
    public Button m_downloadBtn;// 下载按钮
    public Button m_drawingBgBtn;// CAD图按钮
    public Button m_AddLineBtn;//添加线
    public Button m_ClensLineBtn;
    public Button m_DetailedListBtn;//清单明细
    public Button m_ProcessingSheetBtn;//加工单
    public Button m_ConstructionPlansBtn;//施工图
    public Button m_CadPlansBtn;//生成Cad图
    public InputField m_vertexColorInput;//顶点色，如 #FF0000

    /// <summary>
    /// Set to true by the first Start of any FloorTop; nothing in this class sets it back to false.
    /// </summary>
    public static bool isStart;

    private void Start()
    {
        isStart = true;
        // Every button field used below must be assigned in the Inspector; the first unassigned
        // one throws here, and every listener after it stays unbound.
        m_huifuBtn.onClick.AddListener(OnHuifu);
        m_chexiaoBtn.onClick.AddListener(OnCheXiao);
        m_cleanBtn.onClick.AddListener(OnClean);
        m_showBtn.onClick.AddListener(OnShow);
        // m_PatternBtn needs at least three entries: index 0 for 2D, 1 for 3D and 2 for the "my"
        // mode.
        m_PatternBtn[0].onClick.AddListener(On2DClicked);//显示二维
        m_PatternBtn[1].onClick.AddListener(On3DClicked);//显示三维
        m_PatternBtn[2].onClick.AddListener(OnMyClicked);//我的模式

        m_pingmainBtn.onClick.AddListener(OnPingMain);//平面视图
        m_topmainBtn.onClick.AddListener(OnTopMain);//三维视图

        m_straightLineBtn.onClick.AddListener(OnStraightLine);//直线
        m_rectangleBtn.onClick.AddListener(OnRectangleching);//矩形
        m_circleBtn.onClick.AddListener(OnCircle);//圆
        m_circularArcBtn.onClick.AddListener(OnCircularArc); //圆弧

        m_stretchingBtn.onClick.AddListener(OnStretching); //拉伸
        m_loftingBtn.onClick.AddListener(OnLofting);//放样
        m_deviationBtn.onClick.AddListener(OnDeviation);//偏移
        m_measureBgBtn.onClick.AddListener(OnMeasure);//测量
        m_referenceLineBgBtn.onClick.AddListener(OnReference);//参考线
        m_materialbrushBgBtn.onClick.AddListener(OnMaterialBrush);//材质刷
        m_downloadBtn.onClick.AddListener(OnDownLoad);//下载
        m_drawingBgBtn.onClick.AddListener(OnDrawing);// CAD图按钮
        m_AddLineBtn.onClick.AddListener(OnAddLine);//添加线
        m_ClensLineBtn.onClick.AddListener(OnClensLine);//清除线
        m_DetailedListBtn.onClick.AddListener(OnDetailedList);//明细表
        m_ProcessingSheetBtn.onClick.AddListener(OnProcessingSheet);//加工单
        m_ConstructionPlansBtn.onClick.AddListener(OnConstruction);//施工图
        m_CadPlansBtn.onClick.AddListener(OnCadPlans);//CAD图纸
        // onEndEdit also fires when focus leaves the field, so the colour is applied without a
        // separate confirm button.
        m_vertexColorInput.onEndEdit.AddListener(OnVertexColor);//顶点色
        //按钮提示
        SetTips(m_straightLineBtn.transform, "直线 ");
        SetTips(m_rectangleBtn.transform, "矩形"); //绘制
        SetTips(m_stretchingBtn.transform, "拉伸");
        SetTips(m_loftingBtn.transform, "放样");//修改
        SetTips(m_deviationBtn.transform, "偏移");
        // m_lightBeltBtn only gets this component, because Start binds no click handler to it.
        SetTips(m_lightBeltBtn.transform, "灯带");//辅助
        SetTips(m_measureBgBtn.transform, "测量"); //变换 
        SetTips(m_referenceLineBgBtn.transform, "参考线");
        SetTips(m_materialbrushBgBtn.transform, "材质刷");
    }
    //直线
    void OnStraightLine()
    {
        // Each non-empty handler from here through OnReference keeps this order: the
        // WriteInCountly message with the tool's CountlyType goes out before the UModelerEditor
        // call switches the tool.
        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.Y_StraightLine, arg_commInyType = EnumList.CommIngType.none });
        Zenrovik.EditPloy.UModelerEditor.Instance.OnToggFreeDraw();
    }
    //矩形
    void OnRectangleching()
    {
        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.Y_Rectangle, arg_commInyType = EnumList.CommIngType.none });
        Zenrovik.EditPloy.UModelerEditor.Instance.OnBtnRect();
    }
    //圆
    void OnCircle()
    {
        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.Circle, arg_commInyType = EnumList.CommIngType.none });
        Zenrovik.EditPloy.UModelerEditor.Instance.OnDisk();
    }
    //圆弧
    void OnCircularArc()
    {
        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.CircularArc, arg_commInyType = EnumList.CommIngType.none });
        Zenrovik.EditPloy.UModelerEditor.Instance.OnArc();
    }
    //拉伸
    void OnStretching()
    {
        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.Y_Stretching, arg_commInyType = EnumList.CommIngType.none });
        Zenrovik.EditPloy.UModelerEditor.Instance.OnBtnExtrude();
    }
    //放样
    void OnLofting()
    {
    }
    //偏移
    void OnDeviation()
    {
        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.Y_Deviation, arg_commInyType = EnumList.CommIngType.none });
        Zenrovik.EditPloy.UModelerEditor.Instance.OnOffset();
    }
    //测量
    void OnMeasure()
    {
        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.Y_Measure, arg_commInyType = EnumList.CommIngType.none });
        Zenrovik.EditPloy.UModelerEditor.Instance.OnRuler();
    }
    //参考线
    void OnReference()
    {
        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly() { arg_type = CommData.CountlyType.Y_ReferenceLine, arg_commInyType = EnumList.CommIngType.none });
        Zenrovik.EditPloy.UModelerEditor.Instance.OnAuxiliary();
    }
    //材质刷
    void OnMaterialBrush()
    {
    }
    //下载
    void OnDownLoad()
    {
    }
    //CAD图下载
    void OnDrawing()
    {
    }
    //添加线 
    void OnAddLine()
    {
    }
    //清除线
    void OnClensLine()
    {
    }
    //明细表
    void OnDetailedList()
    {
    }
    //加工单
    void OnProcessingSheet()
    {
    }
    //施工图
    void OnConstruction()
    {
        // Both plan buttons only delegate: this one to DrawCADManager.CalCAD, and m_CadPlansBtn
        // below to CADExport.YZExport.
        Singleton<DrawCADManager>.Instance.CalCAD();
    }
    void OnCadPlans() //CAD图纸
    {
        Singleton<CADExport>.Instance.YZExport();
    }

    /// <summary>
    /// The vertex colour typed as RRGGBB (a leading # allowed) goes to the vertex colour tool;
    /// other text is refused.
    /// </summary>
    void OnVertexColor(string text)
    {
        // Trim and then TrimStart strip surrounding spaces and any number of leading # characters,
        // so " ##FF8000 " becomes FF8000.
        string hex = text.Trim().TrimStart('#');
        int rgb;
        // Exactly six hex digits are required, so the three-digit form F80, an eight-digit form
        // with alpha, or any non-hex text is ignored.
        if (hex.Length != 6 || !int.TryParse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out rgb))
            return;
        // Worked example: FF8000 parses to 16744448. Bits 16-23 give 255, which is 1.0 red; bits
        // 8-15 give 128, about 0.502 green; bits 0-7 give 0 blue. Alpha stays at the Color
        // constructor's default of 1.
        Zenrovik.EditPloy.UModelerEditor.Instance.OnVertexColor(new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f));
    }

    void SetTips(Transform m_trans, string m_str)
    {
        // Each call adds a new BtnChangePanel, so calling this twice on one button stacks two
        // components.
        m_trans.gameObject.AddComponent<BtnChangePanel>();
    }

    void OnDestroy()
    {
    }

    void OnEnable()
    {
    }

    void OnPingMain()
    {
        // m_pingmainBtn selects the TwoD view here, and m_topmainBtn below selects ThreeD, both
        // through the static Switch3D.
        Zenrovik.EditPloy.UModelerEditor.Switch3D(EnumList.ViewType.TwoD);
    }

    void OnTopMain()
    {
        Zenrovik.EditPloy.UModelerEditor.Switch3D(EnumList.ViewType.ThreeD);
    }

    void On2DClicked()
    {
    }

    void On3DClicked()
    {

    }

    void OnMyClicked()
    {

    }

    void OnShow()
    {

    }
    void OnClean()
    {
        // The wipe is its own undo step: WipeUndo keeps the mesh, and its redo wipes again.
        if (Zenrovik.EditPloy.EditPolyEx.Context == null)
            return;
        // With no EditPolyEx.Context the method has already returned before any command is
        // created, so nothing enters the history.
        var wipe = new Zenrovik.EditPloy.WipeUndo();
        // The command is handed to CollectCommandManager before Recovery is called on it.
        CollectCommandManager.ForwardCommand(wipe);
        wipe.Recovery();
    }
    void OnCheXiao()
    {
        // m_chexiaoBtn maps to RevokeCommand here and m_huifuBtn to RecoveryCommand below; the
        // panel keeps no history of its own.
        CollectCommandManager.RevokeCommand();
    }
    void OnHuifu()
    {
        CollectCommandManager.RecoveryCommand();
    }

    //文件列表
    public static System.Collections.Generic.List<UICeramicTilePlansData> uICeramicTilePlansDatas = new System.Collections.Generic.List<UICeramicTilePlansData>();
}
