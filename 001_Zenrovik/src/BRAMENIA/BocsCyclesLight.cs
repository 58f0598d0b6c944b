using System.Collections.Generic;
using UnityEngine;

namespace BRAMENIA
{
    /// <summary>
    /// The render side of a Unity Light: the renderer's light type, size, spot angle and ray
    /// switches, and graph 0, an emission shader with the light's colour and strength. The Light on
    /// the same object (which must have one) gives them: the two set-up calls differ only in how
    /// they set shadows, and graph 0, type and spot angle are taken again from the Light whenever
    /// the scene is sent, so later edits of the Light reach the render.
    /// </summary>
    public class BocsCyclesLight : BocsCyclesGraphBase
    {
        /// <summary>
        /// Renderer light types; _typeSelected indexes this list.
        /// </summary>
        public string[] _type = new string[] { "point", "distant", "spot", "area" };
        public int _typeSelected = 0;

        /// <summary>
        /// Radius of the lamp (soft shadow size), in metres.
        /// </summary>
        public float _size = 0.1f;

        /// <summary>
        /// Full cone angle in degrees; the scene XML sends it in radians.
        /// </summary>
        public float _spotAngle = 45f;

        public bool _useMis = true;
        public bool _diffuse = true;
        public bool _glossy = true;
        public bool _transmission = true;
        public bool _scatter = true;
        public bool _shadow = true;

        /// <summary>
        /// Watts of renderer power per unit of Unity intensity; a directional light keeps its
        /// intensity as the sun's strength.
        /// </summary>
        public const float shiJiaPower = 100f;

        /// <summary>
        /// Preset for the sun spots and fill lights of AddLight, lights found in the scene at render
        /// time and recoloured room lights: shadows always cast.
        /// </summary>
        public void IxvoVikAddFunc()
        {
            FromLight(GetComponent<Light>());
            _size = 0.1f;
            _shadow = true;
        }

        /// <summary>
        /// Preset for room lights and fixtures (实际): the Light's shadow mode decides whether it
        /// casts shadows and how soft.
        /// </summary>
        public void ShiJiaAddFunc()
        {
            Light light = GetComponent<Light>();
            FromLight(light);
            _shadow = light.shadows != LightShadows.None;
            _size = light.shadows == LightShadows.Hard ? 0.01f : 0.1f;
        }

        /// <summary>
        /// Graph 0 follows the Light as it is now: the scene writer reads it before the type and
        /// spot angle.
        /// </summary>
        public override string GetGraph(int i)
        {
            Light light = GetComponent<Light>();
            if (i == 0 && light != null)
            {
                FromLight(light);
            }
            return base.GetGraph(i);
        }

        /// <summary>
        /// Type and cone from the Light; graph 0 = emission (colour, strength × global light
        /// strength) into the output, strength = intensity × shiJiaPower (directional: intensity).
        /// </summary>
        private void FromLight(Light light)
        {
            float strength = light.type == LightType.Directional ? light.intensity : light.intensity * shiJiaPower;
            switch (light.type)
            {
                case LightType.Directional:
                    _typeSelected = 1;
                    break;
                case LightType.Spot:
                    _typeSelected = 2;
                    break;
                case LightType.Area:
                    _typeSelected = 3;
                    break;
                default:
                    _typeSelected = 0;
                    break;
            }
            _spotAngle = light.spotAngle;

            BocsNodeBase emission = new BocsNodeBase("emission");
            emission.AddSlot("color", BocsCyclesNodeManager.ColorToString(light.color));
            emission.AddSlot("strength", (strength * BocsCyclesGlobals.lightStrength).ToString());
            BocsNodeBase output = new BocsNodeBase("output");
            emission.AddSlot("emission").Connect(output.AddSlot("surface"));
            SetGraph(0, BocsCyclesNodeManager.SaveGraph(new List<BocsNodeBase> { emission, output }));
        }
    }
}
