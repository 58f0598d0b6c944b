// Stands in for the Unity engine (UnityEngine.UI.Selectable, Button, Toggle, ToggleGroup): plain stand-in, see README.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A control that can be interactable and selected; a left press selects it.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler,
        IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        /// <summary>The enabled selectables, in the order they were enabled.</summary>
        private static readonly List<Selectable> all = new List<Selectable>();

        private bool interactableV = true;

        public bool interactable
        {
            get { return interactableV; }
            // Turning interactable off does not clear the selection here; Unity deselects the
            // object if it is the current selection.
            set { interactableV = value; }
        }

        public Transition transition { get; set; } = Transition.ColorTint;

        public virtual bool IsInteractable()
        {
            // Only the flag counts here; Unity also honours enclosing CanvasGroups that block
            // interaction.
            return interactableV;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            all.Add(this);
        }

        protected override void OnDisable()
        {
            all.Remove(this);
            base.OnDisable();
        }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es != null && !es.alreadySelecting)
            {
                es.SetSelectedGameObject(gameObject);
            }
        }

        public Selectable FindSelectableOnLeft()
        {
            return FindSelectable(Vector3.left);
        }

        public Selectable FindSelectableOnRight()
        {
            return FindSelectable(Vector3.right);
        }

        public Selectable FindSelectableOnUp()
        {
            return FindSelectable(Vector3.up);
        }

        public Selectable FindSelectableOnDown()
        {
            return FindSelectable(Vector3.down);
        }

        /// <summary>
        /// The interactable selectable that lies most nearly in the direction from this one's edge
        /// (closer and straighter scores higher). Selectables at the very same place (views
        /// without sizes) are taken in their enabling order: down/right the next, up/left the one before.
        /// </summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // The given direction is treated as local and rotated by the transform here, while
            // Unity's FindSelectable takes a world direction (its FindSelectableOnLeft and the
            // like rotate it first); navigation modes are not consulted either.
            Vector3 worldDir = transform.rotation * dir;
            Vector3 from = transform.position;
            RectTransform rt = transform as RectTransform;
            if (rt != null)
            {
                Rect r = rt.rect;
                Vector3 local = Quaternion.Inverse(transform.rotation) * dir;
                from = transform.TransformPoint(new Vector3(r.center.x + local.x * r.width * 0.5f, r.center.y + local.y * r.height * 0.5f, 0f));
            }
            Vector3 center = transform.position;
            float best = float.NegativeInfinity;
            Selectable found = null;
            Selectable same = null;
            int me = all.IndexOf(this);
            bool forward = dir.x > 0f || dir.y < 0f;
            for (int i = 0; i < all.Count; i++)
            {
                Selectable s = all[i];
                if (s == this || !s.IsInteractable() || !s.IsActive())
                {
                    continue;
                }
                Vector3 c = s.transform.position;
                RectTransform srt = s.transform as RectTransform;
                if (srt != null)
                {
                    c = s.transform.TransformPoint(srt.rect.center);
                }
                if ((c - center).sqrMagnitude < 1e-6f)
                {
                    // Choosing a selectable at the very same place by enabling order is this
                    // stub's own rule; Unity skips such candidates, since their dot product is not
                    // positive.
                    if (forward ? i > me && same == null : i < me)
                    {
                        same = s;
                    }
                    continue;
                }
                Vector3 v = c - from;
                float dot = Vector3.Dot(worldDir, v);
                if (dot <= 0f)
                {
                    continue;
                }
                float score = dot / v.sqrMagnitude;
                if (score > best)
                {
                    best = score;
                    found = s;
                }
            }
            return found != null ? found : same;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            EventSystem es = EventSystem.current;
            if (IsInteractable() && es != null)
            {
                es.SetSelectedGameObject(gameObject, eventData);
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }

    /// <summary>
    /// A button: a left click on an active, interactable button invokes onClick.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            clicked.Invoke();
        }
    }

    /// <summary>
    /// An on/off switch; a click flips it. In a group, turning one on turns the others off.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;
        private ToggleGroup groupV;
        private ToggleEvent changed = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public bool isOn
        {
            get { return on; }
            set { Set(value, true); }
        }

        public ToggleGroup group
        {
            get { return groupV; }
            set { SetGroup(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        private void Set(bool value, bool notify)
        {
            if (on == value)
            {
                return;
            }
            on = value;
            if (groupV != null && groupV.isActiveAndEnabled && IsActive())
            {
                if (on || (!groupV.AnyTogglesOn() && !groupV.allowSwitchOff))
                {
                    on = true;
                    groupV.NotifyToggleOn(this, notify);
                }
            }
            if (notify)
            {
                changed.Invoke(on);
            }
        }

        private void SetGroup(ToggleGroup newGroup, bool setMember)
        {
            if (groupV != null)
            {
                groupV.UnregisterToggle(this);
            }
            if (setMember)
            {
                groupV = newGroup;
            }
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (on)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetGroup(groupV, false);
        }

        protected override void OnDisable()
        {
            SetGroup(null, false);
            base.OnDisable();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    /// <summary>
    /// Keeps at most one of its toggles on (exactly one unless allowSwitchOff).
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        [NonSerialized]
        private List<Toggle> toggles;

        public bool allowSwitchOff { get; set; }

        private List<Toggle> Toggles
        {
            get
            {
                if (toggles == null)
                {
                    toggles = new List<Toggle>();
                }
                return toggles;
            }
        }

        protected override void Start()
        {
            base.Start();
            // When more than one toggle is on, Unity also turns off all but the first; this stub
            // leaves them on.
            if (!allowSwitchOff && !AnyTogglesOn() && Toggles.Count != 0)
            {
                Toggles[0].isOn = true;
                NotifyToggleOn(Toggles[0]);
            }
        }

        /// <summary>
        /// Unity throws an ArgumentException when the toggle is not in the group; this stub makes
        /// no such check.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle t in Toggles.ToArray())
            {
                if (t == toggle)
                {
                    continue;
                }
                if (sendCallback)
                {
                    t.isOn = false;
                }
                else
                {
                    t.SetIsOnWithoutNotify(false);
                }
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle))
            {
                Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            Toggles.Remove(toggle);
        }

        public bool AnyTogglesOn()
        {
            return Toggles.Exists(t => t.isOn);
        }
    }
}
