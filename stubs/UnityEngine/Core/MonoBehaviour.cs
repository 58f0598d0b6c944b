// Stands in for the Unity engine (UnityEngine.MonoBehaviour): plain stand-in, see README.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// A script: the frame loop calls its messages (Awake, Start, Update...) by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enabledState;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutines(this, routine, null);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutines(this, null, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopAllCoroutines(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
