/*
 * Shows a hover panel while the pointer is over this object and hides it when the pointer leaves
 * or the object is enabled. The panel is either assigned or, if left empty, found in Start as the
 * direct child "Pnl". For the object named "toolBtn" the panel opens only when the view mode is
 * neither Top nor Main. If the panel is missing, the object shows a tip with its name instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BtnChangePanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject setPanel;
    private void OnEnable()
    {
        if (setPanel != null)
        {
            setPanel.SetActive(false);
        }
    }

    private void Start()
    {
        if (setPanel == null)
        {
            var trans = gameObject.transform.Find("Pnl");
            if (trans)
            {
                setPanel = trans.gameObject;
            }
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (transform.name == "toolBtn")
        {
            if (EnumList.viewMode != EnumList.ViewType.Top && EnumList.viewMode != EnumList.ViewType.Main)
            {
                if (setPanel != null)
                {
                    setPanel.SetActive(true);
                }
                else
                {
                    CommonUtils.SetTips_Data("不存在：BtnChangePanel。" + transform.name);
                }
            }
        }
        else
        {
            if (setPanel != null)
            {
                setPanel.SetActive(true);
            }
            else
            {
                CommonUtils.SetTips_Data("不存在：BtnChangePanel。" + transform.name);
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (setPanel != null)
        {
            setPanel.SetActive(false);
        }
    }
}
