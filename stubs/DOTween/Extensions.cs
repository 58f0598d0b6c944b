// Stands in for DOTween (DG.Tweening shortcut and settings extensions): plain stand-in, see README.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// The tweens the program starts on transforms and UI graphics.
    /// </summary>
    public static class ShortcutExtensions
    {
        /// <summary>Moves the local position's x to endValue.</summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, 0, endValue, duration, snapping);
        }

        /// <summary>Moves the local position's y to endValue.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, 1, endValue, duration, snapping);
        }

        /// <summary>Fades the graphic's alpha to endValue.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration,
                () => from = target.color.a,
                e =>
                {
                    Color c = target.color;
                    c.a = Mathf.LerpUnclamped(from, endValue, e);
                    target.color = c;
                });
        }

        /// <summary>Turns the graphic's colour to endValue.</summary>
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = Color.white;
            return new Tweener(target, duration,
                () => from = target.color,
                e => target.color = Color.LerpUnclamped(from, endValue, e));
        }

        private static Tweener MoveAxis(Transform target, int axis, float endValue, float duration, bool snapping)
        {
            float from = 0f;
            return new Tweener(target, duration,
                () => from = target.localPosition[axis],
                e =>
                {
                    float v = Mathf.LerpUnclamped(from, endValue, e);
                    Vector3 p = target.localPosition;
                    p[axis] = snapping ? Mathf.Round(v) : v;
                    target.localPosition = p;
                });
        }
    }

    /// <summary>
    /// Settings chained on a tween after it is made.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>True: the tween runs on unscaled time (it ignores Time.timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
