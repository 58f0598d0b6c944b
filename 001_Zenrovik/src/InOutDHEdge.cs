using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;

/// <summary>
/// One face of a wall (the inner or the outer side), a segment parallel to the wall centre line.
/// Its 3D object is a vertical quad as high as its wall (height), with the doors and windows in dws
/// cut out. The object sits at (xCenter, WallHeight / 2, zCenter) and its vertices are relative to
/// that point, the frame DWinfo.GetPoly gives the openings in.
/// </summary>
public class InOutDHEdge : RegEdge
{
    /// <summary>
    /// Openings nearer than this to the face border are pulled in, so an outline never touches a
    /// hole.
    /// </summary>
    private const float Inset = 0.001f;

    /// <summary>
    /// Height of the wall this face belongs to (DHEdge.height), set when the faces are made.
    /// </summary>
    public float height = DHConfig.WallHeight;

    public InOutDHEdge(Point _p1, Point _p2)
        : base(_p1, _p2)
    {
        Refresh();
    }

    /// <summary>
    /// Builds the face object: mesh, collider, renderer with mat and PolygonInfo. The face looks
    /// along normal, away from the wall centre line.
    /// </summary>
    public GameObject CreateWall(string name, Material mat)
    {
        Refresh();
        GameObject obj = new GameObject(name);
        obj.transform.position = new Vector3(xCenter, DHConfig.WallHeight / 2f, zCenter);
        obj.AddComponent<MeshFilter>();
        obj.AddComponent<MeshRenderer>().material = mat;
        obj.AddComponent<MeshCollider>();
        obj.AddComponent<PolygonInfo>();
        instanceObj = obj;
        BuildMesh();
        return obj;
    }

    /// <summary>
    /// Adds the opening to (isAdd) or removes it from this face, then rebuilds the mesh with
    /// every opening in dws cut out.
    /// </summary>
    public void ReMesh(DWinfo dw, bool isAdd)
    {
        if (isAdd)
        {
            dws.Add(dw);
        }
        else
        {
            dws.Remove(dw);
        }
        if (instanceObj != null)
        {
            BuildMesh();
        }
    }

    /// <summary>
    /// Face coordinates: u along p1 to p2 from the centre, v up from mid height.
    /// </summary>
    private void BuildMesh()
    {
        Vector3 along = new Vector3(p2.x - p1.x, 0, p2.y - p1.y).normalized;
        Vector3 facing = new Vector3(normal.x, 0, normal.y).normalized;
        float halfL = Length / 2f;
        float halfH = DHConfig.WallHeight / 2f;
        float top = height - halfH;

        // Bottom then top at p1 first: EditRegion and HouseDeco take polygon[1] - polygon[0] as
        // the wall's up direction.
        List<Vector3> outline = new List<Vector3>
        {
            along * -halfL + Vector3.up * -halfH,
            along * -halfL + Vector3.up * top,
            along * halfL + Vector3.up * top,
            along * halfL + Vector3.up * -halfH
        };

        List<List<Vector3>> holes = new List<List<Vector3>>();
        foreach (DWinfo dw in dws)
        {
            if (dw == null)
            {
                continue;
            }
            // The opening is taken onto this face's plane, so the side the normal points to does
            // not matter; it is kept within the face and dropped if nothing of it is left.
            Vector3[] poly = dw.GetPoly(this);
            List<Vector3> hole = new List<Vector3>(poly.Length);
            float uMin = float.MaxValue, uMax = float.MinValue, vMin = float.MaxValue, vMax = float.MinValue;
            for (int i = 0; i < poly.Length; i++)
            {
                float u = Mathf.Clamp(Vector3.Dot(poly[i], along), -halfL + Inset, halfL - Inset);
                float v = Mathf.Clamp(poly[i].y, -halfH + Inset, top - Inset);
                uMin = Mathf.Min(uMin, u);
                uMax = Mathf.Max(uMax, u);
                vMin = Mathf.Min(vMin, v);
                vMax = Mathf.Max(vMax, v);
                hole.Add(along * u + Vector3.up * v);
            }
            if (hole.Count >= 3 && uMax - uMin > Inset && vMax - vMin > Inset)
            {
                holes.Add(hole);
            }
        }

        int[] triangles = Poly2Mesh.Triangulate(outline, holes, out List<Vector3> vertices);
        // Every triangle is turned to face along the normal.
        for (int i = 0; i + 2 < triangles.Length; i += 3)
        {
            Vector3 a = vertices[triangles[i]];
            Vector3 b = vertices[triangles[i + 1]];
            Vector3 c = vertices[triangles[i + 2]];
            if (Vector3.Dot(Vector3.Cross(b - a, c - a), facing) < 0)
            {
                int swap = triangles[i + 1];
                triangles[i + 1] = triangles[i + 2];
                triangles[i + 2] = swap;
            }
        }

        Vector2[] uv = new Vector2[vertices.Count];
        for (int i = 0; i < vertices.Count; i++)
        {
            uv[i] = new Vector2(Vector3.Dot(vertices[i], along) + halfL, vertices[i].y + halfH);
        }

        Mesh mesh = new Mesh
        {
            name = instanceObj.name,
            vertices = vertices.ToArray(),
            triangles = triangles,
            uv = uv
        };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        instanceObj.GetComponent<MeshFilter>().mesh = mesh;
        instanceObj.GetComponent<MeshCollider>().sharedMesh = mesh;

        // The polygon is the vertex list, so a UV list made from it fits the mesh.
        PolygonInfo info = instanceObj.GetComponent<PolygonInfo>();
        info.polygon = vertices;
        info.polyNormal = facing;
        info.outPolygon = outline;
        info.holdPolygons = holes;
    }
}
