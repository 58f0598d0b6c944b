/*
 * Gives editing tools access to one EditablePoly: its editable mesh, smoothing groups, UV islands,
 * render components and hidden helper child objects. The editable mesh holds two canvases, 0 and
 * 1. Most methods here switch EditableMesh.Canvas inside a CanvasReconstructor using-block and
 * loop over both. CompileModel builds canvas 0 into the object's own MeshFilter and MeshRenderer
 * and canvas 1 into the shelf child, then recounts triangles and notifies UModelerEditor. Raycast
 * and the Draw methods read the same mesh to pick surface points in local space and to draw edges
 * with Gizmos or GLUtil.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zenrovik.EditPloy
{
    public class EditPolyContext
    {
#region 属性
    /// <summary>
    /// Set once by the constructor; the EditablePoly property below ignores it and returns the
    /// static ActiveObj, so the two differ when the context was built for an object that is not the
    /// active one.
    /// </summary>
    public EditablePoly editablePoly;
    public EditablePoly EditablePoly { get { return Zenrovik.EditPloy.EditablePoly.ActiveObj; } }
    public int totalTriangleCount;
    /// <summary>
    /// Clears only the LyMgr.L_Auxiliary bit from the main camera's culling mask, so the physics
    /// fallback in Raycast never hits objects on that layer.
    /// </summary>
    public static int HitMask { get { return Camera.main.cullingMask & ~(1 << LyMgr.L_Auxiliary); } }
    public VertexDict VertexDict { get { return this.EditableMesh.Dict.vertexDict; } }
    /// <summary>
    /// Helper child objects are cached lazily by their accessors and dropped again by
    /// ClearSystemObjects; the four vertex slots are indexed 0 to 3.
    /// </summary>
    private GameObject shelfObject_;
    private GameObject polygonSelectionObject_;
    private GameObject[] vertexSelectionObjects_ = new GameObject[4];
#endregion
    
        /// <summary>
        /// Passing null binds the context to EditablePoly.ActiveObj. When an object is present, its
        /// materials list is created if null and given one default material if empty, so it is
        /// never left empty.
        /// </summary>
        public EditPolyContext(EditablePoly _modeler = null)
        {
            this.editablePoly = _modeler ?? Zenrovik.EditPloy.EditablePoly.ActiveObj;
            if(editablePoly != null) {
                if(editablePoly.materials == null || editablePoly.materials.Count == 0) {
                    if(editablePoly.materials == null) editablePoly.materials = new List<UnityEngine.Material>();
                    editablePoly.materials.Add(EditorUtil.CreateDefaultMaterial());
                }
            }
        }

    /// <summary>
    /// Dereferences editablePoly without a check, so every member built on EditableMesh needs a
    /// non-null object.
    /// </summary>
    public EditableMesh EditableMesh {
        get {
         return  editablePoly.EditableMesh;
        }
    }
    /// <summary>
    /// Returns null instead of throwing when the object has no editable mesh; RefreshResources
    /// relies on this.
    /// </summary>
    public SmoothingGroupManager SmoothingGroups { get {
            if (this.EditableMesh == null)
                return null;  return this.EditableMesh.smoothingGroups; } }
    public UVIslandManager UvIslandManager { get { if (this.EditableMesh == null) return null; return this.EditableMesh.uvIslandManager; } }
    public string Name { get { return editablePoly.gameObject.name; } }

    /// <summary>
    /// Converts the editor's world ray with WorldToLocalTM. The direction goes through
    /// MultiplyVector, so translation is left out and only rotation and scale apply.
    /// </summary>
    public Ray LocalRay
    {
        get
        {
            Ray ray = EditorUtil.WorldRay();
            return new Ray() { origin = this.WorldToLocalTM.MultiplyPoint(ray.origin), direction = this.WorldToLocalTM.MultiplyVector(ray.direction) };
        }
    }

    /// <summary>
    /// Destroys the modeler-specific object, then detaches the mesh from each cached helper's
    /// MeshFilter and clears every cache slot, so the next accessor call searches the children
    /// again.
    /// </summary>
    public void ClearSystemObjects()
    {
        var go = Zenrovik.EditPloy.EditorUtil.GetModelerSpecificObject(editablePoly, false);
        if(go != null)
        {
            MonoBehaviour.DestroyImmediate(go , true);
        }

        // Empty cache slots go into the list as null and are skipped by the loop below.
        List<GameObject> systemObjects = new List<GameObject>() { shelfObject_, polygonSelectionObject_ };
        for(int i = 0; i < vertexSelectionObjects_.Length; ++i) systemObjects.Add(vertexSelectionObjects_[i]);
        for (int i = 0; i < systemObjects.Count; ++i)
        {
            if (systemObjects[i] == null)
                continue;
            MeshFilter mf = systemObjects[i].GetComponent<MeshFilter>();
            if (mf != null)
                mf.mesh = null;
        }
        shelfObject_ = null;
        polygonSelectionObject_ = null;
        for (int i = 0; i < vertexSelectionObjects_.Length; ++i)
        {
            vertexSelectionObjects_[i] = null;
        }
    }

    /// <summary>
    /// Walks polygons with GetPolygonCount on whichever canvas is current, unlike
    /// GetTotalPolygonCount, which visits both. UvIslandManager and SmoothingGroups are used
    /// without the null checks RefreshResources makes.
    /// </summary>
    public void AssignInstanceIDToAllResources()
    {
        for(int i = 0; i < this.EditableMesh.GetPolygonCount(); ++i)
            this.EditableMesh.GetPolygon(i).AssignInstanceID();

        for(int i = 0; i < this.UvIslandManager.GetUVIslandCount(); ++i)
            this.UvIslandManager.GetUVIsland(i).AssignInstanceID();

        for(int i = 0; i < this.SmoothingGroups.GetSmoothingGroupCount(); ++i)
            this.SmoothingGroups.GetSmoothingGroup(i).AssignInstanceID();
    }

    public void RefreshResources()
    {
        if(this.UvIslandManager != null) this.UvIslandManager.Refresh();
        if(this.SmoothingGroups != null) this.SmoothingGroups.Refresh();
    }

    /// <summary>
    /// Order matters: resources are refreshed before compiling. The MeshCollider is then pointed at
    /// the freshly compiled sharedMesh, so physics hits match the new geometry, or it is cleared
    /// when no MeshFilter exists.
    /// </summary>
    public void CompileAll()
    {
        this.RefreshResources();
        this.CompileModel();

        var mc = this.editablePoly.GetComponent<MeshCollider>();
        if (mc != null)
        {
            MeshFilter meshfilter = this.editablePoly.GetComponent<MeshFilter>();
            if (meshfilter != null)
                mc.sharedMesh = meshfilter.sharedMesh;
            else
                mc.sharedMesh = null;
        }
    }

    /// <summary>
    /// The getter has side effects: it adds a MeshFilter when missing, creates an empty mesh when
    /// none is assigned and renames the shared mesh on every read.
    /// </summary>
    public MeshFilter MeshFilter
    {
        get
        {
            MeshFilter mf = editablePoly.transform.gameObject.GetComponent<MeshFilter>();
            if(mf == null)
                mf = editablePoly.transform.gameObject.AddComponent<MeshFilter>();

            if(mf != null)
            {
                mf.hideFlags = HideFlags.None;
                if (mf.sharedMesh == null)
                    mf.mesh = new Mesh();
                if(EditPolyEx.Context != null)
                    mf.sharedMesh.name = "um_" + (uint)EditPolyEx.Context.editablePoly.GetInstanceID();
            }
            return mf;
        }
    }
    /// <summary>
    /// 本物体挂载的第一个Renderer
    /// </summary>
    public MeshRenderer MeshRenderer
    {
        // When the renderer has to be added, it gets sorting order 0 and highlighting is switched
        // off; an existing renderer is returned untouched.
        get
        {
            if(editablePoly == null) return null;

            MeshRenderer mr = editablePoly.transform.gameObject.GetComponent<MeshRenderer>();
            if(mr == null)
            {
                mr = editablePoly.transform.gameObject.AddComponent<MeshRenderer>();
                mr.sortingOrder = 0;
                EditorUtil.EnableHighlight(false);
            }
            return mr;
        }
    }

    public Matrix4x4 LocalToWorldMatrix { get { return editablePoly.transform.localToWorldMatrix; } }
    public Matrix4x4 WorldToLocalTM     { get { return editablePoly.transform.worldToLocalMatrix; } }

    /// <summary>
    /// The child is looked up only while the cache is empty. HideAndDontSave is reapplied on every
    /// read, so the object stays hidden and is not saved with the scene.
    /// </summary>
    public GameObject ShelfObject
    {
        get
        {
            if (shelfObject_ == null)
                shelfObject_ = EditorUtil.FindChildObject(editablePoly, "__canvas_object__", 1);

            if (shelfObject_ != null)
                shelfObject_.hideFlags = HideFlags.HideAndDontSave;
            return shelfObject_;
        }
    }

    public GameObject PolygonSelectionObject
    {
        get
        {
            if (polygonSelectionObject_ == null)
                polygonSelectionObject_ = EditorUtil.FindChildObject(editablePoly, "__polygon_selection_object__", 2);

            if (polygonSelectionObject_ != null)
                polygonSelectionObject_.hideFlags = HideFlags.HideAndDontSave;
            return polygonSelectionObject_;
        }
    }

    /// <summary>
    /// idx must be 0 to 3 or the array access throws; idx 2 looks for a child named
    /// "__vertex_selection_object2__".
    /// </summary>
    public GameObject GetVertexSelectionObject(int idx)
    {
        if (vertexSelectionObjects_[idx] == null)
            vertexSelectionObjects_[idx] = EditorUtil.FindChildObject(editablePoly, "__vertex_selection_object" + idx + "__", 2);

        if (vertexSelectionObjects_[idx] != null)
            vertexSelectionObjects_[idx].hideFlags = HideFlags.HideAndDontSave;
        return vertexSelectionObjects_[idx];
    }
#region 模型处理
    /// <summary>
    /// canvas -1 compiles both canvases, 0 or 1 compiles only that one. MirrorAll runs for a canvas
    /// before it is made current and compiled. Triangle counting and the change notification run
    /// after any call, even a single-canvas one.
    /// </summary>
    public void CompileModel(int canvas = -1)
    {
        using(new CanvasReconstructor(this.EditableMesh))
        {
            for(int i = 0; i < 2; ++i)
            {
                if(canvas != -1 && canvas != i) continue;
                MirrorHelper.MirrorAll(i, this.EditableMesh);
                this.EditableMesh.Canvas = i;
                if(this.EditableMesh.Canvas == 0)
                {
                    var result = EdMeshCompiler.Compile(editablePoly, this.MeshFilter.sharedMesh);
                    // Both canvases compile from the same editablePoly; the current Canvas value
                    // set above decides which one ends up in the target mesh.
                    FillMeshRenderer(this.MeshRenderer, result == null ? null : result.materials);
                }
                else if(this.ShelfObject != null)
                {
                    MeshFilter shelfMeshFilter       = this.ShelfObject == null ? null : this.ShelfObject.GetComponent<MeshFilter>();
                    MeshRenderer shelfMeshRenderer   = this.ShelfObject == null ? null : this.ShelfObject.GetComponent<MeshRenderer>();
                    var result = EdMeshCompiler.Compile(editablePoly, shelfMeshFilter.sharedMesh);
                    FillMeshRenderer(shelfMeshRenderer, result == null ? null : result.materials);
                    EditorUtil.EnableWireFrame(shelfMeshRenderer, false);
                }
            }
        }
        this.CountTriangles();
        UModelerEditor.OnChanged();
    }

    public void CountTriangles()
    {
        // Adds the main mesh to the shelf mesh; reading this.MeshFilter can itself add a
        // MeshFilter and a mesh to the object.
        MeshFilter shelfMeshFilter       = this.ShelfObject == null ? null : this.ShelfObject.GetComponent<MeshFilter>();
        totalTriangleCount = EditorUtil.CountTriangle(this.MeshFilter) + EditorUtil.CountTriangle(shelfMeshFilter);
    }
    #endregion
    #region 辅助函数

    /// <summary>
    /// Tries three sources in order: a polygon of the given canvas hit by the local ray, then a
    /// physics hit limited by HitMask, then the world plane y = 0. Each hit is returned in the
    /// object's local space.
    /// </summary>
    public bool Raycast(int canvas, out RaycastHit hit, out SimplePolygon outPolygon)
    {
        float distance = 0.0f;
        outPolygon = null;
        hit = new RaycastHit();
        Ray local_ray = this.LocalRay;


        outPolygon = EditorUtil.FindPolygonInEdMesh(canvas, this.EditableMesh, local_ray, out distance);
        // A mirrored polygon hit returns false at once; the physics and plane fallbacks are not
        // tried.
        if(outPolygon != null)
        {
            // 镜像多边形不可点击
            if(MirrorHelper.IsMirrored(outPolygon))
                return false;

            hit = new RaycastHit();
            // distance comes from FindPolygonInEdMesh along the local ray, so the point is already
            // in local space.
            hit.point = local_ray.origin + local_ray.direction * distance;
            hit.normal = outPolygon.Plane.Normal;
            return true;
        }
        else
        {
            Ray ray = EditorUtil.WorldRay();
            bool collided = Physics.Raycast(ray, out hit, float.MaxValue, HitMask);
            if (collided)
            {
                // 偏移表面的点再变成器官自己的坐标
                hit.point += hit.normal.normalized * UModelerSettings.globalOffset;
                hit.point = this.WorldToLocalTM.MultiplyPoint(hit.point);
                // The point and normal come from a world-space physics hit, so they are moved into
                // the object's local space to match the polygon-hit branch. Normals use the
                // transpose of the local-to-world matrix (the world-to-local one's inverse
                // transpose) so they stay perpendicular under non-uniform scale.
                hit.normal = this.LocalToWorldMatrix.transpose.MultiplyVector(hit.normal);
                return true;
            }
            else
            {
                hit = new RaycastHit();
                // This plane is in world space, so the hit point is converted afterwards. If the
                // plane test fails, hit stays default and the method returns false.
                PlaneEx plane = new PlaneEx(new Vector3(0, 1, 0), 0); // y = 0
                if (plane.Raycast(ray, out distance))
                {
                    hit.point = this.WorldToLocalTM.MultiplyPoint(ray.origin + ray.direction * distance);
                    hit.normal = this.LocalToWorldMatrix.transpose.MultiplyVector(plane.Normal);
                    return true;
                }
            }
        }
        return false;
    }
#endregion
#region WIREFRAME
    /// <summary>
    /// Mirrored polygons use mirroredColor. Polygons with holes draw the outside loop and each hole
    /// through DrawLoopEdges, which skips selected edges; other polygons go to DrawingUtil. Lines
    /// are lifted 0.0005 units along the polygon normal, so they sit just in front of the face.
    /// </summary>
    public void DrawModelEdges(Color color, Color mirroredColor)
    {
        using(new CanvasReconstructor(this.EditableMesh))
        {
            for (int canvas = 0; canvas < 2; ++canvas)
            {
                this.EditableMesh.Canvas = canvas;
                for (int pi = 0; pi < this.EditableMesh.GetPolygonCount(); ++pi)
                {
                    SimplePolygon polygon = this.EditableMesh.GetPolygon(pi);
                    Gizmos.color = MirrorHelper.IsMirrored(polygon) ? mirroredColor : color;
                    if (polygon.HasHoles())
                    {
                        DrawLoopEdges(polygon.Segments.GetOutsideLoop(), polygon, 0.0005f);
                        for (int hi = 0; hi < polygon.Segments.GetHoleCount(); ++hi)
                            DrawLoopEdges(polygon.Segments.GetHole(hi), polygon, 0.0005f);
                    }
                    else
                        DrawingUtil.DrawPolygonEdges(polygon, 0.0005f);
                }
            }
        }
    }
    /// <summary>
    /// Same traversal as DrawModelEdges, but every line falls between a single GLUtil.Begin and End
    /// pair around both canvases.
    /// </summary>
    public void DrawModelEdgesGL(Color color, Color mirroredColor)
    {
        GLUtil.Begin(EnumList.GLType.LINES);

        using (new CanvasReconstructor(this.EditableMesh))
        {
            for (int canvas = 0; canvas < 2; ++canvas)
            {
                this.EditableMesh.Canvas = canvas;
                for (int pi = 0; pi < this.EditableMesh.GetPolygonCount(); ++pi)
                {
                    SimplePolygon polygon = this.EditableMesh.GetPolygon(pi);
                    GLUtil.Color = MirrorHelper.IsMirrored(polygon) ? mirroredColor : color;
                    if (polygon.HasHoles())
                    {
                        DrawLoopEdgesGL(polygon.Segments.GetOutsideLoop(), polygon, 0.0005f);
                        for (int hi = 0; hi < polygon.Segments.GetHoleCount(); ++hi)
                            DrawLoopEdgesGL(polygon.Segments.GetHole(hi), polygon, 0.0005f);
                    }
                    else
                        GLUtil.DrawPolygonEdges(polygon, 0.0005f);
                }
            }
        }

        GLUtil.End();
    }

    /// <summary>
    /// Draws every triangle of each polygon's RenderableMesh from index triples: ti = 0 uses
    /// indices 0, 1 and 2, ti = 3 the next three. Polygons without a RenderableMesh draw nothing.
    /// </summary>
    public void DrawWireframe()
    {
        Gizmos.color = ColorSet.lightBlue;

        using (new CanvasReconstructor(this.EditableMesh))
        {
            for (int ci = 0; ci < 2; ++ci)
            {
                this.EditableMesh.Canvas = ci;
                for (int pi = 0; pi < this.EditableMesh.GetPolygonCount(); ++pi)
                {
                    SimplePolygon polygon = this.EditableMesh.GetPolygon(pi);
                    for (int ti = 0; polygon.RenderableMesh != null && ti < polygon.RenderableMesh.indices.Count; ti += 3)
                    {
                        Vector3 v0 = polygon.RenderableMesh.vertices[polygon.RenderableMesh.indices[ti]].pos;
                        Vector3 v1 = polygon.RenderableMesh.vertices[polygon.RenderableMesh.indices[ti + 1]].pos;
                        Vector3 v2 = polygon.RenderableMesh.vertices[polygon.RenderableMesh.indices[ti + 2]].pos;

                        Gizmos.DrawLine(v0 + polygon.Plane.Normal * 0.0005f, v1 + polygon.Plane.Normal * 0.0005f);
                        Gizmos.DrawLine(v1 + polygon.Plane.Normal * 0.0005f, v2 + polygon.Plane.Normal * 0.0005f);
                        Gizmos.DrawLine(v2 + polygon.Plane.Normal * 0.0005f, v0 + polygon.Plane.Normal * 0.0005f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// GL counterpart of DrawWireframe; the colour is set once after Begin and applies to all
    /// lines.
    /// </summary>
    public void DrawWireframeGL()
    {
        GLUtil.Begin(EnumList.GLType.LINES);
        GLUtil.Color = ColorSet.lightBlue;

        using (new CanvasReconstructor(this.EditableMesh))
        {
            for (int ci = 0; ci < 2; ++ci)
            {
                this.EditableMesh.Canvas = ci;
                for (int pi = 0; pi < this.EditableMesh.GetPolygonCount(); ++pi)
                {
                    SimplePolygon polygon = this.EditableMesh.GetPolygon(pi);
                    for (int ti = 0; polygon.RenderableMesh != null && ti < polygon.RenderableMesh.indices.Count; ti += 3)
                    {
                        Vector3 v0 = polygon.RenderableMesh.vertices[polygon.RenderableMesh.indices[ti]].pos;
                        Vector3 v1 = polygon.RenderableMesh.vertices[polygon.RenderableMesh.indices[ti + 1]].pos;
                        Vector3 v2 = polygon.RenderableMesh.vertices[polygon.RenderableMesh.indices[ti + 2]].pos;

                        GLUtil.DrawLine(v0 + polygon.Plane.Normal * 0.0005f, v1 + polygon.Plane.Normal * 0.0005f);
                        GLUtil.DrawLine(v1 + polygon.Plane.Normal * 0.0005f, v2 + polygon.Plane.Normal * 0.0005f);
                        GLUtil.DrawLine(v2 + polygon.Plane.Normal * 0.0005f, v0 + polygon.Plane.Normal * 0.0005f);
                    }
                }
            }
        }

        GLUtil.End();
    }
#endregion

    #region 杂项
    /// <summary>
    /// Sums both canvases, unlike GetPolygonCount, which reports only the current one.
    /// </summary>
    public int GetTotalPolygonCount()
    {
        int polygonCount = 0;
        using (new CanvasReconstructor(this.EditableMesh))
        {
            for (int ci = 0; ci < 2; ++ci)
            {
                this.EditableMesh.Canvas = ci;
                polygonCount += this.EditableMesh.GetPolygonCount();
            }
        }
        return polygonCount;
    }
    #endregion
    #region private functions
    /// <summary>
    /// A closed loop of n vertices draws n edges, the last wrapping to the first through the
    /// modulo: for n = 4, edges 0-1, 1-2, 2-3 and 3-0. An open loop stops before the wrap and draws
    /// n - 1 edges. Edges with no index pair are drawn; those whose pair is selected as an edge are
    /// skipped.
    /// </summary>
    private void DrawLoopEdges(Segment segment, SimplePolygon polygon, float offset)
    {
        for (int vi = 0; vi < segment.vertices.Count; ++vi)
        {
            if (segment.open && vi == segment.vertices.Count - 1)
                break;
            Edge edge = new Edge(segment.vertices[vi].pos, segment.vertices[(vi + 1) % segment.vertices.Count].pos);
            IndexPair indexPair = polygon.FindEdgeIndexPair(edge);
            if (indexPair == null || indexPair.selection != CompElement.EDGE)
                Gizmos.DrawLine(edge.p0 + polygon.Plane.Normal * offset, edge.p1 + polygon.Plane.Normal * offset);
        }
    }
    /// <summary>
    /// Same loop rules as DrawLoopEdges, drawn through GLUtil, so it must be called between
    /// GLUtil.Begin and End.
    /// </summary>
    private void DrawLoopEdgesGL(Segment segment, SimplePolygon polygon, float offset)
    {
        for (int vi = 0; vi < segment.vertices.Count; ++vi)
        {
            if (segment.open && vi == segment.vertices.Count - 1)
                break;
            Edge edge = new Edge(segment.vertices[vi].pos, segment.vertices[(vi + 1) % segment.vertices.Count].pos);
            IndexPair indexPair = polygon.FindEdgeIndexPair(edge);
            if (indexPair == null || indexPair.selection != CompElement.EDGE)
                GLUtil.DrawLine(edge.p0 + polygon.Plane.Normal * offset, edge.p1 + polygon.Plane.Normal * offset);
        }
    }

    /// <summary>
    /// A null renderer or array leaves the renderer unchanged. A non-empty array sets its first
    /// material before the full array; an empty array skips that step and only assigns the empty
    /// array.
    /// </summary>
    private void FillMeshRenderer(MeshRenderer renderer, Material[] materials)
    {
        if (renderer == null || materials == null) return;
        if(materials.Length > 0)
        {
            renderer.sharedMaterial = materials[0];
        }
        renderer.sharedMaterials = materials;
    }
#endregion
}
}
