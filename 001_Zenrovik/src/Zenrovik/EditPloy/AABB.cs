using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Axis-aligned box grown point by point; empty until the first Add.
    /// </summary>
    public class AABB
    {
        public Vector3 min;
        public Vector3 max;
        public bool IsEmpty { get; private set; } = true;

        public void Add(Vector3 p)
        {
            if (IsEmpty)
            {
                min = max = p;
                IsEmpty = false;
                return;
            }
            min = Vector3.Min(min, p);
            max = Vector3.Max(max, p);
        }

        /// <summary>
        /// Touching boxes count as intersecting, with Comparer.kEpsilon of slack.
        /// </summary>
        public bool Intersects(AABB other)
        {
            if (IsEmpty || other == null || other.IsEmpty) return false;
            float e = Comparer.kEpsilon;
            return min.x <= other.max.x + e && max.x >= other.min.x - e &&
                   min.y <= other.max.y + e && max.y >= other.min.y - e &&
                   min.z <= other.max.z + e && max.z >= other.min.z - e;
        }
    }
}
