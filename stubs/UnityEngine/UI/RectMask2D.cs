// Stands in for the Unity engine (UnityEngine.UI.RectMask2D): plain stand-in, see README.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Clips the graphics under it to its rectangle: what lies outside takes no pointer (EventSystem.RaycastAll).
    /// </summary>
    public class RectMask2D : UIBehaviour
    {
        /// <summary>True when the screen point is inside the mask's rectangle (or the mask is off).</summary>
        internal bool Passes(Vector2 screenPoint)
        {
            RectTransform rt = transform as RectTransform;
            return !isActiveAndEnabled || rt == null || rt.ScreenRect().Contains(screenPoint);
        }
    }
}
