// Stands in for Loxodon Framework (Loxodon.Framework.Views: window managers and the view locator): plain stand-in, see README.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Loxodon.Framework.Views
{
    /// <summary>
    /// Holds windows: they are placed under its transform.
    /// </summary>
    public interface IWindowManager
    {
        void Add(IWindow window);

        void Remove(IWindow window);
    }

    public class WindowManager : MonoBehaviour, IWindowManager
    {
        private readonly List<IWindow> windows = new List<IWindow>();

        public void Add(IWindow window)
        {
            if (windows.Contains(window))
            {
                return;
            }
            windows.Add(window);
            Component c = window as Component;
            if (c != null)
            {
                c.transform.SetParent(transform, false);
            }
        }

        public void Remove(IWindow window)
        {
            windows.Remove(window);
        }
    }

    /// <summary>
    /// The window manager at the root of the UI; window containers go under it.
    /// </summary>
    public abstract class GlobalWindowManagerBase : WindowManager
    {
        public static GlobalWindowManagerBase Root { get; private set; }

        protected virtual void Awake()
        {
            Root = this;
        }
    }

    public class GlobalWindowManager : GlobalWindowManagerBase
    {
    }

    /// <summary>
    /// A named layer of windows under the root window manager.
    /// </summary>
    public class WindowContainer : WindowManager
    {
        /// <summary>Makes a container that fills the root window manager.</summary>
        public static WindowContainer Create(string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            GlobalWindowManagerBase root = GlobalWindowManagerBase.Root;
            if (root == null)
            {
                root = FindObjectOfType<GlobalWindowManagerBase>();
            }
            if (root != null)
            {
                go.transform.SetParent(root.transform, false);
            }
            RectTransform rect = (RectTransform)go.transform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            return go.AddComponent<WindowContainer>();
        }
    }

    /// <summary>
    /// Finds windows' views by path.
    /// </summary>
    public interface IUIViewLocator
    {
        T LoadWindow<T>(IWindowManager windowManager, string name) where T : IWindow;
    }

    /// <summary>
    /// Loads a window's view from Resources, makes a hidden copy of it and gives it its manager.
    /// </summary>
    public class DefaultUIViewLocator : IUIViewLocator
    {
        public T LoadWindow<T>(IWindowManager windowManager, string name) where T : IWindow
        {
            GameObject prefab = Resources.Load<GameObject>(name);
            if (prefab == null)
            {
                Debug.LogError("Not found the window view: " + name);
                return default(T);
            }
            Component parent = windowManager as Component;
            GameObject go = parent != null ? UnityEngine.Object.Instantiate(prefab, parent.transform, false) : UnityEngine.Object.Instantiate(prefab);
            go.name = prefab.name;
            go.SetActive(false);
            T window = go.GetComponent<T>();
            if (window == null)
            {
                Debug.LogError("The view " + name + " has no " + typeof(T).Name);
                UnityEngine.Object.Destroy(go);
                return default(T);
            }
            window.WindowManager = windowManager;
            return window;
        }
    }

    /// <summary>
    /// Thrown when something the framework needs is not there.
    /// </summary>
    public class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message)
        {
        }
    }
}
