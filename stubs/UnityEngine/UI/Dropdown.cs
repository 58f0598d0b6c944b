// Stands in for the Unity engine (UnityEngine.UI.Dropdown): plain stand-in, see README.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A list of options with one chosen (value); choosing another shows its text in captionText
    /// and raises onValueChanged. A click opens the list as child objects
    /// "Dropdown List/Item N: text" (each a Toggle), so a click on an item chooses it.
    /// </summary>
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public OptionData(Sprite image)
            {
                this.image = image;
            }

            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private const float ItemHeight = 20f;

        private List<OptionData> optionList = new List<OptionData>();
        private int valueV;
        private DropdownEvent changed = new DropdownEvent();

        [NonSerialized]
        private GameObject list;

        public Text captionText { get; set; }

        /// <summary>
        /// Unlike Unity, whose options property can also be set (and then refreshes the caption),
        /// this stub only hands out its list.
        /// </summary>
        public List<OptionData> options
        {
            get { return optionList; }
        }

        public DropdownEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public int value
        {
            get { return valueV; }
            set { Set(value, true); }
        }

        private void Set(int input, bool notify)
        {
            if (input == valueV || optionList.Count == 0)
            {
                return;
            }
            valueV = Mathf.Clamp(input, 0, optionList.Count - 1);
            RefreshShownValue();
            if (notify)
            {
                changed.Invoke(valueV);
            }
        }

        /// <summary>Shows the chosen option's text in the caption.</summary>
        public void RefreshShownValue()
        {
            OptionData data = valueV >= 0 && valueV < optionList.Count ? optionList[valueV] : new OptionData();
            if (captionText != null)
            {
                captionText.text = data.text ?? "";
            }
        }

        public void ClearOptions()
        {
            optionList.Clear();
            valueV = 0;
            RefreshShownValue();
        }

        /// <summary>
        /// A click closes an open list here; in Unity a click on the dropdown only calls Show, and
        /// the list is closed by its blocker or by choosing an item.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (list != null)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        /// <summary>Opens the list under the dropdown, drawn above the rest of the canvas.</summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || list != null)
            {
                return;
            }
            list = new GameObject("Dropdown List", typeof(RectTransform));
            RectTransform lt = (RectTransform)list.transform;
            lt.SetParent(transform, false);
            lt.anchorMin = Vector2.zero;
            lt.anchorMax = new Vector2(1f, 0f);
            lt.pivot = new Vector2(0.5f, 1f);
            lt.anchoredPosition = Vector2.zero;
            lt.sizeDelta = new Vector2(0f, ItemHeight * optionList.Count);
            Canvas c = list.AddComponent<Canvas>();
            c.overrideSorting = true;
            c.sortingOrder = 30000;
            list.AddComponent<Image>();
            for (int i = 0; i < optionList.Count; i++)
            {
                int index = i;
                GameObject item = new GameObject("Item " + i + ": " + optionList[i].text, typeof(RectTransform));
                RectTransform it = (RectTransform)item.transform;
                it.SetParent(lt, false);
                it.anchorMin = new Vector2(0f, 1f);
                it.anchorMax = Vector2.one;
                it.sizeDelta = new Vector2(0f, ItemHeight);
                it.anchoredPosition = new Vector2(0f, -ItemHeight * (i + 0.5f));
                item.AddComponent<Image>();
                Toggle t = item.AddComponent<Toggle>();
                t.SetIsOnWithoutNotify(i == valueV);
                t.onValueChanged.AddListener(on => Choose(index));
                GameObject label = new GameObject("Item Label", typeof(RectTransform));
                RectTransform lr = (RectTransform)label.transform;
                lr.SetParent(it, false);
                // The label fills its item.
                lr.anchorMin = Vector2.zero;
                lr.anchorMax = Vector2.one;
                lr.sizeDelta = Vector2.zero;
                label.AddComponent<Text>().text = optionList[i].text ?? "";
            }
        }

        public void Hide()
        {
            // The list is destroyed at once here, while Unity fades it out before destroying it
            // and then selects the dropdown.
            if (list != null)
            {
                Destroy(list);
                list = null;
            }
        }

        private void Choose(int index)
        {
            value = index;
            Hide();
        }

        protected override void OnDisable()
        {
            Hide();
            base.OnDisable();
        }
    }
}
