using UnityEngine;
using UnityEngine.UI;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// One labelled number box of the tools' input bar: a UI InputField with a caption to its
    /// left. Enter hands the values of the bar to the current tool (UModelerEditor, UInput.OnEnter).
    /// </summary>
    public class InputUtil
    {
        GameObject root_;
        Text label_;

        public RectTransform InputTransform { get; private set; }
        public InputField InputField { get; private set; }

        public InputUtil()
        {
            root_ = new GameObject("InputUtil", typeof(RectTransform));
            InputTransform = root_.GetComponent<RectTransform>();
            root_.AddComponent<Image>();
            InputField = root_.AddComponent<InputField>();

            GameObject text = new GameObject("Text", typeof(RectTransform));
            text.transform.SetParent(root_.transform, false);
            InputField.textComponent = text.AddComponent<Text>();

            // The caption sits just left of the box, right-aligned against it.
            GameObject label = new GameObject("Label", typeof(RectTransform));
            label.transform.SetParent(root_.transform, false);
            RectTransform labelRect = label.GetComponent<RectTransform>();
            labelRect.anchorMin = labelRect.anchorMax = new Vector2(0, 0.5f);
            labelRect.pivot = new Vector2(1, 0.5f);
            labelRect.sizeDelta = new Vector2(40, 30);
            labelRect.anchoredPosition = new Vector2(-4, 0);
            label_ = label.AddComponent<Text>();
            label_.alignment = TextAnchor.MiddleRight;
            label_.raycastTarget = false;
        }

        /// <summary>
        /// Puts the box under parent at the given scale; a null parent leaves it at the root.
        /// </summary>
        public void SetParent(Transform parent, float scale)
        {
            if (parent != null)
                root_.transform.SetParent(parent, false);
            root_.transform.localScale = Vector3.one * scale;
        }

        /// <summary>
        /// Position relative to the anchors.
        /// </summary>
        public Vector3 Position
        {
            get { return InputTransform.anchoredPosition; }
            set { InputTransform.anchoredPosition = value; }
        }

        public bool Active
        {
            get { return root_.activeSelf; }
            set { root_.SetActive(value); }
        }

        /// <summary>
        /// Setting it also shows the box.
        /// </summary>
        public string InputText
        {
            get { return InputField.text; }
            set
            {
                Active = true;
                InputField.text = value;
            }
        }

        public string LabelText
        {
            get { return label_.text; }
            set { label_.text = value; }
        }

        /// <summary>
        /// Focuses the box so typing replaces its value.
        /// </summary>
        public void SelectALL()
        {
            if (!Active)
                return;
            InputField.Select();
            InputField.ActivateInputField();
        }
    }
}
