/*
 * Rebuilds a Unity Mesh from an EditablePoly in one pass: the cached triangulation of every closed
 * polygon is copied into shared vertex arrays with normals from the smoothing groups, its index
 * triples go to the sub-mesh list chosen by MaterialID, and optional back faces are emitted as a
 * flipped copy. Only at the end is the mesh cleared and refilled, and the returned materials line
 * up with the sub-meshes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Turns the polygons of the current canvas of an EditablePoly into a Unity mesh: each closed
    /// polygon is triangulated, corners get position, normal, UV and colour, and triangles go into the
    /// sub-mesh of the polygon's material.
    /// </summary>
    public static class EdMeshCompiler
    {
        public class CompileResult
        {
            /// <summary>
            /// One material per sub-mesh, in sub-mesh order.
            /// </summary>
            public Material[] materials;
        }

        /// <summary>
        /// Overwrites the mesh; null when there is no object or mesh to fill.
        /// </summary>
        public static CompileResult Compile(EditablePoly poly, Mesh mesh)
        {
            if (poly == null || mesh == null) return null;
            EditableMesh edMesh = poly.EditableMesh;
            List<Material> materials = poly.materials ?? new List<Material>();
            // At least one sub-mesh, so a poly without materials still renders into sub-mesh 0
            // while the result carries an empty materials array.
            int subCount = Mathf.Max(1, materials.Count);

            List<Vector3> positions = new List<Vector3>();
            List<Vector3> normals = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<Color> colors = new List<Color>();
            List<int>[] triangles = new List<int>[subCount];
            for (int i = 0; i < subCount; ++i) triangles[i] = new List<int>();

            for (int pi = 0; pi < edMesh.GetPolygonCount(); ++pi)
            {
                SimplePolygon polygon = edMesh.GetPolygon(pi);
                DynamicMesh tris = polygon.IsOpen() ? null : polygon.RenderableMesh;
                if (tris == null) continue;
                // Out-of-range ids are clamped: with three materials, MaterialID -1 goes to
                // sub-mesh 0 and 7 to sub-mesh 2.
                List<int> sub = triangles[Mathf.Clamp(polygon.MaterialID, 0, subCount - 1)];
                for (int side = 0; side < (poly.Backfaces ? 2 : 1); ++side)
                {
                    // Offset of this copy's vertices in the shared arrays; the polygon's local
                    // indices are shifted by it.
                    int first = positions.Count;
                    for (int i = 0; i < tris.vertices.Count; ++i)
                    {
                        Vector3 n = edMesh.smoothingGroups.GetNormal(polygon, tris.vertices[i].pos);
                        positions.Add(tris.vertices[i].pos);
                        // The back copy repeats the vertices with negated normals and, below,
                        // swaps the second and third index so its triangles wind the other way.
                        normals.Add(side == 0 ? n : -n);
                        uvs.Add(tris.vertices[i].uv);
                        colors.Add(tris.vertices[i].color);
                    }
                    // Stops at the last whole triple, so a trailing partial triangle is ignored.
                    for (int i = 0; i + 2 < tris.indices.Count; i += 3)
                    {
                        sub.Add(first + tris.indices[i]);
                        if (side == 0)
                        {
                            sub.Add(first + tris.indices[i + 1]);
                            sub.Add(first + tris.indices[i + 2]);
                        }
                        else
                        {
                            sub.Add(first + tris.indices[i + 2]);
                            sub.Add(first + tris.indices[i + 1]);
                        }
                    }
                }
            }

            // Cleared first so the old triangles never index past the new, possibly shorter,
            // vertex arrays while they are replaced.
            mesh.Clear();
            mesh.vertices = positions.ToArray();
            mesh.normals = normals.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.colors = colors.ToArray();
            mesh.subMeshCount = subCount;
            for (int i = 0; i < subCount; ++i)
            {
                mesh.SetTriangles(triangles[i], i);
            }
            mesh.RecalculateBounds();

            CompileResult result = new CompileResult();
            result.materials = materials.ToArray();
            return result;
        }
    }
}
