// Stands in for the Unity engine (the player that owns folders, screen, scenes and input): plain stand-in, see README.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The door through which a host program plays the engine's part: folders, screen, scenes, frames, input.
    /// </summary>
    public static partial class EngineHost
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

        /// <summary>Called each frame before Update (the UI's event system hooks here).</summary>
        public static event Action BeforeUpdate;

        /// <summary>Folder that Resources.Load reads.</summary>
        public static string ResourcesRoot { get; set; }

        public static void SetFolders(string dataPath, string persistentDataPath, string streamingAssetsPath)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Application.streamingAssetsPath = streamingAssetsPath;
        }

        /// <summary>Sets the display's size (Screen.currentResolution); the window starts at it.</summary>
        public static void SetScreen(int width, int height)
        {
            Screen.SetDisplay(width, height);
        }

        /// <summary>Registers the builder that makes a scene's objects; LoadScene(name) calls it.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            scenes[name] = builder;
        }

        /// <summary>Loads a scene as SceneManager.LoadScene does.</summary>
        public static void LoadScene(string name)
        {
            SceneManagement.SceneManager.Load(name);
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Action a;
                while (posted.TryDequeue(out a))
                {
                    a();
                }
                Engine.Frame();
            }
        }

        public static void SetMousePosition(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0f);
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.SetButton(button, down);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetScroll(float delta)
        {
            Input.SetScroll(delta);
        }

        /// <summary>Quits as Application.Quit does (OnApplicationQuit runs).</summary>
        public static void Quit()
        {
            Application.Quit();
        }

        /// <summary>True once the program asked to quit.</summary>
        public static bool QuitRequested
        {
            get { return Application.isQuitting; }
        }

        internal static void RaiseBeforeUpdate()
        {
            if (BeforeUpdate != null)
            {
                BeforeUpdate();
            }
        }

        /// <summary>Runs an action on the frame loop (from a worker thread).</summary>
        internal static void Post(Action a)
        {
            posted.Enqueue(a);
        }
    }
}
