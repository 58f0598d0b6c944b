/*
 * Holds a button, a raw image and a number label for one entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseMapItem : MonoBehaviour
{
    public Button btn;
    public RawImage img;
    public Text lab;//编号
}
