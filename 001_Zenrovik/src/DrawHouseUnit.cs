using System.Collections.Generic;
using System.Linq;
using AnalyticGeometry2D;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The floor-plan editor: walls drawn by clicks in the 2D view, the wall graph (points, walls,
/// rooms from Region), the faces of every wall and the rooms of every house, handed to
/// CreateHouse to build the 3D house. One instance, reached through Instance.
/// </summary>
public class DrawHouseUnit : Region
{
    private static DrawHouseUnit instance;

    public static DrawHouseUnit Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DrawHouseUnit();
            }
            return instance;
        }
    }

    private static bool active;

    /// <summary>
    /// True while the wall tool is on. Setting it false turns the tool off (EndDraw).
    /// </summary>
    public static bool Active
    {
        get
        {
            return active;
        }
        set
        {
            if (active && !value)
            {
                active = false;
                EndDraw();
            }
            active = value;
        }
    }

    /// <summary>
    /// Snap distances in metres: to an aligned axis or a wall line, and to a stored point.
    /// </summary>
    public static float axiskValue = 0.1f;
    public static float pointValue = 0.15f;

    /// <summary>
    /// Wall-length labels of the size lines and the world point each sits at. CreateHouse
    /// destroys them on every rebuild; CalcHouse makes them again.
    /// </summary>
    public static Dictionary<GameObject, Vector3> sizeLineUi = new Dictionary<GameObject, Vector3>();

    /// <summary>
    /// Free clicks snap to this grid when nothing else is near. Grid lines are drawn every metre.
    /// </summary>
    private static readonly float gridSize = 0.1f;
    private static readonly float gridLine = 1f;
    private static readonly float pointSize = 0.2f;
    private static readonly float hltSize = 0.06f;

    public EnumList.DrawType drawType = EnumList.DrawType.None;

    /// <summary>
    /// The 2D object of every wall (null until CreateHouse builds it).
    /// </summary>
    public Dictionary<DHEdge, GameObject> walls = new Dictionary<DHEdge, GameObject>();

    /// <summary>
    /// One entry per house (connected group of walls with rooms): the outer faces around it,
    /// and for each room the inner faces around that room, in walking order.
    /// </summary>
    public Dictionary<List<InOutDHEdge>, List<List<InOutDHEdge>>> houseData =
        new Dictionary<List<InOutDHEdge>, List<List<InOutDHEdge>>>();

    /// <summary>
    /// Last snap result of the wall tool or of a dragged point, shown by DrawHight.
    /// </summary>
    public AttachPoint attachPoint;

    /// <summary>
    /// Start of the wall being drawn (null: the next click starts a wall) and the snapped cursor.
    /// </summary>
    private DHPoint fstHitPoint;
    private DHPoint curPoint;

    /// <summary>
    /// Size lines as pairs of world points (drawn as GL lines).
    /// </summary>
    private readonly List<Vector3> sizeLines = new List<Vector3>();

    private DrawHouseUnit()
    {
        Singleton<DHConfig>.Instance.Initial();
        AddEdgeEvt = OnAddEdge;
        DelEdgeEvt = OnDelEdge;
        AddPointEvt = OnAddPoint;
        DelPointEvt = OnDelPoint;
    }

    /// <summary>
    /// Turns the wall tool on: the 2D view, left clicks place wall ends, right click ends the
    /// current run of walls, Esc leaves the tool.
    /// </summary>
    public static void StartDraw()
    {
        EndDraw();
        DrawHouseUnit unit = Instance;
        SelecteUtil.UnSelecteAll();
        if (EnumList.viewMode != EnumList.ViewType.TwoD)
        {
            ViewState.OnViewState(EnumList.ViewType.TwoD);
        }
        unit.drawType = EnumList.DrawType.Free;
        Active = true;
        InputEvt.LeftMouseBtnDown += unit.OnLeftDown;
        InputEvt.RightMouseBtnDown += unit.OnRightDown;
        InputEvt.Key_ESC_Down += EndDraw;
        InputEvt.updateEvt += unit.OnUpdate;
        if (UFrame.Instance != null)
        {
            UFrame.Instance.AttachHltEvt = unit.DrawHight;
        }
    }

    /// <summary>
    /// Turns the wall tool off and drops a wall that was started but not placed.
    /// </summary>
    public static void EndDraw()
    {
        DrawHouseUnit unit = Instance;
        InputEvt.LeftMouseBtnDown -= unit.OnLeftDown;
        InputEvt.RightMouseBtnDown -= unit.OnRightDown;
        InputEvt.Key_ESC_Down -= EndDraw;
        InputEvt.updateEvt -= unit.OnUpdate;
        if (UFrame.Instance != null && UFrame.Instance.AttachHltEvt == (System.Action)unit.DrawHight)
        {
            UFrame.Instance.AttachHltEvt = null;
        }
        unit.drawType = EnumList.DrawType.None;
        unit.fstHitPoint = null;
        unit.curPoint = null;
        unit.attachPoint = null;
        Active = false;
    }

    private void OnUpdate()
    {
        if (Active && drawType != EnumList.DrawType.None && Camera.main != null)
        {
            curPoint = CursorPoint();
        }
    }

    /// <summary>
    /// First click starts a wall; each next click ends it (one undo step) and starts the next one
    /// there, unless the click closed onto an existing point.
    /// </summary>
    private void OnLeftDown()
    {
        if (!Active || drawType == EnumList.DrawType.None || ShareFunction.CursorOnGUI || Camera.main == null)
        {
            return;
        }
        DHPoint p = CursorPoint();
        if (fstHitPoint == null)
        {
            fstHitPoint = p;
            return;
        }
        if (Point.Distance(fstHitPoint, p) < gridSize / 2)
        {
            return;
        }
        bool closed = allPoints.ContainsKey(p);
        DrawHouseUnitUndo before = new DrawHouseUnitUndo(this);
        AddEdges(new List<Edge>
        {
            new DHEdge(fstHitPoint, p, DHConfig.wallWidth, DHConfig.WallHeight, EnumList.IsWall.commWall)
        });
        CalcHouse();
        CollectCommandManager.ForwardCommand(new DrawHouseUnitUndo(this, before));
        fstHitPoint = closed ? null : new DHPoint(p.x, p.y);
    }

    private void OnRightDown()
    {
        if (fstHitPoint != null)
        {
            fstHitPoint = null;
        }
        else
        {
            EndDraw();
        }
    }

    /// <summary>
    /// The cursor on the floor, snapped to a point, a wall line or an aligned axis (Region.Attach),
    /// else to the grid. A point snapped onto a wall keeps that wall in attachEdge, so AddEdges
    /// splits it there.
    /// </summary>
    private DHPoint CursorPoint()
    {
        Vector3 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        attachPoint = Attach(new DHPoint(v.x, v.z), axiskValue, pointValue, fstHitPoint);
        if (attachPoint == null)
        {
            return new DHPoint(Snap(v.x), Snap(v.z));
        }
        float x = attachPoint.p.x;
        float y = attachPoint.p.y;
        if (!attachPoint.flag && attachPoint.Axis == EnumList.Axis.X)
        {
            x = Snap(x);
        }
        else if (!attachPoint.flag && attachPoint.Axis == EnumList.Axis.Y)
        {
            y = Snap(y);
        }
        return new DHPoint(x, y) { attachEdge = attachPoint.p.attachEdge };
    }

    private static float Snap(float f)
    {
        // Written so that no -0 comes out as a coordinate.
        float r = Mathf.Round(f / gridSize) * gridSize;
        return r == 0 ? 0 : r;
    }

    public override Point NewPoint(Point p)
    {
        return new DHPoint(p.x, p.y);
    }

    /// <summary>
    /// Each piece is a new DHEdge with the size and type of the wall it comes from; pieces of a
    /// curved wall's own segments keep the curve.
    /// </summary>
    protected override void AddEdge(Point p1, Point p2, Edge sampleEdge, BezierDHEdge bezierDHEdge)
    {
        DHEdge s = sampleEdge as DHEdge;
        DHEdge e = new DHEdge(ToDH(p1), ToDH(p2),
            s != null ? s.width : DHConfig.wallWidth,
            s != null ? s.height : DHConfig.WallHeight,
            s != null ? s.WallType : EnumList.IsWall.commWall);
        e.bezierDHEdge = bezierDHEdge != null && bezierDHEdge.edges.Contains(sampleEdge) ? bezierDHEdge : s?.bezierDHEdge;
        AddNonCrossEdge(e);
    }

    private static DHPoint ToDH(Point p)
    {
        return p as DHPoint ?? new DHPoint(p.x, p.y);
    }

    /// <summary>
    /// Adds walls as they are (no splitting at crossings), keeping the given DHEdge objects.
    /// </summary>
    public void AddNonCrossEdges(List<DHEdge> edges)
    {
        for (int i = 0; i < edges.Count; i++)
        {
            if (!edges[i].IsPoint)
            {
                AddNonCrossEdge(edges[i]);
            }
        }
        CalcWeges();
        CalcRegion();
    }

    /// <summary>
    /// Removes the walls and their 2D objects. A user edit (record) also drops at once the points
    /// no wall uses any more, with their handles; a restore (DrawHouseUnitUndo, record false)
    /// keeps them for the walls it adds back, and CalcHouse drops what is still unused. The undo
    /// step itself is recorded by the caller, around the whole edit.
    /// </summary>
    public void DelWall(List<Edge> es, bool record = true)
    {
        for (int i = 0; i < es.Count; i++)
        {
            if (es[i] != null && allEdges.TryGetValue(es[i], out Edge stored))
            {
                DelEdge(stored);
            }
        }
        if (record)
        {
            DelLonePoints();
        }
    }

    private void DelLonePoints()
    {
        List<Point> lone = new List<Point>();
        foreach (var pair in allPoints)
        {
            if (pair.Value is DHPoint dp && dp.linkedEdges.Count == 0)
            {
                lone.Add(pair.Value);
            }
        }
        for (int i = 0; i < lone.Count; i++)
        {
            DelPoint(lone[i]);
        }
    }

    private void OnAddEdge(Edge e)
    {
        DHEdge d = (DHEdge)e;
        ((DHPoint)d.p1).linkedEdges.Add(d);
        ((DHPoint)d.p2).linkedEdges.Add(d);
        if (!walls.ContainsKey(d))
        {
            walls.Add(d, null);
        }
    }

    private void OnDelEdge(Edge e)
    {
        foreach (Point p in new[] { e.p1, e.p2 })
        {
            if (allPoints.TryGetValue(p, out Point sp) && sp is DHPoint dp)
            {
                dp.linkedEdges.Remove(e);
            }
        }
        if (walls.TryGetValue((DHEdge)e, out GameObject obj))
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
            walls.Remove((DHEdge)e);
        }
    }

    /// <summary>
    /// Every wall corner gets a handle (PointUnit) in the 2D view.
    /// </summary>
    private void OnAddPoint(Point p)
    {
        DHPoint dp = p as DHPoint;
        if (dp == null || dp.pInfo != null)
        {
            return;
        }
        GameObject obj = new GameObject("Point");
        obj.transform.SetParent(CreateHouse.Instance.Draft2D);
        obj.transform.position = new Vector3(dp.x, DHConfig.PointHight, dp.y);
        obj.layer = LyMgr.L_WallLayer;
        float h = pointSize / 2;
        Mesh mesh = new Mesh
        {
            vertices = new[] { new Vector3(-h, 0, -h), new Vector3(-h, 0, h), new Vector3(h, 0, h), new Vector3(h, 0, -h) },
            triangles = new[] { 0, 1, 2, 2, 3, 0 },
            uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) }
        };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        obj.AddComponent<MeshFilter>().mesh = mesh;
        // PointUnit colours three material slots: ring, centre, border.
        Material[] mats = new Material[3];
        for (int i = 0; i < mats.Length; i++)
        {
            mats[i] = DHConfig.pointMat != null ? Object.Instantiate(DHConfig.pointMat) : null;
        }
        obj.AddComponent<MeshRenderer>().materials = mats;
        obj.AddComponent<BoxCollider>().size = new Vector3(pointSize, 0.01f, pointSize);
        PointUnit unit = obj.AddComponent<PointUnit>();
        unit.p = dp;
        unit.dHUnit = this;
        dp.pInfo = unit;
    }

    private void OnDelPoint(Point p)
    {
        DHPoint dp = p as DHPoint;
        if (dp != null && dp.pInfo != null)
        {
            Object.Destroy(dp.pInfo.gameObject);
            dp.pInfo = null;
        }
    }

    /// <summary>
    /// Rebuilds the house from the walls: rooms and outlines, both faces of every wall, houseData,
    /// then CreateHouse's 3D house, the size lines, the doors and windows on the new walls and the
    /// corner handles.
    /// </summary>
    public void CalcHouse()
    {
        DelLonePoints();
        // Rebuilt from the walls, so no half-added direction is left in it.
        sortedVectors.Clear();
        foreach (var pair in allEdges)
        {
            AddVector(pair.Value);
        }
        CalcWeges();
        CalcRegion();
        CalcWallEdges();
        CalcHouseData();
        CreateHouse.Instance.RefreshHouses();
        CreateHouse.Instance.House3D.gameObject.SetActive(true);
        CalcSizeLines();
        if (DWManager.dwObjs.Count > 0)
        {
            DWManager.Instance.SureAttch();
        }
        foreach (var pair in allPoints)
        {
            DHPoint dp = pair.Value as DHPoint;
            if (dp != null && dp.pInfo != null)
            {
                dp.pInfo.transform.position = new Vector3(dp.x, DHConfig.PointHight, dp.y);
                dp.pInfo.CheckColor();
            }
        }
    }

    /// <summary>
    /// Face [0] runs along the left of p1→p2, face [1] along the left of p2→p1; each looks away
    /// from the wall. Ends are mitred with the next wall around the corner, square at a free end.
    /// </summary>
    private void CalcWallEdges()
    {
        foreach (var pair in allEdges)
        {
            DHEdge e = (DHEdge)pair.Value;
            e.Refresh();
            e.wallEdges = new[] { Face(e.p1, e.p2), Face(e.p2, e.p1) };
            e.wallEdges[0].height = e.wallEdges[1].height = e.height;
        }
    }

    private InOutDHEdge Face(Point a, Point b)
    {
        Vector2 s = Corner(a, b, true);
        Vector2 t = Corner(b, a, false);
        return new InOutDHEdge(new Point(s.x, s.y), new Point(t.x, t.y));
    }

    /// <summary>
    /// Corner of the face left of p→q at p (left) or right of p→q at p (right): where it meets the
    /// face of the neighbouring wall around p.
    /// </summary>
    private Vector2 Corner(Point p, Point q, bool left)
    {
        Vector2 pv = new Vector2(p.x, p.y);
        Vector2 d = Dir(p, q);
        Vector2 n = new Vector2(-d.y, d.x);
        float h = Width(p, q) / 2;
        if (!sortedVectors.TryGetValue(p, out SortedDictionary<float, Edge> around) || around.Count < 2)
        {
            return left ? pv + n * h : pv - n * h;
        }
        List<Edge> es = around.Values.ToList();
        int i = around.Keys.ToList().IndexOf(new Edge(p, q).AngleToX(true));
        if (i < 0)
        {
            return left ? pv + n * h : pv - n * h;
        }
        // Around p the walls are sorted counter-clockwise: the left face meets the next wall's
        // right face, the right face the previous wall's left face.
        Edge a = left ? es[i] : es[(i - 1 + es.Count) % es.Count];
        Edge b = left ? es[(i + 1) % es.Count] : es[i];
        Vector2 da = Dir(a.p1, a.p2);
        Vector2 db = Dir(b.p1, b.p2);
        Vector2 na = new Vector2(-da.y, da.x);
        Vector2 nb = new Vector2(-db.y, db.x);
        float ha = Width(a.p1, a.p2) / 2;
        float hb = Width(b.p1, b.p2) / 2;
        float cross = da.x * db.y - da.y * db.x;
        if (Mathf.Abs(cross) < 1e-4f)
        {
            return left ? pv + n * h : pv - n * h;
        }
        Vector2 r = -nb * hb - na * ha;
        float k = (r.x * db.y - r.y * db.x) / cross;
        Vector2 c = pv + na * ha + da * k;
        // A very sharp corner would throw the mitre far out; it is held at ten half-widths.
        float limit = 10 * Mathf.Max(ha, hb);
        if ((c - pv).magnitude > limit)
        {
            c = pv + (c - pv).normalized * limit;
        }
        return c;
    }

    private static Vector2 Dir(Point p, Point q)
    {
        return new Vector2(q.x - p.x, q.y - p.y).normalized;
    }

    private float Width(Point p, Point q)
    {
        return allEdges.TryGetValue(new Edge(p, q), out Edge e) && e is DHEdge d ? d.width : DHConfig.wallWidth;
    }

    /// <summary>
    /// Groups rooms by connected wall group: each outline (clockwise walk) is a house, and each
    /// room (counter-clockwise walk) joins the house of its group.
    /// </summary>
    private void CalcHouseData()
    {
        houseData.Clear();
        Dictionary<Point, int> group = new Dictionary<Point, int>();
        int next = 0;
        foreach (var start in sortedVectors.Keys)
        {
            if (group.ContainsKey(start))
            {
                continue;
            }
            int id = next++;
            Stack<Point> stack = new Stack<Point>();
            stack.Push(start);
            group[start] = id;
            while (stack.Count > 0)
            {
                Point p = stack.Pop();
                foreach (Edge e in sortedVectors[p].Values)
                {
                    if (!group.ContainsKey(e.p2))
                    {
                        group[e.p2] = id;
                        stack.Push(e.p2);
                    }
                }
            }
        }
        Dictionary<int, List<List<InOutDHEdge>>> rooms = new Dictionary<int, List<List<InOutDHEdge>>>();
        foreach (List<Point> outline in outlineRegions)
        {
            List<List<InOutDHEdge>> list = new List<List<InOutDHEdge>>();
            houseData.Add(Faces(outline), list);
            if (group.TryGetValue(outline[0], out int id) && !rooms.ContainsKey(id))
            {
                rooms.Add(id, list);
            }
        }
        foreach (List<Point> region in regions)
        {
            if (group.TryGetValue(region[0], out int id) && rooms.TryGetValue(id, out List<List<InOutDHEdge>> list))
            {
                list.Add(Faces(region));
            }
        }
    }

    /// <summary>
    /// Faces on the left of each step of a walk: inside for a room, outside for an outline.
    /// </summary>
    private List<InOutDHEdge> Faces(List<Point> loop)
    {
        List<InOutDHEdge> faces = new List<InOutDHEdge>(loop.Count);
        for (int i = 0; i < loop.Count; i++)
        {
            Point a = loop[i];
            if (allEdges.TryGetValue(new Edge(a, loop[(i + 1) % loop.Count]), out Edge found) && found is DHEdge e)
            {
                faces.Add(e.p1.Equals(a) ? e.wallEdges[0] : e.wallEdges[1]);
            }
        }
        return faces;
    }

    /// <summary>
    /// Size lines: one beside each outer face (InnerOutsideDis out) and the overall width and
    /// depth of the plan (slOffset out), each with end ticks and a label in millimetres.
    /// </summary>
    private void CalcSizeLines()
    {
        sizeLines.Clear();
        foreach (var house in houseData)
        {
            foreach (InOutDHEdge f in house.Key)
            {
                if (f.Length < 0.05f)
                {
                    continue;
                }
                Vector2 n = f.normal.normalized;
                Vector2 a = new Vector2(f.p1.x, f.p1.y) + n * DHConfig.InnerOutsideDis;
                Vector2 b = new Vector2(f.p2.x, f.p2.y) + n * DHConfig.InnerOutsideDis;
                AddSizeLine(a, b, n, DHConfig.slct1, f.Length);
            }
        }
        if (allPoints.Count == 0)
        {
            return;
        }
        Rect r = Rect();
        float y = r.yMin - DHConfig.slOffset;
        float x = r.xMin - DHConfig.slOffset;
        AddSizeLine(new Vector2(r.xMin, y), new Vector2(r.xMax, y), Vector2.down, DHConfig.slct2, r.width);
        AddSizeLine(new Vector2(x, r.yMin), new Vector2(x, r.yMax), Vector2.left, DHConfig.slct2, r.height);
    }

    private void AddSizeLine(Vector2 a, Vector2 b, Vector2 n, float tick, float length)
    {
        if (length < 0.05f)
        {
            return;
        }
        float y = DHConfig.PointHight;
        Vector2 t = n * tick;
        sizeLines.Add(new Vector3(a.x, y, a.y));
        sizeLines.Add(new Vector3(b.x, y, b.y));
        sizeLines.Add(new Vector3(a.x - t.x, y, a.y - t.y));
        sizeLines.Add(new Vector3(a.x + t.x, y, a.y + t.y));
        sizeLines.Add(new Vector3(b.x - t.x, y, b.y - t.y));
        sizeLines.Add(new Vector3(b.x + t.x, y, b.y + t.y));

        Vector2 m = (a + b) / 2 + t;
        Vector3 world = new Vector3(m.x, 0, m.y);
        GameObject label = new GameObject("sizeLine");
        label.transform.SetParent(CommonUtils.IsImportObj());
        label.transform.localScale = Vector3.one;
        Text text = label.AddComponent<Text>();
        text.raycastTarget = false;
        text.text = Mathf.RoundToInt(length * 1000).ToString();
        text.alignment = TextAnchor.MiddleCenter;
        text.color = Color.black;
        if (Camera.main != null)
        {
            label.transform.localPosition = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(world));
        }
        label.SetActive(EnumList.viewMode == EnumList.ViewType.TwoD);
        sizeLineUi.Add(label, world);
    }

    public void DrawSizeLine()
    {
        if (sizeLines.Count == 0 || DHConfig.sizeLineMat == null)
        {
            return;
        }
        DHConfig.sizeLineMat.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.LINES);
        for (int i = 0; i < sizeLines.Count; i++)
        {
            GL.Vertex(sizeLines[i]);
        }
        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// Floor grid over what the main camera sees, one line a metre.
    /// </summary>
    public void DrawGrid()
    {
        Camera cam = Camera.main;
        if (cam == null || DHConfig.gridMat == null)
        {
            return;
        }
        float hz = cam.orthographic ? cam.orthographicSize : OrthographicSize() + 3f;
        float hx = hz * cam.aspect;
        Vector3 c = cam.transform.position;
        if (hx / gridLine > 500 || hz / gridLine > 500)
        {
            return;
        }
        DHConfig.gridMat.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.LINES);
        for (float x = Mathf.Floor((c.x - hx) / gridLine) * gridLine; x <= c.x + hx; x += gridLine)
        {
            GL.Vertex3(x, 0, c.z - hz);
            GL.Vertex3(x, 0, c.z + hz);
        }
        for (float z = Mathf.Floor((c.z - hz) / gridLine) * gridLine; z <= c.z + hz; z += gridLine)
        {
            GL.Vertex3(c.x - hx, 0, z);
            GL.Vertex3(c.x + hx, 0, z);
        }
        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// Snap highlight: a small square on the snapped point and the axis it lines up with; while a
    /// wall is being drawn, the wall from its start to the cursor.
    /// </summary>
    public void DrawHight()
    {
        if (fstHitPoint != null && curPoint != null && DHConfig.matDrawLine != null)
        {
            Vector3[] quad = Edge.GetQuad(fstHitPoint, curPoint, DHConfig.wallWidth, DHConfig.PointHight)[0];
            DHConfig.matDrawLine.SetPass(0);
            GL.PushMatrix();
            GL.Begin(GL.QUADS);
            for (int i = 0; i < quad.Length; i++)
            {
                GL.Vertex(quad[i]);
            }
            GL.End();
            GL.PopMatrix();
        }
        if (attachPoint == null || attachPoint.p == null || DHConfig.matAttackLine == null)
        {
            return;
        }
        float y = DHConfig.PointHight;
        Vector3 p = new Vector3(attachPoint.p.x, y, attachPoint.p.y);
        DHConfig.matAttackLine.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.QUADS);
        GL.Vertex3(p.x - hltSize, y, p.z - hltSize);
        GL.Vertex3(p.x - hltSize, y, p.z + hltSize);
        GL.Vertex3(p.x + hltSize, y, p.z + hltSize);
        GL.Vertex3(p.x + hltSize, y, p.z - hltSize);
        GL.End();
        if (!attachPoint.flag)
        {
            Rect r = Rect();
            GL.Begin(GL.LINES);
            if (attachPoint.Axis == EnumList.Axis.X || attachPoint.Axis == EnumList.Axis.XY)
            {
                GL.Vertex3(r.xMin - 1, y, p.z);
                GL.Vertex3(r.xMax + 1, y, p.z);
            }
            if (attachPoint.Axis == EnumList.Axis.Y || attachPoint.Axis == EnumList.Axis.XY)
            {
                GL.Vertex3(p.x, y, r.yMin - 1);
                GL.Vertex3(p.x, y, r.yMax + 1);
            }
            GL.End();
        }
        GL.PopMatrix();
    }

    /// <summary>
    /// Half the height of the camera view that shows the whole plan (Cam.Top adds a margin).
    /// </summary>
    public float OrthographicSize()
    {
        Rect r = Rect();
        float aspect = Camera.main != null && Camera.main.aspect > 0 ? Camera.main.aspect : 1f;
        return Mathf.Max(r.height, r.width / aspect) / 2f;
    }

    /// <summary>
    /// Key (house, room) of the room whose floor holds the world position, or null.
    /// </summary>
    public Point CheckIndex(Vector3 pos)
    {
        Point p = new Point(pos.x, pos.z);
        foreach (var room in CreateHouse.roomsInfos)
        {
            if (Polygon.Contains(room.Value.points, p))
            {
                return room.Key;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes every wall, point, handle and curved wall, and the built house.
    /// </summary>
    public override void Clear()
    {
        // The doors, windows and holes go with the walls they sit in.
        foreach (DWinfo dw in new List<DWinfo>(DWManager.dwObjs))
        {
            dw._Destroy();
        }
        fstHitPoint = null;
        curPoint = null;
        attachPoint = null;
        foreach (var pair in walls)
        {
            if (pair.Value != null)
            {
                Object.Destroy(pair.Value);
            }
        }
        walls.Clear();
        foreach (var pair in allPoints)
        {
            OnDelPoint(pair.Value);
        }
        base.Clear();
        houseData.Clear();
        sizeLines.Clear();
        BezierDHEdge.Clear();
        CreateHouse.Instance.RefreshHouses();
    }
}
