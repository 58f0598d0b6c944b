using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 渲染侧栏 (UIComm/xuanran): the render button and the list of renders (xuanranPanel, whose grid
/// RendedTexturesList fills). The button saves the plan first, and BriefSaveData opens the render
/// window once the save has gone through; the list comes in when a render starts, so its progress
/// item shows.
/// </summary>
public class XuanRanPanel : MonoBehaviour
{
    /// <summary>
    /// Set by the render button; while true a successful save opens the render window.
    /// RenderSet.CloseRenderPanel clears it.
    /// </summary>
    public static bool isCreateRenderingPanel = false;

    private static XuanRanPanel instance;

    public Button xuanranBtn;
    public RectTransform xuanranPanel;

    /// <summary>
    /// Where the view puts the list; MoveInitEnter brings it back there.
    /// </summary>
    private Vector2 enterPos;

    void Awake()
    {
        instance = this;
        enterPos = xuanranPanel.anchoredPosition;
    }

    void Start()
    {
        xuanranBtn.onClick.AddListener(OnXuanRan);
    }

    /// <summary>
    /// Saves as MainFrame's save button does: the save dialog when the plan has no name yet,
    /// otherwise straight to the server.
    /// </summary>
    void OnXuanRan()
    {
        isCreateRenderingPanel = true;
        if (string.IsNullOrEmpty(PlaneUIMgr.BaseInfo.planeName))
        {
            CommonUtils.UISave(false, "78.5", "82.6", "2", "1", "1", "1");
        }
        else
        {
            SystemEvt.StartCoroutineAction(OrderMgr.SaveOrder(true));
        }
    }

    /// <summary>
    /// Readies the render data of the saved plan: the room outlines that the render camera, the
    /// sun lights and the top view are placed from.
    /// </summary>
    public static void InitialRender()
    {
        Singleton<RenderManager>.Instance.InitialRooms(DrawHouseUnit.Instance.regions);
    }

    /// <summary>
    /// Shows the list of renders at its place in the view.
    /// </summary>
    public static void MoveInitEnter()
    {
        if (instance == null)
        {
            return;
        }
        instance.xuanranPanel.gameObject.SetActive(true);
        instance.xuanranPanel.anchoredPosition = instance.enterPos;
    }
}
