using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The polygons of an editable object, kept on canvases: 0 is the model, 1 the shelf that
    /// holds polygons while they are being edited, EMeshCustomLayer.LINES the drawn 2D shape.
    /// Every query and change works on the current Canvas.
    /// </summary>
    public class EditableMesh
    {
        private readonly Dictionary<int, List<SimplePolygon>> canvases_ = new Dictionary<int, List<SimplePolygon>>();
        private int canvas_;
        private MeshDict dict_;
        private int dictStamp_;

        public SmoothingGroupManager smoothingGroups;
        public UVIslandManager uvIslandManager;

        public EditableMesh()
        {
            smoothingGroups = new SmoothingGroupManager(this);
            uvIslandManager = new UVIslandManager(this);
        }

        public int Canvas
        {
            get { return canvas_; }
            set { canvas_ = value; }
        }

        /// <summary>
        /// The vertex dictionary over canvases 0 and 1, rebuilt when any polygon changed since it
        /// was made.
        /// </summary>
        public MeshDict Dict
        {
            get
            {
                if (dict_ == null || dictStamp_ != SimplePolygon.changeStamp)
                {
                    List<SimplePolygon> all = new List<SimplePolygon>(Polygons(0));
                    all.AddRange(Polygons(1));
                    dict_ = new MeshDict();
                    dict_.vertexDict = new VertexDict(all);
                    dictStamp_ = SimplePolygon.changeStamp;
                }
                return dict_;
            }
        }

        private List<SimplePolygon> Current { get { return Polygons(canvas_); } }

        internal List<SimplePolygon> Polygons(int canvas)
        {
            List<SimplePolygon> list;
            if (!canvases_.TryGetValue(canvas, out list))
            {
                list = new List<SimplePolygon>();
                canvases_.Add(canvas, list);
            }
            return list;
        }

        /// <summary>
        /// True when the polygon sits on any canvas.
        /// </summary>
        internal bool ContainsAnywhere(SimplePolygon polygon)
        {
            foreach (List<SimplePolygon> list in canvases_.Values)
            {
                if (list.Contains(polygon)) return true;
            }
            return false;
        }

        private static void Touch()
        {
            ++SimplePolygon.changeStamp;
        }

        #region polygons

        public int GetPolygonCount()
        {
            return Current.Count;
        }

        public SimplePolygon GetPolygon(int index)
        {
            return Current[index];
        }

        public bool Contains(SimplePolygon polygon)
        {
            return Current.Contains(polygon);
        }

        /// <summary>
        /// Adds the polygon itself (not a copy) unless it is already on this canvas.
        /// </summary>
        public void AddPolygon(SimplePolygon polygon)
        {
            if (polygon == null || Current.Contains(polygon)) return;
            Current.Add(polygon);
            Touch();
        }

        /// <summary>
        /// Adds without any check.
        /// </summary>
        public void AddPurePolygon(SimplePolygon polygon)
        {
            if (polygon == null) return;
            Current.Add(polygon);
            Touch();
        }

        public bool RemovePolygon(SimplePolygon polygon)
        {
            bool removed = Current.Remove(polygon);
            if (removed) Touch();
            return removed;
        }

        /// <summary>
        /// Adds a polygon so that it cuts what lies under it. A closed polygon splits each
        /// coplanar polygon it overlaps into the overlap and the rest, and what it covers beyond
        /// them is added as new polygons. An open polyline cuts the closed coplanar polygons it
        /// crosses; when it cuts none it is kept as a line.
        /// </summary>
        public void AddSplitPolygon(SimplePolygon polygon)
        {
            if (polygon == null || polygon.IsEmpty() || polygon.Plane == null) return;
            List<SimplePolygon> targets = Coplanar(polygon);
            if (polygon.IsOpen())
            {
                bool cut = false;
                for (int i = 0; i < targets.Count; ++i)
                {
                    List<SimplePolygon> pieces = targets[i].SplitByLines(polygon);
                    if (pieces == null) continue;
                    Replace(targets[i], pieces);
                    cut = true;
                }
                if (!cut) AddPolygon(polygon);
                return;
            }

            List<SimplePolygon> remaining = new List<SimplePolygon> { polygon };
            for (int i = 0; i < targets.Count; ++i)
            {
                SimplePolygon target = targets[i];
                if (target.IsOpen() || !target.GetAABB().Intersects(polygon.GetAABB())) continue;
                List<SimplePolygon> inside = target.BooleanWith(polygon, SimplePolygon.BoolOp.Intersect);
                if (inside.Count == 0) continue;
                List<SimplePolygon> pieces = target.BooleanWith(polygon, SimplePolygon.BoolOp.Subtract);
                pieces.AddRange(inside);
                Replace(target, pieces);

                List<SimplePolygon> rest = new List<SimplePolygon>();
                for (int k = 0; k < remaining.Count; ++k) rest.AddRange(remaining[k].BooleanWith(target, SimplePolygon.BoolOp.Subtract));
                remaining = rest;
            }
            for (int i = 0; i < remaining.Count; ++i) AddPolygon(remaining[i]);
        }

        /// <summary>
        /// Adds a closed polygon merged with every coplanar polygon it overlaps or shares an edge
        /// with.
        /// </summary>
        public void AddUnitedPolygon(SimplePolygon polygon)
        {
            if (polygon == null || polygon.IsEmpty()) return;
            SimplePolygon merged = polygon;
            bool again = !polygon.IsOpen();
            while (again)
            {
                again = false;
                List<SimplePolygon> targets = Coplanar(merged);
                for (int i = 0; i < targets.Count; ++i)
                {
                    if (targets[i].IsOpen() || !targets[i].GetAABB().Intersects(merged.GetAABB())) continue;
                    List<SimplePolygon> union = merged.BooleanWith(targets[i], SimplePolygon.BoolOp.Union);
                    if (union.Count != 1) continue;
                    RemovePolygon(targets[i]);
                    merged = union[0];
                    again = true;
                    break;
                }
            }
            AddPolygon(merged);
        }

        /// <summary>
        /// Cuts the polygon's area out of every coplanar polygon it overlaps; the polygon itself
        /// is not added.
        /// </summary>
        public void AddSubtractedPolygon(SimplePolygon polygon)
        {
            if (polygon == null || polygon.IsOpen() || polygon.Plane == null) return;
            List<SimplePolygon> targets = Coplanar(polygon);
            for (int i = 0; i < targets.Count; ++i)
            {
                if (targets[i].IsOpen() || !targets[i].GetAABB().Intersects(polygon.GetAABB())) continue;
                if (targets[i].BooleanWith(polygon, SimplePolygon.BoolOp.Intersect).Count == 0) continue;
                Replace(targets[i], targets[i].BooleanWith(polygon, SimplePolygon.BoolOp.Subtract));
            }
        }

        private List<SimplePolygon> Coplanar(SimplePolygon polygon)
        {
            List<SimplePolygon> list = new List<SimplePolygon>();
            for (int i = 0; i < Current.Count; ++i)
            {
                if (Current[i] != polygon && Current[i].Plane != null && Current[i].Plane.IsEquivalent(polygon.Plane)) list.Add(Current[i]);
            }
            return list;
        }

        /// <summary>
        /// Puts the pieces where the polygon was; unwrapped pieces join its UV island.
        /// </summary>
        private void Replace(SimplePolygon polygon, List<SimplePolygon> pieces)
        {
            int index = Current.IndexOf(polygon);
            if (index < 0) return;
            Current.RemoveAt(index);
            Current.InsertRange(index, pieces);
            UVIsland island = uvIslandManager.FindUVIsland(polygon);
            for (int i = 0; island != null && i < pieces.Count; ++i) island.AddPolygon(pieces[i]);
            if (island != null) island.RemovePolygon(polygon);
            Touch();
        }

        #endregion

        #region queries

        /// <summary>
        /// The nearest polygon the ray (in local space) hits; t in units of the ray direction.
        /// The matrix turns local into world space: the hit of a polygon facing away from the ray
        /// is kept only when nothing facing it is hit.
        /// </summary>
        public SimplePolygon FindPolygon(Ray ray, out float t, Matrix4x4 localToWorld)
        {
            t = 0;
            SimplePolygon best = null, bestBack = null;
            float bestT = float.MaxValue, bestBackT = float.MaxValue;
            for (int i = 0; i < Current.Count; ++i)
            {
                float hit;
                SimplePolygon polygon = Current[i];
                if (!polygon.RayHit(ray.origin, ray.direction, out hit)) continue;
                Vector3 worldNormal = localToWorld.MultiplyVector(polygon.Plane.Normal);
                Vector3 worldDir = localToWorld.MultiplyVector(ray.direction);
                if (Vector3.Dot(worldNormal, worldDir) <= 0)
                {
                    if (hit < bestT)
                    {
                        bestT = hit;
                        best = polygon;
                    }
                }
                else if (hit < bestBackT)
                {
                    bestBackT = hit;
                    bestBack = polygon;
                }
            }
            if (best == null)
            {
                best = bestBack;
                bestT = bestBackT;
            }
            if (best != null) t = bestT;
            return best;
        }

        /// <summary>
        /// Polygons on the same plane facing the same way.
        /// </summary>
        public List<SimplePolygon> FindPolygons(PlaneEx plane)
        {
            List<SimplePolygon> list = new List<SimplePolygon>();
            for (int i = 0; plane != null && i < Current.Count; ++i)
            {
                if (Current[i].Plane != null && Current[i].Plane.IsEquivalent(plane)) list.Add(Current[i]);
            }
            return list;
        }

        public SimplePolygon FindEquivalentPolygon(SimplePolygon polygon)
        {
            for (int i = 0; i < Current.Count; ++i)
            {
                if (Current[i] == polygon || Current[i].IsEquivalent(polygon)) return Current[i];
            }
            return null;
        }

        /// <summary>
        /// Polygons with a corner at pos, or null.
        /// </summary>
        public List<SimplePolygon> FindPolygonsHavingPos(Vector3 pos)
        {
            List<SimplePolygon> list = null;
            for (int i = 0; i < Current.Count; ++i)
            {
                if (Current[i].FindVertexIndex(pos) < 0) continue;
                if (list == null) list = new List<SimplePolygon>();
                list.Add(Current[i]);
            }
            return list;
        }

        /// <summary>
        /// Polygons having the edge in either direction, or null.
        /// </summary>
        public List<SimplePolygon> FindPolygonsHavingEdge(Edge edge)
        {
            List<SimplePolygon> list = null;
            for (int i = 0; i < Current.Count; ++i)
            {
                if (Current[i].FindEdgeIndexPair(edge) == null) continue;
                if (list == null) list = new List<SimplePolygon>();
                list.Add(Current[i]);
            }
            return list;
        }

        /// <summary>
        /// Polygons whose bounds touch the box, or null.
        /// </summary>
        public List<SimplePolygon> FindIntersectedPolygons(AABB box)
        {
            List<SimplePolygon> list = null;
            for (int i = 0; i < Current.Count; ++i)
            {
                if (!Current[i].GetAABB().Intersects(box)) continue;
                if (list == null) list = new List<SimplePolygon>();
                list.Add(Current[i]);
            }
            return list;
        }

        /// <summary>
        /// The edge of the polygon under the ray that lies nearest the hit point. Without a hit
        /// the edge passing nearest the ray is taken, unless onlyHitPolygon is set.
        /// </summary>
        public ClosestEdge FindClosestEdge(Ray ray, Matrix4x4 localToWorld, bool onlyHitPolygon)
        {
            float t;
            SimplePolygon polygon = FindPolygon(ray, out t, localToWorld);
            if (polygon != null)
            {
                Edge edge;
                Vector3 pos;
                if (!polygon.FindClosestEdge(ray.origin + ray.direction * t, out edge, out pos)) return null;
                return new ClosestEdge { edge = edge, posOnEdge = pos, polygon = polygon };
            }
            if (onlyHitPolygon) return null;

            ClosestEdge best = null;
            float bestDist = float.MaxValue;
            Vector3 dir = ray.direction.normalized;
            for (int i = 0; i < Current.Count; ++i)
            {
                int count = Current[i].GetEdgeCount();
                for (int k = 0; k < count; ++k)
                {
                    Edge edge = Current[i].GetPureEdge(k);
                    float hit;
                    if (!edge.RayHit(ray.origin, dir, out hit, float.MaxValue)) continue;
                    Vector3 onRay = ray.origin + dir * hit;
                    Vector3 onEdge = SimplePolygon.ClosestOnSegment(edge.p0, edge.p1, onRay);
                    float dist = Vector3.Distance(onRay, onEdge) / Mathf.Max(hit, 1e-3f);
                    if (dist < bestDist)
                    {
                        bestDist = dist;
                        best = new ClosestEdge { edge = edge, posOnEdge = onEdge, polygon = Current[i] };
                    }
                }
            }
            return best;
        }

        #endregion

        #region canvases and copies

        /// <summary>
        /// Empties a canvas; -1 means the current one.
        /// </summary>
        public void Clear(int layer)
        {
            Polygons(layer == -1 ? canvas_ : layer).Clear();
            Touch();
        }

        public void MovePolygonsBetweenShelves(int from, int to)
        {
            if (from == to) return;
            List<SimplePolygon> source = Polygons(from);
            Polygons(to).AddRange(source);
            source.Clear();
            Touch();
        }

        /// <summary>
        /// A deep copy: every canvas with cloned polygons, UV islands pointing at the clones.
        /// </summary>
        public EditableMesh PolyClone()
        {
            EditableMesh copy = new EditableMesh();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Takes over a copy of the other mesh's content, so the other stays untouched and can be
        /// used again.
        /// </summary>
        public void ReplaceWith(EditableMesh other)
        {
            if (other == null || other == this) return;
            CopyFrom(other);
        }

        private void CopyFrom(EditableMesh other)
        {
            canvases_.Clear();
            Dictionary<SimplePolygon, SimplePolygon> map = new Dictionary<SimplePolygon, SimplePolygon>();
            foreach (KeyValuePair<int, List<SimplePolygon>> pair in other.canvases_)
            {
                List<SimplePolygon> list = Polygons(pair.Key);
                for (int i = 0; i < pair.Value.Count; ++i)
                {
                    SimplePolygon clone = pair.Value[i].Clone();
                    map[pair.Value[i]] = clone;
                    list.Add(clone);
                }
            }
            canvas_ = other.canvas_;
            uvIslandManager.CopyFrom(other.uvIslandManager, map);
            smoothingGroups.CopyFrom(other.smoothingGroups, map);
            Touch();
        }

        #endregion
    }
}
