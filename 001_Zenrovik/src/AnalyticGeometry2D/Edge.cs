/*
 * Holds a 2D segment between two Point endpoints and the geometry run on it. That geometry covers
 * orientation through atan2 and cross products, and segment-crossing and point-on-segment tests
 * with fixed tolerances. It also finds the intersection and perpendicular foot on the infinite
 * lines, and builds quad outlines that draw a segment as a strip in the XZ plane. Equality ignores
 * direction, so an edge and its reverse are equal and hash the same, and either can find the other
 * as a dictionary key. Several tests come in Vector2, Point and Edge overloads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace AnalyticGeometry2D
{
    public class Edge
    {
        /// <summary>
        /// These fields are public and mutable, and Equals and GetHashCode read them, so changing
        /// an endpoint of an edge already used as a dictionary key leaves that key in the wrong
        /// bucket.
        /// </summary>
        public Point p1;
        public Point p2;
 
        public Edge() { }
 
        public Edge(Point _p1,Point _p2)
        {
            p1 = _p1;
            p2 = _p2;
        }
 
        public Edge(Vector2 _p1, Vector2 _p2)
        {
            p1 = new Point(_p1);
            p2 = new Point(_p2);
        }
 
        /// <summary>
        /// Wraps each endpoint in a new Point object instead of sharing the source edge's
        /// instances.
        /// </summary>
        public Edge(Edge edge)
        {
            p1 = new Point(edge.p1);
            p2 = new Point(edge.p2);
        }
 
        public bool IsPoint { get { return p1 == p2; } }
        /// <summary>
        /// Returns 0 instead of throwing when either endpoint is unset, as after the parameterless
        /// constructor.
        /// </summary>
        public float Length{get{ return p1==null || p2 == null ? 0 :  p1.Distance(p2); }}
        /// <summary>
        /// Mathf.Atan2 yields (-π, π]; the unsigned form adds 2π to negative values to land in [0,
        /// 2π). For example, a downward edge with direction (0,-1) gives -π/2 and becomes 3π/2 ≈
        /// 4.712.
        /// </summary>
        public float AngleToX(bool unSigned = true){
            if (unSigned)
            {
                float rt = Mathf.Atan2(p2.y - p1.y, p2.x - p1.x);
                if (rt < 0) {
                    rt += 2 * Mathf.PI;
                }
                return rt;
            }
            return (Mathf.Atan2(p2.y - p1.y, p2.x - p1.x)); 
        }
        
        /// <summary>
        /// Matches endpoints in either order, so (A,B) equals (B,A); a null or non-Edge argument is
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            Edge edge = obj as Edge;
            if(edge == null) return false;
            else return
                    (EqualityComparer<Point>.Default.Equals(p1, edge.p1)
                        && EqualityComparer<Point>.Default.Equals(p2, edge.p2)) ||
                    (EqualityComparer<Point>.Default.Equals(p1, edge.p2)
                        && EqualityComparer<Point>.Default.Equals(p2, edge.p1));
        }
 
        public static bool operator ==(Edge e1,Edge e2)
        {
            // The object casts compare references, so these null checks do not recurse into this
            // operator.
            if((object)e1 == null)
            {
                return (object)e2 == null;
            }
            else return e1.Equals(e2);
        }
 
        public static bool operator !=(Edge e1,Edge e2)
        {
            if((object)e1 == null)
            {
                return (object)e2 != null;
            }
            else return !e1.Equals(e2);
        }
 
        public override int GetHashCode()
        {
            // Only the seed is multiplied, so the result is seed*K + h(p1) + h(p2), which is the
            // same for both endpoint orders, as the direction-free Equals requires. The arithmetic
            // wraps in the default unchecked context.
            int hashCode = 1369944177;
            hashCode = hashCode * -1521134295 + EqualityComparer<Point>.Default.GetHashCode(p1);
            hashCode = hashCode + EqualityComparer<Point>.Default.GetHashCode(p2);
            return hashCode;
        }
        
        public Vector2 Normal()
        {
            // Rotates the direction 90° counterclockwise about z, so (dx,dy) becomes (-dy,dx); for
            // example, (3,0) gives (0,3). The result keeps the edge's length and is not
            // normalized.
            return Quaternion.Euler(0, 0, 90) * new Vector2(p2.x - p1.x, p2.y - p1.y);
        }
        
        /// <summary>
        /// Gives twice the signed area of triangle ABC in double precision. It is positive when C
        /// lies left of A→B, negative on the right and zero when collinear; A=(0,0), B=(1,0),
        /// C=(0,1) gives 1.
        /// </summary>
        public static double CrossProduct(Point A, Point B, Point C)
        {
            return (((double)B.x - A.x) * ((double)C.y - A.y) - ((double)C.x - A.x) * ((double)B.y - A.y));
        }
 
        /// <summary>
        /// 返回值[-1,1] -1表示两向量反向
        /// </summary>
        public float CrossProductDot(Point A)
        {
            // Returns the cosine of the angle at A between the directions to p1 and p2: -1 when A
            // lies strictly between them on the segment, 1 when both lie on the same ray from A.
            // If A coincides with an endpoint, Unity's normalized gives a zero vector and the
            // result is 0.
            Vector2 pA = new Vector2(A.x, A.y);
            Vector2 pB = new Vector2(p1.x, p1.y);
            Vector2 pC = new Vector2(p2.x, p2.y);
            Vector2 dir1 = (pB - pA).normalized;
            Vector2 dir2 = (pC - pA).normalized;
            return Vector2.Dot(dir1, dir2);
        }
        
        public static float CrossProduct(Point v1, Point v2)
        {
            return (v1.x * v2.y - v1.y * v2.x);
        }
        /// <summary>
        /// Crosses the two edges' direction vectors: the result is zero when they are parallel or
        /// antiparallel and positive when e turns counterclockwise from this edge; (1,0) against
        /// (0,1) gives 1.
        /// </summary>
        public float CrossProduct(Edge e)
        {
            return CrossProduct(new Point(p2.x - p1.x, p2.y - p1.y), new Point(e.p2.x - e.p1.x, e.p2.y - e.p1.y));
        }
        /// <summary>
        /// When inclusive is true, segments that only touch at a shared endpoint report no
        /// crossing. For nearly equal directions (atan2 difference under 1e-4), one shared endpoint
        /// with differing other ends rejects; for other directions, any shared endpoint rejects.
        /// Unity's Vector2 == is approximate, so nearly equal endpoints count as shared.
        /// </summary>
        public static bool IsCross(Vector2 l1P1, Vector2 l1P2, Vector2 l2P1, Vector2 l2P2, bool inclusive = false)
        {
            if (inclusive)
            {
                double angle1 = Math.Abs(Mathf.Atan2(l1P2.y - l1P1.y, l1P2.x - l1P1.x)
                                    - Mathf.Atan2(l2P2.y - l2P1.y, l2P2.x - l2P1.x));
                if (angle1 < 0.0001f)
                {
                    if ((l1P1 == l2P1 && l1P2 != l2P2) || (l1P1 == l2P2 && l1P2 != l2P1)
                        || (l1P2 == l2P1 && l1P1 != l2P2) || (l1P2 == l2P2 && l1P1 != l2P1))
                        return false;

                }
                else if (l1P1 == l2P1 || l1P1 == l2P2 || l1P2 == l2P1 || l1P2 == l2P2) return false;
            }

            // Rejects when the axis-aligned bounding boxes are disjoint. This also stops collinear
            // but separate segments, whose four side values below are all zero, from passing the
            // sign test.
            if ((l1P1.x > l1P2.x ? l1P1.x : l1P2.x) < (l2P1.x < l2P2.x ? l2P1.x : l2P2.x) ||
                    (l1P1.y > l1P2.y ? l1P1.y : l1P2.y) < (l2P1.y < l2P2.y ? l2P1.y : l2P2.y) ||
                    (l2P1.x > l2P2.x ? l2P1.x : l2P2.x) < (l1P1.x < l1P2.x ? l1P1.x : l1P2.x) ||
                    (l2P1.y > l2P2.y ? l2P1.y : l2P2.y) < (l1P1.y < l1P2.y ? l1P1.y : l1P2.y))
                return false;

            double d1 = (l2P1.x - l1P1.x) * (l1P2.y - l1P1.y) - (l1P2.x - l1P1.x) * (l2P1.y - l1P1.y);
            double d2 = (l2P2.x - l1P1.x) * (l1P2.y - l1P1.y) - (l1P2.x - l1P1.x) * (l2P2.y - l1P1.y);
            double d3 = (l1P1.x - l2P1.x) * (l2P2.y - l2P1.y) - (l2P2.x - l2P1.x) * (l1P1.y - l2P1.y);
            double d4 = (l1P2.x - l2P1.x) * (l2P2.y - l2P1.y) - (l2P2.x - l2P1.x) * (l1P2.y - l2P1.y);

            // A product ≤ 0.001 means the ends lie on opposite sides or touch, within a small
            // absolute tolerance. For example, (0,0)-(2,0) against (1,-1)-(1,1) gives d1=2, d2=-2,
            // d3=-2, d4=2; both products are -4, so the result is true.
            return d1 * d2 <= 0.0010 && d3 * d4 <= 0.0010;
        }
 
        /// <summary>
        /// Runs the same test as the Vector2 overload, but the parallel branch compares endpoints
        /// with Point.Equals and the other branch uses Point's == operator.
        /// </summary>
        public static bool IsCross(Point l1P1, Point l1P2, Point l2P1, Point l2P2, bool inclusive = false)
        {
            if (inclusive)
            {
                double angle1 = Math.Abs(Mathf.Atan2(l1P2.y - l1P1.y, l1P2.x - l1P1.x)
                                    - Mathf.Atan2(l2P2.y - l2P1.y, l2P2.x - l2P1.x));
                if (angle1 < 0.0001f)
                {
                    if ((l1P1.Equals(l2P1) && !l1P2.Equals(l2P2)) || (l1P1.Equals(l2P2) && !l1P2.Equals(l2P1))
                        || (l1P2.Equals(l2P1) && !l1P1.Equals(l2P2)) || (l1P2.Equals(l2P2) && !l1P1.Equals(l2P1)))
                        return false;

                }
                else if (l1P1 == l2P1 || l1P1 == l2P2 || l1P2 == l2P1 || l1P2 == l2P2) return false;
            }

            if ((l1P1.x > l1P2.x ? l1P1.x : l1P2.x) < (l2P1.x < l2P2.x ? l2P1.x : l2P2.x) ||
                    (l1P1.y > l1P2.y ? l1P1.y : l1P2.y) < (l2P1.y < l2P2.y ? l2P1.y : l2P2.y) ||
                    (l2P1.x > l2P2.x ? l2P1.x : l2P2.x) < (l1P1.x < l1P2.x ? l1P1.x : l1P2.x) ||
                    (l2P1.y > l2P2.y ? l2P1.y : l2P2.y) < (l1P1.y < l1P2.y ? l1P1.y : l1P2.y))
                return false;

            double d1 = (l2P1.x - l1P1.x) * (l1P2.y - l1P1.y) - (l1P2.x - l1P1.x) * (l2P1.y - l1P1.y);
            double d2 = (l2P2.x - l1P1.x) * (l1P2.y - l1P1.y) - (l1P2.x - l1P1.x) * (l2P2.y - l1P1.y);
            double d3 = (l1P1.x - l2P1.x) * (l2P2.y - l2P1.y) - (l2P2.x - l2P1.x) * (l1P1.y - l2P1.y);
            double d4 = (l1P2.x - l2P1.x) * (l2P2.y - l2P1.y) - (l2P2.x - l2P1.x) * (l1P2.y - l2P1.y);

            return d1 * d2 <= 0.0010 && d3 * d4 <= 0.0010;
        }
 
        /// <summary>
        /// Runs the same test on Edge endpoints. Here the direction check compares AngleToX values
        /// in [0, 2π), and l, a, b, c play the roles of d1 to d4.
        /// </summary>
        public static bool IsCross(Edge e1, Edge e2, bool inclusive = false)
        {
            if (inclusive)
            {
                double angle1 = Math.Abs(e1.AngleToX() - e2.AngleToX());
                if (angle1 < 0.0001f)
                {
                    if ((e1.p1.Equals(e2.p1) && !e1.p2.Equals(e2.p2)) || (e1.p1.Equals(e2.p2) && !e1.p2.Equals(e2.p1))
                        || (e1.p2.Equals(e2.p1) && !e1.p1.Equals(e2.p2)) || (e1.p2.Equals(e2.p2) && !e1.p1.Equals(e2.p1)))
                        return false;

                }
                else if (e1.p1.Equals(e2.p1) || e1.p1.Equals(e2.p2) || e1.p2.Equals(e2.p1) || e1.p2.Equals(e2.p2)) return false;
            }

            if ((e1.p1.x > e1.p2.x ? e1.p1.x : e1.p2.x) < (e2.p1.x < e2.p2.x ? e2.p1.x : e2.p2.x) ||
                   (e1.p1.y > e1.p2.y ? e1.p1.y : e1.p2.y) < (e2.p1.y < e2.p2.y ? e2.p1.y : e2.p2.y) ||
                   (e2.p1.x > e2.p2.x ? e2.p1.x : e2.p2.x) < (e1.p1.x < e1.p2.x ? e1.p1.x : e1.p2.x) ||
                   (e2.p1.y > e2.p2.y ? e2.p1.y : e2.p2.y) < (e1.p1.y < e1.p2.y ? e1.p1.y : e1.p2.y))
                return false;

            double l = (e2.p1.x - e1.p1.x) * (e1.p2.y - e1.p1.y) - (e1.p2.x - e1.p1.x) * (e2.p1.y - e1.p1.y);
            double a = (e2.p2.x - e1.p1.x) * (e1.p2.y - e1.p1.y) - (e1.p2.x - e1.p1.x) * (e2.p2.y - e1.p1.y);
            double b = (e1.p1.x - e2.p1.x) * (e2.p2.y - e2.p1.y) - (e2.p2.x - e2.p1.x) * (e1.p1.y - e2.p1.y);
            double c = (e1.p2.x - e2.p1.x) * (e2.p2.y - e2.p1.y) - (e2.p2.x - e2.p1.x) * (e1.p2.y - e2.p1.y);
            return l * a <= 0.0010 && b * c <= 0.0010;         
        }
 
        public bool PointOnEdge(Point p, double threshold = 1e-5)
        {
            return PointOnEdge(p, p1, p2, threshold);
        }
        /// <summary>
        /// The cross-product magnitude equals the segment length times the point's distance from
        /// the line, so the absolute threshold tightens as length grows. With 1e-5 and a 10-unit
        /// segment, only points within 1e-6 of the line pass; the box check then keeps the point
        /// between the endpoints.
        /// </summary>
        public static bool PointOnEdge(Vector2 q, Vector2 p1, Vector2 p2, double threshold = 1e-5)
        {
            return Math.Abs( (q.x - p1.x) * (p1.y - p2.y) - (p1.x - p2.x) * (q.y - p1.y) ) < threshold &&
                q.x >= Math.Min( p1.x, p2.x ) && q.x <= Math.Max( p1.x, p2.x ) &&
                q.y >= Math.Min( p1.y, p2.y ) && q.y <= Math.Max( p1.y, p2.y );
        }
        /// <summary>
        /// Runs the same test, using CrossProduct(p, ep1, ep2), whose magnitude matches the Vector2
        /// form's expression.
        /// </summary>
        public static bool PointOnEdge(Point p, Point ep1, Point ep2, double threshold = 1e-5)
        {
            return Math.Abs(CrossProduct(p, ep1, ep2)) < threshold&&
                p.x >= Math.Min( ep1.x, ep2.x ) && p.x <= Math.Max( ep1.x, ep2.x ) &&
                p.y >= Math.Min( ep1.y, ep2.y ) && p.y <= Math.Max( ep1.y, ep2.y );
        }
 
        /// <summary>
        /// Intersects the infinite lines through the edges in slope-intercept form, so the point
        /// may lie outside both segments. Returns null when both edges are exactly vertical or
        /// their slopes differ by under 1e-5, which includes overlapping collinear edges. For
        /// example, (0,0)-(2,2) with (0,2)-(2,0) gives k1=1, b1=0, k2=-1, x=(2-0)/2=1 and y=1.
        /// </summary>
        public static Point CrossPoint( Edge e1, Edge e2 )
        {
            Point rt = new Point(0, 0);
            if (e1.p1.x == e1.p2.x && e2.p1.x == e2.p2.x)
                return null;//平行无交点
            // A vertical e1 has no slope, so x is fixed at its x and y is read from e2's line at
            // that x.
            if (e1.p1.x == e1.p2.x)//垂直线
            {
                rt.x = e1.p1.x;
                double k2 = ((double)e2.p2.y - e2.p1.y) / ((double)e2.p2.x - e2.p1.x);
                double b2 = e2.p1.y - k2 * e2.p1.x;
                double y = k2 * e1.p1.x + b2;
                rt.y = (float)y;
            }
            else if (e2.p1.x == e2.p2.x)
            {
                rt.x = e2.p1.x;
                double k1 = ((double)e1.p2.y - e1.p1.y) / ((double)e1.p2.x - e1.p1.x);
                double b1 = e1.p1.y - k1 * e1.p1.x;
                double y = k1 * e2.p1.x + b1;
                rt.y = (float)y;
            }
            else//不平行
            {
                double k1 = ((double)e1.p2.y - e1.p1.y) / ((double)e1.p2.x - e1.p1.x);
                double b1 = e1.p1.y - k1 * e1.p1.x;
                double k2 = ((double)e2.p2.y - e2.p1.y) / ((double)e2.p2.x - e2.p1.x);
                if (Math.Abs(k1 - k2) < 0.00001)
                    return null;//平行无交点
                double x = (e2.p1.y - k2 * e2.p1.x - b1) / (k1 - k2);
                double y = k1 * x + b1;
                rt.x = (float)x;
                rt.y = (float)y;
            }
            return rt;
        }
        
        /// <summary>
        /// Offsets the segment sideways by half the width along its left normal to build a strip
        /// quad with corners ordered p1-, p1+, p2+, p2-. A second quad is offset by 1.5×width per
        /// side, three widths in total, and 2D y maps to 3D z at the given height. For example,
        /// (0,0)-(4,0) with width 2 gives halfD=(0,1): inner corners at z=±1, outer at z=±3.
        /// </summary>
        public static List<Vector3[]> GetQuad(Vector2 p1, Vector2 p2,float width,float height=0)
        {
            Vector2 nor = Quaternion.Euler(0, 0, 90) * (p2 - p1);
            Vector2 halfD = nor.normalized * width / 2;
            Vector2 mulD = nor.normalized * width*1.5f;
            Vector3[] quad = new Vector3[4];
            quad[0] = new Vector3(p1.x - halfD.x, height, p1.y - halfD.y);
            quad[1] = new Vector3(p1.x + halfD.x, height, p1.y + halfD.y);
            quad[2] = new Vector3(p2.x + halfD.x, height, p2.y + halfD.y);
            quad[3] = new Vector3(p2.x - halfD.x, height, p2.y - halfD.y);
            Vector3[] quadMul = new Vector3[4];
            quadMul[0] = new Vector3(p1.x - mulD.x, height, p1.y - mulD.y);
            quadMul[1] = new Vector3(p1.x + mulD.x, height, p1.y + mulD.y);
            quadMul[2] = new Vector3(p2.x + mulD.x, height, p2.y + mulD.y);
            quadMul[3] = new Vector3(p2.x - mulD.x, height, p2.y - mulD.y);
            List<Vector3[]> lineLs = new List<Vector3[]>();
            lineLs.Add(quad);
            lineLs.Add(quadMul);
            return lineLs;
        }
        /// <summary>
        /// Uses the same layout as the Vector2 overload, except the outer quad is offset by one
        /// full width per side, so it is twice the given width rather than three times.
        /// </summary>
        public static List<Vector3[]> GetQuad(Point p1, Point p2, float width,float height = 0)
        {
            Vector2 nor = Quaternion.Euler(0, 0, 90) * new Vector2(p2.x - p1.x, p2.y-p1.y);
            Vector2 halfD = nor.normalized * width / 2;
            Vector2 mulD = nor.normalized * width;
            Vector3[] quad = new Vector3[4];
            quad[0] = new Vector3(p1.x - halfD.x, height, p1.y - halfD.y);
            quad[1] = new Vector3(p1.x + halfD.x, height, p1.y + halfD.y);
            quad[2] = new Vector3(p2.x + halfD.x, height, p2.y + halfD.y);
            quad[3] = new Vector3(p2.x - halfD.x, height, p2.y - halfD.y);
            Vector3[] quadMul = new Vector3[4];
            quadMul[0] = new Vector3(p1.x - mulD.x, height, p1.y - mulD.y);
            quadMul[1] = new Vector3(p1.x + mulD.x, height, p1.y + mulD.y);
            quadMul[2] = new Vector3(p2.x + mulD.x, height, p2.y + mulD.y);
            quadMul[3] = new Vector3(p2.x - mulD.x, height, p2.y - mulD.y);
            List<Vector3[]> lineLs = new List<Vector3[]>();
            lineLs.Add(quad);
            lineLs.Add(quadMul);
            return lineLs;
        }
 
        /// <summary>
        /// Builds the segment from pos along the normalized direction for the given length, then
        /// lays out both quads as the two-point Vector2 overload does.
        /// </summary>
        public static List<Vector3[]> GetQuad( Vector2 pos, Vector2 _dir, float length, float width, float height = 0)
        {
            Vector3 p1 = pos;
            Vector3 p2 = pos + _dir.normalized * length;
            Vector2 nor = Quaternion.Euler(0, 0, 90) * (p2 - p1);
            Vector2 halfD = nor.normalized * width/2;
            Vector2 mulD = nor.normalized * width*1.5f;
            Vector3[] quad = new Vector3[4];
            quad[0] = new Vector3(p1.x - halfD.x,height,p1.y - halfD.y);
            quad[1] = new Vector3(p1.x + halfD.x, height, p1.y + halfD.y);
            quad[2] = new Vector3(p2.x + halfD.x, height, p2.y + halfD.y);
            quad[3] = new Vector3(p2.x - halfD.x, height, p2.y - halfD.y);
            Vector3[] quadMul = new Vector3[4];
            quadMul[0] = new Vector3(p1.x - mulD.x, height, p1.y - mulD.y);
            quadMul[1] = new Vector3(p1.x + mulD.x, height, p1.y + mulD.y);
            quadMul[2] = new Vector3(p2.x + mulD.x, height, p2.y + mulD.y);
            quadMul[3] = new Vector3(p2.x - mulD.x, height, p2.y - mulD.y);
            List<Vector3[]> lineLs = new List<Vector3[]>();
            lineLs.Add(quad);
            lineLs.Add(quadMul);
            return lineLs;
        }
        /// <summary>
        /// Returns only the inner quad for each edge, in edge order, in a list presized to the edge
        /// count.
        /// </summary>
        public static List<Vector3[]> GetQuads(List<Edge> edges, float width,float height=0)
        {
            List<Vector3[]> qudas = new List<Vector3[]>(edges.Count);
            for (int i = 0; i < edges.Count; i++)
            {
                var p1 = edges[i].p1;
                var p2 = edges[i].p2;
                Vector2 nor = Quaternion.Euler(0, 0, 90) * new Vector2(p2.x - p1.x, p2.y - p1.y);
                Vector2 halfD = nor.normalized * width / 2;
                Vector3[] quad = new Vector3[4];
                quad[0] = new Vector3(p1.x - halfD.x, height, p1.y - halfD.y);
                quad[1] = new Vector3(p1.x + halfD.x, height, p1.y + halfD.y);
                quad[2] = new Vector3(p2.x + halfD.x, height, p2.y + halfD.y);
                quad[3] = new Vector3(p2.x - halfD.x, height, p2.y - halfD.y);
                qudas.Add(quad);
            }
            return qudas;
        }
 
        /// <summary>
        /// Measures distance to the infinite line, not clamped to the segment. Vertical and
        /// horizontal edges use the coordinate gap directly; other edges intersect the line with
        /// its perpendicular through p. For example, edge (0,0)-(2,2) and p=(2,0) give k1=1, b1=0,
        /// k2=-1, b2=2, x=(0-2)/(-1-1)=1, foot (1,1) and distance √2 ≈ 1.414.
        /// </summary>
        public float DisToPoint(Point p)
        {
            if (p1.x == p2.x)
            {
                return Mathf.Abs(p.x - p1.x);
            }
            else if (p1.y == p2.y)
            {
                return Mathf.Abs(p.y - p1.y);
            }
            double k1 = (double)(p2.y - p1.y) / (double)(p2.x - p1.x);
            double b1 = p1.y - p1.x * k1;
            double k2 = -1 / k1;
            double b2 = p.y - p.x * k2;
            float x = (float)((b1 - b2 ) / (k2 - k1));
            Point pFoot = new Point(x, (float)(k1 * x + b1));
 
            return pFoot.Distance(p);
        }
        /// <summary>
        /// Projects p onto the infinite line with a closed form of the same perpendicular
        /// intersection, so the foot can fall beyond either endpoint. For (0,0)-(2,2) and p=(2,0),
        /// x=(0+0+2)/2=1 and y=1.
        /// </summary>
        public Point FootPoint(Point p)
        {
            if (p1.x == p2.x)
            {
                return new Point(p1.x,p.y);
            }
            if (p1.y == p2.y)
            {
                return new Point( p.x,p1.y);
            }
            double k1 = ((double)p2.y - p1.y) / ((double)p2.x - p1.x);
            double x = ((k1 * k1 * p1.x) + (k1 * (p.y - p1.y)) + p.x) / (k1 * k1 + 1);
            double y = k1 * (x - p1.x) + p1.y;
            return new Point((float)x,(float)y);
        }
    }
}
