// Stands in for Loxodon Framework (Loxodon.Framework.Views: IWindow, Window, ITransition, IBundle): plain stand-in, see README.
using System;
using System.Collections;
using UnityEngine;

namespace Loxodon.Framework.Views
{
    /// <summary>
    /// Data handed to a window when it is created.
    /// </summary>
    public interface IBundle
    {
    }

    /// <summary>
    /// The steps a window goes through while it is shown or dismissed.
    /// </summary>
    public enum WindowState
    {
        Visible,
        Activated,
        Passivated,
        Invisible,
        Dismissed
    }

    public interface IWindow
    {
        IWindowManager WindowManager { get; set; }

        bool Visibility { get; }

        bool Activated { get; }

        void Create(IBundle bundle = null);

        ITransition Show(bool ignoreAnimation = false);

        ITransition Dismiss(bool ignoreAnimation = false);
    }

    /// <summary>
    /// A show or dismiss under way. It starts on the next frame, so callbacks can be added first.
    /// </summary>
    public interface ITransition
    {
        ITransition OnStateChanged(Action<IWindow, WindowState> callback);

        /// <summary>Something to yield in a coroutine: it ends when the transition is done.</summary>
        object WaitForDone();
    }

    internal sealed class Transition : ITransition
    {
        private Action<IWindow, WindowState> stateChanged;
        private bool done;

        public ITransition OnStateChanged(Action<IWindow, WindowState> callback)
        {
            stateChanged += callback;
            return this;
        }

        public object WaitForDone()
        {
            return Wait();
        }

        private IEnumerator Wait()
        {
            while (!done)
            {
                yield return null;
            }
        }

        /// <summary>Waits a frame, runs the steps (each returns the state it reached), then ends.</summary>
        internal IEnumerator Run(IWindow window, Func<WindowState?>[] steps)
        {
            yield return null;
            foreach (Func<WindowState?> step in steps)
            {
                WindowState? s = step();
                if (s.HasValue && stateChanged != null)
                {
                    stateChanged(window, s.Value);
                }
            }
            done = true;
        }
    }

    /// <summary>
    /// A window: a view made from a prefab, created once, then shown and finally dismissed (destroyed).
    /// It lives under a window manager, which runs its transitions.
    /// </summary>
    public abstract class Window : MonoBehaviour, IWindow
    {
        public IWindowManager WindowManager { get; set; }

        public bool Created { get; private set; }

        public bool Visibility { get; private set; }

        public bool Activated { get; private set; }

        protected virtual void Start()
        {
        }

        /// <summary>Adds the window to its manager and lets it build its view model.</summary>
        public void Create(IBundle bundle = null)
        {
            if (Created)
            {
                return;
            }
            Created = true;
            if (WindowManager != null)
            {
                WindowManager.Add(this);
            }
            OnCreate(bundle);
        }

        protected abstract void OnCreate(IBundle bundle);

        /// <summary>Makes the window visible and active.</summary>
        public ITransition Show(bool ignoreAnimation = false)
        {
            Create();
            return Begin(
                () =>
                {
                    gameObject.SetActive(true);
                    Visibility = true;
                    return WindowState.Visible;
                },
                () =>
                {
                    Activated = true;
                    return WindowState.Activated;
                });
        }

        /// <summary>Deactivates and hides the window, takes it from its manager and destroys it.</summary>
        public ITransition Dismiss(bool ignoreAnimation = false)
        {
            return Begin(
                () =>
                {
                    if (!Activated)
                    {
                        return null;
                    }
                    Activated = false;
                    return WindowState.Passivated;
                },
                () =>
                {
                    if (!Visibility)
                    {
                        return null;
                    }
                    Visibility = false;
                    return WindowState.Invisible;
                },
                () =>
                {
                    if (WindowManager != null)
                    {
                        WindowManager.Remove(this);
                    }
                    Destroy(gameObject);
                    return WindowState.Dismissed;
                });
        }

        private ITransition Begin(params Func<WindowState?>[] steps)
        {
            Transition t = new Transition();
            MonoBehaviour runner = WindowManager as MonoBehaviour;
            if (runner == null || !runner.isActiveAndEnabled)
            {
                gameObject.SetActive(true);
                runner = this;
            }
            runner.StartCoroutine(t.Run(this, steps));
            return t;
        }
    }
}
