/*
 * Static entry points for the render panel. CreateRenderPlane enters the Rending state, subscribes
 * OnResolutionChange to resolution messages, sets up the render and top-view cameras, and shows
 * the custom lights and the panel. CloseRenderPanel undoes these steps, destroys the top camera
 * and restores the main camera unless testModel is set. OnResolutionChange copies the chosen size
 * into BShotRenderManager and an index from 1 to 4 into RenderSetData. Rendering takes one shot,
 * and OnTemplate recolours every Light under the room light parent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BRAMENIA;

/// <summary>
/// 渲染
/// </summary>
public class RenderSet
{
    public static float renderCamHeight = 1.6f;
    public static Quaternion renderCamRot = Quaternion.identity;
    public static int jpgQuality = 99;
    public static bool saveToLocal = false;
    public static bool testModel = false;
    private static Vector2 renderTexSize = new Vector2(2048, 1536);
    public static Vector3 topCamPos;
    public static Quaternion topcamRot;
    public static Camera renderTopCam;

    /// <summary>
    /// 最开始创建渲染界面
    /// </summary>
    public static void CreateRenderPlane()
    {
        Message_Deal.IsTagType(true, EnumList.MainState.Rending);
        // Paired with the removal in CloseRenderPanel, so this handler runs only while the panel
        // is open.
        MessageInterface<MessageDef.IsRenderPoto>.msgHandler += OnResolutionChange;
        PreRenderSet();
        // The custom lights that CloseRenderPanel hid can be seen and picked again.
        Singleton<RenderLights>.Instance.SetCustomLightSprite(Singleton<RenderLights>.Instance.RoomsLightParent, true);
        CommInter.OnOpenWindow(EnumList.PanelName.UIRender);
    }
    /// <summary>
    ///UIRender--Close 
    /// </summary>
    public static void CloseRenderPanel()
    {
        //关闭自定义灯光
        Singleton<RenderLights>.Instance.SetCustomLightSprite(Singleton<RenderLights>.Instance.RoomsLightParent,false);
        XuanRanPanel.isCreateRenderingPanel = false;
        MessageInterface<MessageDef.IsRenderPoto>.msgHandler -= OnResolutionChange;
        CommInter.OnCloseWindow(EnumList.PanelName.UIRender, true);
        // The top camera is destroyed rather than hidden, so the next PreRenderSet instantiates a
        // new one.
        if (renderTopCam != null)
            GameObject.Destroy(renderTopCam.gameObject);

        if (!testModel)
        {
            Singleton<RendCamera>.Instance.RestoreCamera();
        }

        Message_Deal.IsTagType(false, EnumList.MainState.Rending);
    }

    /// <summary>
    /// UIRender--RenderResolutionChange 质量改变
    /// </summary>
    /// <param name="arg"></param>
    public static void OnResolutionChange(MessageDef.IsRenderPoto arg)
    {
        Camera camera = Singleton<RendCamera>.Instance.rendCamera;
        // Each option sets renderTexSize, the shot width and height, and a quality index. For
        // example, M1920_1080 gives 1920 by 1080 and index 2. A value not listed here leaves all
        // of them unchanged.
        switch (arg.arg_jisuSize)
        {
            case EnumList.IsJiSuSize.M800_450:
                renderTexSize = new Vector2(800, 450);
                Singleton<BShotRenderManager>.Instance.renderX = 800;
                Singleton<BShotRenderManager>.Instance.renderY = 450;
                Singleton<RenderSetData>.Instance.Resolution = 1;
                break;
            case EnumList.IsJiSuSize.M1920_1080:
                renderTexSize = new Vector2(1920, 1080);
                Singleton<BShotRenderManager>.Instance.renderX = 1920;
                Singleton<BShotRenderManager>.Instance.renderY = 1080;
                Singleton<RenderSetData>.Instance.Resolution = 2;
                break;
            case EnumList.IsJiSuSize.M2560_1440:
                renderTexSize = new Vector2(2560, 1440);
                Singleton<BShotRenderManager>.Instance.renderX = 2560;
                Singleton<BShotRenderManager>.Instance.renderY = 1440;
                Singleton<RenderSetData>.Instance.Resolution = 3;
                break;
            case EnumList.IsJiSuSize.M3840_2140:
                renderTexSize = new Vector2(3840, 2140);
                Singleton<BShotRenderManager>.Instance.renderX = 3840;
                Singleton<BShotRenderManager>.Instance.renderY = 2140;
                Singleton<RenderSetData>.Instance.Resolution = 4;
                break;
        }
    }
    /// <summary>
    /// 单点渲染
    /// </summary>
    public static void Rendering()
    {
       
       // Order: the render camera is set up first, then RenderManager applies its values, then the
       // shot is taken.
       Singleton<RendCamera>.Instance.InitialCamera();
        Singleton<RenderManager>.Instance.RendValue();
        Singleton<BShotRenderManager>.Instance.Rending();
    }

    /// <summary>
    /// 全景图与单图片渲染之前
    /// </summary>
    public static void PreRenderSet()
    {
        // In the MVR build none of this camera setup runs.
        if (EnumList.payProject != EnumList.PayProjec.MVR)
        {
            Singleton<RendCamera>.Instance.InitialCamera();
            // The render camera draws into a RenderTexture asset loaded from Resources instead of
            // to the screen.
            Singleton<RendCamera>.Instance.rendCamera.targetTexture = Resources.Load<RenderTexture>("Prefabs/Rendering/Fushi_Icon/RenderViewTexture"); ;

            // The top camera sits 10 units up, over the centre given by RenderManager, and is
            // pitched 90 degrees so it looks straight down.
            topCamPos = new Vector3(Singleton<RenderManager>.Instance.xCenter, 10f, Singleton<RenderManager>.Instance.yCenter);
            topcamRot = Quaternion.Euler(90f, 0f, 0f);
            // An existing top camera is reused, because a hidden one only needs to be turned back
            // on.
            if (renderTopCam == null)
            {
                renderTopCam = GameObject.Instantiate(Resources.Load<Camera>("Render/Camera_Prefab/RenderTopViewCamera"), topCamPos, topcamRot);
            }
            else
            {
                renderTopCam.gameObject.SetActive(true);
                renderTopCam.enabled = true;
            }

            // Orthographic size is half the visible height, so half the largest extent plus 0.15
            // fits the plan with a margin; a width of 8 gives 4.15.
            renderTopCam.orthographicSize = Singleton<RenderManager>.Instance.xyMaxWidth / 2f + 0.15f;
            RendCamMove.moveRendCam3D = false;
        }
    }

    /// <summary>
    /// 切换预设房间灯光颜色
    /// </summary>
    /// <param name="m_index"></param>
    /// <param name="m_ison"></param>
    public static void OnTemplate(int m_index, bool m_ison)
    {
        // Only switching a toggle on does anything, and m_index picks the colour from
        // RenderLights.roomsLightColors.
        if (!m_ison)
            return;
        if (Singleton<RenderLights>.Instance.InRoomParent.childCount > 0)
        {
            SetRoomsLightsColor(Singleton<RenderLights>.Instance.InRoomParent, RenderLights.roomsLightColors[m_index]);
        }
    }

    /// <summary>
    /// Depth-first walk: every Light on tran or any of its descendants gets the colour, and gets a
    /// BocsCyclesLight if it has none, which then has IxvoVikAddFunc called.
    /// </summary>
    static void SetRoomsLightsColor(Transform tran, Color32 colo)
    {
        Light l = (tran).GetComponent<Light>();
        if (l != null)
        {
            l.color = colo;

            BocsCyclesLight bocslight = (tran).gameObject.GetComponent<BocsCyclesLight>();
            if (bocslight == null)
            {
                bocslight = (tran).gameObject.AddComponent<BocsCyclesLight>();
            }
            bocslight.IxvoVikAddFunc();
        }

        if (tran.childCount > 0)
        {
            for (int i = 0; i < tran.childCount; i++)
            {
                SetRoomsLightsColor(tran.GetChild(i).transform, colo);
            }
        }
    }
}
