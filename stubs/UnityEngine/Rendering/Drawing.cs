// Stands in for the Unity engine (GL, Graphics, Gizmos, RenderSettings, GUILayout, Cursor): plain stand-in, see README.
namespace UnityEngine
{
    /// <summary>Immediate drawing: calls are accepted, nothing is drawn.</summary>
    public static class GL
    {
        public const int LINES = 1;
        public const int LINE_STRIP = 2;
        public const int QUADS = 7;

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void Vertex(Vector3 v)
        {
        }

        public static void Vertex3(float x, float y, float z)
        {
        }

        public static void Color(Color c)
        {
        }

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void MultMatrix(Matrix4x4 m)
        {
        }
    }

    public static class Graphics
    {
        /// <summary>Copies a texture into a render texture (scaled), as a plain copy shader would.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            RenderTexture target = dest ?? RenderTexture.active;
            if (target != null)
            {
                target.CopyScaled(source);
            }
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    /// <summary>Scene lighting settings, kept as set.</summary>
    public static class RenderSettings
    {
        public static Rendering.AmbientMode ambientMode { get; set; }

        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);

        public static float ambientIntensity { get; set; } = 1f;
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static bool Button(GUIContent content, params GUILayoutOption[] options)
        {
            return false;
        }
    }

    /// <summary>Text and tooltip of an immediate-mode control.</summary>
    public class GUIContent
    {
        public string text;
        public string tooltip;

        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    /// <summary>The mouse cursor's image; kept, not shown.</summary>
    public static class Cursor
    {
        internal static Texture2D image;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            image = texture;
        }
    }

    public sealed class GUILayoutOption
    {
    }
}
