// Stands in for the Unity engine (UnityEngine.Random): plain stand-in, see README.
using System;

namespace UnityEngine
{
    /// <summary>Random numbers from one shared generator.</summary>
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();

        public static void InitState(int seed)
        {
            s_Rng = new System.Random(seed);
        }

        /// <summary>A float in [0, 1].</summary>
        public static float value => (float)s_Rng.NextDouble();

        /// <summary>A float between min and max, both inclusive.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>An int in [min, max); min when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? s_Rng.Next(minInclusive, maxExclusive) : minInclusive;
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                double angle = s_Rng.NextDouble() * Math.PI * 2;
                float r = (float)Math.Sqrt(1f - z * z);
                return new Vector3((float)Math.Cos(angle) * r, (float)Math.Sin(angle) * r, z);
            }
        }

    }
}
