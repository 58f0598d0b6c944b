/*
 * Handles pointer hover for a button or toggle by showing and hiding a panel, taken from a child
 * named "Pnl" or set in the inspector. In SetPnl mode it goes through SetPnlActive, and SetTrue
 * mode switches the panel directly. Mode none acts on enter and exit only while the control is
 * interactable, except that exit always hides the panel. SetPnlActive and OnInit do nothing when
 * CommonUtils.SetHouseTips(false) returns false, unless the object is named "cleans".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBtnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    Text m_text;
    Image m_img;
    public GameObject m_pnl;
    Image m_down;

    Button m_btn;
    Toggle m_togg;
    public mType m_Type;
    bool m_flag;
    void Start()
    {
        // The image children are only looked up in mode none.
        if (m_Type == mType.none)
        {
            Transform t = this.transform.Find("Image");
            if (t)
            {
                m_img = t.GetComponent<Image>();

            }
            Transform t3 = this.transform.Find("m_down");
            if (t3)
            {
                m_down = t3.GetComponent<Image>();
            }
        }

        Transform t1 = this.transform.Find("Text");
        if (t1)
        {
            m_text = t1.GetComponent<Text>();
        }

        // A child named "Pnl" replaces the panel assigned in the inspector; without one, the
        // assigned panel stays.
        Transform pnl = this.transform.Find("Pnl");
        if (pnl)
        {
            m_pnl = pnl.gameObject;
        }



        m_btn = this.gameObject.GetComponent<Button>();
        m_togg = this.gameObject.GetComponent<Toggle>();

        m_flag = OnIson();
    }
    private void OnDestroy()
    {

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_Type == mType.SetPnl)
        {
            SetPnlActive(true);
            return;
        }
        if (m_Type == mType.SetTrue)
        {
            // SetTrue mode needs m_pnl to be set, because it is used here without a null check.
            m_pnl.SetActive(true);
            return;
        }
        if (OnIson())
        {
            OnInit(EnumList.BtnStatus.enter);
        }

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_Type == mType.SetPnl)
        {
            SetPnlActive(false);
            return;
        }
        if (m_Type == mType.SetTrue)
        {
            m_pnl.SetActive(false);
            return;
        }
        if (OnIson())
        {
            OnInit(EnumList.BtnStatus.exit);
        }
        // On exit the panel is hidden even when the control is not interactable.
        if (m_pnl != null)
        {
            m_pnl.SetActive(false);
        }
    }

    /// <summary>
    /// Returns false when the object has neither a Button nor a Toggle; when it has both, the
    /// Toggle's state decides.
    /// </summary>
    bool OnIson()
    {
        bool flag = false;
        if (m_btn)
        {
            flag = m_btn.interactable;
        }
        if (m_togg)
        {
            flag = m_togg.interactable;
        }
        return flag;
    }
    /// <summary>
    /// An enter status shows the panel and any other status hides it; the method returns false on
    /// every path.
    /// </summary>
    public bool OnInit(EnumList.BtnStatus mbtnStatus, bool m_pnlIson = true)
    {
        if (!CommonUtils.SetHouseTips(false))
        {
            if (gameObject.name != "cleans")
            {
                return false;
            }
        }
        bool falg = false;

        if (mbtnStatus == EnumList.BtnStatus.enter)
        {
            falg = true;
        }



        if (m_pnl != null)
        {
            m_pnl.SetActive(falg);
        }

        return false;

    }
    public void SetPnlActive(bool ison)
    {
        if (!CommonUtils.SetHouseTips(false))
        {
            if (gameObject.name != "cleans")
            {
                return;
            }
        }
        if (m_pnl != null)
        {
            m_pnl.SetActive(ison);
        }
    }

    /// <summary>
    /// none means interactable-gated hover; SetPnl means gated by the house-tips check; SetTrue
    /// means unconditional show and hide.
    /// </summary>
    public enum mType
    {
        none,
        SetPnl,
        SetTrue
    }
}
