// Stands in for the Unity engine (coroutines and yield instructions): plain stand-in, see README.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits for its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A wait written by the caller: it lasts while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    /// <summary>Work that ends later (scene load, web request); a coroutine yielding it waits for isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private volatile bool doneFlag;
        private float progressValue;

        public bool isDone
        {
            get { return doneFlag; }
        }

        public float progress
        {
            get { return doneFlag ? 1f : progressValue; }
        }

        internal void SetProgress(float p)
        {
            progressValue = p;
        }

        /// <summary>Marks the work done (from any thread).</summary>
        internal void Finish()
        {
            doneFlag = true;
        }
    }
}
