/*
 * Holds inspector references for one style label, together with a flag that starts true.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStyleLabel : MonoBehaviour
{
    public Button btn;
    public Text nameText;
    public Image arrowImg;
    public Transform parentTrans;
    public bool styleLableFlag = true;
}
