/*
 * Attached through Get, it routes Unity EventSystem pointer callbacks (click, enter, exit, down,
 * up, drag) on a UI object to single-slot delegates that receive the GameObject instead of the
 * PointerEventData.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards pointer events on a UI object to plain delegates that take the object.
/// </summary>
public class UIEventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler,
    IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public delegate void VoidDelegate(GameObject go);

    /// <summary>
    /// Each field is one delegate slot: assigning with = replaces earlier handlers, += adds to
    /// them, and a null slot makes the event do nothing.
    /// </summary>
    public VoidDelegate onClick;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onDown;
    public VoidDelegate onUp;
    public VoidDelegate onDrag;

    /// <summary>
    /// The listener on go, added the first time.
    /// </summary>
    public static UIEventTriggerListener Get(GameObject go)
    {
        // Reusing an existing component keeps handlers that other callers already assigned on the
        // same object.
        UIEventTriggerListener listener = go.GetComponent<UIEventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onClick?.Invoke(gameObject);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        onEnter?.Invoke(gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        onExit?.Invoke(gameObject);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        onDown?.Invoke(gameObject);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        onUp?.Invoke(gameObject);
    }

    /// <summary>
    /// Called for each pointer move while a drag is under way; the delta and position are not
    /// passed on.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        onDrag?.Invoke(gameObject);
    }
}
