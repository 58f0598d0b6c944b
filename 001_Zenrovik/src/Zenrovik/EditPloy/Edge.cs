using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A directed 3D segment from p0 to p1 with the texture coordinates of both ends.
    /// </summary>
    public class Edge
    {
        public Vector3 p0;
        public Vector3 p1;
        public Vector2 Uv0;
        public Vector2 Uv1;

        public Edge(Vector3 p0, Vector3 p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }

        /// <summary>
        /// 0 is p0, anything else p1.
        /// </summary>
        public Vector3 this[int index]
        {
            get { return index == 0 ? p0 : p1; }
            set
            {
                if (index == 0) p0 = value;
                else p1 = value;
            }
        }

        public float Length { get { return Vector3.Distance(p0, p1); } }

        public Vector3 GetDir()
        {
            return p1 - p0;
        }

        public Vector3 GetCenter()
        {
            return (p0 + p1) * 0.5f;
        }

        public bool IsPoint()
        {
            return Comparer.IsEquivalent(p0, p1);
        }

        /// <summary>
        /// Same ends in the same order; a reversed edge is not equivalent.
        /// </summary>
        public bool IsEquivalent(Edge other)
        {
            return other != null && Comparer.IsEquivalent(p0, other.p0) && Comparer.IsEquivalent(p1, other.p1);
        }

        /// <summary>
        /// Swaps the ends (and their UVs) in place and returns this edge.
        /// </summary>
        public Edge Invert()
        {
            Vector3 p = p0; p0 = p1; p1 = p;
            Vector2 uv = Uv0; Uv0 = Uv1; Uv1 = uv;
            return this;
        }

        public Edge Clone()
        {
            Edge e = new Edge(p0, p1);
            e.Uv0 = Uv0;
            e.Uv1 = Uv1;
            return e;
        }

        /// <summary>
        /// True when the ray passes within width of the segment in front of its origin; t is the
        /// ray parameter of the closest approach, in units of dir.
        /// </summary>
        public bool RayHit(Vector3 origin, Vector3 dir, out float t, float width = 0.02f)
        {
            t = 0;
            Vector3 e = p1 - p0;
            Vector3 w = origin - p0;
            float a = Vector3.Dot(dir, dir);
            float b = Vector3.Dot(dir, e);
            float c = Vector3.Dot(e, e);
            float d = Vector3.Dot(dir, w);
            float f = Vector3.Dot(e, w);
            if (a < 1e-12f) return false;
            float denom = a * c - b * b;
            float u;
            if (c < 1e-12f)
            {
                u = 0;
            }
            else if (denom < 1e-12f)
            {
                u = Mathf.Clamp01(f / c);
            }
            else
            {
                u = Mathf.Clamp01((a * f - b * d) / denom);
            }
            Vector3 q = p0 + e * u;
            float s = Vector3.Dot(q - origin, dir) / a;
            if (s < 0) return false;
            float dist = Vector3.Distance(origin + dir * s, q);
            if (dist > width) return false;
            t = s;
            return true;
        }
    }
}
