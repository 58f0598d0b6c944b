// Stands in for LibTessDotNet (Tess): plain stand-in, see README.
using System;
using System.Collections.Generic;

namespace LibTessDotNet
{
    /// <summary>
    /// Cuts polygons into triangles. Contours are read with the even-odd rule: a contour inside an
    /// odd number of others is a hole. Holes are joined to their outline by a bridge, then the
    /// ring is cut by ear clipping. Each triangle keeps the turning sense its outline had, so it
    /// faces the same side.
    /// </summary>
    public class Tess
    {
        private readonly List<ContourVertex[]> contours = new List<ContourVertex[]>();
        private double[] u;
        private double[] v;

        /// <summary>
        /// The output vertices: every contour vertex, in the order they were added.
        /// </summary>
        public ContourVertex[] Vertices { get; private set; }

        /// <summary>
        /// Three indexes into Vertices for each triangle.
        /// </summary>
        public int[] Elements { get; private set; }

        /// <summary>
        /// The number of triangles.
        /// </summary>
        public int ElementCount { get; private set; }

        public void AddContour(ContourVertex[] vertices)
        {
            contours.Add((ContourVertex[])vertices.Clone());
        }

        public void Tessellate()
        {
            var all = new List<ContourVertex>();
            var rings = new List<List<int>>();
            foreach (ContourVertex[] contour in contours)
            {
                var ring = new List<int>();
                foreach (ContourVertex vertex in contour)
                {
                    ring.Add(all.Count);
                    all.Add(vertex);
                }
                rings.Add(ring);
            }
            Vertices = all.ToArray();
            Project();
            for (int i = 0; i < rings.Count; i++)
            {
                rings[i] = Clean(rings[i]);
            }
            rings.RemoveAll(r => r.Count < 3);

            // Nesting depth by the even-odd rule: even depth is an outline, odd depth a hole.
            var depth = new int[rings.Count];
            for (int i = 0; i < rings.Count; i++)
            {
                for (int j = 0; j < rings.Count; j++)
                {
                    if (i != j && Inside(rings[j], rings[i][0]))
                    {
                        depth[i]++;
                    }
                }
            }
            var triangles = new List<int>();
            for (int i = 0; i < rings.Count; i++)
            {
                if (depth[i] % 2 != 0)
                {
                    continue;
                }
                bool clockwise = Area(rings[i]) < 0;
                List<int> outer = Oriented(rings[i], true);
                var holes = new List<List<int>>();
                for (int j = 0; j < rings.Count; j++)
                {
                    if (depth[j] == depth[i] + 1 && Inside(rings[i], rings[j][0]))
                    {
                        holes.Add(Oriented(rings[j], false));
                    }
                }
                holes.Sort((a, b) => MaxU(b).CompareTo(MaxU(a)));
                for (int h = 0; h < holes.Count; h++)
                {
                    Bridge(outer, holes[h], holes.GetRange(h + 1, holes.Count - h - 1));
                }
                int first = triangles.Count;
                ClipEars(outer, triangles);
                if (clockwise)
                {
                    for (int t = first; t < triangles.Count; t += 3)
                    {
                        int swap = triangles[t + 1];
                        triangles[t + 1] = triangles[t + 2];
                        triangles[t + 2] = swap;
                    }
                }
            }
            Elements = triangles.ToArray();
            ElementCount = triangles.Count / 3;
        }

        /// <summary>
        /// Drops the axis along which the polygon's normal points most, keeping the other two as
        /// plane coordinates u and v.
        /// </summary>
        private void Project()
        {
            double nx = 0, ny = 0, nz = 0;
            foreach (ContourVertex[] contour in contours)
            {
                for (int i = 0; i < contour.Length; i++)
                {
                    Vec3 a = contour[i].Position, b = contour[(i + 1) % contour.Length].Position;
                    nx += ((double)a.Y - b.Y) * ((double)a.Z + b.Z);
                    ny += ((double)a.Z - b.Z) * ((double)a.X + b.X);
                    nz += ((double)a.X - b.X) * ((double)a.Y + b.Y);
                }
            }
            u = new double[Vertices.Length];
            v = new double[Vertices.Length];
            for (int i = 0; i < Vertices.Length; i++)
            {
                Vec3 p = Vertices[i].Position;
                if (Math.Abs(nx) >= Math.Abs(ny) && Math.Abs(nx) >= Math.Abs(nz))
                {
                    u[i] = p.Y;
                    v[i] = p.Z;
                }
                else if (Math.Abs(ny) >= Math.Abs(nz))
                {
                    u[i] = p.Z;
                    v[i] = p.X;
                }
                else
                {
                    u[i] = p.X;
                    v[i] = p.Y;
                }
            }
        }

        /// <summary>
        /// Removes repeated points, including a last point equal to the first.
        /// </summary>
        private List<int> Clean(List<int> ring)
        {
            var result = new List<int>();
            foreach (int i in ring)
            {
                if (result.Count == 0 || !Same(result[result.Count - 1], i))
                {
                    result.Add(i);
                }
            }
            while (result.Count > 1 && Same(result[0], result[result.Count - 1]))
            {
                result.RemoveAt(result.Count - 1);
            }
            return result;
        }

        private List<int> Oriented(List<int> ring, bool counterClockwise)
        {
            var result = new List<int>(ring);
            if ((Area(result) > 0) != counterClockwise)
            {
                result.Reverse();
            }
            return result;
        }

        /// <summary>
        /// Joins a hole (clockwise) into the outline (counter-clockwise) through the hole's
        /// rightmost point and the nearest outline point that it can see.
        /// </summary>
        private void Bridge(List<int> outer, List<int> hole, List<List<int>> others)
        {
            int m = 0;
            for (int i = 1; i < hole.Count; i++)
            {
                if (u[hole[i]] > u[hole[m]])
                {
                    m = i;
                }
            }
            int mi = hole[m];
            var order = new List<int>();
            for (int i = 0; i < outer.Count; i++)
            {
                order.Add(i);
            }
            order.Sort((a, b) => Distance(outer[a], mi).CompareTo(Distance(outer[b], mi)));
            int best = order[0];
            foreach (int k in order)
            {
                int vi = outer[k];
                if (InCone(outer[(k + outer.Count - 1) % outer.Count], vi, outer[(k + 1) % outer.Count], mi)
                    && !Crosses(outer, vi, mi) && !Crosses(hole, vi, mi) && !others.Exists(o => Crosses(o, vi, mi)))
                {
                    best = k;
                    break;
                }
            }
            var splice = new List<int>();
            for (int i = 0; i <= hole.Count; i++)
            {
                splice.Add(hole[(m + i) % hole.Count]);
            }
            splice.Add(outer[best]);
            outer.InsertRange(best + 1, splice);
        }

        private void ClipEars(List<int> ring, List<int> triangles)
        {
            var r = new List<int>(ring);
            int start = 0;
            while (r.Count > 3)
            {
                int n = r.Count;
                int ear = -1;
                int flat = -1;
                // The search goes on from the last cut, which spreads the cuts round the ring.
                for (int k = 0; k < n && ear < 0; k++)
                {
                    int i = (start + k) % n;
                    int a = r[(i + n - 1) % n], b = r[i], c = r[(i + 1) % n];
                    double turn = Cross(a, b, c);
                    if (turn <= 0)
                    {
                        if (flat < 0 && Math.Abs(turn) <= 1e-9 * Distance(a, b) * Distance(b, c))
                        {
                            flat = i;
                        }
                        continue;
                    }
                    bool empty = true;
                    for (int j = 0; j < n && empty; j++)
                    {
                        int p = r[j];
                        if (!Same(p, a) && !Same(p, b) && !Same(p, c)
                            && Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0)
                        {
                            empty = false;
                        }
                    }
                    if (empty)
                    {
                        ear = i;
                    }
                }
                if (ear < 0 && flat >= 0)
                {
                    // A point on a straight run adds no area: drop it without a triangle.
                    r.RemoveAt(flat);
                    continue;
                }
                if (ear < 0)
                {
                    // Nothing fits (a crossing outline): cut the first corner so the loop ends.
                    ear = 0;
                }
                triangles.Add(r[(ear + n - 1) % n]);
                triangles.Add(r[ear]);
                triangles.Add(r[(ear + 1) % n]);
                r.RemoveAt(ear);
                start = ear % r.Count;
            }
            if (r.Count == 3 && Cross(r[0], r[1], r[2]) > 0)
            {
                triangles.AddRange(r);
            }
        }

        /// <summary>
        /// True if the segment a-b crosses an edge of the ring at a point that is not an end of
        /// both.
        /// </summary>
        private bool Crosses(List<int> ring, int a, int b)
        {
            for (int i = 0; i < ring.Count; i++)
            {
                int c = ring[i], d = ring[(i + 1) % ring.Count];
                if (Same(c, a) || Same(c, b) || Same(d, a) || Same(d, b))
                {
                    continue;
                }
                double d1 = Cross(a, b, c), d2 = Cross(a, b, d), d3 = Cross(c, d, a), d4 = Cross(c, d, b);
                if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
                {
                    return true;
                }
                if ((d1 == 0 && OnSegment(a, b, c)) || (d2 == 0 && OnSegment(a, b, d)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True if p lies inside the corner prev-vertex-next of a counter-clockwise ring.
        /// </summary>
        private bool InCone(int prev, int vertex, int next, int p)
        {
            if (Cross(prev, vertex, next) >= 0)
            {
                return Cross(vertex, p, prev) > 0 && Cross(p, vertex, next) > 0;
            }
            return !(Cross(vertex, p, next) >= 0 && Cross(p, vertex, prev) >= 0);
        }

        private bool Inside(List<int> ring, int p)
        {
            bool inside = false;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                int a = ring[i], b = ring[j];
                if ((v[a] > v[p]) != (v[b] > v[p])
                    && u[p] < (u[b] - u[a]) * (v[p] - v[a]) / (v[b] - v[a]) + u[a])
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        private double Area(List<int> ring)
        {
            double area = 0;
            for (int i = 0; i < ring.Count; i++)
            {
                int a = ring[i], b = ring[(i + 1) % ring.Count];
                area += u[a] * v[b] - u[b] * v[a];
            }
            return area / 2;
        }

        private double MaxU(List<int> ring)
        {
            double max = double.MinValue;
            foreach (int i in ring)
            {
                max = Math.Max(max, u[i]);
            }
            return max;
        }

        private bool OnSegment(int a, int b, int p)
        {
            return Math.Min(u[a], u[b]) <= u[p] && u[p] <= Math.Max(u[a], u[b])
                && Math.Min(v[a], v[b]) <= v[p] && v[p] <= Math.Max(v[a], v[b]);
        }

        /// <summary>
        /// Positive when a-b-c turns left (counter-clockwise).
        /// </summary>
        private double Cross(int a, int b, int c)
        {
            return (u[b] - u[a]) * (v[c] - v[a]) - (v[b] - v[a]) * (u[c] - u[a]);
        }

        private double Distance(int a, int b)
        {
            double du = u[a] - u[b], dv = v[a] - v[b];
            return Math.Sqrt(du * du + dv * dv);
        }

        private bool Same(int a, int b)
        {
            return u[a] == u[b] && v[a] == v[b];
        }
    }
}
