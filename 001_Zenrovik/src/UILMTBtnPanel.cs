/*
 * Previews the texture passed in through UILMTBtnPanelData. Either button hands the texture to
 * LinMoTuMgr.Init and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class UILMTBtnPanel : UIBase
{
    public Button AutomaticBtn;
    public Button ManualDrawingBtn;

    public Button m_closeBtn;

    public RawImage m_img;

    UILMTBtnPanelData mMyData;

    Texture m_texture;
    float m_width;
    float m_hegiht;

    public override bool Init(object data)
    {
        mMyData = data as UILMTBtnPanelData;
        // Init needs a UILMTBtnPanelData, because Start reads the texture stored here.
        m_texture = mMyData.m_texture;
        return true;
    }
    protected override void Start()
    {
        base.Start();
        AutomaticBtn.onClick.AddListener(OnAutomatioc);
        ManualDrawingBtn.onClick.AddListener(OnManualDrawing);
        m_closeBtn.onClick.AddListener(OnClose);
        m_width = m_texture.width;
        // Fits the preview to 350 high and keeps the aspect ratio: a 700 × 1400 texture gets width
        // 350 / 1400 × 700 = 175.
        m_width = 350f / m_texture.height * m_texture.width;
        m_img.GetComponent<RectTransform>().sizeDelta = new Vector2(m_width, 350);
        m_img.texture = m_texture;
    }
    void OnClose()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UILMTBtnPanel);
    }

    void OnAutomatioc()
    {
        // The as cast yields null when the texture is not a Texture2D.
        LinMoTuMgr.Init(m_texture as Texture2D, false);
        CommInter.OnCloseWindow(EnumList.PanelName.UILMTBtnPanel);
    }

    void OnManualDrawing()
    {
        LinMoTuMgr.Init(m_texture as Texture2D, false);
        CommInter.OnCloseWindow(EnumList.PanelName.UILMTBtnPanel);
    }
}
public class UILMTBtnPanelData : UIData
{
    public Texture m_texture;

    public UILMTBtnPanelData(Texture _texture)
    {
        m_texture = _texture;
    }
}
