/*
 * Holds the render sun's settings, which default to intensity 0.5, rotation (45, 0, 0) and a
 * distance of 5.
 */
using UnityEngine;

public class RenderSunLightData : Singleton<RenderSunLightData>
{
    public float LightIntensity
    {
        get
        {
            return this._intensity;
        }
        set
        {
            this._intensity = value;
        }
    }

    /// <summary>
    /// Static, so every instance shares one colour; RenderLights' constructor replaces this colour
    /// 3 with colour 1, and Area house lights read it.
    /// </summary>
    public static Color _color = RenderLights.roomsLightColors[3];
    public Color LightColor
    {
        get
        {
            return _color;
        }
        set
        {
            _color = value;
        }
    }

    public Vector3 LightRot
    {
        get
        {
            return this._rot;
        }
        set
        {
            this._rot = value;
        }
    }

    private float _intensity = 0.5f;
    private Vector3 _rot = new Vector3(45, 0, 0);
    private float toWdDis = 5f;
    public float ToWdDis
    {
        get
        {
            return this.toWdDis;
        }
        set
        {
            this.toWdDis = value;
        }
    }
}
