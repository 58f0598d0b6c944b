/*
 * Sizes the window 80 pixels below screen resolution each way, windowed, then initialises
 * SystemEvt.
 */
using UnityEngine;

public class Main : MonoBehaviour
{ 
    void Start()
    {
        Screen.SetResolution(Screen.currentResolution.width - 80, Screen.currentResolution.height - 80, false);
        SystemEvt.InitManager ();
    }
}
