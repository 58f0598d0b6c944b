/*
 * Shared colour palette held as public static fields, so any script can read or reassign them and
 * every later reader sees the change. Most are Color32 with channels from 0 to 255; the cube and
 * light colours use alpha 128 and are half transparent.
 */
using UnityEngine;

public class ColorMgr{

    public static Color32 inCubeColor = new Color32(81, 168, 255, 128);

    public static Color32 outCubeColor = new Color32(135, 135, 135, 128);

    public static Color32 lightColor = new Color32(135, 135, 135, 128);

    public static Color32 inPointColor = new Color32(81, 233, 255, 255);

    public static Color32 outPointColor = new Color32(139, 139, 139, 255);

    public static Color32 cankaoColor = new Color32(59, 43, 255, 255);

    public static Color32 over = new Color32(119,133,160, 255);
    public static Color32 normal = new Color32(255,255,255, 255);
    public static Color32 strokeColor = new Color32(0, 255, 0, 255);
    public static Color32 strokeColor_black = new Color32(0, 0, 0, 180);
    public static Color32 fontColor = new Color32(255, 255, 255, 255);

    public static Color32 terrianColor = new Color32(132, 132, 132, 255);

    public static Color32 capColor = new Color32(255, 255, 255, 255);

    public static Color32 tileColor = new Color32(228, 228, 228, 228);

    public static Color32 cubeColor = new Color32(220, 220, 220, 255);

    /// <summary>
    /// Color takes channels from 0 to 1, and alpha defaults to 1 when omitted.
    /// </summary>
    public static Color cu_color = new Color(0.3f, 0.3f, 0.3f);

    /// <summary>
    /// The Color is converted to Color32 with each channel clamped to 0..1 first, so alpha 255
    /// comes out as fully opaque 255.
    /// </summary>
    public static Color32 blackColor = new Color(0, 0, 0,255);
}
