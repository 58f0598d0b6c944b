/*
 * Holds the add and option buttons, the parent transform for handle entries and a styleFlag that
 * starts true.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStyleBashou : MonoBehaviour {
    public Button addBtn;
    public Button optionBtn;

    public Transform parentTrans;

    public bool styleFlag = true;
	
}
