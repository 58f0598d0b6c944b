/*
 * Makes a catalogue label button react to the pointer and to clicks. Hovering turns its first
 * child's Text blue, leaving turns it grey again, and a click stores the button's GameObject name
 * in UICommSliderPanel and refreshes the species list. m_type picks the request: the combination
 * library formats the name into the package-list URL, hy_Lamps sends nothing, and every other type
 * passes the name directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class EnterAndExitFontColor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public EnumList.CommIngType m_type;

    PointerEnterExit pointerEnterExit;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // The page index goes back to 1 before each new request.
            UICommSliderPanel.pageIndex = 1;

            string name = transform.name;
            UICommSliderPanel.m_NewPingPai = name; // point label click

            if (m_type == EnumList.CommIngType.CombinatorialLibrary)
            {
                StartCoroutine(FunctionInterFace.RefreshSpeciesList(string.Format(IUrl._instance.modelPackageList, name, "", ""), 0, null));
            }
            else if (m_type != EnumList.CommIngType.hy_Lamps)
            {
                StartCoroutine(FunctionInterFace.RefreshSpeciesList(name, null));
            }
        });
    }

    public void OnPointerEnter(PointerEventData data)
    {
        transform.GetChild(0).GetComponent<Text>().color = new Color32(93, 148, 248, 255);
    }

    public void OnPointerExit(PointerEventData data)
    {
        transform.GetChild(0).GetComponent<Text>().color = new Color32(66, 66, 66, 255);
    }
}
