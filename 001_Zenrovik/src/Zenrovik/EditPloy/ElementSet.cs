using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The selection: vertices, edges and polygons of the active object. Compile marks the
    /// selection on the polygons (the Selected flag, selected edges) so drawing can show it.
    /// </summary>
    public class ElementSet
    {
        private readonly List<Element> elements_ = new List<Element>();
        private readonly List<Vector3> vertexBoxes_ = new List<Vector3>();

        /// <summary>
        /// Set when the selection was copied, so the next move works on a copy of the polygons.
        /// </summary>
        public bool copied;

        public static ElementSet Create()
        {
            return new ElementSet();
        }

        public int Count { get { return elements_.Count; } }
        public int VertexCount { get { return CountOf(EElementType.Vertex); } }
        public int PolygonCount { get { return CountOf(EElementType.Polygon); } }

        /// <summary>
        /// Where the vertex boxes go, as last worked out by UpdateVertexBoxes.
        /// </summary>
        public List<Vector3> VertexBoxes { get { return vertexBoxes_; } }

        private int CountOf(EElementType type)
        {
            int count = 0;
            for (int i = 0; i < elements_.Count; ++i)
            {
                if (elements_[i].type == type) ++count;
            }
            return count;
        }

        public Element GetElement(int index)
        {
            return elements_[index];
        }

        /// <summary>
        /// The mean of the distinct selected positions; zero when nothing is selected.
        /// </summary>
        public Vector3 CalculateCenterPos()
        {
            List<Vector3> positions = UniquePositions();
            if (positions.Count == 0) return Vector3.zero;
            Vector3 sum = Vector3.zero;
            for (int i = 0; i < positions.Count; ++i) sum += positions[i];
            return sum / positions.Count;
        }

        /// <summary>
        /// The mean normal of the selected polygons, and of the polygons around selected vertices
        /// and edges; up when there is none.
        /// </summary>
        public Vector3 CalculateAverageNormal()
        {
            Vector3 sum = Vector3.zero;
            EditableMesh mesh = EditPolyEx.Context != null && EditPolyEx.Context.editablePoly != null ? EditPolyEx.Context.EditableMesh : null;
            for (int i = 0; i < elements_.Count; ++i)
            {
                Element e = elements_[i];
                if (e.Polygon != null)
                {
                    sum += e.Polygon.Plane.Normal;
                    continue;
                }
                if (mesh == null || e.Vertex == null) continue;
                List<SimplePolygon> around = mesh.FindPolygonsHavingPos(e.Vertex.pos);
                for (int k = 0; around != null && k < around.Count; ++k)
                {
                    if (e.type == EElementType.Edge && around[k].FindEdgeIndexPair(e.Edge) == null) continue;
                    sum += around[k].Plane.Normal;
                }
            }
            return sum.sqrMagnitude > 1e-12f ? sum.normalized : Vector3.up;
        }

        public ElementSet Clone()
        {
            ElementSet copy = new ElementSet();
            copy.ReplaceWith(this);
            return copy;
        }

        /// <summary>
        /// Becomes a copy of the other set.
        /// </summary>
        public void ReplaceWith(ElementSet other)
        {
            elements_.Clear();
            for (int i = 0; i < other.elements_.Count; ++i) elements_.Add(other.elements_[i].Clone());
            copied = other.copied;
        }

        /// <summary>
        /// Moves the selected (copied) vertices; the mesh itself is not touched.
        /// </summary>
        public void Transform(Matrix4x4 tm)
        {
            for (int i = 0; i < elements_.Count; ++i)
            {
                List<Vertex> vs = elements_[i].vertices;
                for (int k = 0; k < vs.Count; ++k) vs[k].pos = tm.MultiplyPoint(vs[k].pos);
            }
        }

        /// <summary>
        /// Works out where the vertex boxes go: the distinct positions of elements of the given
        /// type, or of all elements for None.
        /// </summary>
        public void UpdateVertexBoxes(EElementType type)
        {
            vertexBoxes_.Clear();
            for (int i = 0; i < elements_.Count; ++i)
            {
                if (type != EElementType.None && elements_[i].type != type) continue;
                List<Vertex> vs = elements_[i].vertices;
                for (int k = 0; k < vs.Count; ++k)
                {
                    if (!vertexBoxes_.Exists(p => Comparer.IsEquivalent(p, vs[k].pos))) vertexBoxes_.Add(vs[k].pos);
                }
            }
        }

        /// <summary>
        /// Marks the selection on the active object's polygons: Selected flag on selected
        /// polygons, selected edges on every polygon having them. Vertex boxes are updated too.
        /// </summary>
        public void Compile()
        {
            UpdateVertexBoxes(EElementType.None);
            if (EditPolyEx.Context == null || EditPolyEx.Context.editablePoly == null) return;
            EditableMesh mesh = EditPolyEx.Context.EditableMesh;
            List<Edge> edges = new List<Edge>();
            for (int i = 0; i < elements_.Count; ++i)
            {
                if (elements_[i].type == EElementType.Edge) edges.Add(elements_[i].Edge);
            }
            for (int canvas = 0; canvas < 2; ++canvas)
            {
                List<SimplePolygon> polygons = mesh.Polygons(canvas);
                for (int i = 0; i < polygons.Count; ++i)
                {
                    SimplePolygon p = polygons[i];
                    if (ContainsPolygon(p)) p.Flags |= EPolygonFlag.Selected;
                    else p.Flags &= ~EPolygonFlag.Selected;
                    p.selectedEdges_ = null;
                    for (int k = 0; k < edges.Count; ++k)
                    {
                        if (p.FindEdgeIndexPair(edges[k]) == null) continue;
                        if (p.selectedEdges_ == null) p.selectedEdges_ = new List<Edge>();
                        p.selectedEdges_.Add(edges[k]);
                    }
                }
            }
        }

        public void Clear()
        {
            elements_.Clear();
            vertexBoxes_.Clear();
        }

        /// <summary>
        /// The selected polygons themselves, or null when none is selected.
        /// </summary>
        public List<SimplePolygon> GetPolygonList()
        {
            List<SimplePolygon> list = null;
            for (int i = 0; i < elements_.Count; ++i)
            {
                if (elements_[i].Polygon == null) continue;
                if (list == null) list = new List<SimplePolygon>();
                list.Add(elements_[i].Polygon);
            }
            return list;
        }

        /// <summary>
        /// One vertex (a copy) per distinct selected position.
        /// </summary>
        public List<Vertex> GetVertexList()
        {
            List<Vertex> list = new List<Vertex>();
            for (int i = 0; i < elements_.Count; ++i)
            {
                List<Vertex> vs = elements_[i].vertices;
                for (int k = 0; k < vs.Count; ++k)
                {
                    if (!list.Exists(v => Comparer.IsEquivalent(v.pos, vs[k].pos))) list.Add(vs[k]);
                }
            }
            return list;
        }

        public bool ContainsPolygon(SimplePolygon polygon)
        {
            for (int i = 0; i < elements_.Count; ++i)
            {
                if (elements_[i].Polygon == polygon && polygon != null) return true;
            }
            return false;
        }

        /// <summary>
        /// Makes the polygon the only selected element; null empties the selection.
        /// </summary>
        public void SetPolygon(SimplePolygon polygon)
        {
            Clear();
            AddPolygon(polygon);
        }

        public void AddPolygon(SimplePolygon polygon)
        {
            if (polygon == null || ContainsPolygon(polygon)) return;
            List<Vertex> copies = new List<Vertex>();
            List<Vertex> vs = polygon.GetVertexList();
            for (int i = 0; i < vs.Count; ++i) copies.Add(vs[i].Clone());
            elements_.Add(new Element(EElementType.Polygon, copies, polygon));
        }

        public void AddVertex(Vertex vertex)
        {
            if (vertex == null) return;
            for (int i = 0; i < elements_.Count; ++i)
            {
                if (elements_[i].type == EElementType.Vertex && Comparer.IsEquivalent(elements_[i].Vertex.pos, vertex.pos)) return;
            }
            elements_.Add(new Element(EElementType.Vertex, new List<Vertex> { vertex.Clone() }, null));
        }

        /// <summary>
        /// Adds the edge unless it is selected already, in either direction.
        /// </summary>
        public void AddEdge(Edge edge)
        {
            if (edge == null) return;
            Edge reversed = edge.Clone().Invert();
            for (int i = 0; i < elements_.Count; ++i)
            {
                if (elements_[i].type != EElementType.Edge) continue;
                Edge e = elements_[i].Edge;
                if (e.IsEquivalent(edge) || e.IsEquivalent(reversed)) return;
            }
            List<Vertex> vs = new List<Vertex> { new Vertex(edge.p0, edge.Uv0), new Vertex(edge.p1, edge.Uv1) };
            elements_.Add(new Element(EElementType.Edge, vs, null));
        }

        public void RemovePolygonElement(SimplePolygon polygon)
        {
            elements_.RemoveAll(e => e.Polygon == polygon && polygon != null);
        }

        public bool HasPos(Vector3 pos)
        {
            for (int i = 0; i < elements_.Count; ++i)
            {
                List<Vertex> vs = elements_[i].vertices;
                for (int k = 0; k < vs.Count; ++k)
                {
                    if (Comparer.IsEquivalent(vs[k].pos, pos)) return true;
                }
            }
            return false;
        }

        private List<Vector3> UniquePositions()
        {
            List<Vector3> positions = new List<Vector3>();
            for (int i = 0; i < elements_.Count; ++i)
            {
                List<Vertex> vs = elements_[i].vertices;
                for (int k = 0; k < vs.Count; ++k)
                {
                    if (!positions.Exists(p => Comparer.IsEquivalent(p, vs[k].pos))) positions.Add(vs[k].pos);
                }
            }
            return positions;
        }
    }
}
