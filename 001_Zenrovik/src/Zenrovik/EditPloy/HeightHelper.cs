using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Measures how far a ray reaches along an axis through a start point, for dragging along one
    /// gizmo arrow.
    /// </summary>
    public class HeightHelper
    {
        /// <summary>
        /// The plane through the start point across the axis; its signed distance to a point is
        /// that point's height along the axis.
        /// </summary>
        public PlaneEx plane;
        Vector3 dir_ = Vector3.up;
        Vector3 pos_ = Vector3.zero;

        public void Init(Vector3 dir, Vector3 pos)
        {
            dir_ = dir.normalized;
            pos_ = pos;
            plane = new PlaneEx(dir_, pos_);
        }

        /// <summary>
        /// The ray is met on the plane that holds the axis and faces the ray best; the height is
        /// that point's offset along the axis, snapped. 0 when the ray runs along the axis.
        /// </summary>
        public float CalculateHeight(Ray ray)
        {
            Vector3 side = Vector3.Cross(ray.direction, dir_);
            Vector3 normal = Vector3.Cross(dir_, side);
            if (normal.sqrMagnitude < 1e-10f)
                return 0.0f;

            float t;
            PlaneEx holder = new PlaneEx(normal, pos_);
            if (!holder.RayHit(ray.origin, ray.direction, out t))
                return 0.0f;

            Vector3 hit = ray.origin + ray.direction * t;
            return Snapper.Snap(Vector3.Dot(hit - pos_, dir_));
        }
    }
}
