/*
 * On a press, saves this InputField's current text into one static shared by every instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputFiledValue : MonoBehaviour,IPointerDownHandler {

    public static string currValue;
    public void OnPointerDown(PointerEventData eventData)
    {
        currValue = this.GetComponent<UnityEngine.UI.InputField>().text;
    }

}
