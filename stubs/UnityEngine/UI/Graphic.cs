// Stands in for the Unity engine (UnityEngine.UI.Graphic, Text, Image, RawImage; UnityEngine.TextAnchor): plain stand-in, see README.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Something a canvas shows: a colour, and whether raycasts (clicks) find it.
    /// Nothing is drawn.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        private Color colorV = Color.white;
        private bool raycastTargetV = true;

        public virtual Color color
        {
            get { return colorV; }
            set { colorV = value; }
        }

        public virtual bool raycastTarget
        {
            get { return raycastTargetV; }
            set { raycastTargetV = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>The nearest Canvas up the hierarchy.</summary>
        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }
    }

    /// <summary>
    /// A text label.
    /// </summary>
    public class Text : Graphic
    {
        private string textV = "";

        public virtual string text
        {
            get { return textV; }
            set { textV = value ?? ""; }
        }

        public TextAnchor alignment { get; set; }
    }

    /// <summary>
    /// A sprite, possibly filled in part (fillAmount).
    /// </summary>
    public class Image : Graphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    /// <summary>
    /// A texture shown as it is.
    /// </summary>
    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }
}
