using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 渲染界面。 Opened by RenderSet.CreateRenderPlane after the render camera is set up. It shows the
/// render camera's preview, gathers the render size and kind, opens the light settings, and starts
/// the render through RenderSet.Rendering (which closes this window when the render begins).
/// </summary>
public class UIRender : UIBase
{
    /// <summary>
    /// True while the render camera is moved in 3D (RendCamMove); plan selection is off meanwhile.
    /// </summary>
    public static bool Is3DRender;
    private static UIRender _instance;

    public RawImage m_viewImg;//渲染相机预览
    /// <summary>
    /// One toggle per render size, in EnumList.IsJiSuSize order.
    /// </summary>
    public Toggle[] m_sizeTogg;
    /// <summary>
    /// One toggle per render kind, in EnumList.RenderType order (normal, top, VR).
    /// </summary>
    public Toggle[] m_typeTogg;
    public Toggle m_3DTogg;//3D漫游
    public Button m_lightBtn;//自定义灯光
    public Button m_renderBtn;//渲染
    public Button closeBtn;//关闭
    public GameObject m_colorPanel;//取色面板

    public override bool Init(object data)
    {
        _instance = this;
        return true;
    }

    protected override void Start()
    {
        base.Start();
        if (Singleton<RendCamera>.Instance.rendCamera != null)
        {
            m_viewImg.texture = Singleton<RendCamera>.Instance.rendCamera.targetTexture;
        }
        m_colorPanel.SetActive(false);
        for (int i = 0; i < m_sizeTogg.Length; i++)
        {
            EnumList.IsJiSuSize size = (EnumList.IsJiSuSize)i;
            m_sizeTogg[i].isOn = size == EnumList.mIsJiSuSize;
            m_sizeTogg[i].onValueChanged.AddListener((bool ison) => { OnSize(ison, size); });
        }
        for (int i = 0; i < m_typeTogg.Length; i++)
        {
            EnumList.RenderType type = (EnumList.RenderType)i;
            m_typeTogg[i].isOn = type == Singleton<RenderManager>.Instance._renderType;
            m_typeTogg[i].onValueChanged.AddListener((bool ison) => { OnType(ison, type); });
        }
        m_3DTogg.isOn = false;
        m_3DTogg.onValueChanged.AddListener(On3D);
        m_lightBtn.onClick.AddListener(OnLight);
        m_renderBtn.onClick.AddListener(OnRender);
        closeBtn.onClick.AddListener(OnClose);
        // RenderSet keeps its own default size until told, so the size shown here is sent once.
        OnSize(true, EnumList.mIsJiSuSize);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Is3DRender = false;
        RendCamMove.moveRendCam3D = false;
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Shows or hides the colour picker used by the sun and light settings; nothing happens when
    /// the render window is not open.
    /// </summary>
    public static void SColorPanel()
    {
        if (_instance != null && _instance.m_colorPanel != null)
        {
            _instance.m_colorPanel.SetActive(!_instance.m_colorPanel.activeSelf);
        }
    }

    /// <summary>
    /// RenderSet.OnResolutionChange sets the output size from the message.
    /// </summary>
    void OnSize(bool ison, EnumList.IsJiSuSize size)
    {
        if (ison)
        {
            EnumList.mIsJiSuSize = size;
            MessageInterface<MessageDef.IsRenderPoto>.Dispatch(new MessageDef.IsRenderPoto { arg_jisuSize = size });
        }
    }

    /// <summary>
    /// The kind goes to RenderManager (RendCamera turns the camera for VR) and, numbered from 1, to
    /// the upload form's type.
    /// </summary>
    void OnType(bool ison, EnumList.RenderType type)
    {
        if (ison)
        {
            Singleton<RenderManager>.Instance._renderType = type;
            Singleton<RenderSetData>.Instance.Type = (int)type + 1;
        }
    }

    void On3D(bool ison)
    {
        Is3DRender = ison;
        RendCamMove.moveRendCam3D = ison;
    }

    void OnLight()
    {
        CommInter.OnOpenWindow(EnumList.PanelName.UICustomLightSource);
    }

    void OnRender()
    {
        m_colorPanel.SetActive(false);
        RenderSet.Rendering();
    }

    void OnClose()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UICustomLightSource);
        CommInter.OnCloseWindow(EnumList.PanelName.UISunSetting);
        RenderSet.CloseRenderPanel();
    }
}
