// Stands in for DOTween (DG.Tweening.Tween, Tweener, Ease, TweenCallback): plain stand-in, see README.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Called when a tween ends.
    /// </summary>
    public delegate void TweenCallback();

    /// <summary>
    /// How a tween's progress is shaped over its time.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        InOutCubic
    }

    /// <summary>
    /// A running tween. All live tweens advance once a frame, before the scripts' Update,
    /// by Time.deltaTime (or the unscaled step when SetUpdate(true) was asked).
    /// </summary>
    public abstract class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();
        private static bool hooked;

        internal float duration;
        internal float delay;
        internal float elapsed;
        internal bool independentUpdate;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        private bool begun;

        protected Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            if (!hooked)
            {
                hooked = true;
                EngineHost.BeforeUpdate += Step;
            }
            running.Add(this);
        }

        /// <summary>Reads the start value, once the delay is over.</summary>
        protected abstract void Begin();

        /// <summary>Sets the target to the value at eased progress e (0..1).</summary>
        protected abstract void Apply(float e);

        /// <summary>Advances every live tween by one frame.</summary>
        private static void Step()
        {
            foreach (Tween t in running.ToArray())
            {
                if (!t.Advance())
                {
                    running.Remove(t);
                }
            }
        }

        /// <summary>Moves this tween on; false when it has ended (or its target is gone).</summary>
        private bool Advance()
        {
            if (target == null)
            {
                return false;
            }
            elapsed += independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < delay)
            {
                return true;
            }
            if (!begun)
            {
                begun = true;
                Begin();
            }
            float p = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
            Apply(Evaluate(ease, p));
            if (p < 1f)
            {
                return true;
            }
            if (onComplete != null)
            {
                onComplete();
            }
            return false;
        }

        /// <summary>The ease curve at progress p.</summary>
        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.InOutCubic:
                    if (p < 0.5f)
                    {
                        return 4f * p * p * p;
                    }
                    float q = -2f * p + 2f;
                    return 1f - q * q * q / 2f;
                default:
                    return p * (2f - p);
            }
        }
    }

    /// <summary>
    /// A tween of one value from where it stands at the start to an end value.
    /// </summary>
    public sealed class Tweener : Tween
    {
        private readonly Action begin;
        private readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
            : base(target, duration)
        {
            this.begin = begin;
            this.apply = apply;
        }

        protected override void Begin()
        {
            begin();
        }

        protected override void Apply(float e)
        {
            apply(e);
        }
    }
}
