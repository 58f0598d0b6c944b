using System.Collections.Generic;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// One selected vertex, edge or polygon. The vertices are copies taken when it was selected,
    /// so moving them does not move the mesh; a polygon element also keeps the polygon itself.
    /// </summary>
    public class Element
    {
        public EElementType type;
        public List<Vertex> vertices = new List<Vertex>();
        private SimplePolygon polygon_;

        public Element(EElementType type, List<Vertex> vertices, SimplePolygon polygon)
        {
            this.type = type;
            this.vertices = vertices;
            polygon_ = polygon;
        }

        public Vertex Vertex { get { return vertices.Count > 0 ? vertices[0] : null; } }

        /// <summary>
        /// The edge of the first two vertices (a point edge for a vertex element).
        /// </summary>
        public Edge Edge
        {
            get
            {
                if (vertices.Count == 0) return null;
                Vertex a = vertices[0], b = vertices[1 % vertices.Count];
                return new Edge(a.pos, b.pos) { Uv0 = a.uv, Uv1 = b.uv };
            }
        }

        /// <summary>
        /// The selected polygon; null for vertex and edge elements.
        /// </summary>
        public SimplePolygon Polygon { get { return type == EElementType.Polygon ? polygon_ : null; } }

        public Element Clone()
        {
            List<Vertex> copies = new List<Vertex>();
            for (int i = 0; i < vertices.Count; ++i) copies.Add(vertices[i].Clone());
            return new Element(type, copies, polygon_);
        }
    }
}
