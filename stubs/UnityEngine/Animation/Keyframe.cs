// Stands in for the Unity engine (UnityEngine.Keyframe): plain stand-in, see README.
namespace UnityEngine
{
    /// <summary>One key of an animation curve.</summary>
    public struct Keyframe
    {
        public float time;
        public float value;
    }
}
