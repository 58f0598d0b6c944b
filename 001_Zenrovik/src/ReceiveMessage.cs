/*
 * Routes a set of UI and analytics messages and supplies static helpers for placed objects.
 * Initialize subscribes four handlers to MessageInterface channels, and UnInitialize removes them.
 * The tag handler resets the tool selection and dispatches IsPopupNull, which the popup handler
 * receives to open or close the UINull panel. The view handler toggles panels and clears grid
 * delegates, while the WriteInCountly handler builds a label from the main state and action for
 * AppInitScript.ReportView. SetLayer and SetCompont map a layer code string to a Unity layer and
 * to drag and record components.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceiveMessage : Singleton<ReceiveMessage>
{
    /// <summary>
    /// Stays at its default (0,0) until SetRectCanvasInit copies the UI canvas size.
    /// </summary>
    public static Vector2 m_CanvasSizeDelta;

    /// <summary>
    /// Scratch fields for OnWriteInCountly; every call overwrites them, and they keep the last
    /// report's values between calls.
    /// </summary>
    private CommData.CountlyType m_countlyType;
    private string m_countltStr;
    private string m_mainStateStr;
    private EnumList.CommIngType m_commIngType;
    private EnumList.MainState m_mainState;
    /// <summary>
    /// Reads UIManager's RectCanvas at call time, so the cached size changes only when this is
    /// called again.
    /// </summary>
    public static void SetRectCanvasInit()
    {
        m_CanvasSizeDelta = Singleton<UIManager>.Instance.RectCanvas.sizeDelta;
    }
    public void Initialize()
    {
        // Each call adds another subscription, so calling Initialize twice makes every handler run
        // twice per message.
        MessageInterface<MessageDef.IsTag>.msgHandler += OnIsTag_Mess;
        MessageInterface<MessageDef.OnViewState>.msgHandler += OnViewState_Mess;
        MessageInterface<MessageDef.WriteInCountly>.msgHandler += OnWriteInCountly;
        MessageInterface<MessageDef.IsPopupNull>.msgHandler += OnIsPopupNull_Mess;


    }
    public void UnInitialize()
    {
        // Removing a delegate that was never added does nothing, so UnInitialize is harmless
        // before Initialize.
        MessageInterface<MessageDef.IsTag>.msgHandler -= OnIsTag_Mess;
        MessageInterface<MessageDef.OnViewState>.msgHandler -= OnViewState_Mess;
        MessageInterface<MessageDef.IsPopupNull>.msgHandler -= OnIsPopupNull_Mess;
        MessageInterface<MessageDef.WriteInCountly>.msgHandler -= OnWriteInCountly;
    }
    /// <summary>
    /// 模型库等需要操作3d长按空白的操作
    /// </summary>
    /// <param name="arg"></param>
    private void OnIsPopupNull_Mess(MessageDef.IsPopupNull arg)
    {
        if (arg.arg_ison)
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UINull);
            GameObject objY = GameObject.Find("UIRoot/Canvas/UIYiGUI");
            GameObject objNull = GameObject.Find("UINull");
            // GameObject.Find only finds active objects, so the reparenting happens only when both
            // UIYiGUI and an active UINull exist after OnOpenWindow.
            if (objY != null && objNull != null)
            {
                Transform YiGuiGoodsPanel = objY.transform.Find("DingZhi_UI/YiGui_GoodsPanel");
                objNull.transform.SetParent(YiGuiGoodsPanel);
            }
        }
        else
        {
            // Closing does not reverse the reparenting done when opening.
            CommInter.OnCloseWindow(EnumList.PanelName.UINull);
        }

    }
    private void OnIsTag_Mess(MessageDef.IsTag arg)
    {
        switch (arg.m_IngType)
        {
            case EnumList.CommIngType.yangbanjian:
            case EnumList.CommIngType.modelLibrary:
            case EnumList.CommIngType.CombinatorialLibrary:
            case EnumList.CommIngType.brandHall:
            case EnumList.CommIngType.myRecord:
                // For these five sources the tool selection returns to None, but a TiHuanModel
                // selection is kept; other sources leave it unchanged.
                if (OverrideModelToolPlaneController.SType != OverrideModelToolPlaneController.ToolSelect.TiHuanModel)
                {
                    OverrideModelToolPlaneController.SType = OverrideModelToolPlaneController.ToolSelect.None;
                }
                break;
        }
        // Dispatched for every tag, this reaches OnIsPopupNull_Mess while this instance is
        // subscribed, and that handler closes UINull.
        MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull()
        {
            arg_ison = false
        }
        );

    }
    private void OnViewState_Mess(MessageDef.OnViewState arg)
    {
        if (arg.arg_viewTypee != EnumList.ViewType.ThreeD)
        {
            CommInter.OnCloseWindow(EnumList.PanelName.UIProduct);
        }
        // Plane and Top show the m_import panel and return, so only other views, ThreeD included,
        // clear the grid and size-line delegates.
        switch (arg.arg_viewTypee)
        {
            case EnumList.ViewType.Plane:
            case EnumList.ViewType.Top:
                CommonUtils.SmallPanelState("m_import", true);
                return;
        }
        
     

        // Assigning null drops every subscriber of both delegates, not just one handler.
        UFrame.DrawGridEvt = null;
        UFrame.DrawSizeLineEvt = null;

    }
    /// <summary>
    /// Code "0" sets the layer on obj alone; "1", "2" and "3" also pass the layer to
    /// ShareFunction.SetLayer. Any other code, including "10" and "11", leaves the layer unchanged.
    /// </summary>
    public static void SetLayer(GameObject obj, string m_layer)
    {
        switch (m_layer)
        {
            // "0" and "1" both use the floor layer; they differ only in the extra
            // ShareFunction.SetLayer call and in the drag component SetCompont adds.
            case "0":
                obj.layer = LyMgr.L_Jiaju_floor;
                break;
            case "1":
                obj.layer = LyMgr.L_Jiaju_floor;
                ShareFunction.SetLayer(obj, obj.layer);
                break;
            case "2":
                obj.layer = LyMgr.L_Jiaju_roof;
                ShareFunction.SetLayer(obj, obj.layer);
                break;
            case "3":
                obj.layer = LyMgr.L_Jiaju_wall;
                ShareFunction.SetLayer(obj, obj.layer);
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// 加组件的地方
    /// </summary>
    /// <param name="obj"></param>
    public static void SetCompont(GameObject obj, string m_layer, int fit = 0, bool isRegain = false)
    {
        // Each known code adds a drag component plus a TuoDongRecord linked as its record and
        // stores the code in its type field. It also sets the static DowningMoveCtr.type, so the
        // last call decides that shared value.
        SetLayer(obj, m_layer);

        switch (m_layer)
        {
            case "0":
                TuoDongDIY tuoDongDIY = obj.AddComponent<TuoDongDIY>();
                // fit is used only by the "0" case.
                tuoDongDIY.fit = fit;
                DowningMoveCtr.type = DowningMoveCtr.LayerType.Floor;
                TuoDongRecord tuoRecord = obj.AddComponent<TuoDongRecord>();
                tuoDongDIY.record = tuoRecord;
                tuoDongDIY.type = m_layer;
                break;
            case "1":
                TuoDongFloor tuoDongFloor = obj.AddComponent<TuoDongFloor>();
                DowningMoveCtr.type = DowningMoveCtr.LayerType.Floor;
                TuoDongRecord floorRecord = obj.AddComponent<TuoDongRecord>();
                tuoDongFloor.record = floorRecord;
                tuoDongFloor.type = m_layer;
                
                break;
            case "2":
            // "10" and "11" get the roof component, but SetLayer did not change their layer.
            case "10":
            case "11":
                TuoDongRoof tuoDongRoof = obj.AddComponent<TuoDongRoof>();
                DowningMoveCtr.type = DowningMoveCtr.LayerType.Roof;
                TuoDongRecord tuoRecord2 = obj.AddComponent<TuoDongRecord>();
                tuoDongRoof.record = tuoRecord2;
                tuoDongRoof.type = m_layer;
                break;
            case "3":
                TuoDongQiangMian tuoDongQiangMian = obj.AddComponent<TuoDongQiangMian>();
                // isRegain matters only here, where it sets ID to 1; otherwise ID keeps whatever
                // the component starts with.
                if (isRegain)
                {
                    tuoDongQiangMian.ID = 1;
                }

                DowningMoveCtr.type = DowningMoveCtr.LayerType.Face;
                TuoDongRecord tuoRecord3 = obj.AddComponent<TuoDongRecord>();
                tuoDongQiangMian.record = tuoRecord3;
                tuoDongQiangMian.type = m_layer;
                break;
            // An unknown code adds no component and leaves DowningMoveCtr.type as it was.
            default:
                break;
        }
    }
    /// <summary>
    /// 写入相应的操作
    /// </summary>
    /// <param name="arg"></param>
    private void OnWriteInCountly(MessageDef.WriteInCountly arg)
    {
        // The label is built in three steps: an action text from either the Home sub-type or the
        // countly type, a prefix from the global main state, and their concatenation sent to
        // ReportView.
        m_countlyType = arg.arg_type;
        // The main state is read from the global EnumList.m_mainState at report time, not from the
        // message.
        m_mainState = EnumList.m_mainState;
        // Both strings are reset, so an unmatched case contributes an empty part instead of the
        // previous report's text.
        m_countltStr = "";
        m_mainStateStr = "";
        // Only Home reports look at arg_commInyType; for them the countly type itself adds no
        // text, and otherwise m_commIngType keeps its last Home value.
        if (m_countlyType == CommData.CountlyType.Home)
        {
            // 目标类型参数
            m_commIngType = arg.arg_commInyType;

            switch (m_commIngType)
            {
                case EnumList.CommIngType.Home:
                    m_countltStr = "户型";
                    break;
                case EnumList.CommIngType.yangbanjian:
                    m_countltStr = "样板间";
                    break;
                case EnumList.CommIngType.modelLibrary:
                    m_countltStr = "模型库";
                    break;
                case EnumList.CommIngType.CombinatorialLibrary:
                    m_countltStr = "组合库";
                    break;
                case EnumList.CommIngType.brandHall:
                    m_countltStr = "品牌馆";
                    break;
                case EnumList.CommIngType.myRecord:
                    m_countltStr = "我的";
                    break;
                case EnumList.CommIngType.yz_programme:
                    m_countltStr = "方案";
                    break;
                case EnumList.CommIngType.yz_ceramicTile:
                    m_countltStr = "瓷砖";
                    break;
                case EnumList.CommIngType.yz_Carpet:
                    m_countltStr = "地毯";
                    break;
                case EnumList.CommIngType.yz_Floor:
                    m_countltStr = "地板";
                    break;
                case EnumList.CommIngType.yz_wallpaper:
                    m_countltStr = "墙纸";
                    break;
                case EnumList.CommIngType.yz_WallCloth:
                    m_countltStr = "墙布";
                    break;
                case EnumList.CommIngType.hy_Lamps:
                    m_countltStr = "灯具";
                    break;
                // An unlisted sub-type leaves the action empty, so with the Home main state the
                // report is just the prefix 主界面_.
                default:
                    break;
            }
        }
        else
        {
            // Every non-Home countly type is mapped here; an unlisted one yields an empty action.
            switch (m_countlyType)
            {
                case CommData.CountlyType.Register:
                    m_countltStr = "注册";
                    break;
                case CommData.CountlyType.Help:
                    m_countltStr = "帮助";
                    break;
                case CommData.CountlyType.PlaneMode:
                    m_countltStr = "平面模式";
                    break;
                case CommData.CountlyType.TopMode:
                    m_countltStr = "顶面模式";
                    break;
                case CommData.CountlyType.TwoDMode:
                    m_countltStr = "2D模式";
                    break;
                case CommData.CountlyType.ThreeDMode:
                    m_countltStr = "3D模式";
                    break;
                case CommData.CountlyType.RoamMode:
                    m_countltStr = "漫游模式";
                    break;
                case CommData.CountlyType.Wardrobe:
                    m_countltStr = "衣柜";
                    break;
                case CommData.CountlyType.Cupboard:
                    m_countltStr = "橱柜";
                    break;
                case CommData.CountlyType.HardClothing:
                    m_countltStr = "硬装";
                    break;
                case CommData.CountlyType.SuspendedCeiling:
                    m_countltStr = "吊顶";
                    break;
                case CommData.CountlyType.Hydropower:
                    m_countltStr = "水电";
                    break;
                case CommData.CountlyType.VR:
                    m_countltStr = "VR";
                    break;
                case CommData.CountlyType.Measure:
                    m_countltStr = "测量";
                    break;
                case CommData.CountlyType.Show:
                    m_countltStr = "显示";
                    break;
                case CommData.CountlyType.Revoke:
                    m_countltStr = "撤销";
                    break;
                case CommData.CountlyType.Recovery:
                    m_countltStr = "恢复";
                    break;
                case CommData.CountlyType.Save:
                    m_countltStr = "保存";
                    break;
                case CommData.CountlyType.Cleans:
                    m_countltStr = "清空"; 
                    break;
                case CommData.CountlyType.SearchHouseholdLibrary:
                    m_countltStr = "搜索户型图";
                    break;
                case CommData.CountlyType.ImportCopyMap:
                    m_countltStr = "导入临摹图";
                    break;
                case CommData.CountlyType.ImportCADDiagram:
                    m_countltStr = "导入CAD图";
                    break;
                case CommData.CountlyType.DrawLine:
                    m_countltStr = "画线";
                    break;
                case CommData.CountlyType.Y_StraightLine:
                    m_countltStr = "直线";
                    break;
                case CommData.CountlyType.Y_Rectangle:
                    m_countltStr = "矩形";
                    break;
                case CommData.CountlyType.Circle:
                    m_countltStr = "圆";
                    break;
                case CommData.CountlyType.CircularArc:
                    m_countltStr = "圆弧";
                    break;
                case CommData.CountlyType.Y_Stretching:
                    m_countltStr = "拉伸";
                    break;
                case CommData.CountlyType.Y_Lofting:
                    m_countltStr = "放样";
                    break;
                case CommData.CountlyType.Y_Deviation:
                    m_countltStr = "偏移";
                    break;
                case CommData.CountlyType.Y_LightBelt:
                    m_countltStr = "灯带";
                    break;
                // Y_Measure reports the same text as Measure, as do the Y_ variants of Show,
                // Revoke, Recovery and Cleans with their plain counterparts. Within each pair,
                // only the main-state prefix, if it differs, tells them apart.
                case CommData.CountlyType.Y_Measure:
                    m_countltStr = "测量";
                    break;
                case CommData.CountlyType.Y_ReferenceLine:
                    m_countltStr = "参考线";
                    break;

                case CommData.CountlyType.Y_Materialbrush:
                    m_countltStr = "材质刷";
                    break;
                case CommData.CountlyType.Y_Show:
                    m_countltStr = "显示";
                    break;
                case CommData.CountlyType.Y_Revoke:
                    m_countltStr = "撤销";
                    break;
                case CommData.CountlyType.Y_Recovery:
                    m_countltStr = "恢复";
                    break;
                case CommData.CountlyType.Y_Cleans:
                    m_countltStr = "清空";
                    break;
                case CommData.CountlyType.Y_Download:
                    m_countltStr = "下载";
                    break;
                case CommData.CountlyType.Y_Drawing:
                    m_countltStr = "图纸";
                    break;
                case CommData.CountlyType.Rendering:
                    m_countltStr = "渲染";
                    break;
                case CommData.CountlyType.HuXingRight:
                    m_countltStr = "右侧户型按钮";
                    break;
                case CommData.CountlyType.Mesa:
                    m_countltStr = "台面";
                    break;
                case CommData.CountlyType.TopLine:
                    m_countltStr = "顶线";
                    break;
                case CommData.CountlyType.AngularLine:
                    m_countltStr = "角线";
                    break;
                case CommData.CountlyType.SlidingDoor:
                    m_countltStr = "移门";
                    break;
                case CommData.CountlyType.WaterTank:
                    m_countltStr = "水槽";
                    break;
                case CommData.CountlyType.CookingBRn:
                    m_countltStr = "灶台";
                    break;
                case CommData.CountlyType.Distribution:
                    m_countltStr = "配电";
                    break;
                case CommData.CountlyType.Loop:
                    m_countltStr = "回路";
                    break;
                case CommData.CountlyType.LampControl:
                    m_countltStr = "灯控";
                    break;
                case CommData.CountlyType.PipelineLayout:
                    m_countltStr = "管线布置";
                    break;
                default:
                    break;
            }
        }

        // Each prefix ends with an underscore except none, which adds nothing; an unlisted main
        // state also adds nothing.
        switch (m_mainState)
        {
            case EnumList.MainState.Ceiling:
                m_mainStateStr = "吊顶_";
                break;
            case EnumList.MainState.ChuGui:
                m_mainStateStr = "橱柜_";
                break;
            case EnumList.MainState.Home:
                m_mainStateStr = "主界面_";
                break;
            case EnumList.MainState.HyModule:
                m_mainStateStr = "水电_";
                break;
            case EnumList.MainState.none:
                m_mainStateStr = "";
                break;
            case EnumList.MainState.Rending:
                m_mainStateStr = "渲染_";
                break;
            case EnumList.MainState.ReplacementModel:
                m_mainStateStr = "替换_";
                break;
            case EnumList.MainState.VR:
                m_mainStateStr = "VR_";
                break;
            case EnumList.MainState.YiGui:
                m_mainStateStr = "衣柜_";
                break;
            case EnumList.MainState.YingZhuang:
                m_mainStateStr = "硬装_";
                break;
            default:
                break;
        }

        // For example, MainState.YiGui with CountlyType.Save reports 衣柜_保存, and MainState.none
        // with Register reports 注册.
        AppInitScript.Instance.ReportView(m_mainStateStr + m_countltStr);
    }
}
