/*
 * Holds the head icon, description text and use button of one entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class YangBanJianItems : MonoBehaviour {
    public Image headIcon;
    public Text describeLab;
    public Button useBtn;
}
