// Stands in for the Unity engine (UnityEngine.EventSystems event data, handler interfaces, ExecuteEvents): plain stand-in, see README.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    /// <summary>
    /// What every event carries (made for an event system).
    /// </summary>
    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is ignored and nothing is stored. Unity's BaseEventData keeps
        /// it, and properties such as currentInputModule and selectedObject read from it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>
    /// One hit of a UI raycast.
    /// </summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;
    }

    /// <summary>
    /// A pointer (mouse button) event: where, what it pressed, entered and drags.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            hovered = new List<GameObject>();
        }

        public GameObject pointerEnter { get; set; }

        /// <summary>
        /// Assigning pointerPress directly leaves lastPress unchanged in this stub; only SetPress
        /// updates it. In Unity, the pointerPress setter itself moves the previous object into
        /// lastPress.
        /// </summary>
        public GameObject pointerPress { get; set; }

        public GameObject lastPress { get; private set; }

        public GameObject pointerDrag { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }

        public RaycastResult pointerPressRaycast { get; set; }

        public List<GameObject> hovered;

        public bool eligibleForClick { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public float clickTime { get; set; }

        public int clickCount { get; set; }

        public Vector2 scrollDelta { get; set; }

        public bool dragging { get; set; }

        public InputButton button { get; set; }

        /// <summary>
        /// This stub finds the camera through the nearest Canvas above the pressed object. Unity
        /// takes it from the raycaster module stored in pointerPressRaycast, which this
        /// RaycastResult does not carry.
        /// </summary>
        public Camera pressEventCamera
        {
            get
            {
                GameObject go = pointerPressRaycast.gameObject;
                Canvas c = go == null ? null : go.GetComponentInParent<Canvas>();
                return c == null ? null : c.EventCamera;
            }
        }

        /// <summary>Sets the pressed object, remembering the one before.</summary>
        internal void SetPress(GameObject go)
        {
            if (pointerPress != go)
            {
                lastPress = pointerPress;
            }
            pointerPress = go;
        }
    }

    /// <summary>
    /// Sends an event to the handlers on an object, or on the nearest object up the hierarchy that has one.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler
        {
            get { return (h, d) => h.OnPointerEnter((PointerEventData)d); }
        }

        public static EventFunction<IPointerExitHandler> pointerExitHandler
        {
            get { return (h, d) => h.OnPointerExit((PointerEventData)d); }
        }

        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return (h, d) => h.OnPointerDown((PointerEventData)d); }
        }

        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return (h, d) => h.OnPointerUp((PointerEventData)d); }
        }

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (h, d) => h.OnPointerClick((PointerEventData)d); }
        }

        public static EventFunction<IBeginDragHandler> beginDragHandler
        {
            get { return (h, d) => h.OnBeginDrag((PointerEventData)d); }
        }

        public static EventFunction<IDragHandler> dragHandler
        {
            get { return (h, d) => h.OnDrag((PointerEventData)d); }
        }

        public static EventFunction<IEndDragHandler> endDragHandler
        {
            get { return (h, d) => h.OnEndDrag((PointerEventData)d); }
        }

        public static EventFunction<IScrollHandler> scrollHandler
        {
            get { return (h, d) => h.OnScroll((PointerEventData)d); }
        }

        public static EventFunction<ISelectHandler> selectHandler
        {
            get { return (h, d) => h.OnSelect(d); }
        }

        public static EventFunction<IDeselectHandler> deselectHandler
        {
            get { return (h, d) => h.OnDeselect(d); }
        }

        /// <summary>The handlers of kind T on the object: enabled components of an active object.</summary>
        private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            List<T> found = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return found;
            }
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled))
                {
                    found.Add((T)(object)c);
                }
            }
            return found;
        }

        /// <summary>Calls every handler of kind T on the object; true when there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
            {
                try
                {
                    functor(h, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>Sends to the nearest object from root upwards that handles T; returns that object.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            return Handlers<T>(go).Count > 0;
        }

        /// <summary>The nearest object from root upwards that handles T.</summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                if (CanHandleEvent<T>(t.gameObject))
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
