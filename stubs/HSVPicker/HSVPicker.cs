// Stands in for the HSVPicker colour picker asset (HSVPicker.outColor, its hex colour field): plain stand-in, see README.
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The colour picker. outColor is the colour last picked; the light panels copy it into the light
/// settings. It starts white. A colour is picked by typing its hex code (RRGGBB or RRGGBBAA, '#'
/// optional) in the hex field; the field then shows the colour in force.
/// </summary>
public class HSVPicker : MonoBehaviour
{
    public static Color outColor = Color.white;

    public InputField hexInput;

    void Start()
    {
        hexInput.text = Hex(outColor);
        hexInput.onEndEdit.AddListener(OnHex);
    }

    void OnHex(string text)
    {
        string h = text.Trim().TrimStart('#');
        uint v;
        if ((h.Length == 6 || h.Length == 8) && uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
        {
            if (h.Length == 6)
            {
                v = v << 8 | 0xFF;
            }
            outColor = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }
        hexInput.text = Hex(outColor);
    }

    private static string Hex(Color c)
    {
        Color32 c32 = c;
        return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2");
    }
}
