using System.Collections.Generic;
using LibTessDotNet;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Cuts a closed polygon (with its holes) into triangles through the tessellator.
    /// </summary>
    public static class Triangulator
    {
        /// <summary>
        /// The result holds copies of all polygon vertices in GetVertex order, so index i is
        /// vertex i. With orientToPlane every triangle is turned to face the polygon's plane
        /// normal. Open, empty or degenerate polygons give null.
        /// </summary>
        public static DynamicMesh Triangulate(SimplePolygon polygon, bool orientToPlane)
        {
            if (polygon == null || polygon.IsOpen() || polygon.GetVertexCount() < 3) return null;

            DynamicMesh mesh = new DynamicMesh();
            Tess tess = new Tess();
            for (int li = 0; li < polygon.Segments.GetLoopCount(); ++li)
            {
                List<Vertex> loop = polygon.Segments.GetLoop(li).vertices;
                ContourVertex[] contour = new ContourVertex[loop.Count];
                for (int i = 0; i < loop.Count; ++i)
                {
                    Vector3 p = loop[i].pos;
                    contour[i] = new ContourVertex(new Vec3(p.x, p.y, p.z), mesh.vertices.Count);
                    mesh.vertices.Add(loop[i].Clone());
                }
                tess.AddContour(contour);
            }
            if (mesh.vertices.Count == 3)
            {
                mesh.indices.AddRange(new[] { 0, 1, 2 });
            }
            else
            {
                tess.Tessellate();
                for (int i = 0; i < tess.ElementCount * 3; ++i)
                {
                    mesh.indices.Add((int)tess.Vertices[tess.Elements[i]].Data);
                }
            }
            if (orientToPlane && polygon.Plane != null)
            {
                Vector3 n = polygon.Plane.Normal;
                for (int i = 0; i + 2 < mesh.indices.Count; i += 3)
                {
                    Vector3 a = mesh.vertices[mesh.indices[i]].pos;
                    Vector3 b = mesh.vertices[mesh.indices[i + 1]].pos;
                    Vector3 c = mesh.vertices[mesh.indices[i + 2]].pos;
                    if (Vector3.Dot(Vector3.Cross(b - a, c - a), n) < 0)
                    {
                        int swap = mesh.indices[i + 1];
                        mesh.indices[i + 1] = mesh.indices[i + 2];
                        mesh.indices[i + 2] = swap;
                    }
                }
            }
            return mesh.indices.Count == 0 ? null : mesh;
        }
    }
}
