using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A brand-category label of the brand hall, named after its category id. Hovering colours its
/// text as the catalogue labels do; a click lists the brands of that category from page 1.
/// </summary>
public class UIBrandsMouseCtrl : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public void OnPointerEnter(PointerEventData data)
    {
        GetComponent<Text>().color = new Color32(93, 148, 248, 255);
    }

    public void OnPointerExit(PointerEventData data)
    {
        GetComponent<Text>().color = new Color32(66, 66, 66, 255);
    }

    public void OnPointerClick(PointerEventData data)
    {
        SystemEvt.StartCoroutineAction(FunctionInterFace.RefreshBrandList(1, "", transform.name));
    }
}
