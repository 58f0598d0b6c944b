using System;
using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;

/// <summary>
/// Polygon maths on the plan: point and polygon containment, centre, signed area, offset. An
/// instance holds one room outline with its bounding box. Area is signed: positive when the
/// outline runs counter-clockwise seen from above (x right, plan y = world z up the screen).
/// </summary>
public class Polygon
{
    public List<Vector2> vectors = new List<Vector2>();

    public float XMin;
    public float XMax;
    public float YMin;
    public float YMax;
    public float XMaxWidth;
    public float YMaxWidth;
    public float XyMaxWidth;
    public Vector2 PolygonCenter;

    /// <summary>
    /// Fills vectors, the bounding box and the centre from the room outline.
    /// </summary>
    public Polygon(List<Point> points)
    {
        XMin = YMin = float.MaxValue;
        XMax = YMax = float.MinValue;
        for (int i = 0; i < points.Count; i++)
        {
            vectors.Add(new Vector2(points[i].x, points[i].y));
            XMin = Mathf.Min(XMin, points[i].x);
            XMax = Mathf.Max(XMax, points[i].x);
            YMin = Mathf.Min(YMin, points[i].y);
            YMax = Mathf.Max(YMax, points[i].y);
        }
        XMaxWidth = XMax - XMin;
        YMaxWidth = YMax - YMin;
        XyMaxWidth = Mathf.Max(XMaxWidth, YMaxWidth);
        PolygonCenter = CalcCenter(vectors);
    }

    private static List<Vector2> ToVectors(List<Point> points)
    {
        List<Vector2> list = new List<Vector2>(points.Count);
        for (int i = 0; i < points.Count; i++)
        {
            list.Add(new Vector2(points[i].x, points[i].y));
        }
        return list;
    }

    /// <summary>
    /// 0 outside, 1 on an edge (within 1e-4), 2 inside. Crossing count of a ray toward +x; a
    /// repeated closing point adds a zero-length edge that never counts.
    /// </summary>
    private static int Locate(IList<Vector2> poly, Vector2 p)
    {
        bool inside = false;
        int n = poly.Count;
        for (int i = 0, j = n - 1; i < n; j = i++)
        {
            Vector2 a = poly[j];
            Vector2 b = poly[i];
            if (OnSegment(p, a, b))
            {
                return 1;
            }
            if ((b.y > p.y) != (a.y > p.y))
            {
                double xCross = (double)(a.x - b.x) * (p.y - b.y) / ((double)a.y - b.y) + b.x;
                if (p.x < xCross)
                {
                    inside = !inside;
                }
            }
        }
        return inside ? 2 : 0;
    }

    private static bool OnSegment(Vector2 p, Vector2 a, Vector2 b)
    {
        Vector2 ab = b - a;
        float len = ab.magnitude;
        if (len < 1e-6f)
        {
            return (p - a).magnitude < 1e-4f;
        }
        float t = Vector2.Dot(p - a, ab) / (len * len);
        if (t < 0 || t > 1)
        {
            return (p - a).magnitude < 1e-4f || (p - b).magnitude < 1e-4f;
        }
        return Mathf.Abs(ab.x * (p.y - a.y) - ab.y * (p.x - a.x)) / len < 1e-4f;
    }

    /// <summary>
    /// True when p is inside the outline or on its boundary.
    /// </summary>
    public static bool Contains(List<Point> poly, Point p)
    {
        return Locate(ToVectors(poly), new Vector2(p.x, p.y)) != 0;
    }

    public static bool Contains(List<Vector2> poly, Vector2 p)
    {
        return Locate(poly, p) != 0;
    }

    /// <summary>
    /// True when inner lies within outer: no vertex or edge midpoint of inner is outside, and at
    /// least one is strictly inside. So a polygon does not contain itself, and rooms that only
    /// share walls do not contain each other.
    /// </summary>
    public static bool Contains(List<Point> outer, List<Point> inner)
    {
        List<Vector2> o = ToVectors(outer);
        List<Vector2> n = ToVectors(inner);
        bool strict = false;
        for (int i = 0; i < n.Count; i++)
        {
            Vector2 mid = (n[i] + n[(i + 1) % n.Count]) / 2;
            int a = Locate(o, n[i]);
            int b = Locate(o, mid);
            if (a == 0 || b == 0)
            {
                return false;
            }
            strict |= a == 2 || b == 2;
        }
        return strict;
    }

    /// <summary>
    /// Geometric centre: the mean of the points. Callers also pass unordered point sets
    /// (CreateHouse.CalcPlan sorts a wall's corners around it), where an area centroid has no meaning.
    /// A closed loop repeats its first point at the end (MeshGenerator.Ms_Extrude); that point counts once.
    /// </summary>
    private static Vector2 Center(IList<Vector2> poly)
    {
        int n = poly.Count > 1 && poly[0] == poly[poly.Count - 1] ? poly.Count - 1 : poly.Count;
        Vector2 mean = Vector2.zero;
        for (int i = 0; i < n; i++)
        {
            mean += poly[i];
        }
        return n == 0 ? Vector2.zero : mean / n;
    }

    public static Vector2 CalcCenter(List<Vector2> poly)
    {
        return Center(poly);
    }

    public static Vector2 CalcCenter(Vector2[] poly)
    {
        return Center(poly);
    }

    public static Point CalcCenter(List<Point> poly)
    {
        Vector2 c = CalcCenter(ToVectors(poly));
        return new Point(c.x, c.y);
    }

    /// <summary>
    /// Signed area by the shoelace formula, positive when the outline runs counter-clockwise. For
    /// example the square (0,0),(1,0),(1,1),(0,1) gives 1 and the reverse order gives -1. Meshes
    /// extruded from a loop made negative this way get outward-facing sides.
    /// </summary>
    private static float SignedArea(IList<Vector2> poly)
    {
        double area = 0;
        int n = poly.Count;
        for (int i = 0; i < n; i++)
        {
            Vector2 p = poly[i];
            Vector2 q = poly[(i + 1) % n];
            area += (double)p.x * q.y - (double)q.x * p.y;
        }
        return (float)(area / 2);
    }

    public static float Area(List<Vector2> poly)
    {
        return SignedArea(poly);
    }

    public static float Area(Vector2[] poly)
    {
        return SignedArea(poly);
    }

    public static float Area(List<Point> poly)
    {
        return Area(ToVectors(poly));
    }

    /// <summary>
    /// Moves every vertex by dis along the bisector of its two edges' right-hand normals, so the
    /// edges stay parallel to the old ones at distance |dis|. On an outline of positive Area
    /// (counter-clockwise) a positive dis grows it and a negative one shrinks it. Repeated points are skipped when finding the
    /// neighbours, so a closed list stays closed and keeps its count.
    /// </summary>
    public static Vector2[] PolygonOffset(Vector2[] poly, float dis)
    {
        int n = poly.Length;
        Vector2[] rt = new Vector2[n];
        for (int i = 0; i < n; i++)
        {
            Vector2 prev = Neighbour(poly, i, -1);
            Vector2 next = Neighbour(poly, i, 1);
            Vector2 n1 = RightNormal(poly[i] - prev);
            Vector2 n2 = RightNormal(next - poly[i]);
            Vector2 bis = (n1 + n2).normalized;
            float cos = Vector2.Dot(bis, n1);
            if (bis == Vector2.zero || Mathf.Abs(cos) < 1e-3f)
            {
                // A spike turning straight back: move along the incoming edge's normal.
                rt[i] = poly[i] + n1 * dis;
            }
            else
            {
                rt[i] = poly[i] + bis * (dis / cos);
            }
        }
        return rt;
    }

    public static Vector2[] PolygonOffset(List<Point> poly, float dis)
    {
        return PolygonOffset(ToVectors(poly).ToArray(), dis);
    }

    private static Vector2 RightNormal(Vector2 dir)
    {
        return new Vector2(dir.y, -dir.x).normalized;
    }

    private static Vector2 Neighbour(Vector2[] poly, int i, int step)
    {
        int n = poly.Length;
        for (int k = 1; k < n; k++)
        {
            Vector2 v = poly[((i + step * k) % n + n) % n];
            if ((v - poly[i]).sqrMagnitude > 1e-10f)
            {
                return v;
            }
        }
        return poly[i];
    }

    /// <summary>
    /// 等比例: after an opening is resized to len, its two inner parts (p2 below the p0 end, p3
    /// below the p1 end) move along the opening so each keeps its share of the span: they meet at
    /// the point that splits len in the ratio they split the span before. name0 says which kind of
    /// opening it is; kinds without the two parts are left alone.
    /// </summary>
    public static void DengBiLi(DWinfo dw, string name0, float len)
    {
        if (dw.p2 == null || dw.p3 == null || (name0 != "dkm" && name0 != "skm"))
        {
            return;
        }
        Vector3 start = dw.p0.position;
        Vector3 dir = dw.p1.position - start;
        dir.y = 0;
        if (dir.sqrMagnitude < 1e-10f)
        {
            return;
        }
        dir.Normalize();
        // The parts ride with their ends, so their distances from them are the old shares.
        float d2 = Vector3.Dot(dw.p2.position - start, dir);
        float d3 = Vector3.Dot(dw.p1.position - dw.p3.position, dir);
        if (d2 + d3 <= 0)
        {
            return;
        }
        float split = len * d2 / (d2 + d3);
        dw.p2.position += dir * (split - d2);
        float along3 = Vector3.Dot(dw.p3.position - start, dir);
        dw.p3.position += dir * (split - along3);
    }
}
