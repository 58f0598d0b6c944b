using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Colours used for rulers and wireframes.
    /// </summary>
    public static class ColorSet
    {
        public static Color orange = new Color(1.0f, 0.5f, 0.0f, 1.0f);
        public static Color lightBlue = new Color(0.55f, 0.8f, 1.0f, 1.0f);
    }
}
