// Stands in for Poly2Mesh (the polygon-to-mesh helper): plain stand-in, see README.
using System.Collections.Generic;
using LibTessDotNet;
using UnityEngine;

/// <summary>
/// Triangulates a flat outline with holes, using the LibTessDotNet stand-in.
/// </summary>
public static class Poly2Mesh
{
    /// <summary>
    /// Returns triangles as indexes into vertices, which is the outline followed by each hole.
    /// Triangles face the positive side of the axis the polygon is most nearly square to (up for
    /// a polygon in the XZ plane), whichever way the outline runs.
    /// </summary>
    public static int[] Triangulate(List<Vector3> outline, List<List<Vector3>> holes, out List<Vector3> vertices)
    {
        vertices = new List<Vector3>();
        var tess = new Tess();
        tess.AddContour(Contour(outline, vertices));
        foreach (List<Vector3> hole in holes)
        {
            tess.AddContour(Contour(hole, vertices));
        }
        tess.Tessellate();

        // Tess keeps the outline's turning sense; the outline's normal tells which side that is.
        Vector3 normal = Vector3.zero;
        for (int i = 0; i < outline.Count; i++)
        {
            normal += Vector3.Cross(outline[i], outline[(i + 1) % outline.Count]);
        }
        float x = Mathf.Abs(normal.x), y = Mathf.Abs(normal.y), z = Mathf.Abs(normal.z);
        float main = x >= y && x >= z ? normal.x : (y >= z ? normal.y : normal.z);

        var triangles = new int[tess.ElementCount * 3];
        for (int i = 0; i < triangles.Length; i++)
        {
            triangles[i] = (int)tess.Vertices[tess.Elements[i]].Data;
        }
        if (main < 0)
        {
            for (int i = 0; i < triangles.Length; i += 3)
            {
                int swap = triangles[i + 1];
                triangles[i + 1] = triangles[i + 2];
                triangles[i + 2] = swap;
            }
        }
        return triangles;
    }

    private static ContourVertex[] Contour(List<Vector3> points, List<Vector3> vertices)
    {
        var contour = new ContourVertex[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            contour[i] = new ContourVertex(new Vec3(points[i].x, points[i].y, points[i].z), vertices.Count);
            vertices.Add(points[i]);
        }
        return contour;
    }
}
