/*
 * Builds Unity GameObjects with a MeshFilter, a MeshRenderer and usually a MeshCollider from 2D
 * outlines laid in the xz plane, where 2D y becomes world z: flat plates, extruded prisms with or
 * without holes, and a profile swept along a 3D path. Helpers generate UVs, reverse triangle
 * winding and smooth normals. The overloads that take AnalyticGeometry2D points or DHEdge lists
 * convert them to Vector2 and pass them to the Vector2 builders, which center the outline, place
 * the object at that center and build vertices relative to it. Outlines without holes go through
 * the ear-clipping Triangulate here, and outlines with holes go through Poly2Mesh.Triangulate,
 * which also returns the vertex list its indices refer to. Every builder recalculates normals
 * before computing UVs, because T_BuildUVW and its variant pick each vertex's projection from its
 * normal.
 */
using AnalyticGeometry2D;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;


/// <summary>
/// Every member is static and the class declares no fields, so nothing carries over between calls;
/// each builder call creates a new Mesh or GameObject from its arguments alone.
/// </summary>
public class MeshGenerator : Singleton<MeshGenerator>
{
   
   
    /// <summary>
    /// 反转某个mesh的三角面方向
    /// </summary>
    /// <param name="o">反转的物体</param>
    public static void T_Reverse(GameObject o)
    {
        // Works on the sharedMesh, so every object that uses the same mesh asset shows the flipped
        // faces. The object must carry a MeshFilter, because GetComponent returns null otherwise
        // and reading sharedMesh from null throws.
        Mesh mesh = o.GetComponent<MeshFilter>().sharedMesh;
        if (mesh == null)
        {
            return;
        }
        // Reversing the whole index list also reverses the order inside every triple. For example,
        // triangles (0,1,2),(2,3,0) become (0,3,2),(2,1,0), so each face's winding, and with it
        // the side it faces, is swapped.
        List<int> reverseMesh = new List<int>(mesh.triangles);
        reverseMesh.Reverse();
        mesh.triangles = reverseMesh.ToArray();
        // Normals are rebuilt from the new winding so that lighting follows the flipped faces.
        mesh.RecalculateNormals();
        MeshCollider mc = o.GetComponent<MeshCollider>();
        if (mc != null)
        {
            // Assigning the mesh again makes the collider rebuild its shape from the changed
            // triangles.
            mc.sharedMesh = mesh;
        }
    }


    public static Vector2[] T_BuildUVW(Mesh mesh, float length, float width = 1, float height = 1)
    {
        // Box-style planar mapping chosen per vertex from its normal. Coordinates are measured
        // from the bounds minimum and divided by the given sizes, so with size 1 a vertex 3 units
        // past minX gets u = 3. It reads mesh.normals, so normals must be calculated before the
        // call, which every caller in this class does.
        Vector2[] vUVs = new Vector2[mesh.vertices.Length];

        float minX = mesh.bounds.min.x;
        float minY = mesh.bounds.min.y;
        float minZ = mesh.bounds.min.z;

        for (int i = 0; i < mesh.vertexCount; i++)
        {
            // Normals within 45 degrees of ±Y, such as the caps of an extrusion lying in the xz
            // plane, take x and z; the next branch takes x and y for normals near ±Z.
            if (Vector3.Angle(mesh.normals[i], Vector3.up) < 45 || Vector3.Angle(mesh.normals[i], Vector3.down) < 45)
            {

                vUVs[i].x = (mesh.vertices[i].x - minX) / length;
                vUVs[i].y = (mesh.vertices[i].z - minZ) / width;

            }
            else if (Vector3.Angle(mesh.normals[i], Vector3.forward) < 45 || Vector3.Angle(mesh.normals[i], Vector3.back) < 45)
            {
                vUVs[i].x = (mesh.vertices[i].x - minX) / length;
                vUVs[i].y = (mesh.vertices[i].y - minY) / height;
            }
            else
            {
                // Normals that are mostly along ±X end up here: v comes from y divided by width,
                // and u comes from z divided by height.
                vUVs[i].y = (mesh.vertices[i].y - minY) / width;
                vUVs[i].x = (mesh.vertices[i].z - minZ) / height;
            }
        }
        return vUVs;
    }
  
    
    /// <summary>
    /// 生成一个平面的mesh，所有点都在xz平面上，
    /// 根据参数可以生成一个平面的镂空效果的平面
    /// 这个生成平面物体的中心点是所有点的几何中心
    /// 所有点构成的多边形必须是简单了，否则三角面会出问题
    /// </summary>
    /// <param name="_outsidePoly">构成平面主形状的所有点</param>
    /// <param name="_holes">构成镂空部分的所有点</param>
    /// <param name="height">平面的高度值，如果是地板，有参数y值来确定高度</param>
    /// <param name="reverse">是否反转平面反面，true为反面朝下显示，false为反面朝上显示</param>
    /// <param name="_name">反射的物体的名称</param>
    /// <param name="mat">显示平面的材质</param>
    /// <returns></returns>
    public static GameObject T_Plane(List<AnalyticGeometry2D.Point> _outsidePoly, List<List<AnalyticGeometry2D.Point>> _holes, float height, bool reverse = false, string _name = "T_Plane", Material mat = null)
    {
        // Converts the points to Vector2 with x kept and y kept, and converts each hole the same
        // way in order. The Vector2 overload then maps the 2D y onto world z.
        List<Vector2> _poly1 = new List<Vector2>();
        for (int i = 0; i < _outsidePoly.Count; ++i)
        {
            _poly1.Add(new Vector2(_outsidePoly[i].x, _outsidePoly[i].y));
        }
        List<List<Vector2>> _holes1 = new List<List<Vector2>>();
        for (int i = 0; i < _holes.Count; ++i)
        {
            List<Vector2> holei = new List<Vector2>();
            for (int j = 0; j < _holes[i].Count; ++j)
            {
                holei.Add(new Vector2(_holes[i][j].x, _holes[i][j].y));
            }
            _holes1.Add(holei);
        }

        // With an empty hole list, the Vector2 overload falls back to the hole-free plane builder.
        return T_Plane(_poly1, _holes1, height, reverse, _name, mat);


    }
    
    /// <summary>
    /// 生成一个平面的mesh，所有点都在xz平面上，
    /// 根据参数可以生成倒序的平面
    /// 这个生成平面物体的中心点是所有点的几何中心
    /// 所有点构成的多边形必须是简单了，否则三角面会出问题
    /// </summary>
    /// <param name="_poly">构成平面主形状的所有点</param>
    /// <param name="height">平面的高度值，如果是地板，有参数y值来确定高度</param>
    /// <param name="reverse">是否反转平面反面，true为反面朝下显示，false为反面朝上显示</param>
    /// <param name="_name">反射的物体的名称</param>
    /// <param name="mat">显示平面的材质</param>
    /// <returns></returns>
    public static GameObject T_Plane(List<AnalyticGeometry2D.Point> _poly, float height, bool reverse = false, string _name = "T_Plane", Material mat = null)
    {
        // Fewer than three points cannot form a face, so no GameObject is created and null is
        // returned.
        if (_poly == null || _poly.Count < 3)
        {
            return null;
        }
        List<Vector2> _poly1 = new List<Vector2>();
        for (int i = 0; i < _poly.Count; ++i)
        {
            _poly1.Add(new Vector2(_poly[i].x, _poly[i].y));
        }

        // A closing point that repeats the first point is dropped, leaving each corner in the list
        // exactly once.
        if (_poly1[0] == _poly1[_poly1.Count - 1])
        {
            _poly1.RemoveAt(_poly1.Count - 1);
        }

        GameObject obj = new GameObject(_name);
        MeshFilter filter = obj.AddComponent<MeshFilter>();
        MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
        Mesh _mesh = new Mesh()
        {
            name = _name
        };

        // The object sits at the polygon center at the given height, and vertices are stored
        // relative to that center. For example, a corner at (4,2) with center (3,1) becomes vertex
        // (1,0,1).
        Vector2 center = Polygon.CalcCenter(_poly1);
        obj.transform.position = new Vector3(center.x, height, center.y);
        List<Vector3> _mesh_vertex = new List<Vector3>();
        for (int i = 0; i < _poly1.Count; ++i)
        {
            _mesh_vertex.Add(new Vector3(_poly1[i].x - center.x, 0, _poly1[i].y - center.y));
        }


        _mesh.vertices = _mesh_vertex.ToArray();

      

        // Triangulate returns indices into _poly1, and these match _mesh_vertex because both lists
        // share the same order. flip is !reverse, so the default call reverses the ear clipper's
        // order, while reverse = true keeps it.
        _mesh.triangles = Triangulate(_poly1.ToArray(), !reverse);
        _mesh.RecalculateBounds();
        // Normals must exist before T_BuildUVW runs, because that method chooses each vertex's
        // projection from its normal.
        _mesh.RecalculateNormals();
        _mesh.RecalculateTangents();

        _mesh.uv = T_BuildUVW(_mesh, 1, 1, 1);


        filter.mesh = _mesh;

        // The collider uses the same Mesh instance as the filter, so later edits to the mesh
        // affect both.
        MeshCollider mc = obj.AddComponent<MeshCollider>();
        mc.sharedMesh = _mesh;
        // PolygonInfo receives the centered corner list itself, not a copy, together with the side
        // the plate is meant to show: down when reverse is set, up otherwise.
        PolygonInfo polyInfo = obj.AddComponent<PolygonInfo>();
        polyInfo.polygon = _mesh_vertex;
        if (reverse)
        {
            polyInfo.polyNormal = Vector3.down;
        }
        else
        {
            polyInfo.polyNormal = Vector3.up;
        }

        // A Unity object tests false when it is null, so without a material the renderer's
        // material is left unset.
        if (mat)
        {
            renderer.material = mat;
        }
        return obj;

    }

    public static GameObject T_Plane(List<DHEdge> _outsidePoly, List<List<DHEdge>> _holes, float height, bool reverse = false, string _name = "T_Plane", Material mat = null)
    {
        // Reads only each edge's p1, so the outline is the start points of the edges in list
        // order. Holes are read the same way before everything is handed to the Vector2 overload.
        List<Vector2> _poly1 = new List<Vector2>();
        for (int i = 0; i < _outsidePoly.Count; ++i)
        {
            _poly1.Add(new Vector2(_outsidePoly[i].p1.x, _outsidePoly[i].p1.y));
        }
        List<List<Vector2>> _holes1 = new List<List<Vector2>>();
        for (int i = 0; i < _holes.Count; ++i)
        {
            List<Vector2> holei = new List<Vector2>();
            for (int j = 0; j < _holes[i].Count; ++j)
            {
                holei.Add(new Vector2(_holes[i][j].p1.x, _holes[i][j].p1.y));
            }
            _holes1.Add(holei);
        }

        return T_Plane(_poly1, _holes1, height, reverse, _name, mat);
    }
    
    /// <summary>
    /// 根据不同起始位置，生成特定拉伸方向的拉伸物体
    /// </summary>
    /// <param name="_outPoly">拉伸轴平面上的多边形的面外轮廓点集</param>
    /// <param name="_holes">拉伸轴平面上的多边形的面内洞的点集</param>
    /// <param name="_thicknes">拉伸长度</param>
    /// <param name="mat">物体的材质</param>
    /// <returns></returns>
    public static GameObject T_Extrude(List<AnalyticGeometry2D.Point> _outPoly, List<List<AnalyticGeometry2D.Point>> _holes, float _thicknes, Material mat = null, string name = "t_mesh")
    {

        // A null hole list goes straight to O_Extrude. A non-null list, even an empty one, is
        // converted and passed to the Vector2 overload, which also sends an empty list to
        // O_Extrude.
        List<Vector2> _outPoly1 = new List<Vector2>(_outPoly.Count);
        for (int i = 0; i < _outPoly.Count; ++i)
        {
            _outPoly1.Add(new Vector2(_outPoly[i].x, _outPoly[i].y));
        }
        if (_holes == null)
        {

            return O_Extrude(_outPoly1.ToArray(), _thicknes, mat, name);

        }
        List<List<Vector2>> _holes1 = new List<List<Vector2>>();
        for (int i = 0; i < _holes.Count; ++i)
        {
            List<Vector2> holei = new List<Vector2>();
            for (int j = 0; j < _holes[i].Count; ++j)
            {
                holei.Add(new Vector2(_holes[i][j].x, _holes[i][j].y));
            }
            _holes1.Add(holei);
        }

        return T_Extrude(_outPoly1.ToArray(), _holes1, _thicknes, mat, name);

    }


    public static GameObject T_Extrude(Vector2[] _outPoly, List<List<Vector2>> _holes, float _thicknes, Material mat = null, string name = "t_mesh")
    {
        // Without holes the plain prism builder is used. Otherwise the solid is put together here
        // from outer walls, hole walls and two caps triangulated by Poly2Mesh.
        if (_holes == null || _holes.Count == 0)
        {
            return O_Extrude(_outPoly, _thicknes, mat, name);
        }
        //判断是否反向拉伸
        bool reverse = _thicknes < 0;

        // A negative thickness places the top ring below y 0. The reverse flag then mirrors the
        // index order of every wall and cap to suit.
        List<Vector2> _outPoly1 = new List<Vector2>(_outPoly);

        //求出多边形集径向点的坐标
        Vector2 center = Polygon.CalcCenter(_outPoly1);


        //为了计算mesh正确，首先需要多边形最终是逆时针方向，
        if (Polygon.Area(_outPoly1) > 0)
        {
            _outPoly1.Reverse();
        }
        // The center was taken before reordering and closing, so the repeated point does not
        // affect it. Closing the ring means a square gives five points, and the wall loop below
        // needs no wrap-around index.
        if (_outPoly1[0] != _outPoly1[_outPoly1.Count - 1])
        {
            _outPoly1.Add(_outPoly1[0]);
        }

        // Corners are shifted by the center so the mesh is built around the local origin; the
        // GameObject is moved to that same center below.
        for (int i = 0; i < _outPoly1.Count; ++i)
        {
            _outPoly1[i] -= center;
        }
        List<List<Vector2>> _holes1 = new List<List<Vector2>>();

        for (int i = 0; i < _holes.Count; ++i)
        {
            List<Vector2> holei = new List<Vector2>();
            for (int j = 0; j < _holes[i].Count; ++j)
            {
                // Holes are shifted by the outline's center, not their own, so they stay in the
                // same frame as the outline.
                holei.Add(_holes[i][j] - center);
            }
            //为了计算mesh正确，每个洞首先得是顺时针顺序的
            if (Polygon.Area(holei) < 0)
            {
                holei.Reverse();
            }
            // Each hole is closed like the outline, so its wall loop also produces count − 1
            // quads.
            if (holei[0] != holei[holei.Count - 1])
            {
                holei.Add(holei[0]);
            }
            _holes1.Add(holei);
        }
        GameObject o = new GameObject(name);

        // Translate starts from the origin, so the object ends at (center.x, 0, center.y) and the
        // extrusion starts at world y 0.
        o.transform.Translate(new Vector3(center.x, 0, center.y));
        MeshFilter mf = o.AddComponent<MeshFilter>();
        MeshRenderer mr = o.AddComponent<MeshRenderer>();
        List<Vector3> vecs = new List<Vector3>();
        List<int> indexs = new List<int>();
        Mesh mesh = new Mesh()
        {
            name = "T_Exrusion"
        };




        // Outline vertex layout: the bottom ring takes indices 0..n−1 and the top ring takes
        // n..2n−1, where n includes the closing point.
        for (int i = 0; i < _outPoly1.Count; ++i)
        {
            vecs.Add(new Vector3(_outPoly1[i].x, 0, _outPoly1[i].y));

        }


        for (int i = 0; i < _outPoly1.Count; ++i)
        {
            vecs.Add(new Vector3(_outPoly1[i].x, _thicknes, _outPoly1[i].y));

        }


        // One quad per edge. For example, a closed square has n = 5, and edge 0 gives triangles
        // (0,1,6) and (0,6,5).
        for (int i = 0; i < _outPoly1.Count - 1; ++i)
        {
            if (!reverse)
            {
                indexs.Add(i);
                indexs.Add(i + 1);
                indexs.Add(i + 1 + _outPoly1.Count);
                indexs.Add(i);
                indexs.Add(i + 1 + _outPoly1.Count);
                indexs.Add(i + _outPoly1.Count);
            }
            else
            {
                // The same two triangles with their corners listed in reverse order, which flips
                // both faces for a downward extrusion.
                indexs.Add(i + 1 + _outPoly1.Count);
                indexs.Add(i + 1);
                indexs.Add(i);
                indexs.Add(i + _outPoly1.Count);
                indexs.Add(i + 1 + _outPoly1.Count);
                indexs.Add(i);
            }
        }


        int index = 0;
        for (int j = 0; j < _holes1.Count; j++)
        {

            // index marks where this hole's bottom ring starts, since each hole's two rings are
            // appended after everything added so far; its walls use the same quad pattern as the
            // outline.
            index = vecs.Count;
            for (int i = 0; i < _holes1[j].Count; ++i)
            {
                vecs.Add(new Vector3(_holes1[j][i].x, 0, _holes1[j][i].y));

            }
            for (int i = 0; i < _holes1[j].Count; ++i)
            {
                vecs.Add(new Vector3(_holes1[j][i].x, _thicknes, _holes1[j][i].y));
            }

            for (int i = 0; i < _holes1[j].Count - 1; ++i)
            {
                if (!reverse)
                {
                    indexs.Add(index + i);
                    indexs.Add(index + i + 1);
                    indexs.Add(index + i + 1 + _holes1[j].Count);
                    indexs.Add(index + i);
                    indexs.Add(index + i + 1 + _holes1[j].Count);
                    indexs.Add(index + i + _holes1[j].Count);

                }
                else
                {
                    indexs.Add(index + i + 1 + _holes1[j].Count);
                    indexs.Add(index + i + 1);
                    indexs.Add(index + i);
                    indexs.Add(index + i + _holes1[j].Count);
                    indexs.Add(index + i + 1 + _holes1[j].Count);
                    indexs.Add(index + i);
                }
            }
        }

        // Poly2Mesh.Triangulate receives the centered, reordered outline and holes at y 0. It
        // returns both triangle indices and the vertex list (_vertexs) those indices refer to, and
        // the same index array is used for both caps.
        List<Vector3> mesh_vertex = new List<Vector3>();
        for (int i = 0; i < _outPoly1.Count; ++i)
        {

            mesh_vertex.Add(new Vector3(_outPoly1[i].x, 0, _outPoly1[i].y));
        }


        List<List<Vector3>> holes = new List<List<Vector3>>();
        for (int i = 0; i < _holes1.Count; ++i)
        {
            List<Vector3> hole = new List<Vector3>();
            for (int j = 0; j < _holes1[i].Count; ++j)
            {
                hole.Add(new Vector3(_holes1[i][j].x, 0, _holes1[i][j].y));
            }
            holes.Add(hole);
        }

        int[] triVt = Poly2Mesh.Triangulate(mesh_vertex, holes, out List<Vector3> _vertexs);

        List<int> tris = new List<int>(triVt);

        // The bottom cap uses the reversed order unless the extrusion goes downward, so it always
        // faces the opposite way from the top cap.
        if (!reverse)
        {
            tris.Reverse();
        }

        // The offset is vecs.Count taken before _vertexs is appended, which is exactly where the
        // cap's vertices will start. Swapping this loop with the next one would shift every index.
        for (int i = 0; i < tris.Count; ++i)
        {
            indexs.Add(tris[i] + vecs.Count);
        }

        for (int i = 0; i < _vertexs.Count; ++i)
        {
            vecs.Add(_vertexs[i]);
        }

        // A fresh copy of the unreversed indices is made for the top cap. Its offset again points
        // at the block appended right after it.
        tris = new List<int>(triVt);

        if (reverse)
        {
            tris.Reverse();
        }
        for (int i = 0; i < tris.Count; ++i)
        {
            indexs.Add(tris[i] + vecs.Count);
        }
        for (int i = 0; i < _vertexs.Count; ++i)
        {
            // Top cap vertices copy x and z from Poly2Mesh's list and lift them to the thickness.
            vecs.Add(new Vector3(_vertexs[i].x, _thicknes, _vertexs[i].z));
        }


        // The caps have their own vertices, separate from the wall rings, so RecalculateNormals
        // does not average cap normals with wall normals.
        mesh.vertices = vecs.ToArray();
        mesh.triangles = indexs.ToArray();
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        mesh.RecalculateTangents();
        mesh.uv = T_BuildUVW(mesh, 1, 1, 1);



        mf.mesh = mesh;

        MeshCollider mc = o.AddComponent<MeshCollider>();
        mc.sharedMesh = mesh;
        if (mat)
        {
            mr.material = mat;
        }



        return o;
    }


    /// <summary>
    /// 生成一个平面的mesh，所有点都在xz平面上，
    /// 根据参数可以生成一个平面的镂空效果的平面
    /// 这个生成平面物体的中心点是所有点的几何中心
    /// 所有点构成的多边形必须是简单了，否则三角面会出问题
    /// </summary>
    /// <param name="_outsidePoly">构成平面主形状的所有点</param>
    /// <param name="_holes">构成镂空部分的所有点</param>
    /// <param name="height">平面的高度值，如果是地板，有参数y值来确定高度</param>
    /// <param name="reverse">是否反转平面反面，true为反面朝下显示，false为反面朝上显示</param>
    /// <param name="_name">反射的物体的名称</param>
    /// <param name="mat">显示平面的材质</param>
    /// <returns></returns>
    public static GameObject T_Plane(List<Vector2> _outsidePoly, List<List<Vector2>> _holes, float height, bool reverse = false, string _name = "T_Plane", Material mat = null)
    {
        // Without holes this delegates to the simpler overload, which also attaches PolygonInfo;
        // the path with holes below does not attach it.
        if (_holes == null || _holes.Count == 0)
        {

            return T_Plane(_outsidePoly, height, reverse, _name, mat);
        }
        if (_outsidePoly == null || _outsidePoly.Count < 3)
        {
            return null;
        }
        List<Vector2> _poly1 = new List<Vector2>(_outsidePoly);

        GameObject obj = new GameObject(_name);
        MeshFilter filter = obj.AddComponent<MeshFilter>();
        MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
        Mesh _mesh = new Mesh()
        {
            name = _name
        };

        // Same placement as the other plate builders: the object sits at the polygon center and
        // the given height, and vertices are stored relative to it.
        Vector2 center = Polygon.CalcCenter(_poly1);
        obj.transform.position = new Vector3(center.x, height, center.y);
        List<Vector3> _mesh_vertex = new List<Vector3>();
        for (int i = 0; i < _poly1.Count; ++i)
        {
            _mesh_vertex.Add(new Vector3(_poly1[i].x - center.x, 0, _poly1[i].y - center.y));
        }



        //如果是顺时针，需要反转一下，顺时针下，好像只能向下拉伸
        if (Polygon.Area(_outsidePoly) > 0)
        {
            // Only the outer vertex list is reordered here; hole points keep their given order
            // when passed to Poly2Mesh.
            _mesh_vertex.Reverse();
        }

        if (_holes == null || _holes.Count == 0)
        {
            _mesh.vertices = _mesh_vertex.ToArray();
            _mesh.triangles = Triangulate(_outsidePoly.ToArray(), true);
        }
        else
        {
            List<List<Vector3>> holes = new List<List<Vector3>>();
            for (int i = 0; i < _holes.Count; ++i)
            {
                List<Vector3> hole = new List<Vector3>();
                for (int j = 0; j < _holes[i].Count; ++j)
                {
                    hole.Add(new Vector3(_holes[i][j].x - center.x, 0, _holes[i][j].y - center.y));
                }
                holes.Add(hole);
            }

            // Poly2Mesh returns its own vertex list, and that list, not _mesh_vertex, becomes the
            // mesh vertices, so the returned indices refer to _final_vertex.
            int[] data = Poly2Mesh.Triangulate(_mesh_vertex, holes, out List<Vector3> _final_vertex);
            if (reverse)
            {
                // Reversing the whole index array swaps the winding of every triangle when reverse
                // is set.
                Array.Reverse(data);
            }

            _mesh.vertices = _final_vertex.ToArray();
            _mesh.triangles = data;

        }
        _mesh.RecalculateBounds();
        _mesh.RecalculateNormals();
        _mesh.RecalculateTangents();

        _mesh.uv = T_BuildUVW(_mesh, 1, 1, 1);


        filter.mesh = _mesh;

        MeshCollider mc = obj.AddComponent<MeshCollider>();

        mc.sharedMesh = _mesh;

        if (mat)
        {
            renderer.material = mat;
        }
        return obj;

    }
    
    /// <summary>
    /// 生成一个平面的mesh，所有点都在xz平面上，不含任何洞
    /// 根据参数可以生成倒序的平面
    /// 这个生成平面物体的中心点是所有点的几何中心
    /// 所有点构成的多边形必须是简单了，否则三角面会出问题
    /// </summary>
    /// <param name="_poly">构成平面主形状的所有点</param>
    /// <param name="height">平面的高度值，如果是地板，有参数y值来确定高度</param>
    /// <param name="reverse">是否反转平面反面，true为反面朝下显示，false为反面朝上显示</param>
    /// <param name="_name">反射的物体的名称</param>
    /// <param name="mat">显示平面的材质</param>
    /// <returns></returns>
    public static GameObject T_Plane(List<Vector2> _poly, float height, bool reverse = false, string _name = "T_Plane", Material mat = null)
    {
        if (_poly == null || _poly.Count < 3)
        {
            return null;
        }

        // Copies the list so that removing a repeated closing point does not change the caller's
        // list. After that it follows the same steps as the AnalyticGeometry2D point overload,
        // including PolygonInfo.
        List<Vector2> _poly1 = new List<Vector2>(_poly);
        if (_poly1[0] == _poly1[_poly1.Count - 1])
        {
            _poly1.RemoveAt(_poly1.Count - 1);
        }
        GameObject obj = new GameObject(_name);
        MeshFilter filter = obj.AddComponent<MeshFilter>();
        MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
        Mesh _mesh = new Mesh()
        {
            name = _name
        };

        Vector2 center = Polygon.CalcCenter(_poly1);
        obj.transform.position = new Vector3(center.x, height, center.y);
        List<Vector3> _mesh_vertex = new List<Vector3>();
        for (int i = 0; i < _poly1.Count; ++i)
        {
            _mesh_vertex.Add(new Vector3(_poly1[i].x - center.x, 0, _poly1[i].y - center.y));
        }



        _mesh.vertices = _mesh_vertex.ToArray();
        _mesh.triangles = Triangulate(_poly1.ToArray(), !reverse);
        _mesh.RecalculateBounds();
        _mesh.RecalculateNormals();
        _mesh.RecalculateTangents();

        _mesh.uv = T_BuildUVW(_mesh, 1, 1, 1);


        filter.mesh = _mesh;

        MeshCollider mc = obj.AddComponent<MeshCollider>();
        mc.sharedMesh = _mesh;
        PolygonInfo polyInfo = obj.AddComponent<PolygonInfo>();
        polyInfo.polygon = _mesh_vertex;
        if (reverse)
        {
            polyInfo.polyNormal = Vector3.down;
        }
        else
        {
            polyInfo.polyNormal = Vector3.up;
        }

        if (mat)
        {
            renderer.material = mat;

        }
        return obj;

    }

    /// <summary>
    /// 为某个物体添加一个特定形状的拉伸,每次调用会新增一个物体
    /// 特定形状通过一个多边形来确定,默认在XY平面上生成拉伸物体
    /// </summary>
    /// <param name="_poly">拉伸轴平面上的多边形的面</param>
    /// <param name="t_thicknes">多边形的拉伸长度</param>
    /// <param name="mat">物体的材质</param>
    /// <returns></returns>
    public static GameObject O_Extrude(Vector2[] _poly, float t_thicknes, Material mat = null, string name = "t_mesh")
    {

        // The GameObject is placed at the 2D center mapped to (x, 0, z), while Ms_Extrude builds
        // the mesh around its own origin, so the prism keeps its outline's world position with its
        // bottom at y 0.
        Vector2 center = Polygon.CalcCenter(_poly);
        //创建一个拉伸物体
        GameObject o = new GameObject(name);
        o.transform.Translate(new Vector3(center.x, 0, center.y));

        Mesh v = Ms_Extrude(_poly, t_thicknes, name);

        MeshFilter mf = o.AddComponent<MeshFilter>();
        MeshCollider mc = o.AddComponent<MeshCollider>();
        MeshRenderer mr = o.AddComponent<MeshRenderer>();

        mf.mesh = v;
        mr.material = mat;

        // The collider and the filter share the one Mesh returned by Ms_Extrude.
        mc.sharedMesh = v;

        return o;

    }


    /// <summary>
    /// 生成拉伸的mesh网格数据
    /// </summary>
    /// <param name="_poly">拉伸轴平面上的多边形的面</param>
    /// <param name="t_thicknes">多边形的拉伸长度</param>
    /// <returns>返回拉伸的Mesh网格数据</returns>
    public static Mesh Ms_Extrude(Vector2[] _poly, float t_thicknes, string name = "t_mesh")
    {
        // Works on a copy of the outline: it is closed by repeating the first point, reversed when
        // Polygon.Area is positive, then shifted so its center sits at the origin.
        List<Vector2> _poly1 = new List<Vector2>(_poly);
        if (_poly1[0] != _poly1[_poly1.Count - 1])
        {
            _poly1.Add(_poly1[0]);
        }
        //如果是顺时针绘制的 需要反转
        if (Polygon.Area(_poly1) > 0)
        {
            _poly1.Reverse();
        }


        //求出多边形集径向点的坐标
        Vector2 center = Polygon.CalcCenter(_poly1);
        //然后将多边形坐标点都减去center，让多边形移到中心点
        for (int i = 0; i < _poly1.Count; ++i)
        {
            _poly1[i] -= center;
        }

        // A negative thickness mirrors the winding of the caps and sides to match the downward
        // prism.
        bool reverse = t_thicknes < 0;

        Mesh m = new Mesh()
        {
            name = name
        };

        // Layout: the bottom ring takes 0..n−1 at y 0, the top ring takes n..2n−1 at the
        // thickness, then come four fresh vertices per side; n includes the closing point.
        List<Vector3> mesh_vertex = new List<Vector3>();
        List<int> mesh_triangles = new List<int>();


        for (int i = 0; i < _poly1.Count; ++i)
        {

            mesh_vertex.Add(new Vector3(_poly1[i].x, 0, _poly1[i].y));
        }

        // The cap outline drops the closing point so the ear clipper sees each corner once. Its
        // indices 0..n−2 address the bottom ring directly and, offset by n, the top ring.
        List<Vector2> capPoly = new List<Vector2>(_poly1);
        capPoly.RemoveAt(capPoly.Count - 1);
        //求出第一个面的mesh信息
        int[] triVt = Triangulate(capPoly.ToArray(), reverse);

       

        for (int i = 0; i < triVt.Length; ++i)
        {
            mesh_triangles.Add(triVt[i]);


        }
        for (int i = 0; i < _poly1.Count; ++i)
        {

            mesh_vertex.Add(new Vector3(_poly1[i].x, t_thicknes, _poly1[i].y));
        }

        //求出第二个面的mesh信息
        triVt = Triangulate(capPoly.ToArray(), !reverse);

      
        
        // The top cap uses the opposite flip from the bottom cap, so the two caps face in opposite
        // directions.
        for (int i = 0; i < triVt.Length; ++i)
        {
            mesh_triangles.Add(triVt[i] + _poly1.Count);
        }

        //求出拉伸面的mesh信息
        for (int i = 0; i < _poly1.Count; ++i)
        {
            // Each side copies four vertices from the rings instead of reusing ring indices, so
            // RecalculateNormals gives each side face its own normal rather than averaging across
            // corners. Reads from mesh_vertex stay within the first 2n entries, which the appends
            // never change.
            int bottomIndex = i;
            // The modulo sends the last index back to corner 0.
            int nextBottomIndex = (i + 1) % _poly1.Count;
            int topIndex = bottomIndex + _poly1.Count;
            int nextTopIndex = nextBottomIndex + _poly1.Count;
            int Index = mesh_vertex.Count;
            mesh_vertex.Add(mesh_vertex[bottomIndex]);
            mesh_vertex.Add(mesh_vertex[nextBottomIndex]);
            mesh_vertex.Add(mesh_vertex[topIndex]);
            mesh_vertex.Add(mesh_vertex[nextTopIndex]);


            if (reverse)
            {
                mesh_triangles.Add(Index + 0);
                mesh_triangles.Add(Index + 2);
                mesh_triangles.Add(Index + 3);
                mesh_triangles.Add(Index + 0);
                mesh_triangles.Add(Index + 3);
                mesh_triangles.Add(Index + 1);


            }
            else
            {
                // Triangles (3,2,0) and (1,3,0) over the quad's bottom, next-bottom, top and
                // next-top vertices. The reverse branch lists the same two triangles in mirrored
                // order.
                mesh_triangles.Add(Index + 3);
                mesh_triangles.Add(Index + 2);
                mesh_triangles.Add(Index + 0);
                mesh_triangles.Add(Index + 1);
                mesh_triangles.Add(Index + 3);
                mesh_triangles.Add(Index + 0);
            }
        }

        m.vertices = mesh_vertex.ToArray();
        m.triangles = mesh_triangles.ToArray();
        m.RecalculateBounds();
        m.RecalculateNormals();
        m.RecalculateTangents();

        // UVs come last because T_BuildUVW depends on the normals calculated just above.
        m.uv = T_BuildUVW(m, 1, 1, 1);
        

        return m;

    }

    /// <summary>
    /// 将多边形进行三角化，此方法是原始方法
    /// 如果多边形是有洞部分的，解决不了问题
    /// </summary>
    /// <param name="m_points">按照顺序的多边形点集</param>
    /// <param name="flip">是否转向处理</param>
    /// <returns>返回三角化的所有点的集合，</returns>
    public static int[] Triangulate(Vector2[] m_points, bool flip = false)
    {
        // Ear clipping: V holds the remaining corner indices, and each pass tests three
        // consecutive corners. If they form an ear, the triangle is recorded and the middle corner
        // is removed. A simple polygon with n corners gives n − 2 triangles whose indices refer to
        // m_points.
        List<int> indicies = new List<int>();

        int n = m_points.Length;
        if (n < 3)
            return indicies.ToArray();

        int[] V = new int[n];
        // A positive shoelace area keeps the input order; otherwise V lists the corners backwards,
        // e.g. V = {3,2,1,0} for four points given the other way round. Either way V runs with
        // positive area.
        if (Area(m_points) > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        int nv = n;
        // count limits the attempts since the last removed ear to 2 × nv. If no ear is found in
        // that many steps, as with a self-intersecting outline, the loop stops and returns the
        // triangles found so far.
        int count = 2 * nv;
        for (int m = 0, v = nv - 1; nv > 2;)
        {
            if ((count--) <= 0)
                break;

            // u, v and w are consecutive positions in V and wrap to 0 past the end. v continues
            // from the previous middle corner, so the search keeps walking around the polygon.
            int u = v;
            if (nv <= u)
                u = 0;
            v = u + 1;
            if (nv <= v)
                v = 0;
            int w = v + 1;
            if (nv <= w)
                w = 0;

            if (Snip(u, v, w, nv, V, m_points))
            {
                int a, b, c, s, t;

                a = V[u];
                b = V[v];
                c = V[w];

                indicies.Add(a);
                indicies.Add(b);
                indicies.Add(c);

                m++;

                // Shifts the later entries down one slot to remove the ear tip from V, then resets
                // the attempt budget for the smaller polygon.
                for (s = v, t = v + 1; t < nv; s++, t++)
                    V[s] = V[t];

                nv--;
                count = 2 * nv;
            }
        }
        // flip reverses the whole list, which reverses each triangle's corner order and so its
        // facing.
        if (flip)
        {
            indicies.Reverse();
        }
        return indicies.ToArray();
    }
    
    /// <summary>
    /// 将多边形进行三角化，此方法更强大，可以处理有洞或者不规则的三角面
    /// </summary>
    /// <param name="vector3s">要求所有点都在指定的平面轴上</param>
    /// <param name="axis">进行三角化的轴上绘制</param>
    /// <param name="flip">是否转向处理</param>
    /// <returns>返回的是所有三角面的点的集合</returns>
    public static int[] Triangulate(List<Vector3> vector3s, EnumList.AxisPlane axis, bool flip = false)
    {
        // Projects each point onto the chosen axis plane, with YZ using z as the 2D x, and runs
        // the ear clipper above on the result. The input must therefore be a single simple outline
        // in that plane.
        Vector2[] m_points = new Vector2[vector3s.Count];
        switch (axis)
        {
            case EnumList.AxisPlane.XY:
                for (int i = 0; i < m_points.Length; ++i)
                {
                    m_points[i] = new Vector2(vector3s[i].x, vector3s[i].y);
                }
                break;
            case EnumList.AxisPlane.XZ:
                for (int i = 0; i < m_points.Length; ++i)
                {
                    m_points[i] = new Vector2(vector3s[i].x, vector3s[i].z);
                }
                break;
            case EnumList.AxisPlane.YZ:
                for (int i = 0; i < m_points.Length; ++i)
                {
                    m_points[i] = new Vector2(vector3s[i].z, vector3s[i].y);
                }
                break;
        }
        return Triangulate(m_points, flip);
    }
    
    /// <summary>
    /// 计算多边形的面积
    /// </summary>
    /// <param name="m_points">多边形所有点集合</param>
    /// <returns>返回浮点值的面积</returns>
    private static float Area(Vector2[] m_points)
    {

        // Shoelace formula: half the sum of x_p·y_q − y_p·x_q over each edge. For
        // (0,0),(1,0),(1,1),(0,1) the terms are 0, 1, 1 and 0, giving area 1; the same square
        // listed the other way gives −1.
        float area = 0.0f;
        if (m_points.Length < 3)
        {
            return 0;
        }
        for (int p = 0; p < m_points.Length; p++)
        {
            int q = (p + 1) % m_points.Length;
            area += m_points[p].x * m_points[q].y - m_points[p].y * m_points[q].x;
        }
        return (area * 0.5f);
    }

    private static bool Snip(int u, int v, int w, int n, int[] V, Vector2[] m_points)
    {
        int p;
        // Accepts corners u, v, w as an ear when the cross product (B−A)×(C−A) is at least
        // Mathf.Epsilon, a left turn, and no other remaining corner lies inside or on the
        // triangle. For A(0,0), B(1,0), C(0,1) the cross product is 1, a convex corner.
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;

        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w)) continue;
            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }
        return true;
    }

    private static bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        // Edge vectors of the triangle (a = C−B, b = A−C, c = B−A) and the vectors from each
        // corner to P.
        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;


        // P counts as inside when it lies to the left of, or on, all three edges, so a point on an
        // edge or at a corner also blocks the ear.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }


    /// <summary>
    /// 生成XY平面mesh的UV坐标
    /// </summary>
    /// <param name="mesh">UV坐标的来源</param>
    /// <param name="uvSize">纹理的大小</param>
    /// <param name="offset">默认偏移值</param>
    /// <param name="angle">在XY平面上的偏移角度</param>
    /// <param name="alignment">纹理的对齐方式</param>
    /// <param name="vertical">是否垂直，在XY平面上时为true</param>
    /// <returns>返回生成的UV坐标点</returns>
    public static Vector2[] T_BuildUV(Mesh mesh, Vector2 uvSize, Vector2 offset, float angle = 0, EnumList.AlignmentType alignment = EnumList.AlignmentType.CenterCenter, bool vertical = false)
    {

        // Half the texture size, which the center alignments subtract after measuring from the
        // bounds center.
        float width = uvSize.x / 2;
        float height = uvSize.y / 2;

        // Planar mapping: u always comes from x, and v comes from y when vertical is set or from z
        // otherwise. Left, center and right anchor u at the bounds min, center or max; bottom,
        // center and up do the same for v, with the max and center anchors measuring from the
        // anchor back toward the vertex. Each result is divided by uvSize, so one texture repeat
        // spans uvSize world units.
        Vector2[] vUVs = new Vector2[mesh.vertices.Length];

        Vector3[] vs = mesh.vertices;
        switch (alignment)
        {
            case EnumList.AlignmentType.LeftUp:
                {
                    for (int i = 0; i < mesh.vertices.Length; ++i)
                    {
                        // Example: with bounds min.x −2, vertex x 1, offset 0 and uvSize.x 2, the
                        // result is u = 1.5.
                        vUVs[i].x = (vs[i].x - mesh.bounds.min.x - offset.x) / uvSize.x;
                        if (vertical)
                        {
                            vUVs[i].y = (mesh.bounds.max.y - vs[i].y + offset.y) / uvSize.y;
                        }
                        else
                            vUVs[i].y = (mesh.bounds.max.z - vs[i].z + offset.y) / uvSize.y;
                    }
                }
                break;
            case EnumList.AlignmentType.LeftCenter:
                {
                    for (int i = 0; i < mesh.vertices.Length; ++i)
                    {
                        vUVs[i].x = (vs[i].x - mesh.bounds.min.x - offset.x) / uvSize.x;
                        if (vertical)
                        {
                            vUVs[i].y = (mesh.bounds.center.y - vs[i].y - height + offset.y) / uvSize.y;
                        }
                        else
                            vUVs[i].y = (mesh.bounds.center.z - vs[i].z - height + offset.y) / uvSize.y;
                    }
                }
                break;
            case EnumList.AlignmentType.LeftBottom:
                {
                    for (int i = 0; i < mesh.vertices.Length; ++i)
                    {
                        vUVs[i].x = (vs[i].x - mesh.bounds.min.x - offset.x) / uvSize.x;
                        if (vertical)
                        {
                            vUVs[i].y = (vs[i].y - mesh.bounds.min.y - offset.y) / uvSize.y;
                        }
                        else
                            vUVs[i].y = (vs[i].z - mesh.bounds.min.z - offset.y) / uvSize.y;
                    }
                }
                break;
            case EnumList.AlignmentType.CenterUp:
                {
                    for (int i = 0; i < mesh.vertices.Length; ++i)
                    {
                        vUVs[i].x = (mesh.bounds.center.x - vs[i].x - width + offset.x) / uvSize.x;
                        if (vertical)
                        {
                            vUVs[i].y = (mesh.bounds.max.y - vs[i].y + offset.y) / uvSize.y;
                        }
                        else
                            vUVs[i].y = (mesh.bounds.max.z - vs[i].z + offset.y) / uvSize.y;
                    }
                }
                break;
            case EnumList.AlignmentType.CenterCenter:
                {
                    for (int i = 0; i < mesh.vertices.Length; ++i)
                    {
                        // Example: with bounds center 0, vertex x 1, uvSize.x 2 (so width 1) and
                        // offset 0, the result is u = (0 − 1 − 1)/2 = −1.
                        vUVs[i].x = (mesh.bounds.center.x - vs[i].x - width + offset.x) / uvSize.x;
                        if (vertical)
                        {
                            vUVs[i].y = (mesh.bounds.center.y - vs[i].y - height + offset.y) / uvSize.y;
                        }
                        else
                            vUVs[i].y = (mesh.bounds.center.z - vs[i].z - height + offset.y) / uvSize.y;
                    }
                }
                break;
            case EnumList.AlignmentType.CenterBottom:
                {
                    for (int i = 0; i < mesh.vertices.Length; ++i)
                    {
                        vUVs[i].x = (mesh.bounds.center.x - vs[i].x - width + offset.x) / uvSize.x;
                        if (vertical)
                        {
                            vUVs[i].y = (vs[i].y - mesh.bounds.min.y - offset.y) / uvSize.y;
                        }
                        else
                            vUVs[i].y = (vs[i].z - mesh.bounds.min.z - offset.y) / uvSize.y;
                    }
                }
                break;
            case EnumList.AlignmentType.RightUp:
                {
                    for (int i = 0; i < mesh.vertices.Length; ++i)
                    {
                        vUVs[i].x = (mesh.bounds.max.x - vs[i].x + offset.x) / uvSize.x;
                        if (vertical)
                        {
                            vUVs[i].y = (mesh.bounds.max.y - vs[i].y + offset.y) / uvSize.y;
                        }
                        else
                            vUVs[i].y = (mesh.bounds.max.z - vs[i].z + offset.y) / uvSize.y;
                    }
                }
                break;
            case EnumList.AlignmentType.RightCenter:
                {
                    for (int i = 0; i < mesh.vertices.Length; ++i)
                    {
                        vUVs[i].x = (mesh.bounds.max.x - vs[i].x + offset.x) / uvSize.x;
                        if (vertical)
                        {
                            vUVs[i].y = (mesh.bounds.center.y - vs[i].y - height + offset.y) / uvSize.y;
                        }
                        else
                            vUVs[i].y = (mesh.bounds.center.z - vs[i].z - height + offset.y) / uvSize.y;
                    }
                }
                break;
            case EnumList.AlignmentType.RightBottom:
                {
                    for (int i = 0; i < mesh.vertices.Length; ++i)
                    {
                        vUVs[i].x = (mesh.bounds.max.x - vs[i].x + offset.x) / uvSize.x;
                        if (vertical)
                        {
                            vUVs[i].y = (vs[i].y - mesh.bounds.min.y - offset.y) / uvSize.y;
                        }
                        else
                            vUVs[i].y = (vs[i].z - mesh.bounds.min.z - offset.y) / uvSize.y;
                    }
                }
                break;
        }

        
        // Rotations under half a degree either way are skipped, and the UVs are returned
        // unchanged.
        if (Mathf.Abs(angle) < 0.5f)
        {
            return vUVs;
        }

        // Quaternion.Euler takes degrees, and the rotation is about z, so each UV turns around
        // (0,0) in the uv plane. The multiplication turns each Vector2 into a Vector4 with z and w
        // at 0 and back again, keeping only x and y.
        Matrix4x4 quar = Matrix4x4.Rotate(Quaternion.Euler(0, 0, angle));

        for (int i = 0; i < vUVs.Length; ++i)
        {
            vUVs[i] = quar * vUVs[i];
        }
        return vUVs;
    }

    
   /// <summary>
   /// 用在DIY座椅中的默认建模中T_Extrude的实现方法，主要多了UV坐标处理临时修改
   /// </summary>
   /// <param name="_outPoly"></param>
   /// <param name="_holes"></param>
   /// <param name="_thicknes"></param>
   /// <param name="mat"></param>
   /// <param name="name"></param>
   /// <returns></returns>

    public static GameObject T_Extrude_YiGui(Vector2[] _outPoly, List<List<Vector2>> _holes, float _thicknes, Material mat = null, string name = "t_mesh")
    {
        // Same construction as the Vector2 T_Extrude overload, except that the GameObject stays at
        // the world origin instead of moving to the center, no MeshCollider is added, and UVs come
        // from T_BuildUVW_YiGui with a factor of 1.5.
        if (_holes == null || _holes.Count == 0)
        {
            return O_Extrude(_outPoly, _thicknes, mat, name);
        }
        //判断是否反向拉伸
        bool reverse = _thicknes < 0;

        List<Vector2> _outPoly1 = new List<Vector2>(_outPoly);

        //求出多边形集径向点的坐标
        Vector2 center = Polygon.CalcCenter(_outPoly1);


        //为了计算mesh正确，首先需要多边形最终是逆时针方向，
        if (Polygon.Area(_outPoly1) > 0)
        {
            _outPoly1.Reverse();
        }
        if (_outPoly1[0] != _outPoly1[_outPoly1.Count - 1])
        {
            _outPoly1.Add(_outPoly1[0]);
        }

        for (int i = 0; i < _outPoly1.Count; ++i)
        {
            _outPoly1[i] -= center;
        }
        List<List<Vector2>> _holes1 = new List<List<Vector2>>();

        for (int i = 0; i < _holes.Count; ++i)
        {
            List<Vector2> holei = new List<Vector2>();
            for (int j = 0; j < _holes[i].Count; ++j)
            {
                holei.Add(_holes[i][j] - center);
            }
            //为了计算mesh正确，每个洞首先得是顺时针顺序的
            if (Polygon.Area(holei) < 0)
            {
                holei.Reverse();
            }
            if (holei[0] != holei[holei.Count - 1])
            {
                holei.Add(holei[0]);
            }
            _holes1.Add(holei);
        }
        GameObject o = new GameObject(name);
        MeshFilter mf = o.AddComponent<MeshFilter>();
        MeshRenderer mr = o.AddComponent<MeshRenderer>();
        List<Vector3> vecs = new List<Vector3>();
        List<int> indexs = new List<int>();
        Mesh mesh = new Mesh()
        {
            name = "T_Exrusion"
        };




        for (int i = 0; i < _outPoly1.Count; ++i)
        {
            vecs.Add(new Vector3(_outPoly1[i].x, 0, _outPoly1[i].y));

        }


        for (int i = 0; i < _outPoly1.Count; ++i)
        {
            vecs.Add(new Vector3(_outPoly1[i].x, _thicknes, _outPoly1[i].y));

        }


        for (int i = 0; i < _outPoly1.Count - 1; ++i)
        {
            if (!reverse)
            {
                indexs.Add(i);
                indexs.Add(i + 1);
                indexs.Add(i + 1 + _outPoly1.Count);
                indexs.Add(i);
                indexs.Add(i + 1 + _outPoly1.Count);
                indexs.Add(i + _outPoly1.Count);
            }
            else
            {
                indexs.Add(i + 1 + _outPoly1.Count);
                indexs.Add(i + 1);
                indexs.Add(i);
                indexs.Add(i + _outPoly1.Count);
                indexs.Add(i + 1 + _outPoly1.Count);
                indexs.Add(i);
            }
        }


        int index = 0;
        for (int j = 0; j < _holes1.Count; j++)
        {

            index = vecs.Count;
            for (int i = 0; i < _holes1[j].Count; ++i)
            {
                vecs.Add(new Vector3(_holes1[j][i].x, 0, _holes1[j][i].y));

            }
            for (int i = 0; i < _holes1[j].Count; ++i)
            {
                vecs.Add(new Vector3(_holes1[j][i].x, _thicknes, _holes1[j][i].y));
            }

            for (int i = 0; i < _holes1[j].Count - 1; ++i)
            {
                if (!reverse)
                {
                    indexs.Add(index + i);
                    indexs.Add(index + i + 1);
                    indexs.Add(index + i + 1 + _holes1[j].Count);
                    indexs.Add(index + i);
                    indexs.Add(index + i + 1 + _holes1[j].Count);
                    indexs.Add(index + i + _holes1[j].Count);

                }
                else
                {
                    indexs.Add(index + i + 1 + _holes1[j].Count);
                    indexs.Add(index + i + 1);
                    indexs.Add(index + i);
                    indexs.Add(index + i + _holes1[j].Count);
                    indexs.Add(index + i + 1 + _holes1[j].Count);
                    indexs.Add(index + i);
                }
            }
        }

        List<Vector3> mesh_vertex = new List<Vector3>();
        for (int i = 0; i < _outPoly1.Count; ++i)
        {

            mesh_vertex.Add(new Vector3(_outPoly1[i].x, 0, _outPoly1[i].y));
        }


        List<List<Vector3>> holes = new List<List<Vector3>>();
        for (int i = 0; i < _holes1.Count; ++i)
        {
            List<Vector3> hole = new List<Vector3>();
            for (int j = 0; j < _holes1[i].Count; ++j)
            {
                hole.Add(new Vector3(_holes1[i][j].x, 0, _holes1[i][j].y));
            }
            holes.Add(hole);
        }

        // Poly2Mesh's index array is used twice. It is reversed for the bottom cap unless the
        // extrusion goes downward, and each use is offset by the vertex count taken just before
        // its block is appended.
        int[] triVt = Poly2Mesh.Triangulate(mesh_vertex, holes, out List<Vector3> _vertexs);

        List<int> tris = new List<int>(triVt);

        if (!reverse)
        {
            tris.Reverse();
        }

        for (int i = 0; i < tris.Count; ++i)
        {
            indexs.Add(tris[i] + vecs.Count);
        }

        for (int i = 0; i < _vertexs.Count; ++i)
        {
            vecs.Add(_vertexs[i]);
        }

        tris = new List<int>(triVt);

        if (reverse)
        {
            tris.Reverse();
        }
        for (int i = 0; i < tris.Count; ++i)
        {
            indexs.Add(tris[i] + vecs.Count);
        }
        for (int i = 0; i < _vertexs.Count; ++i)
        {
            vecs.Add(new Vector3(_vertexs[i].x, _thicknes, _vertexs[i].z));
        }


        mesh.vertices = vecs.ToArray();
        mesh.triangles = indexs.ToArray();
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        mesh.RecalculateTangents();
        // The extra factor of 1.5 scales UVs only on vertices whose normal lies exactly along ±Z
        // or ±X.
        mesh.uv = T_BuildUVW_YiGui(mesh, 1, 1, 1,1.5f);



        mf.mesh = mesh;


        if (mat)
        {
            mr.material = mat;
        }



        return o;
    }
    /// <summary>
    /// 用在DIY座椅中的默认建模中O_Extrude的实现方法，主要多了UV坐标处理临时修改
    /// </summary>
    /// <param name="_poly"></param>
    /// <param name="t_thicknes"></param>
    /// <param name="mat"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject O_Extrude_New_YiGui(Vector2[] _poly, float t_thicknes, Material mat = null, Material mat1 = null,string name = "t_mesh")
    {

        Vector2 center = Polygon.CalcCenter(_poly);
        //创建一个拉伸物体
        GameObject o = MonoBehaviour.Instantiate(Resources.Load("Prefabs/Diy/BanJianGo") as GameObject);
        // The prefab instance loaded from Resources is placed at the world origin and takes the
        // given name.
        o.transform.position = Vector3.zero;
        o.name = name;

        Mesh v;
        v = Ms_Extrude_TB_YiGui(_poly, t_thicknes, name);
        // The mesh is attached through a newly added MeshFilter and MeshRenderer on the instance;
        // no collider is added here.
        MeshFilter mf = o.transform.gameObject.AddComponent<MeshFilter>();
        MeshRenderer mr = o.transform.gameObject.AddComponent<MeshRenderer>();

        mf.mesh = v;
        mr.material = mat;
        // For the name tested here, the passed material itself is switched to alpha blending
        // (source alpha over one minus source alpha), with depth writes off, render queue 3000 and
        // a color whose alpha is 0. Every renderer that shares that material changes too.
        if (name == "玻璃")
        {
            mat.SetFloat("_Mode", 3);
            mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            mat.SetInt("_ZWrite", 0);
            mat.DisableKeyword("_ALPHATEST_ON");
            mat.EnableKeyword("_ALPHABLEND_ON");
            mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            mat.renderQueue = 3000;
            mat.SetColor("_Color", new Color(255, 255, 255, 0));
        }

        return o;

    }

    /// <summary>
    /// 用在DIY座椅中的默认建模中Ms_Extrude的实现方法，主要多了UV坐标处理临时修改
    /// </summary>
    /// <param name="_poly"></param>
    /// <param name="t_thicknes"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Mesh Ms_Extrude_TB_YiGui(Vector2[] _poly, float t_thicknes, string name = "t_mesh")
    {
        // Builds the same prism as Ms_Extrude: it closes, reorders and centers a copy of the
        // outline, then adds two capped rings and four fresh vertices per side. UVs come from
        // T_BuildUVW_YiGui with a factor of 1.5.
        List<Vector2> _poly1 = new List<Vector2>(_poly);
        if (_poly1[0] != _poly1[_poly1.Count - 1])
        {
            _poly1.Add(_poly1[0]);
        }
        //如果是顺时针绘制的 需要反转
        if (Polygon.Area(_poly1) > 0)
        {
            _poly1.Reverse();
        }


        //求出多边形集径向点的坐标
        Vector2 center = Polygon.CalcCenter(_poly1);
        //然后将多边形坐标点都减去center，让多边形移到中心点
        for (int i = 0; i < _poly1.Count; ++i)
        {
            _poly1[i] -= center;
        }

        bool reverse = t_thicknes < 0;

        Mesh m = new Mesh()
        {
            name = name
        };

        List<Vector3> mesh_vertex = new List<Vector3>();
        List<Vector3> ring_vertex = new List<Vector3>();
        List<int> mesh_triangles = new List<int>();


        for (int i = 0; i < _poly1.Count; ++i)
        {

            mesh_vertex.Add(new Vector3(_poly1[i].x, 0, _poly1[i].y));
        }

        List<Vector2> capPoly = new List<Vector2>(_poly1);
        capPoly.RemoveAt(capPoly.Count - 1);
        //求出第一个面的mesh信息
        int[] triVt = Triangulate(capPoly.ToArray(), reverse);



        for (int i = 0; i < triVt.Length; ++i)
        {
            mesh_triangles.Add(triVt[i]);


        }
        for (int i = 0; i < _poly1.Count; ++i)
        {

            mesh_vertex.Add(new Vector3(_poly1[i].x, t_thicknes, _poly1[i].y));
        }

        //求出第二个面的mesh信息
        triVt = Triangulate(capPoly.ToArray(), !reverse);



        for (int i = 0; i < triVt.Length; ++i)
        {
            mesh_triangles.Add(triVt[i] + _poly1.Count);
        }

        // ring_vertex holds a clean copy of both rings, so the side quads read from it while
        // mesh_vertex keeps growing.
        for (int i = 0; i < _poly1.Count; ++i)
        {
            ring_vertex.Add(new Vector3(_poly1[i].x, 0, _poly1[i].y));

        }
        for (int i = 0; i < _poly1.Count; ++i)
        {
            ring_vertex.Add(new Vector3(_poly1[i].x, t_thicknes, _poly1[i].y));
        }
       
        //求出拉伸面的mesh信息
        for (int i = 0; i < _poly1.Count; ++i)
        {
            int bottomIndex = i;
            int nextBottomIndex = (i + 1) % _poly1.Count;
            int topIndex = bottomIndex + _poly1.Count;
            int nextTopIndex = nextBottomIndex + _poly1.Count;
            int Index = mesh_vertex.Count;
            mesh_vertex.Add(ring_vertex[bottomIndex]);
            mesh_vertex.Add(ring_vertex[nextBottomIndex]);
            mesh_vertex.Add(ring_vertex[topIndex]);
            mesh_vertex.Add(ring_vertex[nextTopIndex]);


            // Winding matches Ms_Extrude: the triangle order is mirrored when the thickness is
            // negative.
            if (reverse)
            {
                mesh_triangles.Add(Index + 0);
                mesh_triangles.Add(Index + 2);
                mesh_triangles.Add(Index + 3);
                mesh_triangles.Add(Index + 0);
                mesh_triangles.Add(Index + 3);
                mesh_triangles.Add(Index + 1);


            }
            else
            {
                mesh_triangles.Add(Index + 3);
                mesh_triangles.Add(Index + 2);
                mesh_triangles.Add(Index + 0);
                mesh_triangles.Add(Index + 1);
                mesh_triangles.Add(Index + 3);
                mesh_triangles.Add(Index + 0);
            }
        }

        m.vertices = mesh_vertex.ToArray();
        m.triangles = mesh_triangles.ToArray();
        m.RecalculateBounds();
        m.RecalculateNormals();
        m.RecalculateTangents();

        m.uv = T_BuildUVW_YiGui(m, 1, 1, 1,1.5f);


        return m;

    }
    /// <summary>
    /// 用在DIY座椅中的默认建模中T_BuildUVW的实现方法，临时修改UV坐标
    /// </summary>
    /// <param name="mesh"></param>
    /// <param name="length"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static Vector2[] T_BuildUVW_YiGui(Mesh mesh, float length, float width, float height,float dev)
    {
        // Works like T_BuildUVW, but first catches normals that lie exactly along ±Z or ±X; these
        // use the x–z projection scaled by dev. For example, with length 1 and dev 1.5, a vertex 2
        // units past minX gets u = 3.
        Vector2[] vUVs = new Vector2[mesh.vertices.Length];

        float minX = mesh.bounds.min.x;
        float minY = mesh.bounds.min.y;
        float minZ = mesh.bounds.min.z;

        // Vector3.Angle returns 0 to 180, so the exact comparisons match only normals that are
        // exactly parallel or opposite to the axis. Slightly tilted normals fall through to the
        // same 45-degree tests as in T_BuildUVW.
        for (int i = 0; i < mesh.vertexCount; i++)
        {
            //前后面
            if (Vector3.Angle(mesh.normals[i], Vector3.forward) == 0 || Vector3.Angle(mesh.normals[i], Vector3.forward) == 180 || Vector3.Angle(mesh.normals[i], Vector3.forward) == -180 )
            {
                vUVs[i].x = (mesh.vertices[i].x - minX) / length * dev;
                vUVs[i].y = (mesh.vertices[i].z - minZ) / width * dev;
            }
            else if (Vector3.Angle(mesh.normals[i], Vector3.right) == 0 || Vector3.Angle(mesh.normals[i], Vector3.right) == 180 || Vector3.Angle(mesh.normals[i], Vector3.right) == -180)
            {
                vUVs[i].x = (mesh.vertices[i].x - minX) / length * dev;
                vUVs[i].y = (mesh.vertices[i].z - minZ) / width * dev;
            }
            //上下面
            else if (Vector3.Angle(mesh.normals[i], Vector3.up) < 45 || Vector3.Angle(mesh.normals[i], Vector3.down) < 45)
            {

                vUVs[i].x = (mesh.vertices[i].x - minX) / length;
                vUVs[i].y = (mesh.vertices[i].z - minZ) / width;

            }
            else if (Vector3.Angle(mesh.normals[i], Vector3.forward) < 45 || Vector3.Angle(mesh.normals[i], Vector3.back) < 45)
            {
                vUVs[i].x = (mesh.vertices[i].x - minX) / length;
                vUVs[i].y = (mesh.vertices[i].y - minY) / height;
            }
            else
            {
                vUVs[i].y = (mesh.vertices[i].y - minY) / width;
                vUVs[i].x = (mesh.vertices[i].z - minZ) / height;
            }
        }
        return vUVs;
    }
    /// <summary>
    /// 该方法用于对DIY模型中凳脚的建模
    /// </summary>
    /// <param name="_path"></param>
    /// <param name="profile"></param>
    /// <param name="mat"></param>
    /// <param name="loftingPositiveDir"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject T_LoftingForDJT(Vector3[] _path, Vector2[] profile, Material mat, Vector3 loftingPositiveDir, string name = "t_mesh")
    {


        // Sweeps the 2D profile along the polyline path. The profile is turned to follow each
        // segment, and two rings are placed at that segment's ends. Neighbouring rings are then
        // cut to a mitre plane at each joint so the segments meet. The path is copied so the
        // caller's array is not shifted.
        Vector3[] path = new Vector3[_path.Length];
        for (int i = 0; i < _path.Length; ++i)
        {
            path[i] = _path[i];
        }


        // Set when the profile's first and last points are within 0.01 of each other. The repeated
        // point is then dropped from verticesCount, and the side quads wrap around the profile.
        bool ifPathClose = false;     //截面是否首尾相连

        // Stays true only when the path's first and last points are within 0.01 of each other. In
        // that case the sweep joins back to its start and gets no caps.
        bool ifPathOpen = true;       //loft是否为闭合的

        int counter = 0;

        // Tracks the direction the profile currently sweeps along. It starts at +Y, the normal of
        // the xz plane the profile is laid in, and is rotated together with the profile.
        Vector3 currentVector = Vector3.up;   

        GameObject loftObject = new GameObject(name);
        MeshFilter meshFilter = loftObject.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = loftObject.AddComponent<MeshRenderer>();

        Mesh mesh = new Mesh();
        mesh.name = "T_lofting";

        List<Vector3> currentProf = new List<Vector3>();
        List<Vector3> Vertexes = new List<Vector3>();
        List<Vector3> DealedVertexes = new List<Vector3>();
        List<Vector3> MitredVertexes = new List<Vector3>();
        List<int> Triangles = new List<int>();

        int verticesCount = profile.Length;

        if (Vector2.Distance(profile[0], profile[verticesCount - 1]) < 0.01f)
        {
            ifPathClose = true;
            verticesCount--;
        }

        // Returns null when the path or the profile has fewer than two points; the GameObject
        // created above is not destroyed.
        if (path.Length < 2)
        {
            return null;
        }

        if (profile.Length < 2)
        {
            return null;
        }

        for (int i = 0; i < verticesCount; ++i)              //构造横截面
        {
            currentProf.Add(new Vector3(profile[i].x, 0, profile[i].y));
        }

        // The path is shifted so its center sits at the origin, and the object is moved to that
        // center, so all vertices are local to it.
        Vector3 pathCenter = AnalyticGeometry3D.CalcCenter(path);

        for (int i = 0; i < path.Length; ++i)
        {
            path[i] -= pathCenter;
        }

        loftObject.transform.position += pathCenter;

        // Turns the profile so its first edge, from point 0 to point 1, lines up with
        // loftingPositiveDir, and rotates currentVector by the same matrix so both stay in step.
        // This is skipped when the normalized directions are already within 0.01.
        Vector3 targetVector = currentProf[1] - currentProf[0];

        if (Vector3.Distance(targetVector.normalized, loftingPositiveDir.normalized) > 0.01f)
        {
            Matrix4x4 alignMatrix = Matrix4x4.Rotate(Quaternion.FromToRotation(targetVector, loftingPositiveDir));
            currentVector = alignMatrix * currentVector;

            for (int i = 0; i < verticesCount; ++i)
            {
                currentProf[i] = alignMatrix * currentProf[i];
            }
        }


        int[] startCapTriangles = null;
        int[] endCapTriangles = null;

        // A path whose ends are more than 0.01 apart gets caps, but only when the profile is
        // closed. The caps come from the 2D profile, and the end cap uses flipped order so it
        // faces the other way.
        if (Vector3.Distance(path[0], path[path.Length - 1]) > 0.01f)
        {
            ifPathOpen = false;

            if (ifPathClose)
            {
                List<Vector2> _poly = new List<Vector2>();

                for (int i = 0; i < verticesCount; ++i)
                {
                    _poly.Add(profile[i]);
                }

                startCapTriangles = Triangulate(_poly.ToArray());
                endCapTriangles = Triangulate(_poly.ToArray(), true);

            }
        }


        Vector3 positiveDir = loftingPositiveDir.normalized;

        for (int i = 0; i < path.Length - 1; ++i)
        {
            Vector3 segment = path[i + 1] - path[i];


            Quaternion segmentTurn;
            // Rotates the profile from the previous sweep direction to this segment. When the two
            // directions are exactly opposite, the vectors alone do not fix FromToRotation's axis;
            // if loftingPositiveDir points straight up, this case uses a half turn about Y, the
            // quaternion (0,1,0,0), instead.
            if (Vector3.Angle(currentVector, segment) == 180 && positiveDir.y == 1)
            {
                segmentTurn = new Quaternion(0, 1, 0, 0);
            }
            else
            {
                segmentTurn = Quaternion.FromToRotation(currentVector, segment);
            }
            Matrix4x4 segmentTurnMatrix = Matrix4x4.Rotate(segmentTurn);

            for (int j = 0; j < verticesCount; ++j)
            {
                // The rotations build on each other, so the profile's orientation carries over
                // from one segment to the next.
                currentProf[j] = segmentTurnMatrix * currentProf[j];
            }
            currentVector = segmentTurnMatrix * currentVector;

            // This offset puts profile point 0 on path[i]; endOffset does the same for path[i + 1].
            // Each segment therefore adds two rings of verticesCount points to Vertexes.
            Vector3 startOffset = path[i] - currentProf[0];
            Vector3 endOffset = path[i + 1] - currentProf[0];


            for (int j = 0; j < verticesCount; j++)
            {
                Vertexes.Add(currentProf[j] + startOffset);
            }

            for (int j = 0; j < verticesCount; j++)
            {
                Vertexes.Add(currentProf[j] + endOffset);
            }


        }


        // Path with separate ends: the first raw ring is stored in DealedVertexes for the start
        // cap and in MitredVertexes unchanged, and the start cap indices 0..verticesCount−1 point
        // at it.
        if (!ifPathOpen)
        {
            for (int i = 0; i < verticesCount; ++i)
            {
                DealedVertexes.Add(Vertexes[i]);
                MitredVertexes.Add(Vertexes[i]);

            }
            if (ifPathClose)
            {
                for (int i = 0; i < startCapTriangles.Length; ++i)
                {
                    Triangles.Add(startCapTriangles[i]);
                }
            }
        }
        else
        {
            // Path that returns to its start: the first ring is instead cut at the mitre between
            // the last distinct segment and the first. Index pathCount − 1 is path[L−2], because
            // the final point repeats the first.
            int pathCount = path.Length;
            if (ifPathOpen)
            {
                pathCount = pathCount - 1;
            }

            Vector3 incoming = path[0] - path[pathCount - 1];
            Vector3 outgoing = path[1] - path[0];

            Vector3 incomingDir = incoming.normalized;
            Vector3 outgoingDir = outgoing.normalized;

            Vector3 directionChange = outgoingDir - incomingDir;
            AnalyticGeometry3D.Plane plane;

            // A straight joint has no bend axis, so the plane is simply perpendicular to the
            // incoming direction.
            if (Vector3.Distance(directionChange, Vector3.zero) < 0.001f)
            {
               plane = new AnalyticGeometry3D.Plane(path[0], incoming.normalized);
            }
            else
            {
                // The mitre normal directionChange × (in × out) expands to (1 − in·out)(in + out),
                // a multiple of the sum of the two unit directions, so the plane bisects the bend.
                // For example, in (1,0,0) and out (0,0,1) give a normal along (1,0,1), a 45-degree
                // cut.
                Vector3 bendAxis = Vector3.Cross(incomingDir, outgoingDir);
                Vector3 mitreNormal = Vector3.Cross(directionChange, bendAxis);


                
                plane = new AnalyticGeometry3D.Plane(path[0], mitreNormal);
            }

            for (int i = 0; i < verticesCount; i++)
            {
                Vector3 source = Vertexes[i];
                Vector3 target = Vertexes[i + verticesCount];

                // Each mitred point is where the line through one profile point's start and end
                // positions on the first segment crosses the plane.
                MitredVertexes.Add(AnalyticGeometry3D.CrossPointOfPlaneAndLine(plane, source, target));
            }
        }

        // counter now holds the size of the start ring in DealedVertexes: verticesCount when the
        // path's ends are apart, 0 otherwise. The end cap indices are offset by it.
        counter = DealedVertexes.Count;

        // Interior joints are path[1]..path[L−2]. Joint i cuts segment i's rings, whose start and
        // end rings sit at 2i·verticesCount and (2i+1)·verticesCount in Vertexes; with 4 profile
        // points, joint 1 uses Vertexes[8..11] and [12..15].
        int interiorPointCount = path.Length-2;
        for(int i = 0; i < interiorPointCount; ++i)
        {
            Vector3 incoming = path[i + 1] - path[i];
            Vector3 outgoing = path[i + 2] - path[i + 1];
            Vector3 directionChange = outgoing.normalized- incoming.normalized;

            AnalyticGeometry3D.Plane plane;

            if (Vector3.Distance(directionChange, Vector3.zero) < 0.001f)
            {
                plane = new AnalyticGeometry3D.Plane(path[i + 1], incoming.normalized);
            }
            else
            {
                Vector3 bendAxis = Vector3.Cross(incoming.normalized, outgoing.normalized);
                Vector3 mitreNormal = Vector3.Cross(directionChange, bendAxis);


                plane = new AnalyticGeometry3D.Plane(path[i + 1], mitreNormal);
            }

            for (int j = 0; j < verticesCount; ++j)
            {
                Vector3 source = Vertexes[j + 2 * i * verticesCount];
                Vector3 target = Vertexes[j + (2 * i + 1) * verticesCount];

                MitredVertexes.Add(AnalyticGeometry3D.CrossPointOfPlaneAndLine(plane, source, target));
            }

        }


        if (!ifPathOpen)
        {
            // Path with separate ends: the last raw ring completes the mitred list and is added to
            // DealedVertexes right after the start ring, which is where counter points the end
            // cap.
            int lastRingStart = Vertexes.Count - verticesCount;
            for (int i = lastRingStart; i < Vertexes.Count; i++)
            {
                DealedVertexes.Add(Vertexes[i]);

                MitredVertexes.Add(Vertexes[i]);
            }

            if (ifPathClose)     //截面闭合
            {
                for (int i = 0; i < endCapTriangles.Length; i++)
                {
                    Triangles.Add(endCapTriangles[i] + counter);
                }
            }
        }
        else
        {
            // Path that returns to its start: the first mitred ring is repeated at the end so the
            // last segment connects back to it.
            for (int i = 0; i < verticesCount; i++)
            {
                MitredVertexes.Add(MitredVertexes[i]);
            }
        }

        // MitredVertexes now holds one ring per path point, and segment i joins ring i to ring
        // i+1. Each quad copies four vertices so every face keeps its own normal, and an open
        // profile skips the side from its last point back to its first.
        int ringOffset = 0;
        
        for (int i = 0; i < path.Length - 1; i++)
        {
            int sideCount = verticesCount;
            if (!ifPathClose)
            {
                sideCount--;
            }

            for (int j = 0; j < sideCount; ++j)
            {
                int currentIndex = j + ringOffset;
                int nextIndex = (j + 1) % verticesCount + ringOffset;

                int nextRingCurrentIndex = currentIndex + verticesCount;
                int nextRingNextIndex = nextIndex + verticesCount;

                counter = DealedVertexes.Count;
                DealedVertexes.Add(MitredVertexes[currentIndex]);
                DealedVertexes.Add(MitredVertexes[nextIndex]);
                DealedVertexes.Add(MitredVertexes[nextRingCurrentIndex]);
                DealedVertexes.Add(MitredVertexes[nextRingNextIndex]);

                Triangles.Add(counter + 3);
                Triangles.Add(counter + 2);
                Triangles.Add(counter + 0);
                
                Triangles.Add(counter + 1);
                Triangles.Add(counter + 3);
                Triangles.Add(counter + 0);
            }

            ringOffset += verticesCount;
        }

        mesh.vertices = DealedVertexes.ToArray();

        // The whole triangle list, caps included, is reversed when Polygon.Area reports a
        // non-negative value for the profile, so the facing follows the profile's winding.
        if (Polygon.Area(profile) < 0)
        {
            mesh.triangles = Triangles.ToArray();
        }
        else
        {
            Triangles.Reverse();
            mesh.triangles = Triangles.ToArray();
        }

        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        mesh.RecalculateTangents();
        // Sizes of 0.5 make one UV unit span half a world unit, so a point 1 unit past the bounds
        // minimum gets a coordinate of 2.
        mesh.uv = MeshGenerator.T_BuildUVW(mesh, 0.5f, 0.5f, 0.5f);
        meshFilter.mesh = mesh;

        if (mat)
        {
            meshRenderer.material = mat;
        }
        return loftObject;

    }
    /// <summary>
    /// 这个方法在legacyDIY铁管版本中使用，在门把手上有平滑显示作用，目前没有使用
    /// </summary>
    /// <param name="mesh"></param>
    /// <param name="threshold"></param>
    /// <returns></returns>
    public static IEnumerator SmoothMesh(Mesh mesh, float threshold)
    {
        // A coroutine: nothing runs until it is enumerated, for example by StartCoroutine, and the
        // new normals are written to the mesh only after the last step.
        var verticeLocate = new Dictionary<Vector3, List<int>>();
        var newNormals = new Vector3[mesh.normals.Length];

        // 找出拥有同样顶点（位置）的所有顶点（即接缝处的顶点）
        for (int _index = 0; _index < mesh.vertexCount; _index ++)
        {
            newNormals[_index] = mesh.normals[_index];

            // Dictionary lookups compare Vector3 values exactly, so only vertices at identical
            // positions are grouped together.
            if (verticeLocate.ContainsKey(mesh.vertices[_index]))
            {
                verticeLocate[mesh.vertices[_index]].Add(_index);
            }
            else
            {
                var list = new List<int>();
                list.Add(_index);
                verticeLocate.Add(mesh.vertices[_index], list);
            }
        }

        int positionCounter = 0;
        foreach (var o in verticeLocate.Keys)
        {
            // 如果相邻顶点法线的夹角小于阈值，则取这些典型的法线的平均值
            for (var j = 0; j < verticeLocate[o].Count; j++)
            {
                // For vertex j in a group, j and every later vertex whose original normal lies
                // within threshold degrees of j's are averaged, and that average is written to all
                // of them. A later j can overwrite a value set earlier; for example, two normals
                // 20 degrees apart with threshold 30 both receive their mean.
                var list = new List<int>();
                for (var k = j + 1; k < verticeLocate[o].Count; k++)
                {
                    if (Vector3.Angle(mesh.normals[verticeLocate[o][j]], mesh.normals[verticeLocate[o][k]]) < threshold)
                    {
                        if (!list.Contains(verticeLocate[o][j]))
                            list.Add(verticeLocate[o][j]);
                        if (!list.Contains(verticeLocate[o][k]))
                            list.Add(verticeLocate[o][k]);
                    }
                }

                // 计算所有典型点的平均值，重写给法线数组
                if (list.Count != 0)
                {
                    var sumNormal = new Vector3(0, 0, 0);
                    for (var i = 0; i < list.Count; i++)
                    {
                        // The sums read the original mesh.normals, not newNormals, so earlier
                        // averages never feed into later ones.
                        sumNormal += mesh.normals[list[i]];
                    }
                    sumNormal = sumNormal / list.Count;
                    for (var i = 0; i < list.Count; i++)
                    {
                        newNormals[list[i]] = sumNormal;
                    }
                }
            }

            // Yields after the first position group and then after every fourth group, spreading
            // the work over frames.
            if (positionCounter ++ % 4 == 0)
                yield return null;
        }

        mesh.normals = newNormals;
    }
    

}
