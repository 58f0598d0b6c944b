// Stands in for the Unity engine (UnityEngine.Events.UnityEvent, UnityAction): plain stand-in, see README.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// The listener list shared by the event kinds; listeners added at run time are not copied by Instantiate.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> listeners;

        internal List<Delegate> Listeners
        {
            get
            {
                if (listeners == null)
                {
                    listeners = new List<Delegate>();
                }
                return listeners;
            }
        }

        protected void Add(Delegate call)
        {
            if (call != null)
            {
                Listeners.Add(call);
            }
        }

        protected void Remove(Delegate call)
        {
            int i = Listeners.FindLastIndex(d => d.Equals(call));
            if (i >= 0)
            {
                Listeners.RemoveAt(i);
            }
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        /// <summary>A copy of the listeners, so a listener may add or remove others while the event runs.</summary>
        protected Delegate[] Snapshot()
        {
            return Listeners.ToArray();
        }
    }

    /// <summary>
    /// An event without arguments (Button.onClick).
    /// </summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    /// <summary>
    /// An event with one argument (onValueChanged, onEndEdit...).
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
