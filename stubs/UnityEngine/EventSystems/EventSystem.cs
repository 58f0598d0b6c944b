// Stands in for the Unity engine (UnityEngine.EventSystems.EventSystem, UIBehaviour, input modules): plain stand-in, see README.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// Keeps the selected object and, each frame before Update, lets its input module turn the
    /// host's mouse into UI events. Raycasts find the graphics under a screen point, top-most first.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private GameObject selected;

        [NonSerialized]
        private bool selecting;

        static EventSystem()
        {
            EngineHost.BeforeUpdate += Tick;
        }

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                // Setting an EventSystem that is not in the list puts it at the front here, even a
                // disabled one. Unity only moves an EventSystem it already holds, and logs an
                // error for any other value, null included.
                systems.Remove(value);
                if (value != null)
                {
                    systems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public BaseInputModule currentInputModule
        {
            // This returns the first BaseInputModule on the object, enabled or not. Unity instead
            // returns the module it last activated in its update.
            get { return GetComponent<BaseInputModule>(); }
        }

        public bool alreadySelecting
        {
            get { return selecting; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>Deselects the old object and selects the new one (their handlers are told).</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == this.selected)
            {
                return;
            }
            selecting = true;
            try
            {
                ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
                this.selected = selected;
                ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                selecting = false;
            }
        }

        /// <summary>True when the mouse is over a UI graphic that takes raycasts.</summary>
        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        /// <summary>
        /// pointerId is ignored here, and the mouse position is raycast at the moment of the call.
        /// Unity asks the current input module, which answers from that pointer's last processed
        /// enter target and gives false when there is no module.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            List<RaycastResult> hits = new List<RaycastResult>();
            PointerEventData d = new PointerEventData(this);
            d.position = Input.mousePosition;
            RaycastAll(d, hits);
            return hits.Count > 0;
        }

        /// <summary>
        /// The active, enabled graphics with raycastTarget under the pointer, top-most first:
        /// overlay canvases over camera canvases, then by sorting order, then later in the hierarchy on top.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // This stub raycasts straight over the graphics of root canvases, with no raycaster
            // components and no physics. Each result carries only gameObject and screenPosition.
            // Unity gathers hits from every registered raycaster and fills in distance, depth and
            // module.
            raycastResults.Clear();
            List<KeyValuePair<long, Graphic>> found = new List<KeyValuePair<long, Graphic>>();
            int order = 0;
            foreach (Canvas root in FindObjectsOfType<Canvas>())
            {
                if (!root.isRootCanvas || !root.isActiveAndEnabled)
                {
                    continue;
                }
                foreach (Graphic g in root.GetComponentsInChildren<Graphic>())
                {
                    order++;
                    Canvas c = g.canvas;
                    if (!g.isActiveAndEnabled || !g.raycastTarget || c == null || !c.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (!g.rectTransform.ScreenRect().Contains(eventData.position) || !Unmasked(g, eventData.position))
                    {
                        continue;
                    }
                    Canvas sorter = c;
                    while (!sorter.overrideSorting && !sorter.isRootCanvas)
                    {
                        sorter = sorter.transform.parent.GetComponentInParent<Canvas>();
                    }
                    long key = ((root.renderMode == RenderMode.ScreenSpaceOverlay ? 1L : 0L) << 60)
                        + ((sorter.sortingOrder + 32768L) << 40) + order;
                    found.Add(new KeyValuePair<long, Graphic>(key, g));
                }
            }
            found.Sort((a, b) => b.Key.CompareTo(a.Key));
            foreach (KeyValuePair<long, Graphic> f in found)
            {
                raycastResults.Add(new RaycastResult { gameObject = f.Value.gameObject, screenPosition = eventData.position });
            }
        }

        /// <summary>False when a RectMask2D above the graphic clips the point away.</summary>
        private static bool Unmasked(Graphic g, Vector2 point)
        {
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                RectMask2D mask = t.GetComponent<RectMask2D>();
                if (mask != null && !mask.Passes(point))
                {
                    return false;
                }
            }
            return true;
        }

        private static void Tick()
        {
            EventSystem es = current;
            if (es == null || !es.isActiveAndEnabled)
            {
                return;
            }
            BaseInputModule module = es.currentInputModule;
            if (module != null && module.isActiveAndEnabled)
            {
                module.Process();
            }
        }
    }

    /// <summary>
    /// Turns input into UI events.
    /// </summary>
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        public abstract void Process();
    }

    /// <summary>
    /// The mouse as Unity's standalone module treats it: enter and exit, press, release and
    /// click, drag past a threshold, scroll; the left button also moves the selection.
    /// </summary>
    public class StandaloneInputModule : BaseInputModule
    {
        /// <summary>
        /// The drag threshold is fixed here, while Unity reads the event system's
        /// pixelDragThreshold, which defaults to 10.
        /// </summary>
        private const float DragThreshold = 10f;

        [NonSerialized]
        private PointerEventData[] buttons;

        /// <summary>
        /// Only the mouse is handled here. Unity's standalone module also sends UpdateSelected to
        /// the selection, sends Move, Submit and Cancel from the input axes, and handles touch.
        /// </summary>
        public override void Process()
        {
            EventSystem es = eventSystem;
            if (buttons == null)
            {
                buttons = new PointerEventData[3];
                for (int i = 0; i < 3; i++)
                {
                    buttons[i] = new PointerEventData(es) { button = (PointerEventData.InputButton)i, position = Input.mousePosition };
                }
            }
            Vector2 pos = Input.mousePosition;
            List<RaycastResult> hits = new List<RaycastResult>();
            es.RaycastAll(new PointerEventData(es) { position = pos }, hits);
            RaycastResult hit = hits.Count > 0 ? hits[0] : new RaycastResult();
            GameObject over = hit.gameObject;
            for (int i = 0; i < 3; i++)
            {
                PointerEventData d = buttons[i];
                d.delta = pos - d.position;
                d.position = pos;
                d.scrollDelta = Input.mouseScrollDelta;
                d.pointerCurrentRaycast = hit;
                if (Input.GetMouseButtonDown(i))
                {
                    Press(es, d, over);
                }
                if (Input.GetMouseButtonUp(i))
                {
                    Release(d, over);
                }
                if (i == 0)
                {
                    EnterExit(d, over);
                }
                Drag(d);
            }
            if (Input.mouseScrollDelta.sqrMagnitude > 0f)
            {
                GameObject handler = ExecuteEvents.GetEventHandler<IScrollHandler>(over);
                ExecuteEvents.ExecuteHierarchy(handler, buttons[0], ExecuteEvents.scrollHandler);
            }
        }

        private static void Press(EventSystem es, PointerEventData d, GameObject over)
        {
            d.eligibleForClick = true;
            d.delta = Vector2.zero;
            d.dragging = false;
            d.pressPosition = d.position;
            d.pointerPressRaycast = d.pointerCurrentRaycast;
            if (d.button == PointerEventData.InputButton.Left && ExecuteEvents.GetEventHandler<ISelectHandler>(over) != es.currentSelectedGameObject)
            {
                es.SetSelectedGameObject(null, d);
            }
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(over, d, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            }
            float now = Time.unscaledTime;
            d.clickCount = pressed == d.lastPress && now - d.clickTime < 0.3f ? d.clickCount + 1 : 1;
            d.clickTime = now;
            d.SetPress(pressed);
            // No InitializePotentialDrag is sent to the drag handler on press here, unlike Unity.
            d.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
        }

        private void Release(PointerEventData d, GameObject over)
        {
            ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (d.pointerPress != null && d.pointerPress == clickHandler && d.eligibleForClick)
            {
                ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerClickHandler);
            }
            d.eligibleForClick = false;
            d.SetPress(null);
            // No Drop event reaches the object under the pointer before EndDrag here, as it does
            // in Unity.
            if (d.pointerDrag != null && d.dragging)
            {
                ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.endDragHandler);
            }
            d.dragging = false;
            d.pointerDrag = null;
        }

        private static void Drag(PointerEventData d)
        {
            if (d.pointerDrag == null || d.delta.sqrMagnitude == 0f)
            {
                return;
            }
            if (!d.dragging && (d.position - d.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.beginDragHandler);
                d.dragging = true;
            }
            if (!d.dragging)
            {
                return;
            }
            if (d.pointerPress != d.pointerDrag)
            {
                ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
                d.eligibleForClick = false;
                d.SetPress(null);
            }
            ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
        }

        /// <summary>Exits the objects left (up to the common parent) and enters the new ones.</summary>
        internal static void EnterExit(PointerEventData d, GameObject newEnter)
        {
            if (newEnter == null || d.pointerEnter == null)
            {
                foreach (GameObject h in d.hovered.ToArray())
                {
                    ExecuteEvents.Execute(h, d, ExecuteEvents.pointerExitHandler);
                }
                d.hovered.Clear();
                if (newEnter == null)
                {
                    d.pointerEnter = null;
                    return;
                }
            }
            if (d.pointerEnter == newEnter)
            {
                return;
            }
            Transform common = null;
            for (Transform a = d.pointerEnter == null ? null : d.pointerEnter.transform; a != null && common == null; a = a.parent)
            {
                if (newEnter.transform == a || newEnter.transform.IsChildOf(a))
                {
                    common = a;
                }
            }
            for (Transform t = d.pointerEnter == null ? null : d.pointerEnter.transform; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerExitHandler);
                d.hovered.Remove(t.gameObject);
            }
            d.pointerEnter = newEnter;
            for (Transform t = newEnter.transform; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerEnterHandler);
                d.hovered.Add(t.gameObject);
            }
        }
    }
}
