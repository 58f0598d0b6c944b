/*
 * Holds the image, name text and toggle for one list entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrickItem : MonoBehaviour
{
    public Image Img;
    public Text nameText;
    public Toggle togg;
}
