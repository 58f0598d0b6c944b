// Stands in for the Unity engine (UnityEngine.Screen, Application): plain stand-in, see README.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
    }

    /// <summary>
    /// The window on a display; the host sets the display's size, the window starts filling it
    /// and SetResolution resizes it.
    /// </summary>
    public static class Screen
    {
        private static int w = 1920;
        private static int h = 1080;
        private static int displayW = 1920;
        private static int displayH = 1080;

        public static int width
        {
            get { return w; }
        }

        public static int height
        {
            get { return h; }
        }

        /// <summary>The display size, as the host set it (not the window's).</summary>
        public static Resolution currentResolution
        {
            get { return new Resolution { width = displayW, height = displayH }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
        }

        /// <summary>Sets the display's size; the window fills it until the program resizes it.</summary>
        internal static void SetDisplay(int width, int height)
        {
            displayW = width;
            displayH = height;
            w = width;
            h = height;
        }
    }

    /// <summary>
    /// The running program: folders set by the host, version, quit.
    /// </summary>
    public static class Application
    {
        public static string dataPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-data");

        public static string persistentDataPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-persistent");

        public static string streamingAssetsPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-streaming");

        public static string version
        {
            get { return "1.0.0"; }
        }

        /// <summary>True once Quit was called; the host ends its loop.</summary>
        internal static bool isQuitting;

        public static void Quit()
        {
            if (isQuitting)
            {
                return;
            }
            isQuitting = true;
            Engine.Quit();
        }

        /// <summary>No browser here: the address is written to the log.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }
}
