/*
 * Keeps a planar polygon as a list of vertex loops plus its plane, flags and material, and
 * switches between two forms: edge edits turn the loops into a pending list of directed edges, and
 * every reader (Loops, Plane, RenderableMesh and the queries built on them) chains that soup back
 * into loops first. After each rebuild the loops are reordered and turned against the plane.
 * Boolean, split, containment and ray tests project the loops into 2D plane coordinates, cut
 * segments where they cross, classify the pieces, trace them into cycles and group those into
 * outlines with holes. Any change to corners must end in InvalidateCacheData so the cached
 * triangles are dropped and changeStamp advances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A planar polygon: one outline with holes, or one or more open polylines. Loops of a closed
    /// polygon are kept turning with the plane normal (outline) or against it (holes), so edges
    /// shared with a neighbour run the other way there. Editing by edges (AddEdge, RemoveEdge,
    /// Attach) works on an edge soup that is chained into loops again on the next read.
    /// </summary>
    public class SimplePolygon
    {
        /// <summary>
        /// Raised whenever any polygon changes; vertex dictionaries rebuild when it moves.
        /// </summary>
        public static int changeStamp;
        /// <summary>
        /// Shared counter behind AssignInstanceID; ids start at 1, so an instanceID_ of 0 means
        /// none was ever assigned.
        /// </summary>
        private static int nextInstanceID_;

        /// <summary>
        /// For a closed polygon index 0 is the outline and later entries are holes once OrientLoops
        /// has run; the list is stale while pendingEdges_ is not null, so members read it through
        /// Loops unless they have just synchronised.
        /// </summary>
        private List<Segment> loops_ = new List<Segment>();
        /// <summary>
        /// Null when loops_ is current; otherwise this edge soup is the real shape until
        /// EnsureLoops chains it.
        /// </summary>
        private List<Edge> pendingEdges_;
        private PlaneEx plane_;
        private EPolygonFlag flags_;
        private bool allowOptimization_ = true;
        /// <summary>
        /// Triangulation cached by RenderableMesh; InvalidateCacheData resets it to null.
        /// </summary>
        private DynamicMesh renderable_;
        private SegmentSet segments_;
        private int instanceID_;
        /// <summary>
        /// Edges marked as selected; FindEdgeIndexPair compares against them in both directions
        /// when it fills the selection of a pair.
        /// </summary>
        internal List<Edge> selectedEdges_;

        /// <summary>
        /// Index into the EditablePoly's material list; the compiler puts the polygon into that
        /// sub-mesh.
        /// </summary>
        public int MaterialID;

        /// <summary>
        /// Leaves no loops and a null plane; Clone and FromPlaneRings fill the private fields
        /// directly afterwards.
        /// </summary>
        public SimplePolygon()
        {
        }

        public SimplePolygon(List<Vertex> vertices, PlaneEx plane) : this(vertices, plane, false, 0)
        {
        }

        /// <summary>
        /// The vertices are copied. A null plane is computed from them; a closed loop is turned
        /// to agree with the plane. UVs are made by planar projection unless the flags say the
        /// polygon is unwrapped.
        /// </summary>
        public SimplePolygon(List<Vertex> vertices, PlaneEx plane, bool open, EPolygonFlag flags)
        {
            Segment loop = new Segment();
            loop.open = open;
            for (int i = 0; vertices != null && i < vertices.Count; ++i)
            {
                loop.vertices.Add(vertices[i].Clone());
            }
            Init(loop, plane, flags);
        }

        /// <summary>
        /// Every corner starts with a zero UV; only a polygon not flagged UVUnwrapped gets them
        /// replaced by planar projection in Init.
        /// </summary>
        public SimplePolygon(List<Vector3> positions, PlaneEx plane, bool open, EPolygonFlag flags)
        {
            Segment loop = new Segment();
            loop.open = open;
            for (int i = 0; positions != null && i < positions.Count; ++i)
            {
                loop.vertices.Add(new Vertex(positions[i], Vector2.zero));
            }
            Init(loop, plane, flags);
        }

        /// <summary>
        /// The outline (outPolygon, or polygon when that is empty) with holdPolygons as holes, on
        /// the plane given by polyNormal when it is set.
        /// </summary>
        public SimplePolygon(PolygonInfo info)
        {
            // A ring needs at least three points to be taken as the outline; otherwise polygon is
            // used, whatever its size.
            List<Vector3> outline = info.outPolygon != null && info.outPolygon.Count >= 3 ? info.outPolygon : info.polygon;
            Segment loop = new Segment();
            for (int i = 0; outline != null && i < outline.Count; ++i)
            {
                loop.vertices.Add(new Vertex(outline[i], Vector2.zero));
            }
            PlaneEx plane = null;
            // The plane is only set when a normal is given and the outline has points, and then
            // passes through the first outline point; otherwise Init computes it.
            if (info.polyNormal != Vector3.zero && loop.vertices.Count > 0)
            {
                plane = new PlaneEx(info.polyNormal, loop.vertices[0].pos);
            }
            // Flags are 0 here, so Init already projects UVs for the outline; the holes are added
            // afterwards, which is why orientation and UVs are redone below.
            Init(loop, plane, 0);
            for (int h = 0; info.holdPolygons != null && h < info.holdPolygons.Count; ++h)
            {
                Segment hole = new Segment();
                for (int i = 0; i < info.holdPolygons[h].Count; ++i)
                {
                    hole.vertices.Add(new Vertex(info.holdPolygons[h][i], Vector2.zero));
                }
                // Holes are cleaned like the outline, and any left with fewer than three corners
                // is discarded.
                CleanLoop(hole);
                if (hole.vertices.Count >= 3) loops_.Add(hole);
            }
            // OrientLoops moves the loop of largest area to index 0, so a hole bigger than the
            // outline would take the outline's place.
            OrientLoops();
            ResetUVs();
        }

        /// <summary>
        /// Order matters: the loop is cleaned before the plane is derived from it, and OrientLoops
        /// needs the plane. A loop cleaned down to nothing is not added, leaving an empty polygon
        /// whose plane stays null because FallbackPlane finds no vertices.
        /// </summary>
        private void Init(Segment loop, PlaneEx plane, EPolygonFlag flags)
        {
            flags_ = flags;
            CleanLoop(loop);
            if (loop.vertices.Count > 0) loops_.Add(loop);
            // GetComputedPlane runs EnsureLoops, which returns at once because no edge soup exists
            // during construction.
            plane_ = plane ?? GetComputedPlane() ?? FallbackPlane();
            OrientLoops();
            if (!IsUnwrapped()) ResetUVs();
        }

        #region properties

        public PlaneEx Plane
        {
            get
            {
                // Synchronise first so a plane computed lazily reflects the chained loops, not the
                // ones from before the last edit.
                EnsureLoops();
                // Only fills a missing plane, and only when there are corners; an empty polygon
                // keeps a null plane.
                if (plane_ == null && GetVertexCount() > 0) plane_ = GetComputedPlane() ?? FallbackPlane();
                return plane_;
            }
            set
            {
                // Loops are not turned here, so after assigning a plane facing the other way the
                // outline turns against it until OrientLoops runs again, for example through
                // EnsureLoops after an edge edit; strict IsValid fails meanwhile.
                plane_ = value;
                InvalidateCacheData();
            }
        }

        public SegmentSet Segments
        {
            get
            {
                // Created once on first use and bound to this polygon for its lifetime.
                if (segments_ == null) segments_ = new SegmentSet(this);
                return segments_;
            }
        }

        internal List<Segment> Loops
        {
            get
            {
                EnsureLoops();
                // Callers get the live list, so changes made through it bypass
                // InvalidateCacheData.
                return loops_;
            }
        }

        /// <summary>
        /// The triangles that show this polygon, made on first use after a change; null for open
        /// or degenerate polygons.
        /// </summary>
        public DynamicMesh RenderableMesh
        {
            get
            {
                EnsureLoops();
                // The cache is only dropped by InvalidateCacheData, so code that moves vertices
                // obtained from GetVertex or GetVertexList must call it, or the old triangles keep
                // showing.
                if (renderable_ == null) renderable_ = Triangulator.Triangulate(this, true);
                return renderable_;
            }
        }

        public EPolygonFlag Flags
        {
            get { return flags_; }
            set { flags_ = value; }
        }

        /// <summary>
        /// While false, edge edits are kept as a soup and not chained into loops; setting it true
        /// chains them.
        /// </summary>
        public bool AllowOptimization
        {
            get { return allowOptimization_; }
            set
            {
                allowOptimization_ = value;
                // Turning optimisation back on chains any soup collected while it was off;
                // Optimize also does nothing while it is off.
                if (value) EnsureLoops();
            }
        }

        /// <summary>
        /// The average colour of the vertices; setting paints every vertex.
        /// </summary>
        public Color Color
        {
            get
            {
                List<Vertex> vs = GetVertexList();
                if (vs.Count == 0) return Color.white;
                // Alpha is averaged too: an opaque red and an opaque blue vertex give (0.5, 0,
                // 0.5, 1).
                Color sum = new Color(0, 0, 0, 0);
                for (int i = 0; i < vs.Count; ++i) sum += vs[i].color;
                return sum / vs.Count;
            }
            set
            {
                List<Vertex> vs = GetVertexList();
                for (int i = 0; i < vs.Count; ++i) vs[i].color = value;
                InvalidateCacheData();
            }
        }

        #endregion

        #region state queries

        public bool IsOpen()
        {
            // A single open loop makes the whole polygon open; reading Loops also chains any
            // pending edges.
            List<Segment> loops = Loops;
            for (int i = 0; i < loops.Count; ++i)
            {
                if (loops[i].open) return true;
            }
            return false;
        }

        public bool HasHoles()
        {
            // IsOpen has already synchronised the loops, so reading loops_ directly afterwards is
            // current.
            return !IsOpen() && loops_.Count > 1;
        }

        public bool IsEmpty()
        {
            return GetVertexCount() == 0;
        }

        public bool IsQuad()
        {
            // Counts corners after cleaning, which keeps corners on straight runs, so a square
            // with an extra corner midway along a side is not a quad.
            return !IsOpen() && loops_.Count == 1 && loops_[0].vertices.Count == 4;
        }

        public bool IsUnwrapped()
        {
            return (flags_ & EPolygonFlag.UVUnwrapped) != 0;
        }

        public void EnableUnwrapped(bool enable = true)
        {
            if (enable) flags_ |= EPolygonFlag.UVUnwrapped;
            else flags_ &= ~EPolygonFlag.UVUnwrapped;
        }

        /// <summary>
        /// An open polygon needs one polyline with length; a closed one an outline of three
        /// corners with area. Strict also asks that the outline still turns with the plane, the
        /// holes against it, and that no two edges cross.
        /// </summary>
        public bool IsValid(bool strict)
        {
            List<Segment> loops = Loops;
            if (loops.Count == 0) return false;
            if (IsOpen())
            {
                for (int i = 0; i < loops.Count; ++i)
                {
                    List<Vertex> vs = loops[i].vertices;
                    for (int k = 0; k + 1 < vs.Count; ++k)
                    {
                        if (!Comparer.IsEquivalent(vs[k].pos, vs[k + 1].pos)) return true;
                    }
                }
                return false;
            }
            // The Plane getter may compute plane_ here, which the area computation then reads
            // directly.
            if (loops[0].vertices.Count < 3 || Plane == null) return false;
            float area = SignedArea(ToPlane(loops[0].vertices, plane_));
            // Area is measured in plane coordinates and compared with kEpsilon squared; non-strict
            // mode accepts either turning direction.
            if (Mathf.Abs(area) < Comparer.kEpsilon * Comparer.kEpsilon) return false;
            if (!strict) return true;
            if (area <= 0) return false;
            for (int i = 1; i < loops.Count; ++i)
            {
                // Holes must have negative area in plane coordinates; zero or positive fails
                // strict mode.
                if (SignedArea(ToPlane(loops[i].vertices, plane_)) >= 0) return false;
            }
            // Every border segment of every ring is tested against every other; ProperlyCross
            // ignores touching at ends, so neighbouring edges that share a corner do not fail.
            List<Vector2[]> segs = RingSegments(ToPlaneRings(plane_));
            for (int i = 0; i < segs.Count; ++i)
            {
                for (int j = i + 1; j < segs.Count; ++j)
                {
                    if (ProperlyCross(segs[i][0], segs[i][1], segs[j][0], segs[j][1])) return false;
                }
            }
            return true;
        }

        #endregion

        #region vertices and edges

        public int GetVertexCount()
        {
            List<Segment> loops = Loops;
            int count = 0;
            for (int i = 0; i < loops.Count; ++i) count += loops[i].vertices.Count;
            return count;
        }

        /// <summary>
        /// Vertices are numbered loop after loop. The vertex itself is returned, not a copy.
        /// </summary>
        public Vertex GetVertex(int index)
        {
            // Example: an outline of four corners then a hole of three; index 5 skips the four
            // outline corners and returns the hole's corner 1, and index 7 or more returns null.
            List<Segment> loops = Loops;
            for (int i = 0; i < loops.Count; ++i)
            {
                if (index < loops[i].vertices.Count) return loops[i].vertices[index];
                index -= loops[i].vertices.Count;
            }
            return null;
        }

        public List<Vertex> GetVertexList()
        {
            List<Segment> loops = Loops;
            List<Vertex> list = new List<Vertex>();
            // The list is new, but its entries are the live Vertex objects.
            for (int i = 0; i < loops.Count; ++i) list.AddRange(loops[i].vertices);
            return list;
        }

        public int GetEdgeCount()
        {
            List<Segment> loops = Loops;
            int count = 0;
            for (int i = 0; i < loops.Count; ++i)
            {
                int n = loops[i].vertices.Count;
                // A closed loop of n corners has n edges, including the one back to the start; a
                // polyline has n - 1. An outline of 4 with a hole of 3 gives 7.
                count += loops[i].open ? Mathf.Max(0, n - 1) : (n > 1 ? n : 0);
            }
            return count;
        }

        /// <summary>
        /// A new edge from vertex k to the next one of its loop, with both UVs; changing it does
        /// not change the polygon.
        /// </summary>
        public Edge GetPureEdge(int index)
        {
            int i0, i1;
            // Edge numbers follow the same loop-by-loop order as GetEdgeCount; an out-of-range
            // number gives null.
            if (!EdgeToVertexIndices(index, out i0, out i1)) return null;
            Vertex a = GetVertex(i0), b = GetVertex(i1);
            // Both UVs come along, but not the colours.
            return new Edge(a.pos, b.pos) { Uv0 = a.uv, Uv1 = b.uv };
        }

        public List<Edge> GetEdgeList()
        {
            List<Edge> edges = new List<Edge>();
            int count = GetEdgeCount();
            // Edges are listed loop by loop in GetEdgeCount's numbering.
            for (int i = 0; i < count; ++i) edges.Add(GetPureEdge(i));
            return edges;
        }

        /// <summary>
        /// Maps an edge number to its two global vertex indices. With loops of 4 and 3 corners:
        /// edge 3 gives (3, 0), the wrap of the outline; edge 6 gives (6, 4), the wrap of the hole;
        /// edge 7 gives false and -1, -1.
        /// </summary>
        private bool EdgeToVertexIndices(int edgeIndex, out int i0, out int i1)
        {
            List<Segment> loops = Loops;
            int baseIndex = 0;
            for (int i = 0; i < loops.Count; ++i)
            {
                int n = loops[i].vertices.Count;
                int edges = loops[i].open ? Mathf.Max(0, n - 1) : (n > 1 ? n : 0);
                if (edgeIndex < edges)
                {
                    i0 = baseIndex + edgeIndex;
                    i1 = baseIndex + (edgeIndex + 1) % n;
                    return true;
                }
                edgeIndex -= edges;
                baseIndex += n;
            }
            i0 = i1 = -1;
            return false;
        }

        public int FindVertexIndex(Vector3 pos)
        {
            int count = GetVertexCount();
            for (int i = 0; i < count; ++i)
            {
                // The first corner within the comparer's tolerance wins, in loop order, so a
                // position shared by the outline and a hole returns the outline corner.
                if (Comparer.IsEquivalent(GetVertex(i).pos, pos)) return i;
            }
            return -1;
        }

        /// <summary>
        /// The UV at a point of the plane, read from the triangle that holds it (or, outside the
        /// polygon, extended from the nearest triangle).
        /// </summary>
        public Vector2 FindInterpolatedUV(Vector3 pos)
        {
            // Without triangles, only a position matching a corner yields a UV; anything else
            // gives zero.
            DynamicMesh mesh = RenderableMesh;
            if (mesh == null)
            {
                int vi = FindVertexIndex(pos);
                return vi >= 0 ? GetVertex(vi).uv : Vector2.zero;
            }
            Vector2 p = plane_.ToPlaneCoord(pos);
            float best = float.MinValue;
            Vector2 uv = Vector2.zero;
            for (int i = 0; i + 2 < mesh.indices.Count; i += 3)
            {
                Vertex a = mesh.vertices[mesh.indices[i]], b = mesh.vertices[mesh.indices[i + 1]], c = mesh.vertices[mesh.indices[i + 2]];
                Vector2 pa = plane_.ToPlaneCoord(a.pos), pb = plane_.ToPlaneCoord(b.pos), pc = plane_.ToPlaneCoord(c.pos);
                float det = (pb.x - pa.x) * (pc.y - pa.y) - (pc.x - pa.x) * (pb.y - pa.y);
                if (Mathf.Abs(det) < 1e-12f) continue;
                // Barycentric weights of p in triangle abc by Cramer's rule in plane coordinates;
                // triangles with a near-zero determinant were skipped above.
                float wb = ((p.x - pa.x) * (pc.y - pa.y) - (pc.x - pa.x) * (p.y - pa.y)) / det;
                float wc = ((pb.x - pa.x) * (p.y - pa.y) - (p.x - pa.x) * (pb.y - pa.y)) / det;
                float wa = 1 - wb - wc;
                // The smallest weight is at least 0 only inside the triangle, so keeping the
                // triangle where it is largest picks the containing one, or, outside the polygon,
                // the one p lies least far beyond, whose weights then extrapolate. At corner a
                // itself: wa 1, wb and wc 0, worst 0.
                float worst = Mathf.Min(wa, Mathf.Min(wb, wc));
                if (worst > best)
                {
                    best = worst;
                    uv = a.uv * wa + b.uv * wb + c.uv * wc;
                }
            }
            return uv;
        }

        /// <summary>
        /// The polygon edge equal to the given one in either direction, or null. Its selection is
        /// EDGE when the edge is selected as an edge.
        /// </summary>
        public IndexPair FindEdgeIndexPair(Edge edge)
        {
            int count = GetEdgeCount();
            for (int i = 0; i < count; ++i)
            {
                int i0, i1;
                EdgeToVertexIndices(i, out i0, out i1);
                Vector3 a = GetVertex(i0).pos, b = GetVertex(i1).pos;
                bool same = Comparer.IsEquivalent(a, edge.p0) && Comparer.IsEquivalent(b, edge.p1);
                bool reversed = Comparer.IsEquivalent(a, edge.p1) && Comparer.IsEquivalent(b, edge.p0);
                if (!same && !reversed) continue;
                // The pair holds the indices in loop order, whichever direction matched.
                IndexPair pair = new IndexPair(i0, i1);
                for (int k = 0; selectedEdges_ != null && k < selectedEdges_.Count; ++k)
                {
                    Edge s = selectedEdges_[k];
                    if ((Comparer.IsEquivalent(a, s.p0) && Comparer.IsEquivalent(b, s.p1)) ||
                        (Comparer.IsEquivalent(a, s.p1) && Comparer.IsEquivalent(b, s.p0)))
                    {
                        // Set when any selected edge matches this polygon edge either way;
                        // otherwise the pair's default selection is left.
                        pair.selection = CompElement.EDGE;
                    }
                }
                return pair;
            }
            return null;
        }

        /// <summary>
        /// The edge on which the point lies (its ends included), or null.
        /// </summary>
        public IndexPair FindEdgeCrossingPos(Vector3 pos)
        {
            int count = GetEdgeCount();
            for (int i = 0; i < count; ++i)
            {
                int i0, i1;
                EdgeToVertexIndices(i, out i0, out i1);
                Vector3 c = ClosestOnSegment(GetVertex(i0).pos, GetVertex(i1).pos, pos);
                // Edges are tried in order and the first hit wins, so a corner shared by two edges
                // reports the earlier one, which for a closed loop's first corner is the edge
                // leaving it.
                if (Comparer.IsEquivalent(c, pos)) return new IndexPair(i0, i1);
            }
            return null;
        }

        /// <summary>
        /// The edge nearest to pos and the nearest point on it; false when there is no edge.
        /// </summary>
        public bool FindClosestEdge(Vector3 pos, out Edge edge, out Vector3 closest)
        {
            edge = null;
            closest = pos;
            float best = float.MaxValue;
            int count = GetEdgeCount();
            for (int i = 0; i < count; ++i)
            {
                Edge e = GetPureEdge(i);
                Vector3 c = ClosestOnSegment(e.p0, e.p1, pos);
                float d = (c - pos).sqrMagnitude;
                // Squared distances are compared, and strict less-than keeps the earlier edge on a
                // tie.
                if (d < best)
                {
                    best = d;
                    edge = e;
                    closest = c;
                }
            }
            return edge != null;
        }

        /// <summary>
        /// Edges (in loop direction) that start or end at pos; null when there are none.
        /// </summary>
        public List<Edge> FindEdgesConnectedToPos(Vector3 pos)
        {
            List<Edge> result = null;
            int count = GetEdgeCount();
            for (int i = 0; i < count; ++i)
            {
                Edge e = GetPureEdge(i);
                if (Comparer.IsEquivalent(e.p0, pos) || Comparer.IsEquivalent(e.p1, pos))
                {
                    if (result == null) result = new List<Edge>();
                    // The returned edges are fresh copies from GetPureEdge, so altering them
                    // leaves the polygon unchanged.
                    result.Add(e);
                }
            }
            return result;
        }

        #endregion

        #region edge editing

        public void AddEdge(Edge edge)
        {
            BeginEdgeEdit();
            // A copy is stored, so the caller may go on changing its edge. With optimisation off
            // the edge waits in the soup until the next reader of Loops chains it.
            pendingEdges_.Add(edge.Clone());
            if (allowOptimization_) EnsureLoops();
        }

        /// <summary>
        /// Removes the edge in its own direction, or else the reversed one.
        /// </summary>
        public void RemoveEdge(Edge edge)
        {
            BeginEdgeEdit();
            // Only one matching edge is removed; a missing edge removes nothing, but with
            // optimisation on the loops are still rebuilt from the soup.
            int found = pendingEdges_.FindIndex(e => e.IsEquivalent(edge));
            // The reversed match is searched only when no edge in the given direction was found.
            if (found < 0) found = pendingEdges_.FindIndex(e => Comparer.IsEquivalent(e.p0, edge.p1) && Comparer.IsEquivalent(e.p1, edge.p0));
            if (found >= 0) pendingEdges_.RemoveAt(found);
            if (allowOptimization_) EnsureLoops();
        }

        /// <summary>
        /// Chains the edges into loops again; an open polyline then runs from one free end to the
        /// other.
        /// </summary>
        public void SortEdges()
        {
            // Forces a round trip through the soup even when nothing was pending, so loops are
            // chained again from free ends and turned against the plane.
            BeginEdgeEdit();
            EnsureLoops();
        }

        /// <summary>
        /// Drops edges that are walked both ways (the links that tie holes or dangling cuts into a
        /// loop).
        /// </summary>
        public void RemoveLinkEdges()
        {
            BeginEdgeEdit();
            List<Edge> kept = new List<Edge>();
            for (int i = 0; i < pendingEdges_.Count; ++i)
            {
                Edge e = pendingEdges_[i];
                // Both edges of a back-and-forth pair find each other, so both go: with A→B and
                // B→A in the soup neither is kept, while a lone A→B stays.
                bool linked = pendingEdges_.Exists(o => Comparer.IsEquivalent(o.p0, e.p1) && Comparer.IsEquivalent(o.p1, e.p0));
                if (!linked) kept.Add(e);
            }
            pendingEdges_ = kept;
            // Chains immediately, whatever AllowOptimization says.
            EnsureLoops();
        }

        public void RemoveHoles()
        {
            EnsureLoops();
            if (IsOpen() || loops_.Count < 2) return;
            // After OrientLoops index 0 holds the outline, so only it remains.
            loops_.RemoveRange(1, loops_.Count - 1);
            InvalidateCacheData();
        }

        /// <summary>
        /// Adds the other polygon's edges to this one: an open polyline joins at a shared end,
        /// a loop inside the outline becomes a hole.
        /// </summary>
        public void Attach(SimplePolygon other)
        {
            if (other == null) return;
            // The other polygon's edges are new objects, and this call always chains at once;
            // whether a closed loop ends up a hole is decided by ChainEdges and the area ordering
            // in OrientLoops.
            List<Edge> edges = other.GetEdgeList();
            BeginEdgeEdit();
            pendingEdges_.AddRange(edges);
            EnsureLoops();
        }

        private void BeginEdgeEdit()
        {
            // Runs once per editing session: while a soup is pending, further edits add to it
            // instead of rebuilding it from stale loops.
            if (pendingEdges_ != null) return;
            pendingEdges_ = new List<Edge>();
            for (int li = 0; li < loops_.Count; ++li)
            {
                List<Vertex> vs = loops_[li].vertices;
                // A closed loop contributes its closing edge, a polyline does not, and a loop of
                // one corner contributes nothing and so disappears. Edges carry UVs but not
                // colours; MakeChainVertex recovers colours by position.
                int n = loops_[li].open ? vs.Count - 1 : vs.Count;
                for (int k = 0; k < n && vs.Count > 1; ++k)
                {
                    Vertex a = vs[k], b = vs[(k + 1) % vs.Count];
                    pendingEdges_.Add(new Edge(a.pos, b.pos) { Uv0 = a.uv, Uv1 = b.uv });
                }
            }
        }

        private void EnsureLoops()
        {
            if (pendingEdges_ == null) return;
            List<Edge> edges = pendingEdges_;
            // The soup is detached before anything else, so GetComputedPlane and other members
            // that call EnsureLoops during the rebuild return at once instead of recursing.
            pendingEdges_ = null;
            List<Vertex> old = new List<Vertex>();
            // Old corners are collected before loops_ is replaced so their colours can be carried
            // to the chained vertices.
            for (int i = 0; i < loops_.Count; ++i) old.AddRange(loops_[i].vertices);
            loops_ = ChainEdges(edges, old);
            // An existing plane is kept; one is only computed when none was set.
            if (plane_ == null) plane_ = GetComputedPlane() ?? FallbackPlane();
            OrientLoops();
            InvalidateCacheData();
        }

        /// <summary>
        /// Chains directed edges into loops. Walks start at free ends first, so a polyline is
        /// taken whole; a walk prefers an edge leaving the current point and turns one that
        /// arrives there round when there is no other.
        /// </summary>
        private static List<Segment> ChainEdges(List<Edge> edges, List<Vertex> old)
        {
            List<Vector3> nodes = new List<Vector3>();
            List<int[]> links = new List<int[]>();
            List<Vector2[]> uvs = new List<Vector2[]>();
            for (int i = 0; i < edges.Count; ++i)
            {
                // Positions within the comparer's tolerance merge into one node; zero-length edges
                // and repeats in the same direction are dropped, while an edge and its reverse
                // both stay.
                int a = NodeIndex(nodes, edges[i].p0), b = NodeIndex(nodes, edges[i].p1);
                if (a == b) continue;
                if (links.Exists(l => l[0] == a && l[1] == b)) continue;
                links.Add(new[] { a, b });
                uvs.Add(new[] { edges[i].Uv0, edges[i].Uv1 });
            }
            // Degree counts every link touching a node; it falls as links are used, so a node
            // becomes a free end once its other links are consumed.
            int[] degree = new int[nodes.Count];
            for (int i = 0; i < links.Count; ++i)
            {
                degree[links[i][0]]++;
                degree[links[i][1]]++;
            }
            bool[] used = new bool[links.Count];
            List<Segment> result = new List<Segment>();
            while (true)
            {
                int start = -1, startNode = -1;
                // First choice is the first unused link touching a free end, so a polyline is
                // walked from one end and not split in the middle.
                for (int i = 0; i < links.Count && start < 0; ++i)
                {
                    if (used[i]) continue;
                    if (degree[links[i][0]] == 1)
                    {
                        start = i;
                        startNode = links[i][0];
                    }
                    else if (degree[links[i][1]] == 1)
                    {
                        start = i;
                        startNode = links[i][1];
                    }
                }
                // Otherwise the first unused link, walked from its own start node.
                for (int i = 0; i < links.Count && start < 0; ++i)
                {
                    if (used[i]) continue;
                    start = i;
                    startNode = links[i][0];
                }
                if (start < 0) break;

                Segment seg = new Segment();
                int current = startNode;
                int link = start;
                // Each link keeps one UV per end; the end the walk stands at supplies the vertex's
                // UV, also when the link is walked backwards.
                Vector2 uvAtCurrent = links[link][0] == current ? uvs[link][0] : uvs[link][1];
                seg.vertices.Add(MakeChainVertex(nodes[current], uvAtCurrent, old));
                while (link >= 0)
                {
                    used[link] = true;
                    degree[links[link][0]]--;
                    degree[links[link][1]]--;
                    bool forward = links[link][0] == current;
                    int next = forward ? links[link][1] : links[link][0];
                    Vector2 uvNext = forward ? uvs[link][1] : uvs[link][0];
                    // Returning to the start node closes the loop without repeating its first
                    // vertex.
                    if (next == startNode)
                    {
                        seg.open = false;
                        link = -1;
                        break;
                    }
                    seg.vertices.Add(MakeChainVertex(nodes[next], uvNext, old));
                    current = next;
                    link = -1;
                    // Links leaving the current node are preferred, keeping the loop's direction;
                    // an arriving link is used reversed only when none leaves.
                    for (int i = 0; i < links.Count && link < 0; ++i)
                    {
                        if (!used[i] && links[i][0] == current) link = i;
                    }
                    for (int i = 0; i < links.Count && link < 0; ++i)
                    {
                        if (!used[i] && links[i][1] == current) link = i;
                    }
                    // Marked open after each step and reset to closed only when the walk gets back
                    // to its start, so a walk that stops at a dead end stays open.
                    seg.open = true;
                }
                // Example: A→B, B→C, C→A chain into the closed loop A, B, C; A→B with C→B gives
                // the open polyline A, B, C, the second edge walked backwards; A→B with B→A closes
                // after two corners and is turned into a polyline. Walks of a single vertex are
                // not kept.
                if (!seg.open && seg.vertices.Count < 3) seg.open = true;
                if (seg.vertices.Count > 1) result.Add(seg);
            }
            return result;
        }

        /// <summary>
        /// Linear search; the first stored node within tolerance wins, so a point near two nodes
        /// joins the earlier one.
        /// </summary>
        private static int NodeIndex(List<Vector3> nodes, Vector3 p)
        {
            for (int i = 0; i < nodes.Count; ++i)
            {
                if (Comparer.IsEquivalent(nodes[i], p)) return i;
            }
            nodes.Add(p);
            return nodes.Count - 1;
        }

        private static Vertex MakeChainVertex(Vector3 pos, Vector2 uv, List<Vertex> old)
        {
            // The colour comes from the first old corner at that position; a new position keeps
            // the colour a new Vertex starts with.
            Vertex v = new Vertex(pos, uv);
            for (int i = 0; i < old.Count; ++i)
            {
                if (Comparer.IsEquivalent(old[i].pos, pos))
                {
                    v.color = old[i].color;
                    break;
                }
            }
            return v;
        }

        #endregion

        #region whole-polygon operations

        /// <summary>
        /// Reverses every loop and turns the plane round; returns this polygon.
        /// </summary>
        public SimplePolygon Invert()
        {
            EnsureLoops();
            // Reversing every loop while flipping the plane leaves each loop turning the same way
            // relative to its plane, so no reordering is needed.
            for (int i = 0; i < loops_.Count; ++i) loops_[i].vertices.Reverse();
            if (plane_ != null) plane_ = plane_.Flipped();
            InvalidateCacheData();
            return this;
        }

        public SimplePolygon Clone()
        {
            EnsureLoops();
            // The copy owns cloned vertices but refers to the same PlaneEx object; its instance id
            // stays unassigned, selected edges and SegmentSet are not copied, and its triangles
            // are built on first use.
            SimplePolygon copy = new SimplePolygon();
            for (int i = 0; i < loops_.Count; ++i)
            {
                Segment seg = new Segment();
                seg.open = loops_[i].open;
                for (int k = 0; k < loops_[i].vertices.Count; ++k) seg.vertices.Add(loops_[i].vertices[k].Clone());
                copy.loops_.Add(seg);
            }
            copy.plane_ = plane_;
            copy.flags_ = flags_;
            copy.allowOptimization_ = allowOptimization_;
            copy.MaterialID = MaterialID;
            return copy;
        }

        /// <summary>
        /// Planar projection: u and v are the position along the plane's axes, one unit per world
        /// unit, so coplanar neighbours line up.
        /// </summary>
        public void ResetUVs()
        {
            PlaneEx plane = Plane;
            if (plane == null) return;
            List<Vertex> vs = GetVertexList();
            for (int i = 0; i < vs.Count; ++i)
            {
                // With uAxis along x and vAxis along z, a corner at (2, 5, 3) gets UV (2, 3); the
                // height along the normal is ignored.
                vs[i].uv = new Vector2(Vector3.Dot(vs[i].pos, plane.uAxis), Vector3.Dot(vs[i].pos, plane.vAxis));
            }
            InvalidateCacheData();
        }

        /// <summary>
        /// Drops repeated corners and spikes (a corner that walks straight back); corners on a
        /// straight run stay, since neighbours may share them. Loops that fall below three
        /// corners (two for a polyline) go.
        /// </summary>
        public void Optimize()
        {
            if (!allowOptimization_) return;
            EnsureLoops();
            // Loops are walked backwards so removing one does not skip the next; the survivors are
            // not reordered or turned afterwards.
            for (int i = loops_.Count - 1; i >= 0; --i)
            {
                CleanLoop(loops_[i]);
                if (loops_[i].vertices.Count < (loops_[i].open ? 2 : 3)) loops_.RemoveAt(i);
            }
            InvalidateCacheData();
        }

        /// <summary>
        /// True when every edge of the other polygon lies inside this one or on its border.
        /// </summary>
        public bool AllEdgesIncluded(SimplePolygon other)
        {
            // Open polygons and a missing plane give false, as does another polygon with no edges.
            if (other == null || IsOpen() || Plane == null) return false;
            List<List<Vector2>> rings = ToPlaneRings(plane_);
            List<Vector2[]> border = RingSegments(rings);
            int count = other.GetEdgeCount();
            for (int i = 0; i < count; ++i)
            {
                Edge e = other.GetPureEdge(i);
                // Each edge is tested at both ends and its midpoint after projecting onto this
                // polygon's plane, so distance from the plane is not considered.
                Vector2 a = plane_.ToPlaneCoord(e.p0), b = plane_.ToPlaneCoord(e.p1);
                if (!InsideOrOn(rings, border, a) || !InsideOrOn(rings, border, b) || !InsideOrOn(rings, border, (a + b) * 0.5f)) return false;
            }
            return count > 0;
        }

        /// <summary>
        /// Keeps only the part shared with the other polygon; when that falls apart in pieces the
        /// largest is kept, when nothing is shared the polygon becomes empty.
        /// </summary>
        public void Intersect(SimplePolygon other)
        {
            // BooleanWith gives no parts when other is null or open or there is no plane, so those
            // cases empty this polygon too.
            List<SimplePolygon> parts = BooleanWith(other, BoolOp.Intersect);
            SimplePolygon best = null;
            float bestArea = 0;
            for (int i = 0; i < parts.Count; ++i)
            {
                // Parts are ranked by outline area alone, holes not subtracted; this polygon's
                // plane, flags and material stay as they were.
                float area = Mathf.Abs(SignedArea(ToPlane(parts[i].loops_[0].vertices, plane_)));
                if (best == null || area > bestArea)
                {
                    best = parts[i];
                    bestArea = area;
                }
            }
            // The winning part's loops are adopted directly, so its vertices become this polygon's
            // vertices.
            loops_ = best == null ? new List<Segment>() : best.loops_;
            InvalidateCacheData();
        }

        /// <summary>
        /// Moves every edge outward (positive) or inward (negative) by scale along the plane,
        /// corners following the moved edges; edges flagged false stay. Changes this polygon and
        /// returns it, or null when it has no plane or vertices.
        /// </summary>
        public SimplePolygon Scale(float scale, bool[] edgeFlags)
        {
            PlaneEx plane = Plane;
            // Returns null without changes for a polygon with no plane or no corners; UVs are not
            // recomputed after the move.
            if (plane == null || IsEmpty()) return null;
            int edgeBase = 0;
            for (int li = 0; li < loops_.Count; ++li)
            {
                Segment seg = loops_[li];
                List<Vertex> vs = seg.vertices;
                int n = vs.Count;
                int edgeCount = seg.open ? n - 1 : n;
                // A polyline of one corner has no edges and is left in place.
                if (edgeCount <= 0) continue;
                Vector2[] normals = new Vector2[edgeCount];
                float[] offsets = new float[edgeCount];
                for (int k = 0; k < edgeCount; ++k)
                {
                    Vector2 a = plane.ToPlaneCoord(vs[k].pos), b = plane.ToPlaneCoord(vs[(k + 1) % n].pos);
                    Vector2 d = (b - a).normalized;
                    // (d.y, -d.x) is the right-hand normal: for an outline turning with the plane
                    // (positive area) it points outward, and for a hole, which turns the other
                    // way, it points into the hole, so a positive scale also shrinks holes. Edge
                    // (0,0)→(1,0) of the unit square gets (0,-1).
                    normals[k] = new Vector2(d.y, -d.x);
                    // Flags are indexed across all loops in edge order; a null array or an index
                    // beyond its end counts as moving.
                    bool moves = edgeFlags == null || edgeBase + k >= edgeFlags.Length || edgeFlags[edgeBase + k];
                    offsets[k] = moves ? scale : 0;
                }
                // New positions go into a separate array so every corner is computed from its
                // original neighbours.
                Vector3[] moved = new Vector3[n];
                for (int k = 0; k < n; ++k)
                {
                    int prev = seg.open ? k - 1 : (k + edgeCount - 1) % edgeCount;
                    int next = k < edgeCount ? k : -1;
                    Vector2 shift;
                    // A polyline's end corners have only one edge, so they shift along that edge's
                    // normal alone.
                    if (prev < 0) shift = normals[next] * offsets[next];
                    else if (next < 0) shift = normals[prev] * offsets[prev];
                    else shift = CornerShift(normals[prev], offsets[prev], normals[next], offsets[next]);
                    moved[k] = vs[k].pos + plane.uAxis * shift.x + plane.vAxis * shift.y;
                }
                for (int k = 0; k < n; ++k) vs[k].pos = moved[k];
                edgeBase += edgeCount;
            }
            InvalidateCacheData();
            return this;
        }

        private static Vector2 CornerShift(Vector2 n0, float s0, Vector2 n1, float s1)
        {
            float det = n0.x * n1.y - n0.y * n1.x;
            if (Mathf.Abs(det) < 1e-6f)
            {
                // Near-parallel edges have no single meeting point: on a straight run the larger
                // offset wins, and on a fold back the first edge's offset is used.
                return Vector2.Dot(n0, n1) > 0 ? n0 * Mathf.Max(s0, s1) : n0 * s0;
            }
            // Solves n0·s = s0 and n1·s = s1 by Cramer's rule, the point where both offset lines
            // meet. Corner (1,0) of the unit square, between normals (0,-1) and (1,0) with offsets
            // 1, gets s = (1,-1) and moves to (2,-1).
            return new Vector2((s0 * n1.y - s1 * n0.y) / det, (n0.x * s1 - n1.x * s0) / det);
        }

        /// <summary>
        /// A hit of the ray on the polygon surface (holes excluded, border included) in front of
        /// the origin; t in units of dir.
        /// </summary>
        public bool RayHit(Vector3 origin, Vector3 dir, out float t)
        {
            t = 0;
            if (IsOpen() || IsEmpty() || Plane == null) return false;
            float hit;
            // A negative hit distance means the plane lies behind the origin, and that is
            // rejected.
            if (!plane_.RayHit(origin, dir, out hit) || hit < 0) return false;
            Vector3 p = origin + dir * hit;
            List<List<Vector2>> rings = ToPlaneRings(plane_);
            // Rings include holes, and the even-odd test makes a point inside a hole count as
            // outside, while points on any border count as hits.
            if (!InsideOrOn(rings, RingSegments(rings), plane_.ToPlaneCoord(p))) return false;
            t = hit;
            return true;
        }

        /// <summary>
        /// The plane of the current corners (Newell normal of the outline, through the centroid),
        /// or null when they do not span one.
        /// </summary>
        public PlaneEx GetComputedPlane()
        {
            EnsureLoops();
            // Only the outline is used; holes do not affect the plane.
            if (loops_.Count == 0) return null;
            List<Vertex> vs = loops_[0].vertices;
            Vector3 normal = Vector3.zero;
            Vector3 centre = Vector3.zero;
            for (int i = 0; i < vs.Count; ++i)
            {
                Vector3 a = vs[i].pos, b = vs[(i + 1) % vs.Count].pos;
                // Newell's method: summing a × b over the outline gives twice the area vector.
                // Triangle (0,0,0), (1,0,0), (0,1,0) sums to (0,0,1), area 0.5, facing +z.
                normal += Vector3.Cross(a, b);
                centre += a;
            }
            // Collinear or coincident corners give a near-zero sum, and callers then fall back to
            // FallbackPlane.
            if (vs.Count == 0 || normal.sqrMagnitude < 1e-12f) return null;
            return new PlaneEx(normal, centre / vs.Count);
        }

        /// <summary>
        /// Same kind (open or closed) and the same corner positions, in any order.
        /// </summary>
        public bool IsEquivalent(SimplePolygon other)
        {
            if (other == null || other.IsOpen() != IsOpen() || other.GetVertexCount() != GetVertexCount()) return false;
            List<Vertex> mine = GetVertexList(), theirs = other.GetVertexList();
            for (int i = 0; i < mine.Count; ++i)
            {
                if (!theirs.Exists(v => Comparer.IsEquivalent(v.pos, mine[i].pos))) return false;
            }
            for (int i = 0; i < theirs.Count; ++i)
            {
                if (!mine.Exists(v => Comparer.IsEquivalent(v.pos, theirs[i].pos))) return false;
            }
            return true;
        }

        /// <summary>
        /// Gives a new id, so copies made for undo are told apart from the originals.
        /// </summary>
        public void AssignInstanceID()
        {
            instanceID_ = ++nextInstanceID_;
        }

        public int InstanceID { get { return instanceID_; } }

        /// <summary>
        /// Drops the triangles made for display and tells vertex dictionaries that corners moved.
        /// </summary>
        public void InvalidateCacheData()
        {
            renderable_ = null;
            // changeStamp is static, so a change to any polygon moves it for every consumer.
            ++changeStamp;
        }

        internal AABB GetAABB()
        {
            AABB box = new AABB();
            List<Vertex> vs = GetVertexList();
            for (int i = 0; i < vs.Count; ++i) box.Add(vs[i].pos);
            return box;
        }

        #endregion

        #region loop upkeep

        /// <summary>
        /// Used when the corners span no plane: all at one point or along one line.
        /// </summary>
        private PlaneEx FallbackPlane()
        {
            List<Vertex> vs = GetVertexList();
            if (vs.Count == 0) return null;
            Vector3 dir = Vector3.zero;
            // Finds the first corner that differs from corner 0 to get the line's direction; if
            // none does, the direction stays zero and the plane is horizontal.
            for (int i = 1; i < vs.Count && dir.sqrMagnitude < 1e-10f; ++i) dir = vs[i].pos - vs[0].pos;
            Vector3 normal = Vector3.up;
            // A vertical line gives a plane facing forward. Otherwise (dir × up) × dir is
            // perpendicular to the line and as close to up as possible, so the plane holds the
            // line with the least tilt: dir (1,0,0) gives (0,0,1) × (1,0,0) = (0,1,0).
            if (dir.sqrMagnitude > 1e-10f && Mathf.Abs(Vector3.Dot(dir.normalized, Vector3.up)) > 0.999f) normal = Vector3.forward;
            else if (dir.sqrMagnitude > 1e-10f) normal = Vector3.Cross(Vector3.Cross(dir, Vector3.up), dir).normalized;
            // Normals are kept on the upper side.
            if (Vector3.Dot(normal, Vector3.up) < 0) normal = -normal;
            return new PlaneEx(normal, vs[0].pos);
        }

        /// <summary>
        /// For a closed polygon: the loop with the largest area goes first and turns with the
        /// plane, the others (holes) against it.
        /// </summary>
        private void OrientLoops()
        {
            if (plane_ == null || loops_.Count == 0) return;
            for (int i = 0; i < loops_.Count; ++i)
            {
                // Polylines are left in their chained order and direction.
                if (loops_[i].open) return;
            }
            int outside = 0;
            float best = -1;
            for (int i = 0; i < loops_.Count; ++i)
            {
                // Absolute area picks the outline whatever its current turning. Example: loops of
                // area -4 and 1 keep their order; the first is reversed to +4 and the second to
                // -1.
                float area = Mathf.Abs(SignedArea(ToPlane(loops_[i].vertices, plane_)));
                if (area > best)
                {
                    best = area;
                    outside = i;
                }
            }
            if (outside != 0)
            {
                Segment s = loops_[outside];
                loops_.RemoveAt(outside);
                // Inserting at the front keeps the other loops in their relative order.
                loops_.Insert(0, s);
            }
            for (int i = 0; i < loops_.Count; ++i)
            {
                float area = SignedArea(ToPlane(loops_[i].vertices, plane_));
                if ((i == 0 && area < 0) || (i > 0 && area > 0)) loops_[i].vertices.Reverse();
            }
        }

        private static void CleanLoop(Segment seg)
        {
            List<Vertex> vs = seg.vertices;
            bool changed = true;
            // Repeats until a pass changes nothing, since each removal can expose a new duplicate
            // or spike.
            while (changed && vs.Count > 1)
            {
                changed = false;
                for (int i = vs.Count - 1; i > 0; --i)
                {
                    if (Comparer.IsEquivalent(vs[i].pos, vs[i - 1].pos))
                    {
                        vs.RemoveAt(i);
                        changed = true;
                    }
                }
                // In a closed loop a last corner equal to the first is the closing point written
                // twice.
                if (!seg.open && vs.Count > 1 && Comparer.IsEquivalent(vs[0].pos, vs[vs.Count - 1].pos))
                {
                    vs.RemoveAt(vs.Count - 1);
                    changed = true;
                }
                int n = vs.Count;
                // A polyline's two ends are never spike candidates; a closed loop checks every
                // corner with wrap-around.
                int first = seg.open ? 1 : 0, last = seg.open ? n - 1 : n;
                for (int i = first; i < last && n > 2; ++i)
                {
                    Vector3 a = vs[(i + n - 1) % n].pos, b = vs[i].pos, c = vs[(i + 1) % n].pos;
                    Vector3 d0 = b - a, d1 = c - b;
                    // A spike is a corner where the path turns straight back: the open A(0,0),
                    // B(2,0), C(1,0) drops B, leaving A, C. A corner on a straight run has a
                    // positive dot product and stays.
                    if (Vector3.Cross(d0, d1).sqrMagnitude < 1e-12f && Vector3.Dot(d0, d1) < 0)
                    {
                        vs.RemoveAt(i);
                        changed = true;
                        // Indices shift after a removal, so the scan restarts from the outer loop.
                        break;
                    }
                }
            }
        }

        #endregion

        #region planar booleans

        internal enum BoolOp
        {
            Union,
            Intersect,
            Subtract
        }

        /// <summary>
        /// This polygon combined with a coplanar closed one, worked out in this polygon's plane.
        /// Each result keeps this polygon's plane, flags and material; corners that existed in
        /// either input keep their UV and colour.
        /// </summary>
        internal List<SimplePolygon> BooleanWith(SimplePolygon other, BoolOp op)
        {
            // An empty list, not null, when either polygon is open or no plane exists; the other's
            // rings are projected into this polygon's plane.
            List<SimplePolygon> result = new List<SimplePolygon>();
            if (other == null || IsOpen() || other.IsOpen() || Plane == null) return result;
            List<List<Vector2>> a = ToPlaneRings(plane_);
            List<List<Vector2>> b = other.ToPlaneRings(plane_);
            // If the other faces the opposite way its rings turn the wrong way in this plane, so
            // they are reversed to give both inputs the same turning.
            if (other.plane_ != null && Vector3.Dot(other.plane_.Normal, plane_.Normal) < 0)
            {
                for (int i = 0; i < b.Count; ++i) b[i].Reverse();
            }
            List<Vector2[]> aSegs = RingSegments(a), bSegs = RingSegments(b);
            // Each border is cut at every crossing or touch with the other, so afterwards any
            // piece lies wholly inside, outside or on the other's border.
            List<Vector2[]> aPieces = SplitSegments(aSegs, bSegs), bPieces = SplitSegments(bSegs, aSegs);
            List<Vector2[]> kept = new List<Vector2[]>();
            for (int i = 0; i < aPieces.Count; ++i)
            {
                int side = Classify(aPieces[i], b, bSegs);
                // Pieces of this polygon: union keeps outside (0) and same-direction shared border
                // (2); intersect keeps inside (1) and 2; subtract keeps outside and
                // opposite-direction shared border (3).
                bool keep = op == BoolOp.Union ? (side == 0 || side == 2) : op == BoolOp.Intersect ? (side == 1 || side == 2) : (side == 0 || side == 3);
                if (keep) kept.Add(aPieces[i]);
            }
            for (int i = 0; i < bPieces.Count; ++i)
            {
                int side = Classify(bPieces[i], a, aSegs);
                // Shared border pieces were already taken from this polygon, so the other adds
                // only outside pieces for union, inside ones for intersect, and inside ones
                // reversed for subtract, which bound the bitten-out area.
                if (op == BoolOp.Union && side == 0) kept.Add(bPieces[i]);
                else if (op == BoolOp.Intersect && side == 1) kept.Add(bPieces[i]);
                else if (op == BoolOp.Subtract && side == 1) kept.Add(new[] { bPieces[i][1], bPieces[i][0] });
            }
            // Example: the union of squares [0,2]² and [1,3]² keeps four pieces of each outline
            // and traces them into one outline of eight corners.
            List<List<List<Vector2>>> groups = GroupCycles(TraceCycles(kept));
            for (int i = 0; i < groups.Count; ++i)
            {
                // Every group becomes its own polygon, so a result in several separate pieces
                // comes back as several entries.
                result.Add(FromPlaneRings(groups[i], this, other));
            }
            return result;
        }

        /// <summary>
        /// The pieces this closed polygon falls into when cut along the given polylines (parts of
        /// the lines outside the polygon are ignored), or null when the lines do not cut it.
        /// </summary>
        internal List<SimplePolygon> SplitByLines(SimplePolygon lines)
        {
            // Returns null when this polygon is open, has no plane, gets no lines, or the lines
            // leave it in one piece.
            if (IsOpen() || Plane == null || lines == null) return null;
            List<List<Vector2>> rings = ToPlaneRings(plane_);
            List<Vector2[]> border = RingSegments(rings);
            List<Vector2[]> cuts = new List<Vector2[]>();
            int count = lines.GetEdgeCount();
            for (int i = 0; i < count; ++i)
            {
                Edge e = lines.GetPureEdge(i);
                cuts.Add(new[] { plane_.ToPlaneCoord(e.p0), plane_.ToPlaneCoord(e.p1) });
            }
            List<Vector2[]> all = new List<Vector2[]>(border);
            all.AddRange(cuts);
            // The border is cut at the lines, and the lines at the border and at each other; the
            // list of all cutters holds the very same arrays, so the ReferenceEquals check in
            // SplitSegments keeps a line from cutting itself.
            List<Vector2[]> segs = SplitSegments(border, cuts);
            int inside = 0;
            List<Vector2[]> cutPieces = SplitSegments(cuts, all);
            for (int i = 0; i < cutPieces.Count; ++i)
            {
                if (Classify(cutPieces[i], rings, border) != 1) continue;
                segs.Add(cutPieces[i]);
                // Inside pieces go in both directions so the tracer can walk each cut once for the
                // face on either side.
                segs.Add(new[] { cutPieces[i][1], cutPieces[i][0] });
                ++inside;
            }
            if (inside == 0) return null;
            List<List<Vector2>> cycles = TraceCycles(segs);
            // A cut that ends inside the polygon is walked out and straight back, leaving a spike
            // that RemoveSpikes strips; cycles left with fewer than three corners are dropped.
            for (int i = 0; i < cycles.Count; ++i) RemoveSpikes(cycles[i]);
            cycles.RemoveAll(c => c.Count < 3);
            List<List<List<Vector2>>> groups = GroupCycles(cycles);
            // Fewer than two outlines means the lines did not separate the polygon. Example: a
            // square cut by a line from side to side yields two rectangles.
            if (groups.Count < 2) return null;
            List<SimplePolygon> result = new List<SimplePolygon>();
            for (int i = 0; i < groups.Count; ++i) result.Add(FromPlaneRings(groups[i], this, lines));
            return result;
        }

        /// <summary>
        /// The plane may belong to another polygon, so BooleanWith can read the other polygon's
        /// corners in this one's coordinates.
        /// </summary>
        private List<List<Vector2>> ToPlaneRings(PlaneEx plane)
        {
            List<List<Vector2>> rings = new List<List<Vector2>>();
            List<Segment> loops = Loops;
            for (int i = 0; i < loops.Count; ++i) rings.Add(ToPlane(loops[i].vertices, plane));
            return rings;
        }

        private static List<Vector2> ToPlane(List<Vertex> vs, PlaneEx plane)
        {
            List<Vector2> ring = new List<Vector2>(vs.Count);
            for (int i = 0; i < vs.Count; ++i) ring.Add(plane.ToPlaneCoord(vs[i].pos));
            return ring;
        }

        /// <summary>
        /// Builds a polygon on owner's plane from an outline and its holes; corners found in a
        /// source polygon are copied from it, others get the owner's interpolated UV.
        /// </summary>
        private static SimplePolygon FromPlaneRings(List<List<Vector2>> rings, SimplePolygon owner, SimplePolygon other)
        {
            // Corners are looked up in owner first, then in other, and cloned, which keeps their
            // UV and colour; new corners such as crossings get owner's interpolated UV. ResetUVs
            // afterwards overwrites the UVs of a polygon not flagged UVUnwrapped.
            SimplePolygon poly = new SimplePolygon();
            poly.plane_ = owner.plane_;
            poly.flags_ = owner.flags_;
            poly.MaterialID = owner.MaterialID;
            for (int r = 0; r < rings.Count; ++r)
            {
                Segment seg = new Segment();
                for (int i = 0; i < rings[r].Count; ++i)
                {
                    Vector3 pos = owner.plane_.FromPlaneCoord(rings[r][i]);
                    Vertex found = FindVertexAt(owner, pos) ?? FindVertexAt(other, pos);
                    seg.vertices.Add(found != null ? found.Clone() : new Vertex(pos, owner.FindInterpolatedUV(pos)));
                }
                poly.loops_.Add(seg);
            }
            // The rings come from GroupCycles with the outline first; OrientLoops still settles
            // order and turning against owner's plane.
            poly.OrientLoops();
            if (!poly.IsUnwrapped()) poly.ResetUVs();
            return poly;
        }

        private static Vertex FindVertexAt(SimplePolygon polygon, Vector3 pos)
        {
            int index = polygon == null ? -1 : polygon.FindVertexIndex(pos);
            return index < 0 ? null : polygon.GetVertex(index);
        }

        private static List<Vector2[]> RingSegments(List<List<Vector2>> rings)
        {
            List<Vector2[]> segs = new List<Vector2[]>();
            for (int r = 0; r < rings.Count; ++r)
            {
                // A ring of one point gives no segment; a ring of two gives the segment both ways.
                for (int i = 0; i < rings[r].Count && rings[r].Count > 1; ++i)
                {
                    segs.Add(new[] { rings[r][i], rings[r][(i + 1) % rings[r].Count] });
                }
            }
            return segs;
        }

        /// <summary>
        /// Cuts each segment where a cutter crosses or touches it.
        /// </summary>
        private static List<Vector2[]> SplitSegments(List<Vector2[]> segs, List<Vector2[]> cutters)
        {
            const float eps = Comparer.kEpsilon;
            List<Vector2[]> result = new List<Vector2[]>();
            for (int i = 0; i < segs.Count; ++i)
            {
                Vector2 a = segs[i][0], b = segs[i][1];
                Vector2 d = b - a;
                float len2 = d.sqrMagnitude;
                // Segments shorter than kEpsilon are dropped entirely.
                if (len2 < eps * eps) continue;
                List<float> ts = new List<float> { 0, 1 };
                for (int j = 0; j < cutters.Count; ++j)
                {
                    Vector2 p = cutters[j][0], q = cutters[j][1];
                    if (ReferenceEquals(cutters[j], segs[i])) continue;
                    Vector2 e = q - p;
                    float denom = d.x * e.y - d.y * e.x;
                    if (Mathf.Abs(denom) > 1e-9f)
                    {
                        Vector2 w = p - a;
                        // t is the crossing's position along this segment and u along the cutter;
                        // u may lie up to kEpsilon (in length) beyond the cutter's ends, while t
                        // must be strictly inside, since the ends are already cuts. Example:
                        // segment (0,0)→(4,0) and cutter (1,-1)→(1,1) give t 0.25 and u 0.5, so
                        // pieces (0,0)→(1,0) and (1,0)→(4,0).
                        float t = (w.x * e.y - w.y * e.x) / denom;
                        float u = (w.x * d.y - w.y * d.x) / denom;
                        float elen = e.magnitude;
                        if (t > 0 && t < 1 && u * elen >= -eps && (u - 1) * elen <= eps) ts.Add(t);
                    }
                    // Cutter ends lying on the segment split it too, which covers T-junctions and
                    // overlaps with parallel or collinear cutters, where denom is near zero.
                    AddIfOnSegment(ts, a, d, len2, p);
                    AddIfOnSegment(ts, a, d, len2, q);
                }
                ts.Sort();
                Vector2 start = a;
                for (int k = 1; k < ts.Count; ++k)
                {
                    // The last piece ends exactly at b rather than a recomputed point, and a piece
                    // shorter than kEpsilon is not emitted, its start carrying on into the next.
                    Vector2 end = k == ts.Count - 1 ? b : a + d * ts[k];
                    if ((end - start).sqrMagnitude >= eps * eps)
                    {
                        result.Add(new[] { start, end });
                        start = end;
                    }
                }
            }
            return result;
        }

        private static void AddIfOnSegment(List<float> ts, Vector2 a, Vector2 d, float len2, Vector2 p)
        {
            float t = Vector2.Dot(p - a, d) / len2;
            if (t <= 0 || t >= 1) return;
            if ((a + d * t - p).sqrMagnitude < Comparer.kEpsilon * Comparer.kEpsilon) ts.Add(t);
        }

        /// <summary>
        /// Where a piece lies against the rings: 0 outside, 1 inside, 2 on a border edge running
        /// the same way, 3 on a border edge running the other way.
        /// </summary>
        private static int Classify(Vector2[] piece, List<List<Vector2>> rings, List<Vector2[]> border)
        {
            // The midpoint stands for the whole piece, which holds because pieces were split at
            // every crossing.
            Vector2 m = (piece[0] + piece[1]) * 0.5f;
            Vector2 dir = piece[1] - piece[0];
            for (int i = 0; i < border.Count; ++i)
            {
                if (DistanceToSegment(m, border[i][0], border[i][1]) < Comparer.kEpsilon)
                {
                    Vector2 bd = border[i][1] - border[i][0];
                    // A border edge counts only when nearly parallel: the cross product must stay
                    // under 1% of the product of lengths, about 0.57 degrees. A piece crossing a
                    // border at its midpoint falls through to the point test.
                    if (Mathf.Abs(dir.x * bd.y - dir.y * bd.x) > 0.01f * dir.magnitude * bd.magnitude) continue;
                    return Vector2.Dot(dir, bd) > 0 ? 2 : 3;
                }
            }
            // Inside follows the even-odd rule, so a piece lying in a hole counts as outside.
            return PointInRings(rings, m) ? 1 : 0;
        }

        /// <summary>
        /// Follows directed segments into closed cycles. At each point the walk takes the first
        /// outgoing segment clockwise from the way it came, which keeps to the smallest face on
        /// its left.
        /// </summary>
        private static List<List<Vector2>> TraceCycles(List<Vector2[]> segs)
        {
            List<Vector2> nodes = new List<Vector2>();
            List<int[]> halves = new List<int[]>();
            for (int i = 0; i < segs.Count; ++i)
            {
                int a = Node2(nodes, segs[i][0]), b = Node2(nodes, segs[i][1]);
                // Half-edges are unique per direction; a segment and its reverse are two
                // half-edges, which SplitByLines relies on.
                if (a == b || halves.Exists(h => h[0] == a && h[1] == b)) continue;
                halves.Add(new[] { a, b });
            }
            List<int>[] outgoing = new List<int>[nodes.Count];
            for (int i = 0; i < nodes.Count; ++i) outgoing[i] = new List<int>();
            for (int i = 0; i < halves.Count; ++i) outgoing[halves[i][0]].Add(i);

            bool[] used = new bool[halves.Count];
            List<List<Vector2>> cycles = new List<List<Vector2>>();
            for (int s = 0; s < halves.Count; ++s)
            {
                if (used[s]) continue;
                List<int> walk = new List<int>();
                int h = s;
                bool closed = false;
                // A walk follows half-edges until it meets one already used or a dead end, and
                // succeeds only if it comes back to its starting half-edge.
                while (h >= 0 && !used[h])
                {
                    used[h] = true;
                    walk.Add(h);
                    int from = halves[h][0], at = halves[h][1];
                    Vector2 back = nodes[from] - nodes[at];
                    float backAngle = Mathf.Atan2(back.y, back.x);
                    int next = -1;
                    float best = float.MaxValue;
                    for (int k = 0; k < outgoing[at].Count; ++k)
                    {
                        int o = outgoing[at][k];
                        Vector2 dir = nodes[halves[o][1]] - nodes[at];
                        // turn is the clockwise angle from the way back to the candidate, brought
                        // into (0, 2π]. Arriving along +x, going on along +y turns π/2, +x π and
                        // -y 3π/2, so +y, a left turn, is chosen; going straight back is 2π and is
                        // only taken at a dead end.
                        float turn = backAngle - Mathf.Atan2(dir.y, dir.x);
                        while (turn <= 1e-6f) turn += 2 * Mathf.PI;
                        while (turn > 2 * Mathf.PI + 1e-6f) turn -= 2 * Mathf.PI;
                        if (turn < best)
                        {
                            best = turn;
                            next = o;
                        }
                    }
                    if (next == s)
                    {
                        closed = true;
                        break;
                    }
                    h = next;
                }
                // Walks that do not close are discarded; their half-edges stay marked used.
                if (!closed) continue;
                List<Vector2> cycle = new List<Vector2>();
                // Each cycle lists the start point of every half-edge in walk order.
                for (int i = 0; i < walk.Count; ++i) cycle.Add(nodes[halves[walk[i]][0]]);
                cycles.Add(cycle);
            }
            return cycles;
        }

        private static int Node2(List<Vector2> nodes, Vector2 p)
        {
            for (int i = 0; i < nodes.Count; ++i)
            {
                // Same tolerance rule as NodeIndex, in 2D: the first node within kEpsilon wins.
                if ((nodes[i] - p).sqrMagnitude < Comparer.kEpsilon * Comparer.kEpsilon) return i;
            }
            nodes.Add(p);
            return nodes.Count - 1;
        }

        /// <summary>
        /// Cycles with positive area are outlines; each negative one is a hole of the smallest
        /// outline that holds it.
        /// </summary>
        private static List<List<List<Vector2>>> GroupCycles(List<List<Vector2>> cycles)
        {
            float minArea = Comparer.kEpsilon * Comparer.kEpsilon;
            List<List<List<Vector2>>> groups = new List<List<List<Vector2>>>();
            List<float> areas = new List<float>();
            for (int i = 0; i < cycles.Count; ++i)
            {
                // Cycles traced with their face on the left have positive area for outlines and
                // negative for holes; near-zero cycles are neither and are dropped.
                float area = SignedArea(cycles[i]);
                if (area > minArea)
                {
                    groups.Add(new List<List<Vector2>> { cycles[i] });
                    areas.Add(area);
                }
            }
            for (int i = 0; i < cycles.Count; ++i)
            {
                if (SignedArea(cycles[i]) >= -minArea) continue;
                int owner = -1;
                for (int g = 0; g < groups.Count; ++g)
                {
                    if (!RingHolds(groups[g][0], cycles[i])) continue;
                    // The smallest holding outline wins, so a hole inside an island that itself
                    // sits in a hole goes to the island; holes held by no outline are dropped.
                    if (owner < 0 || areas[g] < areas[owner]) owner = g;
                }
                if (owner >= 0) groups[owner].Add(cycles[i]);
            }
            return groups;
        }

        private static bool RingHolds(List<Vector2> ring, List<Vector2> inner)
        {
            List<List<Vector2>> rings = new List<List<Vector2>> { ring };
            List<Vector2[]> border = RingSegments(rings);
            for (int i = 0; i < inner.Count; ++i)
            {
                // Tests the midpoint of the first edge of the inner ring that is not on the outer
                // ring's border; a ring lying wholly on the border counts as not held.
                Vector2 p = (inner[i] + inner[(i + 1) % inner.Count]) * 0.5f;
                if (OnBorder(border, p)) continue;
                return PointInRings(rings, p);
            }
            return false;
        }

        private static void RemoveSpikes(List<Vector2> ring)
        {
            bool changed = true;
            while (changed && ring.Count >= 3)
            {
                changed = false;
                for (int i = 0; i < ring.Count; ++i)
                {
                    int n = ring.Count;
                    // When the corners either side of i coincide, i is a spike tip: i and the
                    // following corner (the return copy of the previous one) are removed, so A, B,
                    // A, C becomes A, C.
                    if ((ring[(i + n - 1) % n] - ring[(i + 1) % n]).sqrMagnitude < Comparer.kEpsilon * Comparer.kEpsilon)
                    {
                        int next = (i + 1) % n;
                        ring.RemoveAt(Mathf.Max(i, next));
                        ring.RemoveAt(Mathf.Min(i, next));
                        changed = true;
                        break;
                    }
                }
            }
        }

        private static float SignedArea(List<Vector2> ring)
        {
            float area = 0;
            for (int i = 0; i < ring.Count; ++i)
            {
                Vector2 a = ring[i], b = ring[(i + 1) % ring.Count];
                // Shoelace formula: positive for counterclockwise rings in plane coordinates; the
                // unit square (0,0), (1,0), (1,1), (0,1) gives 1.
                area += a.x * b.y - b.x * a.y;
            }
            return area * 0.5f;
        }

        private static bool PointInRings(List<List<Vector2>> rings, Vector2 p)
        {
            bool inside = false;
            for (int r = 0; r < rings.Count; ++r)
            {
                List<Vector2> ring = rings[r];
                // Even-odd rule over all rings together: crossing a hole's border toggles back to
                // outside. Points exactly on a border may land either way.
                for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
                {
                    Vector2 a = ring[i], b = ring[j];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        private static bool InsideOrOn(List<List<Vector2>> rings, List<Vector2[]> border, Vector2 p)
        {
            // The border is checked first, so a point on an edge counts as inside whatever the ray
            // test says.
            return OnBorder(border, p) || PointInRings(rings, p);
        }

        private static bool OnBorder(List<Vector2[]> border, Vector2 p)
        {
            for (int i = 0; i < border.Count; ++i)
            {
                if (DistanceToSegment(p, border[i][0], border[i][1]) < Comparer.kEpsilon) return true;
            }
            return false;
        }

        private static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 d = b - a;
            float len2 = d.sqrMagnitude;
            // A zero-length segment measures the distance to a.
            float t = len2 < 1e-12f ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, d) / len2);
            return (a + d * t - p).magnitude;
        }

        private static bool ProperlyCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross2(c, d, a), d2 = Cross2(c, d, b), d3 = Cross2(a, b, c), d4 = Cross2(a, b, d);
            float e = 1e-9f;
            // Both segments must strictly straddle each other's line; touching at an end or lying
            // collinear does not count.
            return ((d1 > e && d2 < -e) || (d1 < -e && d2 > e)) && ((d3 > e && d4 < -e) || (d3 < -e && d4 > e));
        }

        private static float Cross2(Vector2 a, Vector2 b, Vector2 c)
        {
            // Twice the signed area of triangle abc, positive when c lies left of a→b.
            return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        }

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 d = b - a;
            float len2 = d.sqrMagnitude;
            // A degenerate segment returns a; otherwise the projection is clamped to the ends.
            if (len2 < 1e-12f) return a;
            return a + d * Mathf.Clamp01(Vector3.Dot(p - a, d) / len2);
        }

        #endregion
    }
}
