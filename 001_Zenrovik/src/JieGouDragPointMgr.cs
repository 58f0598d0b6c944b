using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Handle of the selected structural part (the rotation button and the box anchors): while it is
/// held, JieGouMgr turns the part after it and does not stretch beams.
/// </summary>
public class JieGouDragPointMgr : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        Hold(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Hold(false);
    }

    void OnMouseDown()
    {
        Hold(true);
    }

    void OnMouseUp()
    {
        Hold(false);
    }

    void Hold(bool b)
    {
        if (b)
        {
            Cam.freezeCam = true;
        }
        JieGouMgr.mTrans = transform;
        JieGouMgr.mState = b ? 1 : 0;
    }
}
