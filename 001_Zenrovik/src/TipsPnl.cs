/*
 * Holds the rect transform and text for a tip panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsPnl : MonoBehaviour
{
    public RectTransform m_rectTrans;
    public Text m_text;
}
