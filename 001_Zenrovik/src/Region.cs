/*
 * Keeps a planar graph of points and straight edges and finds the closed loops it forms. Attach
 * snaps a cursor position, in this order, to the dragged point's start, a stored point, a stored
 * line, or the x/y of stored points. AddEdges then inserts new edges and splits stored lines where
 * new ones cross them or end on them. Each insert registers both directions of an edge in a
 * per-point angle index; CalcWeges turns that index into a next-point table, and CalcRegion walks
 * the table to collect loops, sorting them by signed area into rooms and outlines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnalyticGeometry2D;
using static EnumList;
using UnityEngine;

/// <summary>
/// Attach casts stored points to RegPoint and stored edges to RegEdge, and AddEdges casts the ends
/// of each incoming edge to RegPoint, so any other type there throws InvalidCastException.
/// </summary>
public class Region : INewPoint
{
    /// <summary>
    /// Static, so switching axis snapping off affects every Region; AxisAttach reads it on each
    /// call.
    /// </summary>
    public static bool axisAttach = true;
    /// <summary>
    /// Static switch for snapping onto lines in Attach, shared by all instances.
    /// </summary>
    public static bool edgeAttach = true;

    /// <summary>
    /// Maps each point to the stored instance equal to it, so AddNonCrossEdge can swap an edge's
    /// ends for the instances already held.
    /// </summary>
    public Dictionary<Point, Point> allPoints = new Dictionary<Point, Point>();

    /// <summary>
    /// Each undirected edge keyed by itself; AddNonCrossEdge adds entries and DelEdge removes them.
    /// </summary>
    public Dictionary<Edge, Edge> allEdges = new Dictionary<Edge, Edge>();

    /// <summary>
    /// Filled by CalcRegion with both directions of every edge on a room loop, as DHEdge copies.
    /// </summary>
    public Dictionary<Edge, Edge> allInEdges = new Dictionary<Edge, Edge>();

    /// <summary>
    /// Filled the same way from the outline loops.
    /// </summary>
    public Dictionary<Edge, Edge> allOutEdges = new Dictionary<Edge, Edge>();

    public Dictionary<Edge, Edge> onlyInEdges = new Dictionary<Edge, Edge>();

    /// <summary>
    /// Stored edges that match no edge in allInEdges or allOutEdges, that is, lines lying on no
    /// found loop.
    /// </summary>
    public Dictionary<Edge, Edge> onlyEdges = new Dictionary<Edge, Edge>();

    /// <summary>
    /// Per point, its outgoing directed edges keyed by AngleToX(true) and kept in ascending angle
    /// order; every stored edge appears once from each end. A point may hold each angle only once,
    /// which is how AddVector rejects an edge that leaves a point in the same direction as another.
    /// </summary>
    public Dictionary<Point, SortedDictionary<float, Edge>> sortedVectors =
        new Dictionary<Point, SortedDictionary<float, Edge>>();

    /// <summary>
    /// wedges[from][at] gives the point to go to after arriving at "at" from "from"; CalcWeges
    /// rebuilds it and CalcRegion uses it up while walking.
    /// </summary>
    private Dictionary<Point, Dictionary<Point, Point>> wedges = new Dictionary<Point, Dictionary<Point, Point>>();

    /// <summary>
    /// Closed loops with signed area above 0.00005, in walk order.
    /// </summary>
    public List<List<Point>> regions = new List<List<Point>>();

    /// <summary>
    /// The same loops keyed by their point sets; HashSet does not override equality, so keys match
    /// by reference only.
    /// </summary>
    public Dictionary<HashSet<Point>, List<Point>> regionsHash = new Dictionary<HashSet<Point>, List<Point>>();

    /// <summary>
    /// Loops with signed area below -0.00005, traced with the opposite turn to the rooms.
    /// </summary>
    public List<List<Point>> outlineRegions = new List<List<Point>>();

    public Dictionary<HashSet<Point>, List<Point>> outlineRegionsHash = new Dictionary<HashSet<Point>, List<Point>>();

    /// <summary>
    /// Left null here; when a subclass sets them they fire from AddNonCrossEdge, DelEdge, AddPoint
    /// and DelPoint after the collections have changed.
    /// </summary>
    protected Action<Edge> AddEdgeEvt;

    protected Action<Edge> DelEdgeEvt;

    protected Action<Point> AddPointEvt;

    protected Action<Point> DelPointEvt;

    /// <summary>
    /// AddEdges passes every computed crossing point through this hook before storing it, so an
    /// override decides the instance and type kept; the base returns p unchanged.
    /// </summary>
    public virtual Point NewPoint(Point p)
    {
        return p;
    }

    /// <summary>
    /// 延长轴线和线的吸附
    /// </summary>
    /// <param name="p"></param>
    /// <param name="axisThreshold"></param>
    /// <param name="pointThreshold"></param>
    /// <returns></returns>
    public AttachPoint Attach(RegPoint p, float axisThreshold, float pointThreshold, Point fstHitPoint = null, RegPoint origPoint = null)
    {
        // 老点
        if (origPoint != null)
        {
            // The first match ends the search: the point's own start within pointThreshold is
            // tried before anything else.
            if (Point.Distance(p, origPoint) < pointThreshold)
            {
                return new AttachPoint
                {
                    p = origPoint,
                    flag = true // 返回点即可
                };
            }
        }

        // 端点
        foreach (var d in allPoints)
        {
            // Stored points are tried in dictionary order and the first within pointThreshold
            // wins, not the nearest.
            if (!((RegPoint)d.Value).isDrag) // 拖拽的点不吸附拖拽点
            {
                if (Point.Distance(d.Value, p) < pointThreshold)
                {
                    return new AttachPoint
                    {
                        p = (RegPoint)d.Value,
                        flag = true // 返回点即可
                    };
                }
            }
        }

        // 线上
        if (edgeAttach)
        {
            foreach (var d in allEdges)
            {
                if (!((RegEdge)d.Value).isDrag) // 拖拽的线不吸附拖拽线
                {
                    // Lines use axisThreshold rather than pointThreshold, measured with
                    // DisToPoint.
                    if (d.Value.DisToPoint(p) < axisThreshold)
                    {
                        // The foot of the perpendicular is the snap target; attachEdge records the
                        // line so AddEdges can split it there.
                        var ptmp = new RegPoint(d.Value.FootPoint(p))
                        {
                            attachEdge = (RegEdge)d.Value
                        };

                        // If the foot falls outside the segment beyond 1e-05, this line is skipped
                        // and the next one is tried.
                        if (d.Value.PointOnEdge(ptmp, 1e-05))
                        {
                            // A point on a line may still be pulled to an aligned axis that stays on
                            // the line. It keeps attachEdge so AddEdges can later split that line at it.
                            var pAxis = AxisAttach(ptmp, axisThreshold, fstHitPoint);
                            // When axis snapping finds nothing, or moves the point off the line,
                            // the plain foot point is returned.
                            if (pAxis == null || !d.Value.PointOnEdge(pAxis.p, 1e-05))
                            {
                                return new AttachPoint
                                {
                                    p = ptmp,
                                    flag = true
                                };
                            }

                            // AxisAttach builds a fresh RegPoint, so the line it sits on has to be
                            // copied onto it.
                            pAxis.p.attachEdge = ptmp.attachEdge;
                            return pAxis;
                        }
                    }
                }
            }
        }

        // Reached when no point or line matched, or edgeAttach is off.
        return AxisAttach(p, axisThreshold, fstHitPoint);
    }

    /// <summary>
    /// Snaps x and/or y of p to values within axisThreshold of fstHitPoint or of any non-dragged
    /// stored point, with float.MinValue meaning "not snapped", and returns as soon as both are
    /// set. Example: p (1.02, 3.97), threshold 0.1, stored A (1, 0) then B (5, 4): A sets ax to 1,
    /// B sets ay to 4, giving (1, 4) with Axis.XY. Null means no match or axisAttach off.
    /// </summary>
    private AttachPoint AxisAttach(RegPoint p, float axisThreshold, Point fstHitPoint = null)
    {
        if (axisAttach)
        {
            float ax = float.MinValue; // attach x
            float ay = float.MinValue;

            if (fstHitPoint != null)
            {
                // The fstHitPoint values are only a first guess; a matching stored point later in
                // the loop overwrites them.
                if (Mathf.Abs(fstHitPoint.x - p.x) < axisThreshold)
                {
                    ax = fstHitPoint.x;
                }

                if (Mathf.Abs(fstHitPoint.y - p.y) < axisThreshold)
                {
                    ay = fstHitPoint.y;
                }
            }

            // 轴线
            foreach (var d in allPoints)
            {
                if (!((RegPoint)d.Value).isDrag) // 拖拽的线不吸附拖拽线
                {
                    if (Mathf.Abs(d.Value.x - p.x) < axisThreshold)
                    {
                        ax = d.Value.x;
                        if (ay != float.MinValue)
                        {
                            return new AttachPoint
                            {
                                p
                                    = new RegPoint(ax, ay),
                                flag = false,
                                Axis =
                                    Axis.XY
                            };
                        }
                    }

                    if (Mathf.Abs(d.Value.y - p.y) < axisThreshold)
                    {
                        ay = d.Value.y;
                        if (ax != float.MinValue)
                        {
                            return new AttachPoint
                            {
                                p
                                    =
                                    new RegPoint(ax, ay),
                                flag = false,
                                Axis =
                                    Axis.XY
                            };
                        }
                    }
                }
            }

            if (ax == float.MinValue && ay == float.MinValue)
            {
                return null;
            }

            // Only y was snapped: x stays as in p and the result is tagged Axis.X.
            if (ax == float.MinValue)
            {
                return new AttachPoint
                {
                    p = new RegPoint(p.x, ay), flag = false, Axis = Axis.X
                };
            }

            // Only x was snapped: y stays as in p and the result is tagged Axis.Y.
            if (ay == float.MinValue)
            {
                return new AttachPoint
                {
                    p = new RegPoint(ax, p.y), flag = false, Axis = Axis.Y
                };
            }
        }

        return null;
    }

    /// <summary>
    /// 注意会修改SubRegion的allEdges
    /// </summary>
    /// <param name="edges"></param>
    /// <param name="bezierDHEdge"></param>
    public bool AddEdges(List<Edge> edges, BezierDHEdge bezierDHEdge = null)
    {
        // Only the room count is compared at the end, so the result is true when it changes, e.g.
        // one wall closing a room takes it from 0 to 1; a change that keeps the count returns
        // false.
        var oldRegionCnt = regions.Count;
        for (int i = 0; i < edges.Count; i++)
        {
            // Zero-length edges and edges already stored are skipped.
            if (edges[i].IsPoint || allEdges.ContainsKey(edges[i]))
            {
                continue;
            }

            // p1 was snapped onto a stored line by Attach: that line is replaced by two halves
            // meeting at p1, so p1 becomes a real vertex before the crossing search.
            if (((RegPoint)edges[i].p1).attachEdge != null)
            {
                DelEdge(((RegPoint)edges[i].p1).attachEdge);
                AddEdge(((RegPoint)edges[i].p1).attachEdge.p1, (RegPoint)edges[i].p1, edges[i], bezierDHEdge);
                AddEdge((RegPoint)edges[i].p1, ((RegPoint)edges[i].p1).attachEdge.p2, edges[i], bezierDHEdge);
                // If the new edge's other end is an end of the split line, the new edge lies along
                // that line. The rest of this edge's handling is skipped and the loop moves on to
                // the next edge in the list.
                if (((RegPoint)edges[i].p1).attachEdge.p1 == (RegPoint)edges[i].p2 ||
                    ((RegPoint)edges[i].p1).attachEdge.p2 == (RegPoint)edges[i].p2)
                {
                    ((RegPoint)edges[i].p1).attachEdge = null;
                    continue;
                }

                ((RegPoint)edges[i].p1).attachEdge = null;
            }

            // The same split for p2; if p2's line ends at p1, the new edge lies along it and
            // nothing more is added for it.
            if (((RegPoint)edges[i].p2).attachEdge != null)
            {
                DelEdge(((RegPoint)edges[i].p2).attachEdge);
                AddEdge(((RegPoint)edges[i].p2).attachEdge.p1, (RegPoint)edges[i].p2, edges[i], bezierDHEdge);
                AddEdge((RegPoint)edges[i].p2, ((RegPoint)edges[i].p2).attachEdge.p2, edges[i], bezierDHEdge);
                if (((RegPoint)edges[i].p2).attachEdge.p1 == (RegPoint)edges[i].p1 ||
                    ((RegPoint)edges[i].p2).attachEdge.p2 == (RegPoint)edges[i].p1)
                {
                    ((RegPoint)edges[i].p2).attachEdge = null;
                    continue;
                }

                ((RegPoint)edges[i].p2).attachEdge = null;
            }

            // Crossings are tested against allEdges as it now stands, including halves just added
            // above.
            var crossEdges = new List<Edge>();
            foreach (var e in allEdges)
            {
                if (Edge.IsCross(edges[i], e.Value, true))
                {
                    crossEdges.Add(e.Key);
                }
            }

            if (crossEdges.Count == 0)
            {
                AddEdge(edges[i].p1, edges[i].p2, edges[i], bezierDHEdge);
            }
            else
            {
                // Cut points are keyed by distance from the new edge's p1, so enumerating them
                // yields them in order along the edge.
                var dicPointDis = new SortedDictionary<float, Point>();
                for (int k = 0; k < crossEdges.Count; k++)
                {
                    var crossPoint = Edge.CrossPoint(edges[i], crossEdges[k]);
                    if (crossPoint != null)
                    {
                        var np = NewPoint(crossPoint);
                        // A crossing at an end of the stored line needs no split. It still cuts
                        // the new edge there.
                        if (!np.Equals(crossEdges[k].p1) && !np.Equals(crossEdges[k].p2))
                        {
                            // Interior crossing: the stored line is removed and re-added as two
                            // pieces meeting at np.
                            dicPointDis.Add(Point.Distance(edges[i].p1, np), np);
                            DelEdge(crossEdges[k]);
                            AddEdge(crossEdges[k].p1, np, crossEdges[k], bezierDHEdge);
                            AddEdge(np, crossEdges[k].p2, crossEdges[k], bezierDHEdge);
                        }
                        else
                        {
                            var corner = np.Equals(crossEdges[k].p1) ? crossEdges[k].p1 : crossEdges[k].p2;
                            // The indexer is used, so a corner found again at the same distance is
                            // kept once.
                            dicPointDis[Point.Distance(edges[i].p1, corner)] = corner;
                        }
                    }
                }

                // Example: new edge (0,0)-(10,0) crossing lines at x=3 and x=7 gives keys 3 and 7,
                // and the pieces (0,0)-(3,0), (3,0)-(7,0), (7,0)-(10,0) are added.
                if (dicPointDis.Count != 0)
                {
                    var e = dicPointDis.GetEnumerator();
                    e.MoveNext();
                    Point lastP = e.Current.Value;
                    // A cut point equal to an end would give a zero-length piece, so that piece is
                    // skipped; the same holds at p2.
                    if (!lastP.Equals(edges[i].p1))
                    {
                        AddEdge(edges[i].p1, lastP, edges[i], bezierDHEdge);
                    }

                    while (e.MoveNext())
                    {
                        AddEdge(lastP, e.Current.Value, edges[i], bezierDHEdge);
                        lastP = e.Current.Value;
                    }

                    if (!lastP.Equals(edges[i].p2))
                    {
                        AddEdge(lastP, edges[i].p2, edges[i], bezierDHEdge);
                    }
                }
            }
        }

        // Wedges and loops are recomputed once after all edges are in, not per edge.
        CalcWeges();
        CalcRegion();
        if (oldRegionCnt != regions.Count)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The base version ignores sampleEdge and bezierDHEdge and stores the straight segment p1-p2;
    /// AddEdges passes the new edge, or for pieces of a crossed line that line, as sampleEdge.
    /// </summary>
    protected virtual void AddEdge(Point p1, Point p2, Edge sampleEdge, BezierDHEdge bezierDHEdge)
    {
        AddNonCrossEdge(new Edge(p1, p2));
    }

    /// <summary>
    /// Stores the edge only if AddVector accepts both directions, so an edge overlapping another
    /// from the same point in the same direction is dropped without notice.
    /// </summary>
    protected void AddNonCrossEdge(Edge edge)
    {
        if (AddVector(edge))
        {
            if (allEdges.ContainsKey(edge))
            {
                return;
            }

            allEdges.Add(edge, edge);

            // Ends are swapped for the instances already in allPoints, so edges meeting at a
            // vertex hold the same Point object.
            if (allPoints.ContainsKey(edge.p1))
            {
                edge.p1 = allPoints[edge.p1];
            }
            else
            {
                AddPoint(edge.p1);
            }

            if (allPoints.ContainsKey(edge.p2))
            {
                edge.p2 = allPoints[edge.p2];
            }
            else
            {
                AddPoint(edge.p2);
            }

            // Fires only after the edge and both ends are stored.
            AddEdgeEvt?.Invoke(edge);
        }
    }

    /// <summary>
    /// Registers both directions of the edge. Returns false as soon as one direction's angle is
    /// already taken. In that case neither direction is left registered.
    /// </summary>
    protected bool AddVector(Edge edge)
    {
        // Angle of the direction p1 to p2; the reverse direction gets its own angle at p2.
        float angle = edge.AngleToX(true);

        if (sortedVectors.ContainsKey(edge.p1))
        {
            if (sortedVectors[edge.p1].ContainsKey(angle))
            {
                // Another edge already leaves p1 at this angle, so this one would overlap it.
                return false;
            }
            else
            {
                sortedVectors[edge.p1].Add(angle, edge);
            }
        }
        else
        {
            sortedVectors.Add(edge.p1,
                new SortedDictionary<float, Edge>()
                {
                    {angle, edge}
                });
        }

        var edge2Add = new Edge(edge.p2, edge.p1);
        float angle2Add = edge2Add.AngleToX(true);

        if (sortedVectors.ContainsKey(edge2Add.p1))
        {
            if (sortedVectors[edge2Add.p1].ContainsKey(angle2Add))
            {
                RemoveVector(edge);
                return false;
            }
            else
            {
                sortedVectors[edge2Add.p1].Add(angle2Add, edge2Add);
            }
        }
        else
        {
            sortedVectors.Add(edge2Add.p1,
                new SortedDictionary<float, Edge>()
                {
                    {angle2Add, edge2Add}
                });
        }

        return true;
    }

    /// <summary>
    /// Endpoints stay in allPoints even if no edge uses them now; the event fires only when the
    /// edge was stored.
    /// </summary>
    protected void DelEdge(Edge edge)
    {
        RemoveVector(edge);
        RemoveVector(new Edge(edge.p2, edge.p1));

        if (allEdges.Remove(edge))
        {
            DelEdgeEvt?.Invoke(edge);
        }
    }

    /// <summary>
    /// Removes whatever entry sits at this edge's angle at p1, and drops the point's map once it is
    /// empty, so sortedVectors lists only points that still have outgoing edges.
    /// </summary>
    private void RemoveVector(Edge edge)
    {
        float angle = edge.AngleToX(true);
        if (sortedVectors.ContainsKey(edge.p1))
        {
            if (sortedVectors[edge.p1].ContainsKey(angle))
            {
                if (sortedVectors[edge.p1].Remove(angle))
                {
                    if (sortedVectors[edge.p1].Count == 0)
                    {
                        sortedVectors.Remove(edge.p1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if an equal point is already stored; AddNonCrossEdge
    /// checks ContainsKey first.
    /// </summary>
    public void AddPoint(Point p)
    {
        allPoints.Add(p, p);
        AddPointEvt?.Invoke(p);
    }

    /// <summary>
    /// Does nothing and fires no event when the point is absent.
    /// </summary>
    public void DelPoint(Point p)
    {
        if (allPoints.Remove(p))
        {
            DelPointEvt?.Invoke(p);
        }
    }

    /// <summary>
    /// For each point, pairs each outgoing edge with the next one in angle order, wrapping around.
    /// Example: C with edges to A (0), B (90) and D (180) gives wedges[B][C]=A, wedges[D][C]=B and
    /// wedges[A][C]=D. A point with a single edge to A pairs that edge with itself, giving
    /// wedges[A][C]=A, so a walk turns back along a dangling line.
    /// </summary>
    protected void CalcWeges()
    {
        wedges.Clear();
        foreach (var pair in sortedVectors)
        {
            for (int i = 0; i < pair.Value.Count; i++)
            {
                var nextIndex = (i + 1) % pair.Value.Count;
                var e1 = pair.Value.ElementAt(i);
                var e2 = pair.Value.ElementAt(nextIndex);
                if (wedges.ContainsKey(e2.Value.p2))
                {
                    wedges[e2.Value.p2].Add(e1.Value.p1, e1.Value.p2);
                }
                else
                {
                    wedges.Add(e2.Value.p2,
                        new Dictionary<Point, Point>()
                        {
                            {e1.Value.p1, e1.Value.p2}
                        });
                }
            }
        }
    }

    /// <summary>
    /// Walks wedges until it is empty, removing each wedge as it is followed so each is used once.
    /// A walk ends when it returns to its start, which makes a loop, or when the next wedge is
    /// missing, in which case its points are dropped.
    /// </summary>
    protected void CalcRegion()
    {
        regions.Clear();
        regionsHash.Clear();
        outlineRegions.Clear();
        outlineRegionsHash.Clear();
        allInEdges.Clear();
        allOutEdges.Clear();
        onlyInEdges.Clear();
        onlyEdges.Clear();

        // With fewer than two keys no walk can close, so it returns with the lists empty while
        // wedges keeps its entries.
        if (wedges.Count < 2)
        {
            return;
        }

        while (wedges.Count > 0)
        {
            List<Point> region = new List<Point>(); // 一个环路
            HashSet<Point> regionHash = new HashSet<Point>();
            // Seeds the walk with the first wedge's from, at and next points.
            var fstWedge = wedges.First();
            region.Add(fstWedge.Key);
            regionHash.Add(fstWedge.Key);
            region.Add(fstWedge.Value.First().Key);
            regionHash.Add(fstWedge.Value.First().Key);
            region.Add(fstWedge.Value.First().Value);
            regionHash.Add(fstWedge.Value.First().Value);
            fstWedge.Value.Remove(fstWedge.Value.First().Key);
            if (fstWedge.Value.Count == 0)
            {
                wedges.Remove(fstWedge.Key);
            }

            while (true)
            {
                // The last two points are the from/at pair of the wedge to follow next.
                var preTestPoint = region[region.Count - 2];
                if (!wedges.ContainsKey(preTestPoint) || !wedges[preTestPoint].ContainsKey(region.Last()))
                {
                    break;
                }

                if (wedges[preTestPoint][region.Last()].Equals(region[0]))
                {
                    // The sign decides the kind: a unit square walked (0,0),(1,0),(1,1),(0,1)
                    // gives +1 and becomes a room, while the reverse order gives -1 and becomes an
                    // outline; loops within 0.00005 of zero are dropped.
                    var area = CalArea(region);
                    if (area > 0.00005)
                    {
                        regions.Add(region);
                        regionsHash.Add(regionHash, region);
                    }
                    else if (area < -0.00005)
                    {
                        outlineRegions.Add(region);
                        outlineRegionsHash.Add(regionHash, region);
                    }

                    // The closing wedge is used up too.
                    wedges[preTestPoint].Remove(region.Last());
                    if (wedges[preTestPoint].Count == 0)
                    {
                        wedges.Remove(preTestPoint);
                    }

                    break;
                }

                Point nextTestPoint = wedges[preTestPoint][region.Last()];
                {
                    region.Add(nextTestPoint);
                    regionHash.Add(nextTestPoint);
                    // Removes the wedge just followed, keyed by the previous last point.
                    wedges[preTestPoint].Remove(region[region.Count - 2]);
                    if (wedges[preTestPoint].Count == 0)
                    {
                        wedges.Remove(preTestPoint);
                    }
                }
            }
        }

        // Both directions of each room edge are added as DHEdge with wall width and height from
        // DHConfig; ContainsKey keeps a wall shared by two rooms from being added twice.
        foreach (var region in regions)
        {
            for (int i = 0; i < region.Count; i++)
            {
                var dhPoint1 = new DHPoint(region[i].x, region[i].y);
                var dhPoint2 = new DHPoint(region[(i + 1) % region.Count].x, region[(i + 1) % region.Count].y);
                DHEdge temEdge1 = new DHEdge(dhPoint1, dhPoint2, DHConfig.wallWidth, DHConfig.WallHeight,
                    IsWall.commWall);
                if (!allInEdges.ContainsKey(temEdge1))
                {
                    allInEdges.Add(temEdge1, temEdge1);
                }

                DHEdge temEdge2 = new DHEdge(dhPoint2, dhPoint1, DHConfig.wallWidth, DHConfig.WallHeight,
                    IsWall.commWall);
                if (!allInEdges.ContainsKey(temEdge2))
                {
                    allInEdges.Add(temEdge2, temEdge2);
                }
            }
        }

        foreach (var region in outlineRegions)
        {
            for (int i = 0; i < region.Count; i++)
            {
                var dhPoint1 = new DHPoint(region[i].x, region[i].y);
                var dhPoint2 = new DHPoint(region[(i + 1) % region.Count].x, region[(i + 1) % region.Count].y);

                DHEdge temEdge1 = new DHEdge(dhPoint1, dhPoint2, DHConfig.wallWidth, DHConfig.WallHeight,
                    IsWall.commWall);

                if (!allOutEdges.ContainsKey(temEdge1))
                {
                    allOutEdges.Add(temEdge1, temEdge1);
                }

                DHEdge temEdge2 = new DHEdge(dhPoint2, dhPoint1, DHConfig.wallWidth, DHConfig.WallHeight,
                    IsWall.commWall);
                if (!allOutEdges.ContainsKey(temEdge2))
                {
                    allOutEdges.Add(temEdge2, temEdge2);
                }
            }
        }

        // Any stored edge with no Equals match in the union of room and outline edges goes to
        // onlyEdges.
        var tmpList1 = new List<Edge>(allInEdges.Keys);
        var tmpList2 = new List<Edge>(allOutEdges.Keys);
        var tmpList = tmpList1.Union(tmpList2).ToList();

        foreach (var edge in allEdges)
        {
            bool isNew = false;
            foreach (var outEdge in tmpList)
            {
                if (outEdge.Equals(edge.Value))
                {
                    isNew = true;
                    break;
                }
            }

            if (!isNew)
            {
                onlyEdges.Add(edge.Key, edge.Value);
            }
        }
    }

    /// <summary>
    /// Copying each dictionary re-inserts every key, so lookups use current hash codes;
    /// sortedVectors is rebuilt with current angles, while wedges and loops are not recomputed.
    /// </summary>
    public virtual void RefreshHashTable()
    {
        allPoints = new Dictionary<Point, Point>(allPoints);
        allEdges = new Dictionary<Edge, Edge>(allEdges);
        sortedVectors.Clear();
        foreach (var edge in allEdges)
        {
            AddVector(edge.Value);
        }
    }

    /// <summary>
    /// Scans the keys because they are HashSet instances, returning the first outline whose point
    /// set contains p, or null.
    /// </summary>
    public ClassDef.HashAndList<Point> CheckInOutlineRegion(Point p)
    {
        foreach (var r in outlineRegionsHash)
        {
            if (r.Key.Contains(p))
            {
                return new ClassDef.HashAndList<Point>(r.Key, r.Value);
            }
        }

        return null;
    }

    public void CalcWithEdges()
    {
        // With fewer than three lines no loop can exist, so the angle index is cleared and the room
        // and outline lists are emptied.
        if (allEdges.Count < 3)
        {
            sortedVectors.Clear();
            CalcWeges();
            CalcRegion();
            return;
        }

        // An edge whose angle collides at a point is left out of the index but stays in allEdges.
        sortedVectors.Clear();
        foreach (var edge in allEdges)
        {
            AddVector(edge.Value);
        }

        CalcWeges();
        CalcRegion();
    }

    /// <summary>
    /// Empties every collection without firing the delete events.
    /// </summary>
    public virtual void Clear()
    {
        allPoints.Clear();
        allEdges.Clear();
        allInEdges.Clear();
        allOutEdges.Clear();
        onlyInEdges.Clear();
        onlyEdges.Clear();
        sortedVectors.Clear();
        wedges.Clear();
        regions.Clear();
        regionsHash.Clear();
        outlineRegions.Clear();
        outlineRegionsHash.Clear();
    }

    /// <summary>
    /// Shoelace formula; the double casts keep the products in double precision, and fewer than
    /// three points give 0.
    /// </summary>
    private double CalArea(List<Point> points)
    {
        double area = 0;
        if (points.Count < 3)
        {
            return 0;
        }

        for (int i = 0; i < points.Count; i++)
        {
            int j = (i + 1) % points.Count;
            area += points[i].x * (double)points[j].y;
            area -= points[i].y * (double)points[j].x;
        }

        area /= 2.0;
        return area;
    }

    /// <summary>
    /// Bounding box of the stored points; with none stored it is a 12 by 12 box centred on the
    /// origin.
    /// </summary>
    public Rect Rect()
    {
        var ie = allPoints.GetEnumerator();
        float minx = 0, miny = 0, maxx = 0, maxy = 0;
        if (ie.MoveNext())
        {
            minx = maxx = ie.Current.Value.x;
            miny = maxy = ie.Current.Value.y;
        }
        else
        {
            return new Rect(-6, -6, 12, 12);
        }

        while (ie.MoveNext())
        {
            minx = Math.Min(minx, ie.Current.Value.x);
            maxx = Math.Max(maxx, ie.Current.Value.x);
            miny = Math.Min(miny, ie.Current.Value.y);
            maxy = Math.Max(maxy, ie.Current.Value.y);
        }


        return new Rect(minx, miny, maxx - minx, maxy - miny);
    }

    /// <summary>
    /// Maps the box centre into the XZ plane, with rect x as X, rect y as Z and the given height as
    /// Y.
    /// </summary>
    public Vector3 Center(float y = 0)
    {
        var rect = Rect();
        return new Vector3(rect.center.x, y, rect.center.y);
    }
}
