// Stands in for the Unity engine (UnityEngine.UI.Slider): plain stand-in, see README.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A value between minValue and maxValue (whole numbers if asked); a change raises
    /// onValueChanged. Pressing or dragging sets the value from the pointer's place along the slider, left to right.
    /// </summary>
    public class Slider : Selectable, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float min;
        private float max = 1f;
        private bool whole;
        private float valueV;
        private SliderEvent changed = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                Set(valueV, true);
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                Set(valueV, true);
            }
        }

        public bool wholeNumbers
        {
            get { return whole; }
            set
            {
                whole = value;
                Set(valueV, true);
            }
        }

        public float value
        {
            get { return whole ? Mathf.Round(valueV) : valueV; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(min, max) ? 0f : Mathf.InverseLerp(min, max, value); }
            set { this.value = Mathf.Lerp(min, max, value); }
        }

        private void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, Mathf.Min(min, max), Mathf.Max(min, max));
            if (whole)
            {
                v = Mathf.Round(v);
            }
            if (valueV == v)
            {
                return;
            }
            valueV = v;
            if (notify)
            {
                changed.Invoke(v);
            }
        }

        private void FromPointer(PointerEventData eventData)
        {
            RectTransform rt = transform as RectTransform;
            Vector2 local;
            if (rt == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out local))
            {
                return;
            }
            // The slider's whole rectangle is used, always left to right; Unity reads the pointer
            // against the handle or fill area (doing nothing if neither is set), follows its
            // direction and keeps the press offset from the handle.
            Rect r = rt.rect;
            if (r.width > 0f)
            {
                normalizedValue = Mathf.Clamp01((local.x - r.xMin) / r.width);
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                FromPointer(eventData);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                FromPointer(eventData);
            }
        }
    }
}
