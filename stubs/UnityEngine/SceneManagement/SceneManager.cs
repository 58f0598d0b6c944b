// Stands in for the Unity engine (UnityEngine.SceneManagement): plain stand-in, see README.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>The loaded scene.</summary>
    public struct Scene
    {
        internal string sceneName;

        public string name
        {
            get { return sceneName; }
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = Engine.SceneObjects().FindAll(g => g.transform.parent == null);
            return list.ToArray();
        }
    }

    /// <summary>
    /// Scene changes: the host registers a builder per scene name.
    /// </summary>
    public static class SceneManager
    {
        private static Scene active;

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>At the start of the next frame: destroys the objects not kept and builds the scene.</summary>
        public static void LoadScene(string sceneName)
        {
            EngineHost.Post(() => Load(sceneName));
        }

        internal static void Load(string sceneName)
        {
            Action builder;
            if (!EngineHost.scenes.TryGetValue(sceneName, out builder))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no builder registered");
                return;
            }
            Engine.ClearScene();
            active.sceneName = sceneName;
            builder();
        }
    }
}
