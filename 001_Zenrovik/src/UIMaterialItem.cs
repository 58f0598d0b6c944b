/*
 * Holds the view references for one material entry: image, name label and id.
 */
using UnityEngine;

using UnityEngine.UI;

public class UIMaterialItem : MonoBehaviour
{
    public RawImage img;
    public Text nameLab;
    public string id;
}
