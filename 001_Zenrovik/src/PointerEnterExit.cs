/*
 * Shows a child named like this object while the pointer is over it and hides it again on exit,
 * keeping the last child found in m_trans. If no such child exists, a child cached earlier is
 * still toggled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerEnterExit : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Transform m_trans = null;

    void Start()
    {
        // Clears any value set in the inspector, so only a child found by name is ever toggled.
        m_trans = null;
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (transform.Find(transform.name) != null)
        {
            m_trans = transform.Find(transform.name);
            m_trans.gameObject.SetActive(true);
        }
        if (m_trans)
        {
            m_trans.gameObject.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (transform.Find(transform.name) != null)
        {
            m_trans = transform.Find(transform.name);
            m_trans.gameObject.SetActive(false);
        }
        if (m_trans)
        {
            m_trans.gameObject.SetActive(false);
        }
    }
}
