// Stands in for the HSVPicker colour picker asset (HSVPicker.outColor): plain stand-in, see README.
using UnityEngine;

/// <summary>
/// The colour picker. outColor is the colour last picked; the light panels copy it into the light
/// settings. It starts white.
/// </summary>
public class HSVPicker : MonoBehaviour
{
    public static Color outColor = Color.white;
}
