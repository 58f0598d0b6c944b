/*
 * Lets the user split a floor, ceiling or wall polygon into smaller flat regions by drawing lines
 * and rectangles on a top-down 2D view. The constructor flattens the source polygon into a closed
 * 2D outline. Edit makes the region active, which hooks input, frame and render handlers and
 * narrows the camera. Clicks add edges to the base Region, the polygon tree is rebuilt, and
 * ReEntity redraws edge and plane objects under the region's parent transform. Done unhooks
 * everything and moves and rotates that parent so the planes sit back on the original surface;
 * GetSaveData and Restore persist each region as a flat list of edge endpoints.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using Zenrovik.EditPloy;
using AnalyticGeometry2D;
using Edge = AnalyticGeometry2D.Edge;

public class EditRegion : Region
{
    /// <summary>
    /// The region being edited, set by Initial and cleared by Done; it is static, so at most one
    /// region is edited at a time.
    /// </summary>
    public static EditRegion curEditRg = null;

    /// <summary>
    /// Every region made so far, keyed by the source GameObject's name; Create adds to it and
    /// DeleteAll empties it.
    /// </summary>
    public static Dictionary<string, EditRegion> allEdRegions = new Dictionary<string, EditRegion>();

    /// <summary>
    /// Current drawing tool, shared by all regions; None means clicks select planes instead of
    /// drawing.
    /// </summary>
    public static EnumList.DrawType drawType = EnumList.DrawType.None;
    static readonly float lineWidth = 0.015f;
    /// <summary>
    /// Running index used to name planes, reset to 0 on each refresh so one tree always yields the
    /// same plane names.
    /// </summary>
    static int planeNum = 0;
    /// <summary>
    /// The source polygon flattened to 2D and closed, so its last point equals its first.
    /// </summary>
    public readonly List<Point> outPoly = new List<Point>();
    public Transform parent;
    public bool Active { get; private set; }
    readonly GameObject keyObj;
    /// <summary>
    /// Polygon center in the source object's local space; Done uses it to put the parent back on
    /// the surface.
    /// </summary>
    readonly Vector3 origCenter;
    readonly Vector3 origNormal;
    /// <summary>
    /// Direction that the 2D +Y axis maps back to; it stays forward unless the source is tagged
    /// WALL.
    /// </summary>
    readonly Vector3 origUp = Vector3.forward;
    public readonly string key;

    readonly LayerMask oLayer;
    readonly string oTag;
    /// <summary>
    /// The main camera's culling mask before the edit, given back when it is done.
    /// </summary>
    int oCullingMask;
    readonly PolygonInfo polygonInfo;
    /// <summary>
    /// Tree of the region's polygons; its children start with the outline, and ReBuildPolyTree
    /// refills it from the edges.
    /// </summary>
    readonly PolyTreeNode polyTreeRoot = new PolyTreeNode();
    /// <summary>
    /// Extra objects placed in this region, keyed by name, so adding one with a taken name replaces
    /// the old object.
    /// </summary>
    public readonly Dictionary<string, GameObject> createdObjs = new Dictionary<string, GameObject>();
    public HashSet<GameObject> planeObjs = new HashSet<GameObject>();
    HashSet<GameObject> lineObjs = new HashSet<GameObject>();
    /// <summary>
    /// Scratch list for refreshes: old objects are gathered here before new ones are drawn, then
    /// destroyed.
    /// </summary>
    List<GameObject> linesToDel = new List<GameObject>();
    List<GameObject> planesToDel = new List<GameObject>();
    /// <summary>
    /// Click state shared by both tools: zero before the first point is set, once while a shape is
    /// being drawn.
    /// </summary>
    EnumList.ClickTimes clickTimes;
    /// <summary>
    /// Start and current end of the shape being drawn; EveryFrame moves the second point with the
    /// mouse.
    /// </summary>
    static EdPoint fstHitPoint = null;
    static EdPoint secHitPoint = null;
    /// <summary>
    /// Both values are passed to Attach on every snap query.
    /// </summary>
    static readonly float axisValue = 0.07f;
    static readonly float pointValue = 0.0994f;
    /// <summary>
    /// Latest snap result from EveryFrame; DrawHight reads it to draw the snap marker or guide
    /// lines.
    /// </summary>
    static AttachPoint attachPoint = null;
    static readonly float halfSize = 0.04f;

    /// <summary>
    /// The flag decides whether the outline edges are added now; Restore passes false and rebuilds
    /// the edges from saved data.
    /// </summary>
    EditRegion(PolygonInfo info, bool flag)
    {
        outPoly.Clear();
        polygonInfo = info;
        keyObj = info.gameObject;
        origCenter = AnalyticGeometry3D.CalcCenter(info.polygon.ToArray());
        origNormal = info.polyNormal;
        key = info.name;
        oLayer = info.gameObject.layer;
        oTag = info.tag;

        // A wall's first polygon edge sets the up direction, so Done can restore the wall's turn
        // about its normal.
        if (oTag == "WALL")
        {
            origUp = info.polygon[1] - info.polygon[0];
        }

        Material origMat = info.GetComponent<MeshRenderer>().material;
        // The polygon is copied so the source PolygonInfo is left unchanged while it is moved to
        // the origin and rotated.
        List<Vector3> polygon = new List<Vector3>(polygonInfo.polygon);
        for (int i = 0; i < polygon.Count; i++)
        {
            polygon[i] -= origCenter;
        }
        Quaternion rotToXYPlane;
        // Rotating the normal onto world up lays the polygon in the XZ plane, so x and z become
        // the 2D coordinates.
        rotToXYPlane = Quaternion.FromToRotation(origNormal, Vector3.up);
        for (int i = 0; i < polygon.Count; i++)
        {
            polygon[i] = rotToXYPlane * polygon[i];
        }
        Vector3 xDir = polygon[1] - polygon[0];
        Quaternion rotToXZPlane;
        // FromToRotation has no single answer for opposite vectors, so a 180° turn about Y is used
        // when the first edge points straight back.
        if (xDir.normalized == -Vector3.forward)
        {
            rotToXZPlane = new Quaternion(0, 1, 0, 0);
        }
        else {
            rotToXZPlane = Quaternion.FromToRotation(xDir, Vector3.forward);
        }
        for (int i = 0; i < polygon.Count; i++)
        {
            // Only walls get the turn that puts their first edge along +Z; floors and ceilings
            // keep their orientation.
            if (oTag == "WALL")
            {
                polygon[i] = rotToXZPlane * polygon[i];
            }
            // World z becomes 2D y; for example, a vertex at (2, 0, 3) becomes Point(2, 3).
            outPoly.Add(new Point(polygon[i].x, polygon[i].z));
        }
        // Reversing whenever the signed area is positive keeps every outline in the same winding,
        // whatever order the source used.
        if (Polygon.Area(outPoly) > 0)
        {
            outPoly.Reverse();
        }
        // Closing the ring lets later loops treat point i to i+1 as an edge without wrapping
        // around.
        if (outPoly[0] != outPoly[outPoly.Count - 1])
        {
            outPoly.Add(outPoly[0]);
        }
        polyTreeRoot = new PolyTreeNode();
        if (flag)
        {
            InitialRegion(outPoly);
        }
        // During the edit the parent sits near the world origin; Done moves it onto the real
        // surface.
        parent = new GameObject("EditRegion_" + key).transform;
        parent.SetParent(info.gameObject.transform);
        parent.position = new Vector3(0, 0.01f, 0);
    }
    /// <summary>
    /// Each consecutive pair of the closed outline becomes an outLine edge; a ring of 5 points
    /// gives 4 edges.
    /// </summary>
    void InitialRegion(List<Point> outPoly)
    {
        //创建边界
        for (int i = 0; i < outPoly.Count - 1; i++)
        {
            EdPoint p1 = new EdPoint(outPoly[i].x, outPoly[i].y);
            EdPoint p2 = new EdPoint(outPoly[i + 1].x, outPoly[i + 1].y);
            EdEdge edge = new EdEdge(p1, p2, EnumList.EdgeType.outLine);
            AddNonCrossEdge(edge);
        }
        // The outline is copied into a new tree node so later changes to the tree don't alter
        // outPoly.
        polyTreeRoot.childs.Add(new PolyTreeNode(new List<Point>(outPoly)));
    }

    /// <summary>
    /// Reports whether adding one edge changed the number of regions, meaning the edge closed off
    /// or split an area.
    /// </summary>
    public bool AddNonCrossEdgeAndCalcRegion(EdEdge edge)
    {
        // The count is taken before the edge is added so it can be compared after the
        // recalculation.
        var oldRegionCnt = regions.Count;
        AddNonCrossEdge(edge);
        CalcWeges();
        CalcRegion();
        return oldRegionCnt != regions.Count;
    }

    /// <summary>
    /// Returns null when the object has no PolygonInfo. Dictionary.Add throws if the name is
    /// already a key, so Edit removes the old entry first.
    /// </summary>
    static EditRegion Create(GameObject obj, bool flag = true)
    {
        PolygonInfo info = obj.GetComponent<PolygonInfo>();
        if (info == null)
        {
            return null;
        }

        EditRegion editRegion = new EditRegion(info,flag);
        allEdRegions.Add(obj.name, editRegion);
        
        return editRegion;
    }
    /// <summary>
    /// Starts the 2D edit of a floor or ceiling: its region, made on the first edit (or again for
    /// a surface built anew under the same name), becomes the one edited, and the editor button
    /// ends the edit.
    /// </summary>
    public static void Edit(GameObject obj)
    {
        EditRegion editRegion;
        // A region is made again when none exists for the name, or when the stored one belongs to
        // a different object with that name.
        if (!allEdRegions.TryGetValue(obj.name, out editRegion) || editRegion.keyObj != obj)
        {
            allEdRegions.Remove(obj.name);
            editRegion = Create(obj);
        }
        if (editRegion != null)
        {
            editRegion.SetActive(true);
            CommonUtils.SetEditorButton(true, editRegion.OnDoneEditeBtn);
        }
    }
    /// <summary>
    /// Acts only when the state really changes: false to true starts the edit, true to false calls
    /// Done, and the same state again does nothing.
    /// </summary>
    void SetActive(bool b, bool regain = false)
    {

        if (Active == false && b == true)
        {
            //使用UModeler编辑的话会导致失败和冲突，所以先销毁
            UModelerEditor.Instance.UnInitial();
            // Active is set before Initial and ReEntity, so Done, which checks Active, knows
            // InitCamera ran and restores the culling mask.
            Active = b;
            Initial();
            ReEntity();
            MessageInterface<MessageDef.OnEditorInput>.msgHandler += OnInputMsg;

            InputEvt.LeftMouseBtnDown += _LeftMouseButtonDown;
            InputEvt.LeftMouseBtnUp += _LeftMouseButtonUp;
            InputEvt.Key_ESC_Down += _RightMouseButtonDown;
            UFrame.OnPostREvt += DrawHight;
            InputEvt.updateEvt += EveryFrame;
            
            // The camera is switched after the edge and plane objects exist, so the new culling
            // mask shows only the edit layer.
            InitCamera();

            MessageInterface<MessageDef.OnCutting>.Dispatch(new MessageDef.OnCutting { arg_ison = true });
            if (PinHuaMgr.pinHuaObjParent != null)
            {
                PinHuaMgr.SetLayer(LyMgr.L_EditRegion);
            }
            // Objects added earlier are moved onto the edit layer so they stay visible under the
            // edit camera.
            foreach (var item in createdObjs)
            {
                item.Value.layer = LyMgr.L_EditRegion;
            }
        }
        else if (Active == true && b == false)
        {
            Done();
        }
    }
    /// <summary>
    /// Resets the parent to the edit pose at the origin with no rotation; the 2D edit coordinates
    /// are based on this pose.
    /// </summary>
    void Initial()
    {
        parent.position = new Vector3(0, 0.01f, 0);
        parent.localRotation = Quaternion.identity;
        curEditRg = this;
    }
    public void OnDoneEditeBtn()
    {
        CommonUtils.SetEditorButton(false);
        Done();
    }
    /// <summary>
    /// Also called from Restore on a region that was never activated; Active is false there, so the
    /// camera is left alone.
    /// </summary>
    void Done()
    {
        if (Active)
        {
            Camera.main.cullingMask = oCullingMask;
        }
        Active = false;
        UModelerEditor.Instance.Start();
        // Stops any shape in progress before the handlers are removed, so no preview drawing is
        // left hooked.
        CancelDraw();
        MessageInterface<MessageDef.IsPavingMethodMode>.Dispatch(new MessageDef.IsPavingMethodMode { arg_type = EnumList.PavingMethodType.none });
        foreach (GameObject line in lineObjs)
        {
            GameObject.Destroy(line);
        }
        lineObjs.Clear();
        // Surfaces whose normal is within 80° of straight down count as ceilings; their planes are
        // flipped to face downward, while the rest only get an ObjectMeta if they have none.
        if (Vector3.Angle(origNormal, Vector3.down) < 80)
        {
            foreach (GameObject plan in planeObjs)
            {
                plan.layer = (int)oLayer;
                plan.AddComponent<ObjectMeta>();
                MeshGenerator.T_Reverse(plan);
            }
        }
        else
        {
            foreach (GameObject plan in planeObjs)
            {
                plan.layer = (int)oLayer;
                if (plan.GetComponent<ObjectMeta>() == null)
                {
                    plan.AddComponent<ObjectMeta>();
                }
            }
        }
        SelecteUtil.UnSelecteAll();
        foreach (var item in createdObjs)
        {
            item.Value.layer = (int)oLayer;
        }
        PinHuaMgr.SetLayer(LyMgr.L_FloorLayer);
        // The parent goes back to the surface center, lifted 0.005 along the normal so the planes
        // lie just above the original face.
        parent.position = origCenter + polygonInfo.transform.position + origNormal.normalized * 0.005f;
        // First turn: 2D +Y (world forward) goes onto origUp, which restores a wall's turn about
        // its normal.
        Quaternion rot = Quaternion.FromToRotation(Vector3.forward, origUp);
        Vector3 up = rot * Vector3.up;
        up = up.normalized;

        // If that turn already points world up against the normal, FromToRotation has no single
        // answer, so a fixed 180° turn about Y is added first.
        if (up == -origNormal.normalized)
        {
            rot = new Quaternion(0, 1, 0, 0) * rot;
        }
        else
        {
            // Otherwise the turned up vector is brought onto the normal, which tilts the flat
            // plane onto the surface.
            rot = Quaternion.FromToRotation(up, origNormal) * rot;
        }
        parent.localRotation = rot;
        CommonUtils.OnInputAllDestroy();
        MessageInterface<MessageDef.OnEditorInput>.msgHandler -= OnInputMsg;
        UFrame.OnPostREvt -= DrawHight;
        InputEvt.updateEvt -= EveryFrame;
        InputEvt.LeftMouseBtnDown -= _LeftMouseButtonDown;
        InputEvt.LeftMouseBtnUp -= _LeftMouseButtonUp;
        InputEvt.Key_ESC_Down -= _RightMouseButtonDown;
        MessageInterface<MessageDef.OnCutting>.Dispatch(new MessageDef.OnCutting { arg_ison = false });
        curEditRg = null;
    }

    /// <summary>
    /// Reparents under the region and replaces any earlier object with the same name, destroying
    /// the old one.
    /// </summary>
    public void AddObj(GameObject obj)
    {
        obj.transform.SetParent(parent);
        if (createdObjs.ContainsKey(obj.name))
        {
            GameObject.Destroy(createdObjs[obj.name]);
            createdObjs.Remove(obj.name);
        }
        obj.layer = LyMgr.L_EditRegion;
        createdObjs.Add(obj.name, obj);
    }

    void InitCamera()
    {
        // Only the edit layer is rendered while editing; Done gives the former mask back.
        oCullingMask = Camera.main.cullingMask;
        // Bit shift makes a mask that holds only the edit layer; for layer 9 it is 512.
        Camera.main.cullingMask = 1 << LyMgr.L_EditRegion;

        Point center = Polygon.CalcCenter(outPoly);
        // 2D y maps to world z, so the camera is centered over the outline at its current height.
        Cam.Top(new Vector3(center.x, Camera.main.transform.position.y, center.y));
        EnumList.viewMode = EnumList.ViewType.TwoD;
    }
    /// <summary>
    /// Builds one edge's GameObject: a visible mesh from the first quad and a collider mesh from
    /// the second, both centered on the first quad's center.
    /// </summary>
    GameObject DrawEdge(EdEdge edge)
    {
        GameObject gameObj = new GameObject("edges");


        List<Vector3[]> quad = AnalyticGeometry2D.Edge.GetQuad(edge.p1, edge.p2, lineWidth, 0);
        Vector3[] quad1 = quad[0];
        Vector3[] quad2 = quad[1];
        Vector3 center = AnalyticGeometry3D.CalcCenter(quad1);
        for (int i = 0; i < quad1.Length; i++)
        {

            // Both quads are moved by the same center so the visible mesh and the collider stay
            // aligned once the object is placed there.
            quad1[i] -= center;
            quad2[i] -= center;
        }

        // Raising edges to y = 0.05 puts them above the planes, which are made 0.01 thick.
        center = new Vector3(center.x, 0.05f, center.z);
        gameObj.transform.position = center;
        gameObj.layer = LyMgr.L_EditRegion;
        gameObj.tag = "EditRegion_Edge";
        MeshRenderer renderer = gameObj.AddComponent<MeshRenderer>();
        renderer.material = UnityEngine.Object.Instantiate(Resources.Load<Material>("Materials/Gizm"));

        Mesh imesh = new Mesh();
        imesh.vertices = quad1;
        imesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };

        Mesh mesh = imesh;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        var meshf = gameObj.AddComponent<MeshFilter>();
        meshf.mesh = mesh;

        imesh = new Mesh();
        imesh.vertices = quad2;
        imesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
        Mesh bmesh = imesh;
        bmesh.RecalculateBounds();
        bmesh.RecalculateNormals();
        gameObj.AddComponent<MeshCollider>().sharedMesh = bmesh;
        // EdgeEditor keeps a reference to the edge and the region, so each edge object can reach
        // both.
        var edgeEditor = gameObj.AddComponent<EdgeEditor>();
        edgeEditor.e = edge;
        edgeEditor.editRegion = this;
        gameObj.transform.parent = this.parent;
        lineObjs.Add(gameObj);
        return gameObj;
    }

    /// <summary>
    /// New planes are created before old ones are destroyed; the old set is gathered first, so the
    /// planes DrawPlane adds are not deleted.
    /// </summary>
    void RefreshAllPlaneObjs()
    {
        planeNum = 0;
        foreach (GameObject plane in planeObjs)
        {
            planesToDel.Add(plane);
        }
        DrawPlane(polyTreeRoot);

        for (int i = 0; i < planesToDel.Count; i++)
        {
            GameObject.Destroy(planesToDel[i]);
            planeObjs.Remove(planesToDel[i]);
        }
        planesToDel.Clear();
    }

    /// <summary>
    /// Walks the tree depth-first and makes one plane for every node that has a polygon, cutting
    /// out that node's holes.
    /// </summary>
    void DrawPlane(PolyTreeNode _polyTree)
    {
        if (_polyTree.poly != null && _polyTree.poly.Count != 0)
        {
            var holes = new List<List<Point>>();
            foreach (var item in _polyTree.holesHash)
            {
                holes.Add(item.Value);
            }
            bool isBoda = false;
            // The first edge of the first hole is looked up in allEdges; if it is a bodaLine, the
            // plane gets the boda texture.
            if (holes.Count != 0)
            {
                EdEdge testEdge = new EdEdge(holes[0][0], holes[0][1], EnumList.EdgeType.normal);
                if (((EdEdge)allEdges[testEdge]).type == EnumList.EdgeType.bodaLine)
                {
                    isBoda = true;
                }
            }
            // Names follow the key_ER_Plane_n pattern, so after a refresh a plane gets the same
            // name and MatsUtil finds the material stored under it.
            var plane = MeshGenerator.T_Plane(_polyTree.poly, holes, 0.01f, false, key + "_ER_Plane_" + (planeNum++), DHConfig.wallMat3D);
            plane.layer = LyMgr.L_EditRegion;
            plane.tag = "EditRegion_PL";
            var planeEditor = plane.AddComponent<PlaneEditor>();
            planeEditor.editRegion = this;
            planeEditor.outPoly = _polyTree.poly;
            planeEditor.holes = holes;
            plane.transform.parent = this.parent;
            planeObjs.Add(plane);
            if (isBoda)
            {
                List<Texture> mars = new List<Texture>();
                mars.Add(Singleton<DHConfig>.Instance.bodaTex);
                MatInfoEx mati = new MatInfoEx(mars, plane, EnumList.YZ_type.ProgramTex, EnumList.AlignmentType.LeftUp,0, 0, 0, 1, 0.6f, 0.6f);
                mati.matUVInfo.programMapType = EnumList.ProgramMapType.WuFengZhiPu;
                Singleton<MatsUtil>.Instance.SetMat(mati, plane);
            }
            else
            {
                // Material order: a material stored under this plane's name, then one stored under
                // the region key, then a default program texture.
                if (Singleton<MatsUtil>.Instance.Get(plane.name, 0) != null)
                {
                    Singleton<MatsUtil>.Instance.SetMat(Singleton<MatsUtil>.Instance.Get(plane.name, 0), plane);
                }
                else if (Singleton<MatsUtil>.Instance.Get(key, 0) != null)
                {
                    // The node's first two points make a lookup edge; its stored type decides
                    // whether the yao texture is applied.
                    var edgeT = ((EdEdge)allEdges[new EdEdge(_polyTree.poly[0], _polyTree.poly[1], EnumList.EdgeType.normal)]).type;

                    if (edgeT == EnumList.EdgeType.yaoLine)
                    {
                        List<Texture> mars = new List<Texture>();
                        mars.Add(Singleton<DHConfig>.Instance.yaoTex);
                        var mati = new MatInfoEx(mars, plane, EnumList.YZ_type.ProgramTex, EnumList.AlignmentType.LeftUp,0, 0, 0, 1, 0.6f, 0.6f);
                        mati.matUVInfo.mainTexIds = new List<string> { Singleton<DHConfig>.Instance.yaoTex.ToString() };
                        mati.matUVInfo.programMapType = EnumList.ProgramMapType.WuFengZhiPu;
                        Singleton<MatsUtil>.Instance.SetMat(mati, plane);
                    }
                    Singleton<MatsUtil>.Instance.SetMat(new MatInfoEx(plane, Singleton<MatsUtil>.Instance.Get(key, 0)), plane);
                }
                else
                {
                    var edgeT = ((EdEdge)allEdges[new EdEdge(_polyTree.poly[0], _polyTree.poly[1], EnumList.EdgeType.normal)]).type;
                    if (edgeT == EnumList.EdgeType.yaoLine)
                    {
                        List<Texture> mars = new List<Texture>();
                        mars.Add(Singleton<DHConfig>.Instance.yaoTex);
                        var mati = new MatInfoEx(mars, plane, EnumList.YZ_type.ProgramTex, EnumList.AlignmentType.LeftUp,0, 0, 0, 1, 0.6f, 0.6f);
                        mati.matUVInfo.mainTexIds = new List<string> { Singleton<DHConfig>.Instance.yaoTex.ToString() };
                        mati.matUVInfo.programMapType = EnumList.ProgramMapType.WuFengZhiPu;
                        Singleton<MatsUtil>.Instance.SetMat(mati, plane);
                    }
                    Singleton<MatsUtil>.Instance.SetMat(new MatInfoEx(null, plane, EnumList.YZ_type.ProgramTex, EnumList.AlignmentType.LeftUp,0, 0, 0, 1, 0.6f, 0.6f), null);
                }
            }

            // The materials are recorded after they are applied so PlaneEditor keeps the plane's
            // final look.
            planeEditor.origMats = plane.GetComponent<MeshRenderer>().materials;
        }
        if (_polyTree.childs != null)
        {
            for (int i = 0; i < _polyTree.childs.Count; i++)
            {
                DrawPlane(_polyTree.childs[i]);
            }
        }
    }
    /// <summary>
    /// Uses a raycast with no layer mask, so the hit may be any collider; OnObjClick then rejects
    /// points outside the outline.
    /// </summary>
    void _LeftMouseButtonDown()
    {
        if (ShareFunction.CursorOnGUI) return;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit raycastHit))
        {
            OnObjClick(raycastHit);
        }
    }
    void _LeftMouseButtonUp()
    {
        if (ShareFunction.CursorOnGUI) return;
        // HouseDeco.selecFlag skips plane selection for this release and is cleared at the end, so
        // the skip lasts for a single mouse-up.
        if (!HouseDeco.selecFlag)
        {
            if (drawType == EnumList.DrawType.None)
            {
                // Selection uses the camera's culling mask, which only shows the edit layer during
                // the edit, so only edit objects can be hit.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit raycastHit, float.MaxValue, Camera.main.cullingMask))
                {
                    var collider = raycastHit.collider;
                    if (collider.CompareTag("EditRegion_PL"))
                    {
                        collider.GetComponent<PlaneEditor>()?.Selecte();
                    }
                }

            }
        }
        HouseDeco.selecFlag = false;
    }
    void _RightMouseButtonDown()
    {
        CancelDraw();
    }
    /// <summary>
    /// Runs each frame while active; during a drawing tool it updates the second point, snapping it
    /// to whatever Attach returns.
    /// </summary>
    public void EveryFrame()
    {
        if (Input.GetKeyDown(KeyCode.F3))
        {
            Region.axisAttach = !Region.axisAttach;
        }
        if (Input.GetKeyDown(KeyCode.Space) && drawType != EnumList.DrawType.None)
        {
            CancelDraw();
        }
        if (drawType == EnumList.DrawType.Free || drawType == EnumList.DrawType.Rect)
        {
            //获取鼠标射到的物品
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit raycastHit))
            {
                // Snapping is measured against the first point, so axis snapping can line the end
                // up with where the shape started.
                attachPoint = Attach(new EdPoint(raycastHit.point.x, raycastHit.point.z), axisValue, pointValue, fstHitPoint);

                if (attachPoint == null)
                {
                    secHitPoint = new EdPoint(raycastHit.point.x, raycastHit.point.z);
                }
                else
                {
                    secHitPoint = new EdPoint(attachPoint.p);
                }
            }
        }
    }

    /// <summary>
    /// Drawing needs both points inside the outline; a click outside shows a tip only when a tool
    /// is on.
    /// </summary>
    void OnObjClick(RaycastHit hit)
    {
        if (!Polygon.Contains(outPoly, new Point(hit.point.x, hit.point.z)))
        {
            if (drawType != EnumList.DrawType.None)
            {
                CommonUtils.SetTips(true, "请在区域内绘制");
            }
            return;
        }
        switch (drawType)
        {
            case EnumList.DrawType.None:
                break;
            case EnumList.DrawType.Rect:
                switch (clickTimes)
                {
                    case EnumList.ClickTimes.zero:
                        {
                            clickTimes = EnumList.ClickTimes.once;
                            // The first rectangle corner is snapped with no reference point.
                            AttachPoint attachPoint = Attach(new EdPoint(hit.point.x, hit.point.z), axisValue, pointValue);
                            if (attachPoint == null)
                            {
                                fstHitPoint = new EdPoint(hit.point.x, hit.point.z);
                            }
                            else
                            {
                                fstHitPoint = new EdPoint(attachPoint.p);
                            }
                            // The rectangle preview starts drawing only after the first corner
                            // exists.
                            UFrame.OnPostREvt += DrawGLQuads;

                        }
                        break;
                    case EnumList.ClickTimes.once:
                        if (fstHitPoint != null && secHitPoint != null)
                        {
                            // The second click is ignored until RectLegal accepts the two corners,
                            // so the user can keep moving the mouse and try again.
                            if (fstHitPoint.RectLegal(secHitPoint))
                            {
                                clickTimes = EnumList.ClickTimes.zero;
                                // Corners go around from the two clicks; from (1,2) and (3,5) they
                                // are (1,2), (3,2), (3,5), (1,5), closed back to (1,2).
                                EdPoint p1 = new EdPoint(fstHitPoint.x, fstHitPoint.y);
                                EdPoint p2 = new EdPoint(secHitPoint.x, fstHitPoint.y);
                                EdPoint p3 = new EdPoint(secHitPoint.x, secHitPoint.y);
                                EdPoint p4 = new EdPoint(fstHitPoint.x, secHitPoint.y);
                                List<EdPoint> points = new List<EdPoint>() { p1, p2, p3, p4, p1 };


                                AddInsidePoly(points);

                                UFrame.OnPostREvt -= DrawGLQuads;
                                fstHitPoint = null;
                                secHitPoint = null;
                            }
                        }

                        break;
                    default:
                        break;
                }
                break;
            case EnumList.DrawType.Free:
                switch (clickTimes)
                {
                    case EnumList.ClickTimes.zero:
                        clickTimes = EnumList.ClickTimes.once;
                        AttachPoint attachPoint = Attach(new EdPoint(hit.point.x, hit.point.z), axisValue, pointValue, fstHitPoint);
                        if (attachPoint == null)
                        {
                            fstHitPoint = new EdPoint(hit.point.x, hit.point.z);
                        }
                        else
                        {
                            fstHitPoint = new EdPoint(attachPoint.p);
                        }
                        break;
                    case EnumList.ClickTimes.once:
                        // A second point equal to the first would make a zero-length edge, so that
                        // click is ignored.
                        if (fstHitPoint != null && secHitPoint != null && !fstHitPoint.Equals(secHitPoint))
                        {
                            EdPoint p2 = secHitPoint;
                            List<AnalyticGeometry2D.Edge> edgeList = new List<AnalyticGeometry2D.Edge> { new EdEdge(fstHitPoint, p2, EnumList.EdgeType.normal) };
                            // The tree is rebuilt only when AddEdges returns true; the objects are
                            // redrawn either way.
                            if (AddEdges(edgeList))
                            {
                                ReBuildPolyTree();
                            }
                            ReEntity();
                            // The end point becomes the new start and clickTimes stays once, so
                            // each further click extends a chain of edges until the tool is
                            // cancelled.
                            fstHitPoint = p2;
                        }

                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Makes the base Region create EdPoints instead of plain Points whenever it makes new points.
    /// </summary>
    public override AnalyticGeometry2D.Point NewPoint(AnalyticGeometry2D.Point p)
    {
        return new EdPoint(p.x, p.y);
    }
    public void ReBuildPolyTree()
    {
        polyTreeRoot.ReLoadAllPoly(this);
    }
    /// <summary>
    /// Joins consecutive points into normal edges, so the list must be closed (last equals first)
    /// to enclose an area.
    /// </summary>
    public void AddInsidePoly(List<EdPoint> _poly)
    {
        List<AnalyticGeometry2D.Edge> edgeList = new List<AnalyticGeometry2D.Edge>(4);
        for (int h = 0; h < _poly.Count - 1; h++)
        {
            edgeList.Add(new EdEdge(_poly[h], _poly[h + 1], EnumList.EdgeType.normal));
        }
        if (AddEdges(edgeList))
        {
            ReBuildPolyTree();
        }
        ReEntity();
    }
    /// <summary>
    /// Full rebuild: the base tables are refreshed, regions are recalculated from the edges, then
    /// the tree and the objects are rebuilt.
    /// </summary>
    public void ReCalcRegion()
    {
        RefreshHashTable();
        CalcWithEdges();
        ReBuildPolyTree();
        ReEntity();
    }

    /// <summary>
    /// Order matters: edges are drawn before planes, and each step replaces all of its own objects.
    /// </summary>
    public void ReEntity()
    {
        RefreshAllEdgesObjs();
        RefreshAllPlaneObjs();
    }

    void RefreshAllEdgesObjs()
    {
        CommonUtils.OnInputAllDestroy();
        foreach (GameObject obj in lineObjs)
        {
            linesToDel.Add(obj);
        }

        // allEdges is enumerated, so one object is drawn for each stored edge.
        foreach (var item in allEdges)
        {
            DrawEdge((EdEdge)item.Value);
        }

        for (int i = 0; i < linesToDel.Count; i++)
        {
            GameObject.Destroy(linesToDel[i]);
            lineObjs.Remove(linesToDel[i]);
        }
        linesToDel.Clear();
    }
    /// <summary>
    /// Called by the base class for new edges; a split edge keeps the type of its sample edge,
    /// while an edge with no sample becomes normal.
    /// </summary>
    protected override void AddEdge(Point p1, Point p2, Edge sampleEdge, BezierDHEdge bezierDHEdge = null)
    {
        EdEdge edgeTmp;
        if (sampleEdge == null)
        {
            edgeTmp = new EdEdge(p1, p2, EnumList.EdgeType.normal);
        }
        else
        {
            edgeTmp = new EdEdge(p1, p2, ((EdEdge)sampleEdge).type);
        }
        AddNonCrossEdge(edgeTmp);
    }
    /// <summary>
    /// Unsubscribing a handler that is not attached leaves the event unchanged, so both previews
    /// can be removed without knowing which was active.
    /// </summary>
    void CancelDraw()
    {
        drawType = EnumList.DrawType.None;
        clickTimes = EnumList.ClickTimes.zero;
        fstHitPoint = null;
        secHitPoint = null;
        attachPoint = null;
        CursorCtr.Apply(null, 0f, 0f);
        UFrame.OnPostREvt -= DrawGLQuads;
        UFrame.OnPostREvt -= DrawGLLine;
    }
    void ClearEdgesAndPlans()
    {
        foreach (GameObject obj in lineObjs)
        {
            GameObject.Destroy(obj);
        }
        foreach (GameObject obj in planeObjs)
        {
            // The stored material record of each plane is removed too, so later planes with the
            // same name start from the region material.
            Singleton<MatsUtil>.Instance.Remove(obj.name, 0);
            GameObject.Destroy(obj);
        }
        lineObjs.Clear();
        planeObjs.Clear();
        CommonUtils.OnInputAllDestroy();
    }
    /// <summary>
    /// Extrusions keep the source layer, not the edit layer, and sit at local y 0; one with a taken
    /// name replaces the old object.
    /// </summary>
    public GameObject CreatExtrude(List<Point> outPoly, List<List<Point>> holes, float _thicknes, Material mat = null, string name = "t_mesh")
    {
        GameObject plane = MeshGenerator.T_Extrude(outPoly, holes, _thicknes, mat, "Extrude_" + name);
        plane.layer = (int)oLayer;
        plane.transform.parent = this.parent;
        plane.transform.localPosition = new Vector3(plane.transform.localPosition.x, 0, plane.transform.localPosition.z);
        if (createdObjs.ContainsKey(plane.name))
        {
            GameObject.Destroy(createdObjs[plane.name]);
            createdObjs[plane.name] = plane;
        }
        else
        {
            createdObjs.Add(plane.name, plane);
        }
        return plane;
    }
    /// <summary>
    /// Each edge is saved as two points, p1 then p2, in a flat list per region; the edge type is
    /// not saved.
    /// </summary>
    public static Dictionary<string, List<PointInfo>> GetSaveData()
    {
        Dictionary<string, List<PointInfo>> pointInfoDic = new Dictionary<string, List<PointInfo>>();
        foreach (var item in allEdRegions)
        {
            List<PointInfo> pointInfoList = new List<PointInfo>();
            foreach (var edge in item.Value.allEdges)
            {
                pointInfoList.Add(new PointInfo(edge.Value.p1));
                pointInfoList.Add(new PointInfo(edge.Value.p2));
            }
            pointInfoDic.Add(item.Key, pointInfoList);
        }
        return pointInfoDic;
    }
    public static void Restore(Dictionary<string, List<Point>> infos)
    {
        foreach (var info in infos)
        {
            List<Transform> boxes = new List<Transform>();
            HashSet<string> tmpSet = new HashSet<string> { info.Key };
            ShareFunction.FindChild(HouseMng.Root, tmpSet, ref boxes);
            if (boxes.Count == 0)
            {
                continue;
            }
            // The flag is false because the saved edges already include the outline, so
            // InitialRegion would add it a second time.
            EditRegion editRegion = Create(boxes[0].gameObject, false);
            if (editRegion != null)
            {
                editRegion.Initial();
                List<Edge> edges = new List<Edge>();
                // Points are read back in pairs, so 6 points give 3 edges and an odd last point is
                // dropped; all restored edges are normal.
                int count = info.Value.Count / 2;
                for (int j = 0; j < count; j++)
                {
                    edges.Add(new EdEdge(info.Value[j * 2], info.Value[j * 2 + 1], EnumList.EdgeType.normal));
                }
                editRegion.AddEdges(edges);
                editRegion.ReCalcRegion();
                // Done runs here without an edit, so the parent is placed back on the surface
                // while the camera mask is left unchanged.
                editRegion.Done();
            }
        }
    }
    /// <summary>
    /// Resets to just the outline. Created objects are destroyed and their dictionary entries
    /// removed.
    /// </summary>
    public new void Clear()
    {
        base.Clear();
        polyTreeRoot.Clear();
        foreach (var item in createdObjs)
        {
            GameObject.Destroy(item.Value);
        }
        createdObjs.Clear();
        ClearEdgesAndPlans();
        InitialRegion(outPoly);
        ReEntity();
    }

    /// <summary>
    /// Like Clear, but the outline is not rebuilt and the parent object is destroyed as well;
    /// DeleteAll uses it before it empties the dictionary.
    /// </summary>
    void Delete()
    {
        base.Clear();

        ClearEdgesAndPlans();

        polyTreeRoot.Clear();
        foreach (var item in createdObjs)
        {
            GameObject.Destroy(item.Value);
        }
        createdObjs.Clear();
        if (parent != null)
        {
            GameObject.Destroy(parent.gameObject);
        }
    }
    public static void DeleteAll()
    {
        foreach (var item in allEdRegions)
        {
            item.Value.Delete();
        }
        allEdRegions.Clear();
        // Afterwards unused assets such as the copied edge materials are unloaded and a garbage
        // collection is forced.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    static void OnInputMsg(MessageDef.OnEditorInput arg)
    {

    }
    /// <summary>
    /// Removing the handler before adding it keeps it attached once, however often the tool is
    /// chosen.
    /// </summary>
    public static void ToggFreeDraw()
    {
        drawType = EnumList.DrawType.Free;
        CommonUtils.SetTips(true, "按<color='red'> F3 </color>打开或关闭轴吸附");
        UFrame.OnPostREvt -= DrawGLLine;
        UFrame.OnPostREvt += DrawGLLine;
        CursorCtr.Apply(EnumList.CursorStyle.DrawMini, 0f, 22f);
    }
    /// <summary>
    /// The line preview is removed; the rectangle preview is hooked on the first click in
    /// OnObjClick.
    /// </summary>
    public static void ToggRect()
    {
        drawType = EnumList.DrawType.Rect;
        CommonUtils.SetTips(true, "按<color='red'> F3 </color>打开或关闭轴吸附");
        UFrame.OnPostREvt -= DrawGLLine;
        CursorCtr.Apply(EnumList.CursorStyle.DrawMini, 0f, 22f);
    }
    /// <summary>
    /// Draws the free-line preview in immediate mode as one quad lineWidth wide, only once both
    /// points exist.
    /// </summary>
    static void DrawGLLine()
    {
        if (fstHitPoint != null && secHitPoint != null)
        {
            Vector2 lineP1 = new Vector2(fstHitPoint.x, fstHitPoint.y);
            Vector2 lineP2 = new Vector2(secHitPoint.x, secHitPoint.y);

            Vector3[] line = AnalyticGeometry2D.Edge.GetQuad(lineP1, lineP2, lineWidth, 0)[0];
            DHConfig.matDrawLine.SetPass(0);
            GL.PushMatrix();
            GL.Begin(GL.QUADS);

            for (int i = 0; i < line.Length; i++)
            {
                GL.Vertex3(line[i].x, line[i].y, line[i].z);
            }
            GL.End();
            GL.PopMatrix();
        }

    }
    /// <summary>
    /// Draws the rectangle preview as four thin quads along the edges between the two corners.
    /// </summary>
    static void DrawGLQuads()
    {
        if (fstHitPoint != null && secHitPoint != null)
        {
            Vector2[] vecs =
            {
                new Vector2(fstHitPoint.x, fstHitPoint.y), new Vector2(secHitPoint.x, fstHitPoint.y),
                new Vector2(secHitPoint.x, secHitPoint.y), new Vector2( fstHitPoint.x, secHitPoint.y)
            };
            Vector3[] line1 = AnalyticGeometry2D.Edge.GetQuad(vecs[0], vecs[1], lineWidth, 0)[0];
            Vector3[] line2 = AnalyticGeometry2D.Edge.GetQuad(vecs[1], vecs[2], lineWidth, 0)[0];
            Vector3[] line3 = AnalyticGeometry2D.Edge.GetQuad(vecs[2], vecs[3], lineWidth, 0)[0];
            Vector3[] line4 = AnalyticGeometry2D.Edge.GetQuad(vecs[3], vecs[0], lineWidth, 0)[0];
            List<Vector3[]> lines = new List<Vector3[]>(4) { line1, line2, line3, line4 };

            DHConfig.matDrawLine.SetPass(0);
            GL.PushMatrix();
            GL.Begin(GL.QUADS);
            for (int i = 0; i < lines.Count; i++)
            {
                for (int j = 0; j < lines[i].Length; j++)
                {
                    GL.Vertex3(lines[i][j].x, lines[i][j].y, lines[i][j].z);
                }
            }
            GL.End();
            GL.PopMatrix();
        }
    }
    static void DrawHight()
    {
        if (attachPoint == null)
        {
            return;
        }
        if (attachPoint.flag)
        {
            Vector2[] vecs =
            {
                new Vector2(attachPoint.p.x+halfSize, attachPoint.p.y+halfSize), new Vector2(attachPoint.p.x+halfSize, attachPoint.p.y-halfSize),
                new Vector2(attachPoint.p.x-halfSize, attachPoint.p.y-halfSize), new Vector2( attachPoint.p.x-halfSize, attachPoint.p.y+halfSize)
            };
            Vector3[] line1 = AnalyticGeometry2D.Edge.GetQuad(vecs[0], vecs[1], 0.01f, 0)[0];
            Vector3[] line2 = AnalyticGeometry2D.Edge.GetQuad(vecs[1], vecs[2], 0.01f, 0)[0];
            Vector3[] line3 = AnalyticGeometry2D.Edge.GetQuad(vecs[2], vecs[3], 0.01f, 0)[0];
            Vector3[] line4 = AnalyticGeometry2D.Edge.GetQuad(vecs[3], vecs[0], 0.01f, 0)[0];
            List<Vector3[]> lines = new List<Vector3[]>(4) { line1, line2, line3, line4 };

            DHConfig.matEdAttackPoint.SetPass(0);
            GL.PushMatrix();
            GL.Begin(GL.QUADS);
            for (int i = 0; i < lines.Count; i++)
            {
                for (int j = 0; j < lines[i].Length; j++)
                {
                    GL.Vertex3(lines[i][j].x, lines[i][j].y, lines[i][j].z);
                }
            }
            GL.End();
            GL.PopMatrix();
            return;
        }
        // An X snap draws a line along world X at z = the point's 2D y; a Y snap draws one along
        // world Z at its x; XY draws both.
        if (attachPoint.Axis == EnumList.Axis.X)
        {
            Vector3 m1 = new Vector3(-10000f, 0.01f, attachPoint.p.y);
            Vector3 m2 = new Vector3(10000f, 0.01f, attachPoint.p.y);
            DHConfig.matEdAttackLine.SetPass(0);
            GL.PushMatrix();
            GL.Begin(GL.LINES);
            GL.Vertex(m1);
            GL.Vertex(m2);
            GL.End();
            GL.PopMatrix();
        }
        else if (attachPoint.Axis == EnumList.Axis.Y)
        {

            Vector3 m1 = new Vector3(attachPoint.p.x, 0.01f, -10000f);
            Vector3 m2 = new Vector3(attachPoint.p.x, 0.01f, 10000f);
            DHConfig.matEdAttackLine.SetPass(0);
            GL.PushMatrix();
            GL.Begin(GL.LINES);
            GL.Vertex(m1);
            GL.Vertex(m2);
            GL.End();
            GL.PopMatrix();
        }
        else if (attachPoint.Axis == EnumList.Axis.XY)
        {
            Vector3 m1 = new Vector3(-10000f, 0.01f, attachPoint.p.y);
            Vector3 m2 = new Vector3(10000f, 0.01f, attachPoint.p.y);

            Vector3 m3 = new Vector3(attachPoint.p.x, 0.01f, -10000f);
            Vector3 m4 = new Vector3(attachPoint.p.x, 0.01f, 10000f);
            DHConfig.matEdAttackLine.SetPass(0);
            GL.PushMatrix();
            GL.Begin(GL.LINES);
            GL.Vertex(m1);
            GL.Vertex(m2);
            GL.Vertex(m3);
            GL.Vertex(m4);
            GL.End();
            GL.PopMatrix();
        }
    }
    /// <summary>
    /// Equality compares Active, the source object and the key, so one region compares differently
    /// before and after it is activated.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is EditRegion region &&
               Active == region.Active &&
               EqualityComparer<GameObject>.Default.Equals(keyObj, region.keyObj) &&
               key == region.key;
    }

    /// <summary>
    /// Hashes the same three fields, so regions that are equal also have equal hash codes.
    /// </summary>
    public override int GetHashCode()
    {
        int hashCode = -755378844;
        hashCode = hashCode * -1521134295 + Active.GetHashCode();
        hashCode = hashCode * -1521134295 + EqualityComparer<GameObject>.Default.GetHashCode(keyObj);
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(key);
        return hashCode;
    }
}
