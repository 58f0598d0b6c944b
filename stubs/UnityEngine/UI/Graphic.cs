// Stands in for the Unity engine (UnityEngine.UI.Graphic, MaskableGraphic, Text, Image, RawImage; UnityEngine.TextAnchor): plain stand-in, see README.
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
    /// Something a canvas shows: a colour, a material, and whether raycasts (clicks) find it.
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

        public virtual Material material { get; set; }

        public virtual Texture mainTexture
        {
            get { return null; }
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

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    /// <summary>
    /// A text label.
    /// </summary>
    public class Text : MaskableGraphic
    {
        private string textV = "";

        public virtual string text
        {
            get { return textV; }
            set { textV = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; }
    }

    /// <summary>
    /// A sprite, possibly filled in part (fillAmount).
    /// </summary>
    public class Image : MaskableGraphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        public override Texture mainTexture
        {
            get { return sprite == null ? null : sprite.texture; }
        }
    }

    /// <summary>
    /// A texture shown as it is (uvRect picks the part).
    /// </summary>
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public override Texture mainTexture
        {
            get { return texture; }
        }
    }
}
