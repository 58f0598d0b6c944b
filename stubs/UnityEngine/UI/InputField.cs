// Stands in for the Unity engine (UnityEngine.UI.InputField): plain stand-in, see README.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A text field. Setting text keeps the characters its content type allows (up to
    /// characterLimit), shows it in textComponent and raises onValueChanged; ending the edit
    /// (DeactivateInputField, or losing the selection) raises onEndEdit.
    /// </summary>
    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string textV = "";
        private Text textComponentV;
        private OnChangeEvent changed = new OnChangeEvent();
        private SubmitEvent ended = new SubmitEvent();

        [NonSerialized]
        private bool focused;

        public ContentType contentType { get; set; }

        public int characterLimit { get; set; }

        public Graphic placeholder { get; set; }

        public OnChangeEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return ended; }
            set { ended = value; }
        }

        public Text textComponent
        {
            get { return textComponentV; }
            set
            {
                textComponentV = value;
                Show();
            }
        }

        public string text
        {
            get { return textV; }
            set
            {
                string v = Validate((value ?? "").Replace("\0", ""));
                if (v == textV)
                {
                    return;
                }
                textV = v;
                Show();
                changed.Invoke(textV);
            }
        }

        /// <summary>Keeps the characters the content type allows, up to the character limit.</summary>
        private string Validate(string s)
        {
            StringBuilder b = new StringBuilder();
            foreach (char c in s)
            {
                if (characterLimit > 0 && b.Length >= characterLimit)
                {
                    break;
                }
                if (Allowed(b, c))
                {
                    b.Append(c);
                }
            }
            return b.ToString();
        }

        private bool Allowed(StringBuilder b, char c)
        {
            switch (contentType)
            {
                case ContentType.IntegerNumber:
                // Pin keeps digits only here, and Show prints its text plainly; Unity validates
                // Pin as an integer and masks it with stars like a password.
                case ContentType.Pin:
                    return char.IsDigit(c) || (c == '-' && b.Length == 0 && contentType == ContentType.IntegerNumber);
                case ContentType.DecimalNumber:
                    return char.IsDigit(c) || (c == '-' && b.Length == 0) || (c == '.' && b.ToString().IndexOf('.') < 0);
                case ContentType.Alphanumeric:
                    return char.IsLetterOrDigit(c) && c < 128;
                // Name and EmailAddress accept every character here, unlike Unity, which
                // capitalizes names and drops characters an email address cannot hold.
                default:
                    return true;
            }
        }

        /// <summary>Puts the text (stars for a password) in the label and shows the placeholder while empty.</summary>
        private void Show()
        {
            if (textComponentV != null)
            {
                textComponentV.text = contentType == ContentType.Password ? new string('*', textV.Length) : textV;
            }
            if (placeholder != null)
            {
                placeholder.enabled = textV.Length == 0;
            }
        }

        protected override void Start()
        {
            base.Start();
            Show();
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            // Editing begins at once here; Unity starts it on its next update.
            focused = true;
        }

        public void DeactivateInputField()
        {
            if (!focused)
            {
                return;
            }
            focused = false;
            ended.Invoke(textV);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ActivateInputField();
            }
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
