using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A plane dot(Normal, p) + Distance = 0 with a 2D frame on it: uAxis and vAxis span the
    /// plane (vAxis = Normal x uAxis) around an origin point. A loop whose turning sense agrees
    /// with Normal has positive area in plane coordinates.
    /// </summary>
    public class PlaneEx
    {
        private Vector3 normal_;
        private float distance_;
        private Vector3 origin_;
        private Vector3 uAxis_;
        private Vector3 vAxis_;

        public PlaneEx(Vector3 normal, Vector3 point)
        {
            Set(normal, point);
        }

        public PlaneEx(Vector3 normal, float d)
        {
            Vector3 n = normal.normalized;
            Set(n, -n * d);
        }

        /// <summary>
        /// The normal is (p1 - p0) x (p2 - p0), as Unity's Plane.Set3Points.
        /// </summary>
        public PlaneEx(Vector3 p0, Vector3 p1, Vector3 p2)
        {
            Set(Vector3.Cross(p1 - p0, p2 - p0), p0);
        }

        private void Set(Vector3 normal, Vector3 point)
        {
            normal_ = normal.normalized;
            if (normal_ == Vector3.zero) normal_ = Vector3.up;
            origin_ = point;
            distance_ = -Vector3.Dot(normal_, point);
            Vector3 reference = Mathf.Abs(normal_.y) < 0.999f ? Vector3.up : Vector3.forward;
            uAxis_ = Vector3.Cross(reference, normal_).normalized;
            vAxis_ = Vector3.Cross(normal_, uAxis_);
        }

        public Vector3 Normal { get { return normal_; } }
        public Vector3 uAxis { get { return uAxis_; } }
        public Vector3 vAxis { get { return vAxis_; } }

        /// <summary>
        /// Signed: positive on the side the normal points to.
        /// </summary>
        public float GetDistanceToPoint(Vector3 p)
        {
            return Vector3.Dot(normal_, p) + distance_;
        }

        /// <summary>
        /// False only when the ray runs parallel to the plane; t may be negative (the plane
        /// behind the origin), so a caller can also project a point along the normal.
        /// </summary>
        public bool RayHit(Vector3 origin, Vector3 dir, out float t)
        {
            t = 0;
            float denom = Vector3.Dot(normal_, dir);
            if (Mathf.Abs(denom) < 1e-8f) return false;
            t = -GetDistanceToPoint(origin) / denom;
            return true;
        }

        /// <summary>
        /// Like RayHit, but only a hit in front of the ray origin counts.
        /// </summary>
        public bool Raycast(Ray ray, out float distance)
        {
            return RayHit(ray.origin, ray.direction, out distance) && distance >= 0;
        }

        public Vector3 FromPlaneCoord(Vector2 p)
        {
            return origin_ + uAxis_ * p.x + vAxis_ * p.y;
        }

        public Vector2 ToPlaneCoord(Vector3 p)
        {
            Vector3 d = p - origin_;
            return new Vector2(Vector3.Dot(d, uAxis_), Vector3.Dot(d, vAxis_));
        }

        /// <summary>
        /// Cuts an edge by this plane. Positive/Negative hand the whole edge back on that side,
        /// Cross hands back both parts (UVs interpolated), Coincidence means the edge lies in the
        /// plane. A cut point closer than Comparer.kEpsilon to an end of a coedge snaps to it.
        /// </summary>
        public ESplitResult SplitEdge(Edge edge, List<Edge> coedges, out Edge pos, out Edge neg)
        {
            pos = neg = null;
            float d0 = GetDistanceToPoint(edge.p0);
            float d1 = GetDistanceToPoint(edge.p1);
            float e = Comparer.kEpsilon;
            if (Mathf.Abs(d0) <= e && Mathf.Abs(d1) <= e)
            {
                return ESplitResult.Coincidence;
            }
            if (d0 >= -e && d1 >= -e)
            {
                pos = edge;
                return ESplitResult.Positive;
            }
            if (d0 <= e && d1 <= e)
            {
                neg = edge;
                return ESplitResult.Negative;
            }
            float s = d0 / (d0 - d1);
            Vector3 cut = Vector3.Lerp(edge.p0, edge.p1, s);
            Vector2 cutUv = Vector2.Lerp(edge.Uv0, edge.Uv1, s);
            for (int i = 0; coedges != null && i < coedges.Count; ++i)
            {
                if (Comparer.IsEquivalent(cut, coedges[i].p0)) cut = coedges[i].p0;
                else if (Comparer.IsEquivalent(cut, coedges[i].p1)) cut = coedges[i].p1;
            }
            Edge first = new Edge(edge.p0, cut) { Uv0 = edge.Uv0, Uv1 = cutUv };
            Edge second = new Edge(cut, edge.p1) { Uv0 = cutUv, Uv1 = edge.Uv1 };
            if (d0 > 0)
            {
                pos = first;
                neg = second;
            }
            else
            {
                neg = first;
                pos = second;
            }
            return ESplitResult.Cross;
        }

        /// <summary>
        /// Same normal and same offset, within tolerance.
        /// </summary>
        public bool IsEquivalent(PlaneEx other)
        {
            return other != null && Comparer.IsEquivalent(normal_, other.normal_) && Comparer.IsEquivalent(distance_, other.distance_);
        }

        public bool IsTowardSameDirection(PlaneEx other)
        {
            return other != null && Vector3.Dot(normal_, other.normal_) > 0;
        }

        /// <summary>
        /// The same plane facing the other way, with the same origin.
        /// </summary>
        public PlaneEx Flipped()
        {
            return new PlaneEx(-normal_, origin_);
        }
    }
}
