/*
 * Sets up the scene. Awake attaches UFrame to the main camera, or to this object if there is none.
 * Start fixes the UI reference resolution at 1920×1080, opens the main, common and title panels,
 * fills the grid points, creates Message_Deal and hooks MergeDrag into the input update.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemInit : MonoBehaviour
{
    void Awake()
    {

        if (Camera.main != null)
        {
            Camera.main.gameObject.AddComponent<UFrame>();
        }
        else
        {
            this.gameObject.AddComponent<UFrame>();
        }
    }

    void Start()
    {
        CanvasScaler _canvasScaler = Singleton<UIManager>.Instance.GetUIcanvas().gameObject.GetComponent<CanvasScaler>();
        _canvasScaler.referenceResolution = new Vector2(1920, 1080);
        CommInter.OnOpenWindow(EnumList.PanelName.UIMain, null);

        CommInter.OnOpenWindow(EnumList.PanelName.UIComm, null);

        CommInter.OnOpenTopPanel(EnumList.PanelName.UITitle, UIManager.UITrasType.TopUI);

        // The constructor fills Grid's static points, which Grid.DrawGrid needs.
        new Grid();
        new Message_Deal();

        InputEvt.updateEvt += MergeDrag.MergeDragUpdate;
    }
}
