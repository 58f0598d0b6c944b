// Stands in for TriLib's model loader (TriLibCore.Utils.MathUtils): plain stand-in, see README.
using UnityEngine;

namespace TriLibCore.Utils
{
    /// <summary>Small math helpers.</summary>
    public static class MathUtils
    {
        /// <summary>The three axes, indexed as FBX numbers them (0 X, 1 Y, 2 Z).</summary>
        public static readonly Vector3[] Axis = { Vector3.right, Vector3.up, Vector3.forward };

        /// <summary>Where value lies between a and b, from 0 to 1.</summary>
        public static float InverseLerpLong(long a, long b, long value)
        {
            if (a == b)
            {
                return 0f;
            }
            return Mathf.Clamp01((float)((double)(value - a) / (b - a)));
        }
    }
}
