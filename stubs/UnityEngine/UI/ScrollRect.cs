// Stands in for the Unity engine (UnityEngine.UI.ScrollRect): plain stand-in, see README.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Moves its content inside the viewport by drag and wheel, kept within the content's
    /// bounds; the normalized position is where the view stands (0 left/bottom, 1 right/top).
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private ScrollRectEvent changed = new ScrollRectEvent();

        [NonSerialized]
        private Vector2 dragStartPointer;

        [NonSerialized]
        private Vector2 dragStartContent;

        [NonSerialized]
        private bool dragging;

        public RectTransform content { get; set; }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public float scrollSensitivity { get; set; } = 1f;

        public ScrollRectEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        private RectTransform View
        {
            get { return (RectTransform)transform; }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
            set { SetNormalized(value, 0); }
        }

        /// <summary>The content's rectangle in the viewport's space.</summary>
        private Rect ContentBounds()
        {
            Vector3[] corners = new Vector3[4];
            content.GetWorldCorners(corners);
            Vector2 min = View.InverseTransformPoint(corners[0]);
            Vector2 max = View.InverseTransformPoint(corners[2]);
            return Rect.MinMaxRect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Max(min.x, max.x), Mathf.Max(min.y, max.y));
        }

        private float GetNormalized(int axis)
        {
            if (content == null)
            {
                return 0f;
            }
            Rect c = ContentBounds();
            Rect v = View.rect;
            float hidden = c.size[axis] - v.size[axis];
            if (hidden <= 0f)
            {
                return v.min[axis] > c.min[axis] ? 1f : 0f;
            }
            return (v.min[axis] - c.min[axis]) / hidden;
        }

        private void SetNormalized(float value, int axis)
        {
            if (content == null)
            {
                return;
            }
            Rect c = ContentBounds();
            Rect v = View.rect;
            // Values outside 0..1 are pulled back inside by Move here, while Unity moves the
            // content there and leaves any pull-back to its movement type.
            float wantMin = v.min[axis] - value * (c.size[axis] - v.size[axis]);
            Vector2 shift = Vector2.zero;
            shift[axis] = wantMin - c.min[axis];
            Move(shift);
        }

        /// <summary>Moves the content by a step in viewport space, kept so the view stays inside it.</summary>
        private void Move(Vector2 step)
        {
            Vector2 before = content.anchoredPosition;
            // There is no inertia or elastic give here: each step is corrected at once, as Unity
            // does only with its Clamped movement type (its default is Elastic).
            content.localPosition += content.parent.InverseTransformVector(View.TransformVector(step));
            Rect c = ContentBounds();
            Rect v = View.rect;
            Vector2 fix = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                // An axis on which the content is no bigger than the viewport gets no correction
                // here, so such content can be dragged or scrolled off freely; Unity holds it in
                // place.
                if (c.size[axis] <= v.size[axis])
                {
                    continue;
                }
                if (c.min[axis] > v.min[axis])
                {
                    fix[axis] = v.min[axis] - c.min[axis];
                }
                else if (c.max[axis] < v.max[axis])
                {
                    fix[axis] = v.max[axis] - c.max[axis];
                }
            }
            content.localPosition += content.parent.InverseTransformVector(View.TransformVector(fix));
            if (content.anchoredPosition != before)
            {
                changed.Invoke(new Vector2(GetNormalized(0), GetNormalized(1)));
            }
        }

        /// <summary>The pointer in the viewport's space.</summary>
        private Vector2 Pointer(PointerEventData eventData)
        {
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(View, eventData.position, eventData.pressEventCamera, out local);
            return local;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || content == null || !IsActive())
            {
                return;
            }
            dragStartPointer = Pointer(eventData);
            dragStartContent = View.InverseTransformPoint(content.position);
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || content == null)
            {
                return;
            }
            Vector2 want = dragStartContent + (Pointer(eventData) - dragStartPointer);
            Vector2 now = View.InverseTransformPoint(content.position);
            Vector2 step = want - now;
            if (!horizontal)
            {
                step.x = 0f;
            }
            if (!vertical)
            {
                step.y = 0f;
            }
            Move(step);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }

        /// <summary>The wheel moves the content; up shows what lies above.</summary>
        public virtual void OnScroll(PointerEventData eventData)
        {
            if (content == null || !IsActive())
            {
                return;
            }
            Vector2 delta = eventData.scrollDelta;
            delta.y *= -1f;
            // With horizontal and vertical both false, neither branch runs and the wheel still
            // moves the content on both axes, whereas Unity leaves the content still.
            if (vertical && !horizontal)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    delta.y = delta.x;
                }
                delta.x = 0f;
            }
            if (horizontal && !vertical)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
                {
                    delta.x = delta.y;
                }
                delta.y = 0f;
            }
            Move(delta * scrollSensitivity);
        }
    }
}
