using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Tolerant comparisons used all over the modeller: values closer than kEpsilon are equal.
    /// </summary>
    public static class Comparer
    {
        public const float kEpsilon = 0.0001f;

        public static bool IsEquivalent(float a, float b)
        {
            return Mathf.Abs(a - b) < kEpsilon;
        }

        public static bool IsEquivalent(Vector3 a, Vector3 b)
        {
            return IsEquivalent(a, b, kEpsilon);
        }

        /// <summary>
        /// Each axis is compared on its own, so the test is a box of half-size tol.
        /// </summary>
        public static bool IsEquivalent(Vector3 a, Vector3 b, float tol)
        {
            return Mathf.Abs(a.x - b.x) < tol && Mathf.Abs(a.y - b.y) < tol && Mathf.Abs(a.z - b.z) < tol;
        }
    }
}
