// Stands in for the Unity engine (UnityEngine.Light): plain stand-in, see README.
namespace UnityEngine
{
    /// <summary>A light's settings; nothing is lit.</summary>
    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;

        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public float range { get; set; } = 10f;

        public float spotAngle { get; set; } = 30f;

        public LightShadows shadows { get; set; }

        public Texture cookie { get; set; }

        public int cullingMask { get; set; } = -1;
    }
}
