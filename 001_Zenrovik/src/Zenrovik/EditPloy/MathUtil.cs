using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Geometry helpers of the tools: arcs, angles, screen distances, planes of point lists and
    /// ray tests against quads.
    /// </summary>
    public static class MathUtil
    {
        /// <summary>
        /// segment_count + 1 points in the arc's plane coordinates (origin at the centre), from
        /// the from direction turning by angle degrees at radius size.
        /// </summary>
        public static void CreatePointsOnArc(ArcShape arc, out List<Vector2> points)
        {
            points = new List<Vector2>();
            PlaneEx plane = arc.plane;
            Vector2 start = plane.ToPlaneCoord(arc.center + arc.from);
            if (start.sqrMagnitude < 1e-12f)
                return;
            start.Normalize();

            int count = Mathf.Max(1, arc.segment_count);
            float startRad = Mathf.Atan2(start.y, start.x);
            for (int i = 0; i <= count; ++i)
            {
                float rad = startRad + arc.angle * Mathf.Deg2Rad * i / count;
                points.Add(new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * arc.size);
            }
        }

        /// <summary>
        /// Angle in radians from dir to pos, counter-clockwise in plane coordinates, in [0, 2π).
        /// </summary>
        public static float ComputeAngleOnDisc(Vector2 pos, Vector2 dir)
        {
            float angle = Mathf.Atan2(dir.x * pos.y - dir.y * pos.x, Vector2.Dot(dir, pos));
            if (angle < 0)
                angle += 2 * Mathf.PI;
            return angle;
        }

        /// <summary>
        /// Pixel distance between two local points once both are on screen.
        /// </summary>
        public static float DistanceOnScreen(Vector3 a, Vector3 b, Matrix4x4 localToWorld)
        {
            Camera cam = EditPolyEx.CurrentCamera;
            if (cam == null)
                return float.MaxValue;
            Vector3 sa = cam.WorldToScreenPoint(localToWorld.MultiplyPoint(a));
            Vector3 sb = cam.WorldToScreenPoint(localToWorld.MultiplyPoint(b));
            return Vector2.Distance(new Vector2(sa.x, sa.y), new Vector2(sb.x, sb.y));
        }

        /// <summary>
        /// The plane of a chain by Newell's sum over its edges (or, with no edges, over the vertex
        /// loop), through the average point. Null when the points are all on one line.
        /// </summary>
        public static PlaneEx ComputePlane(List<Vertex> vertices, List<Edge> edges)
        {
            List<Edge> chain = edges;
            if (chain == null || chain.Count == 0)
            {
                chain = new List<Edge>();
                for (int i = 0; vertices != null && i < vertices.Count; ++i)
                    chain.Add(new Edge(vertices[i].pos, vertices[(i + 1) % vertices.Count].pos));
            }
            if (chain.Count == 0)
                return null;

            Vector3 normal = Vector3.zero;
            Vector3 center = Vector3.zero;
            for (int i = 0; i < chain.Count; ++i)
            {
                Vector3 a = chain[i].p0;
                Vector3 b = chain[i].p1;
                normal.x += (a.y - b.y) * (a.z + b.z);
                normal.y += (a.z - b.z) * (a.x + b.x);
                normal.z += (a.x - b.x) * (a.y + b.y);
                center += a;
            }
            // An open chain has no closing edge; the sum is closed here from the last end back to
            // the first start.
            Vector3 last = chain[chain.Count - 1].p1;
            Vector3 first = chain[0].p0;
            if (!Comparer.IsEquivalent(last, first))
            {
                normal.x += (last.y - first.y) * (last.z + first.z);
                normal.y += (last.z - first.z) * (last.x + first.x);
                normal.z += (last.x - first.x) * (last.y + first.y);
            }
            if (normal.sqrMagnitude < 1e-12f)
                return null;
            return new PlaneEx(normal.normalized, center / chain.Count);
        }

        /// <summary>
        /// True when the two points are more than size apart along x or y.
        /// </summary>
        public static bool IsRectangleSizeOver(Vector2 a, Vector2 b, float size)
        {
            return Mathf.Abs(a.x - b.x) > size || Mathf.Abs(a.y - b.y) > size;
        }

        /// <summary>
        /// Ray against a convex quad given by its four corners in order; t is the ray parameter of
        /// the hit in front of the origin.
        /// </summary>
        public static bool RayRectangle(Vector3 origin, Vector3 dir, Vector3[] quad, out float t)
        {
            t = 0;
            if (quad == null || quad.Length < 4)
                return false;

            Vector3 normal = Vector3.Cross(quad[1] - quad[0], quad[2] - quad[0]);
            if (normal.sqrMagnitude < 1e-12f)
                return false;
            PlaneEx plane = new PlaneEx(normal, quad[0]);
            if (!plane.RayHit(origin, dir, out t) || t < 0)
                return false;

            Vector3 hit = origin + dir * t;
            for (int i = 0; i < 4; ++i)
            {
                Vector3 edge = quad[(i + 1) % 4] - quad[i];
                if (Vector3.Dot(Vector3.Cross(edge, hit - quad[i]), plane.Normal) < -1e-6f)
                    return false;
            }
            return true;
        }
    }
}
