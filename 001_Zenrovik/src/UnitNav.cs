/*
 * Caches unitNavObj's RectTransform and wires the navigation and close buttons in Start. The close
 * button routes to OnAnim with false.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UnitNav : MonoBehaviour {
	public Button unitNavBtn;
	public GameObject unitNavObj;

    public RawImage m_RawImg;
    public Button closeBtn;
    //2D范围
    private RectTransform m_rectTrans;
    private Texture2D m_texture;
    // Use this for initialization
	void Start () {
        m_rectTrans = unitNavObj.GetComponent<RectTransform>();
        unitNavBtn.onClick.AddListener(OnUnitNav);
        closeBtn.onClick.AddListener(OnClose);
    }
	
    void OnClose()
    {
        OnAnim(false);
    }

	void OnUnitNav()
	{
        
    }

	void OnAnim(bool m_ison)
	{
	}


    void OnDestroy()
    {
    }
}
