// Stands in for the Unity engine (UnityEngine.ScriptableObject): plain stand-in, see README.
using System;

namespace UnityEngine
{
    /// <summary>A data object that lives outside the scene.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.SendIfAny(o, "Awake");
            Messages.SendIfAny(o, "OnEnable");
            return o;
        }
    }
}
