using UnityEngine;

/// <summary>
/// Sets the mouse cursor from a style image in Resources "Textures/Cursor/&lt;style&gt;" or
/// from a texture; no style, None or a missing image gives the system cursor.
/// </summary>
public static class CursorCtr
{
    private const string CursorPath = "Textures/Cursor/";

    public static void Apply()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    public static void Apply(EnumList.CursorStyle style)
    {
        Apply(style, 0f, 0f);
    }

    /// <summary>
    /// hotX and hotY are the click point in the image, in pixels from its top left.
    /// </summary>
    public static void Apply(EnumList.CursorStyle? style, float hotX, float hotY)
    {
        Texture2D tex = null;
        if (style.HasValue && style.Value != EnumList.CursorStyle.None)
        {
            tex = Resources.Load<Texture2D>(CursorPath + style.Value);
        }
        Cursor.SetCursor(tex, new Vector2(hotX, hotY), CursorMode.Auto);
    }

    public static void Apply(Texture2D tex)
    {
        Cursor.SetCursor(tex, Vector2.zero, CursorMode.Auto);
    }
}
