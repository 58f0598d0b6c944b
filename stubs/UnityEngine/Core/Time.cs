// Stands in for the Unity engine (UnityEngine.Time): plain stand-in, see README.
namespace UnityEngine
{
    /// <summary>
    /// Frame time: each frame advances a fixed step (scaled by timeScale).
    /// </summary>
    public static class Time
    {
        /// <summary>The fixed step of one frame, in seconds.</summary>
        internal const float Step = 1f / 60f;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return (float)Engine.clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Step * timeScale;
            unscaledDeltaTime = Step;
            if (frameCount > 1)
            {
                time += deltaTime;
                unscaledTime += Step;
            }
        }
    }
}
