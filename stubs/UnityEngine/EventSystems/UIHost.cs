// Stands in for the Unity engine (the player's delivery of clicks and typing to the UI): plain stand-in, see README.
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The door through which a host program clicks UI objects and types into input fields
    /// (mouse moves and buttons go through EngineHost; the EventSystem turns them into UI events).
    /// </summary>
    public static class UIHost
    {
        /// <summary>
        /// A left click on the object as the input module delivers it: enter, down (to the nearest
        /// handler up the hierarchy), up, click, exit. False when nothing took the press.
        /// </summary>
        public static bool Click(GameObject go)
        {
            EventSystem es = EventSystem.current;
            PointerEventData d = new PointerEventData(es);
            RectTransform rt = go.transform as RectTransform;
            d.position = rt != null ? rt.ScreenRect().center : (Vector2)Input.mousePosition;
            d.pressPosition = d.position;
            d.button = PointerEventData.InputButton.Left;
            d.pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = d.position };
            d.pointerPressRaycast = d.pointerCurrentRaycast;
            d.eligibleForClick = true;
            d.clickCount = 1;
            d.clickTime = Time.unscaledTime;
            StandaloneInputModule.EnterExit(d, go);
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject)
            {
                es.SetSelectedGameObject(null, d);
            }
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, d, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            }
            bool took = pressed != null;
            d.SetPress(pressed);
            ExecuteEvents.Execute(pressed, d, ExecuteEvents.pointerUpHandler);
            if (pressed != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(go))
            {
                ExecuteEvents.Execute(pressed, d, ExecuteEvents.pointerClickHandler);
            }
            d.SetPress(null);
            StandaloneInputModule.EnterExit(d, null);
            return took;
        }

        /// <summary>Focuses the input field, sets its text and ends the edit (onValueChanged, onEndEdit). False when there is no InputField.</summary>
        public static bool Type(GameObject go, string text)
        {
            InputField field = go.GetComponent<InputField>();
            if (field == null || !field.IsActive())
            {
                return false;
            }
            EventSystem es = EventSystem.current;
            if (es != null)
            {
                es.SetSelectedGameObject(go);
            }
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
            return true;
        }
    }
}
