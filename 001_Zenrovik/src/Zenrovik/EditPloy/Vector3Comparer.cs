using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Orders positions by x, then y, then z; components within Comparer.kEpsilon count as equal,
    /// so a sorted dictionary keyed by it treats near positions as one.
    /// </summary>
    public class Vector3Comparer : IComparer<Vector3>
    {
        public int Compare(Vector3 a, Vector3 b)
        {
            int c = CompareAxis(a.x, b.x);
            if (c != 0) return c;
            c = CompareAxis(a.y, b.y);
            if (c != 0) return c;
            return CompareAxis(a.z, b.z);
        }

        private static int CompareAxis(float a, float b)
        {
            if (Comparer.IsEquivalent(a, b)) return 0;
            return a < b ? -1 : 1;
        }
    }
}
