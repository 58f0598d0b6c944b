using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A triangle list: vertices and three indices per triangle. SimplePolygon keeps one as its
    /// RenderableMesh.
    /// </summary>
    public class DynamicMesh
    {
        public List<Vertex> vertices = new List<Vertex>();
        public List<int> indices = new List<int>();

        /// <summary>
        /// One closed polygon per triangle, each on the plane of its own three corners. Degenerate
        /// triangles are skipped.
        /// </summary>
        public List<SimplePolygon> ToPolygons(EPolygonFlag flags)
        {
            List<SimplePolygon> polygons = new List<SimplePolygon>();
            for (int i = 0; i + 2 < indices.Count; i += 3)
            {
                Vertex a = vertices[indices[i]];
                Vertex b = vertices[indices[i + 1]];
                Vertex c = vertices[indices[i + 2]];
                if (Vector3.Cross(b.pos - a.pos, c.pos - a.pos).sqrMagnitude < 1e-12f) continue;
                List<Vertex> tri = new List<Vertex> { a, b, c };
                polygons.Add(new SimplePolygon(tri, new PlaneEx(a.pos, b.pos, c.pos), false, flags));
            }
            return polygons;
        }
    }
}
