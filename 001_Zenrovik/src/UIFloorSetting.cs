using BRAMENIA;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIFloorSettingData : UIData
{
    public int m_StoreyHeight;
    public int m_thickness;
    public UIFloorSettingData(int _StoreyHeight,int _thickness)
    {
        m_StoreyHeight = _StoreyHeight;
        m_thickness = _thickness;
    }
}
/// <summary>
/// 层高、厚度的设置
/// </summary>
public class UIFloorSetting : UIBase
{
    /// <summary>
    /// 背景
    /// </summary>
    public GameObject m_bg;
    /// <summary>
    /// 层高
    /// </summary>
    public InputField m_StoreyHeightInput;
    /// <summary>
    /// 厚度
    /// </summary>
    public InputField m_thicknessInput;
    private UIFloorSettingData mMyData;
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override bool Init(object data)
    {
        mMyData = data as UIFloorSettingData;
        return true;
    }
    /// <summary>
    /// 首帧
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // The panel expects UIFloorSettingData in Init; without it this line throws.
        m_StoreyHeightInput.text = mMyData.m_StoreyHeight.ToString();
        m_thicknessInput.text = mMyData.m_thickness.ToString();
        m_StoreyHeightInput.onEndEdit.AddListener(OnStoreyHeight);
        m_thicknessInput.onEndEdit.AddListener(OnThickness);
        UIEventTriggerListener.Get(m_bg).onClick = OnClose;
    }
    /// <summary>
    /// 层高的设置
    /// </summary>
    /// <param name="arg0"></param>
    private void OnStoreyHeight(string arg0)
    {
        int height;
        // Text that does not parse as an integer is ignored, leaving the height unchanged.
        if (!int.TryParse(arg0, out height))
            return;
        // The view switches to 2D before the house is recalculated with the new height.
        ViewState.OnViewState(EnumList.ViewType.TwoD);
        // The input is in millimetres, clamped to 1 through 9999 and stored in metres; for
        // example, 2800 becomes 2.8.
        DHConfig.WallHeight = Mathf.Clamp(height,1,9999)/1000f;
        // Every wall but a low wall (which keeps its own height) is as high as the storey.
        foreach (AnalyticGeometry2D.Edge edge in DrawHouseUnit.Instance.allEdges.Values)
        {
            DHEdge wall = (DHEdge)edge;
            if (wall.WallType != EnumList.IsWall.lowWall)
            {
                wall.height = DHConfig.WallHeight;
            }
        }
        DrawHouseUnit.Instance.CalcHouse();
    }
    /// <summary>
    /// 厚度的设置
    /// </summary>
    /// <param name="arg0"></param>
    private void OnThickness(string arg0)
    {
        
    }
    private void OnClose(GameObject go = null)
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIFloorSetting);
    }
}
