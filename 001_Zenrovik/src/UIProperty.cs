/*
 * Product detail popup. Init takes a UIPropertyData, Start fills the image, name and seller labels
 * from it, and the button opens the product page built from the id. Pointer exit on the background
 * closes the window and pointer enter reopens it.
 */
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class UIProperty : UIBase
{
    public RawImage m_RawImg;
    public Text m_productName;
    public Text m_size;
    public Text m_sellerid;
    private UIPropertyData mMyData;
    public GameObject m_bg;
    public Button m_btn;
    private Texture m_texture;
    private string m_id;

    public override bool Init(object data)
    {
        mMyData = data as UIPropertyData;
        // With null or other data, texture and id stay unset, but OnInit still reads mMyData, so
        // the panel needs a UIPropertyData.
        if (mMyData != null)
        {
            m_texture = mMyData.m_texture;
            m_id = mMyData.m_id;
        }
        return true;
    }

    private void OnDetails()
    {
        // The id is inserted into the commodityDetails format string to form the page address.
        Application.OpenURL(string.Format(IUrl._instance.commodityDetails,m_id));
    }

    private void OnExit(GameObject go)
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIProperty,true);
    }

    private void OnEnter(GameObject go)
    {
       
        Message_Deal.IsCloseDetails = false;
        CommInter.OnOpenWindow(EnumList.PanelName.UIProperty, null, true, null, UIManager.UITrasType.DefUI);
    }
    protected override void Start()
    {
        base.Start();
        UIEventTriggerListener.Get(m_bg).onEnter = OnEnter;
        UIEventTriggerListener.Get(m_bg).onExit = OnExit;
        m_RawImg.texture = m_texture;
        m_btn.onClick.AddListener(OnDetails);
        OnInit();
    }

    private void OnInit()
    {
        if (m_bg == null)
        {
            return;
        }
        Vector3 _temp = m_bg.transform.localPosition;
        // Only y changes; the background is pinned at -77 in local space.
        m_bg.transform.localPosition = new Vector3(_temp.x, -77, _temp.z);
        m_productName.text = mMyData.m_name;
        m_size.text = string.Format("尺寸：{0}(mm)", "0x0x0");
        m_sellerid.text = string.Format("商家:{0}", mMyData.m_seller_id);
    }
}
