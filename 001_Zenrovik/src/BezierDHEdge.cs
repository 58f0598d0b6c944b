/*
 * Bends a straight wall edge into a quadratic Bezier curve whose control point is this component's
 * own transform, and replaces that edge in DrawHouseUnit with segmentNumber straight segments.
 * Start registers the handle in two static registries and builds the curve. Dragging the handle
 * over the floor moves it only while CalOutRange accepts the spot, and releasing it rebuilds the
 * segments through CurvedWall, which wraps each rebuild in an undo snapshot. Selecting paints
 * every segment and opens the wall panel, whose depth and height edits come back through the
 * static OnwallAttr handler. Static helpers act on all handles at once.
 */
using System.Collections.Generic;
using AnalyticGeometry2D;
using DG.Tweening;
using UnityEngine;

public class BezierDHEdge : SelecteUtil
{
    /// <summary>
    /// The straight edge being bent. Its two endpoints stay fixed and become the curve's first and
    /// last points, while its width, height and WallType are copied to every generated segment.
    /// </summary>
    public DHEdge e;

    /// <summary>
    /// Segments produced by the last CurvedWall call. Once Start has run there are segmentNumber of
    /// them, chained from e.p1 to e.p2, and they are what DrawHouseUnit holds in place of e.
    /// </summary>
    public List<Edge> edges = new List<Edge>();
    /// <summary>
    /// The chain of segment endpoints in order from e.p1 to e.p2, so it holds segmentNumber + 1
    /// points (17 with the default of 16).
    /// </summary>
    public List<DHPoint> points = new List<DHPoint>();

    public string guid;
    /// <summary>
    /// Mirrors transform.position and is updated together with it while dragging.
    /// </summary>
    public Vector3 bezierPointPosition;

    private float parabolicHeight = 1f;
    private int segmentNumber = 16;
    /// <summary>
    /// Threshold in degrees that CalOutRange uses when it rejects a handle position whose line to
    /// an endpoint runs too close to another wall meeting at that endpoint.
    /// </summary>
    private float minAngle = 15;

    /// <summary>
    /// Maps each curve endpoint to every handle bending an edge that ends there. Start adds entries
    /// for both ends of e, and RefreshE moves entries when an end changes.
    /// </summary>
    public static Dictionary<DHPoint, List<BezierDHEdge>> allDHPointBezier = new Dictionary<DHPoint, List<BezierDHEdge>>();
    /// <summary>
    /// Every live handle. Start adds to it and Clear empties it.
    /// </summary>
    public static HashSet<BezierDHEdge> bezierDHEdges = new HashSet<BezierDHEdge>();

    private static float bezierLineWidth = 0.032f;
    private bool haveDraged;

    /// <summary>
    /// Undo support: finds this instance in the registry and swaps in a stored segment list, then
    /// rebuilds points as the distinct segment endpoints in first-seen order. For a chain A-B, B-C
    /// this gives A, B, C.
    /// </summary>
    public static void RecoveryRevoke(BezierDHEdge _bezierDH, List<Edge> _edges)
    {
        foreach (var item in bezierDHEdges)
        {
            if (item == _bezierDH)
            {
                item.edges.Clear();
                item.points.Clear();
                item.edges = _edges;
                foreach (var e in item.edges)
                {
                    DHPoint p1 = (DHPoint)e.p1;
                    DHPoint p2 = (DHPoint)e.p2;
                    if (!item.points.Contains(p1))
                    {
                        item.points.Add(p1);
                    }
                    if (!item.points.Contains(p2))
                    {
                        item.points.Add(p2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides the marker objects (pInfo) of every curve's points. Each point is looked up
    /// in allPoints through a new Point built from its coordinates, and SetActive is called only
    /// when the state actually changes.
    /// </summary>
    public static void HildBezierPoint(bool bl)
    {
        foreach (var item in bezierDHEdges)
        {
            BezierDHEdge bezier = (BezierDHEdge)item;
            for (int i = 0; i < bezier.points.Count; i++)
            {
                Point p1 = new Point(bezier.points[i].x, bezier.points[i].y);
                if (DrawHouseUnit.Instance.allPoints.ContainsKey(p1))
                {
                    DHPoint p = (DHPoint)DrawHouseUnit.Instance.allPoints[p1];
                    if (p != null && p.pInfo != null && p.pInfo.gameObject.activeSelf != bl)
                    {
                        p.pInfo.gameObject.SetActive(bl);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes every handle object and empties both registries. Unity carries out Destroy at the
    /// end of the frame, so the objects still exist until then.
    /// </summary>
    public static void Clear()
    {
        allDHPointBezier.Clear();
        foreach (var item in bezierDHEdges)
        {
            if (item != null)
            {
                GameObject.Destroy(item.gameObject);
            }
        }
        bezierDHEdges.Clear();
    }

    /// <summary>
    /// Spreads one material over a whole curve. The first loop finds which side of a segment
    /// (wallEdges index 0 or 1) owns matInfoEx.obj. The second loop then points matInfoEx.obj at
    /// that same side of each segment in turn and applies the material. The caller's matInfoEx is
    /// changed in place, so afterwards obj refers to the last segment handled.
    /// </summary>
    public static void BezierDHEdgesMat(MatInfoEx matInfoEx)
    {
        foreach (var item in bezierDHEdges)
        {
            List<Edge> edges = item.edges;
            int index = -1;
            for (int i = 0; i < edges.Count; i++)
            {
                if (DrawHouseUnit.Instance.allEdges.ContainsKey(edges[i]))
                {
                    DHEdge dHEdge = (DHEdge)DrawHouseUnit.Instance.allEdges[(DHEdge)(edges[i])];
                    if (matInfoEx.obj == dHEdge.wallEdges[0].instanceObj)
                    {
                        index = 0;
                        break;
                    }
                    else if (matInfoEx.obj == dHEdge.wallEdges[1].instanceObj)
                    {
                        index = 1;
                        break;
                    }
                }
            }

            if (index != -1)
            {
                for (int i = 0; i < edges.Count; i++)
                {
                    if (DrawHouseUnit.Instance.allEdges.ContainsKey(edges[i]))
                    {
                        DHEdge dHEdge = (DHEdge)DrawHouseUnit.Instance.allEdges[(DHEdge)(edges[i])];
                        matInfoEx.obj = dHEdge.wallEdges[index].instanceObj;
                        if (Singleton<MatsUtil>.Instance.SetMat(matInfoEx) == null)
                        {
                            CommonUtils.SetTips(true, "暂未实现此拼法");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tests, for each endpoint of e, whether the line from that endpoint to currV2 is acceptable.
    /// The test fails if the line comes within minAngle of another edge leaving that endpoint, for
    /// example a neighbouring wall at 0° and a drag direction at 10°, which is under 15°. It also
    /// fails if the line crosses any edge in allEdges other than this curve's own segments. The
    /// method returns true only if both endpoints pass.
    /// </summary>
    public bool CalOutRange(Vector2 currV2)
    {
        DHPoint[] dHPoints = new DHPoint[2];
        dHPoints[0] = (DHPoint)e.p1;
        dHPoints[1] = (DHPoint)e.p2;

        for (int i = 0; i < dHPoints.Length; i++)
        {
            // The dictionary is scanned in full to find the entry for this endpoint rather than
            // looked up by key.
            foreach (var item in DrawHouseUnit.Instance.sortedVectors)
            {
                DHPoint dHPoint = (DHPoint)item.Key;
                if (dHPoint == dHPoints[i])
                {
                    SortedDictionary<float, Edge> dic = item.Value;

                    List<Vector2> lstV2 = new List<Vector2>();
                    SortedDictionary<float, Edge>.Enumerator enumerator = dic.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        Edge edge = enumerator.Current.Value;

                        // This curve's own segments are skipped, so the curve is not compared
                        // against itself.
                        if (!edges.Contains(edge))
                        {
                            // Every edge stored under a point starts at it, so p1→p2 points away
                            // from the shared end.
                            lstV2.Add((new Vector2(edge.p2.x, edge.p2.y) - new Vector2(edge.p1.x, edge.p1.y)).normalized);
                        }
                    }

                    Vector2 v2 = (currV2 - new Vector2(dHPoint.x, dHPoint.y)).normalized;
                    for (int j = 0; j < lstV2.Count; j++)
                    {
                        float angle = Vector2.Angle(v2, lstV2[j]);
                        if (angle < minAngle)
                        {
                            return false;
                        }
                    }
                }
            }

            var enumerator1 = DrawHouseUnit.Instance.allEdges.GetEnumerator();
            while (enumerator1.MoveNext())
            {
                Edge key = enumerator1.Current.Key;
                if (!edges.Contains(key))
                {
                    if (Edge.IsCross(key, new Edge(new Point(currV2.x, currV2.y), dHPoints[i]), true))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Registers this handle under both ends of e, then builds the first curve from the handle's
    /// starting position and selects the handle. e must already be set at this point.
    /// </summary>
    void Start()
    {
        if (!bezierDHEdges.Contains(this))
        {
            bezierDHEdges.Add(this);
        }
        if (!allDHPointBezier.ContainsKey((DHPoint)e.p1))
        {
            allDHPointBezier.Add((DHPoint)e.p1, new List<BezierDHEdge>() { this });
        }
        else
        {
            allDHPointBezier[(DHPoint)e.p1].Add(this);
        }
        if (!allDHPointBezier.ContainsKey((DHPoint)e.p2))
        {
            allDHPointBezier.Add((DHPoint)e.p2, new List<BezierDHEdge>() { this });
        }
        else
        {
            allDHPointBezier[(DHPoint)e.p2].Add(this);
        }

        guid = ShareFunction.GetGUID();
        bezierPointPosition = gameObject.transform.position;
        CurvedWall();
        Selecte();
    }

    /// <summary>
    /// Called when an endpoint of e moves from startP to endP. Remove drops the whole list stored
    /// under startP, including any other handles that shared that point. e is rebuilt with the
    /// instance of endP held in allPoints, so the curve ends on the shared point object. If neither
    /// end equals startP, e is left as it is, but the curve is still rebuilt.
    /// </summary>
    public void RefreshE(DHPoint startP, DHPoint endP)
    {
        allDHPointBezier.Remove(startP);

        if (!allDHPointBezier.ContainsKey(endP))
        {
            allDHPointBezier.Add(endP, new List<BezierDHEdge>() { this });
        }
        else
        {
            allDHPointBezier[endP].Add(this);
        }

        if (e.p1.Equals(startP))
        {
            endP = (DHPoint)DrawHouseUnit.Instance.allPoints[endP];
            e = new DHEdge(endP, (DHPoint)e.p2, e.width, e.height, e.WallType);
        }
        else if (e.p2.Equals(startP))
        {
            endP = (DHPoint)DrawHouseUnit.Instance.allPoints[endP];
            e = new DHEdge((DHPoint)e.p1, endP, e.width, e.height, e.WallType);
        }

        CurvedWall();
    }

    void OnMouseDown()
    {

    }

    /// <summary>
    /// Cam.freezeCam is set so that dragging does not also move the camera. Only floor-layer hits
    /// count, and the handle keeps its height while taking the hit's x and z.
    /// </summary>
    void OnMouseDrag()
    {
        Cam.freezeCam = true;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo, Mathf.Infinity, 1 << LyMgr.L_FloorLayer))
        {
            if (CalOutRange(new Vector2(hitInfo.point.x, hitInfo.point.z)))
            {
                transform.position = bezierPointPosition = new Vector3(hitInfo.point.x, transform.position.y, hitInfo.point.z);
                haveDraged = true;
            }
            else
            {
                // A rejected frame leaves the handle at its last accepted position, and haveDraged
                // then reflects only the latest frame.
                haveDraged = false;
            }
        }
        else
        {
            haveDraged = false;
        }
    }
    /// <summary>
    /// The segments are rebuilt only if the last drag frame was accepted. Selecte is called either
    /// way so the panel stays open.
    /// </summary>
    void OnMouseUp()
    {
        if (haveDraged)
        {
            CurvedWall();
        }
        haveDraged = false;
        Selecte();
    }

    /// <summary>
    /// Draws the control lines from e.p1 to the handle and from the handle to e.p2 as two thin GL
    /// quads. It runs from the UFrame event that OnEnable subscribes it to.
    /// </summary>
    private void DrawLine()
    {
        if (e != null)
        {
            Vector3[] ve1 = Edge.GetQuad(new Vector2(e.p1.x, e.p1.y), new Vector2(transform.position.x, transform.position.z), bezierLineWidth, 0)[0];
            Vector3[] ve2 = Edge.GetQuad(new Vector2(transform.position.x, transform.position.z), new Vector2(e.p2.x, e.p2.y), bezierLineWidth, 0)[0];

            DHConfig.matDrawLine.SetPass(0);
            GL.PushMatrix();
            GL.Begin(GL.QUADS);
            for (int i = 0; i < ve1.Length; i++)
            {
                GL.Vertex(ve1[i]);
            }
            GL.End();
            GL.Begin(GL.QUADS);
            for (int i = 0; i < ve2.Length; i++)
            {
                GL.Vertex(ve2[i]);
            }
            GL.End();
            GL.PopMatrix();
        }
    }

    void OnEnable()
    {
        UFrame.Instance.DrawBezierWallLineEvt += DrawLine;
    }
    void OnDisable()
    {
        UFrame.Instance.DrawBezierWallLineEvt -= DrawLine;
    }

    /// <summary>
    /// Does nothing if this handle is already selected. Otherwise it clears every other selection,
    /// shows the handle, paints each segment with the 2D selection material and opens the wall
    /// panel.
    /// </summary>
    public override void Selecte()
    {
        if (SelecteUtil.selectedObjs.Contains(this))
        {
            return;
        }
        else
        {
            SelecteUtil.UnSelecteAll();
        }

        base.Selecte();
        gameObject.SetActive(true);
        for (int i = 0; i < edges.Count; i++)
        {
            if (DrawHouseUnit.Instance.allEdges.ContainsKey(edges[i]))
            {
                DHEdge dHEdge = (DHEdge)DrawHouseUnit.Instance.allEdges[(DHEdge)edges[i]];
                dHEdge.instanceObj.GetComponent<MeshRenderer>().material = DHConfig.selecteWallMat2D;
            }
        }
        OpenUI();
    }

    void OpenUI()
    {
        if (DrawHouseUnit.Instance.allEdges.ContainsKey(edges[0]))
        {
            DHEdge dHEdge = (DHEdge)DrawHouseUnit.Instance.allEdges[(DHEdge)edges[0]];
            // The length sent is 16 times the first segment's length, scaled by 1000 and rounded,
            // so a 0.25 segment gives 4000. edges[0] must exist, so this needs a built curve.
            CommInter.OnOpenWindow(EnumList.PanelName.UIWall, new UIWallData((int)(Mathf.Round(dHEdge.Length * 1000 * segmentNumber)), (int)(Mathf.Round(DHConfig.WallHeight * 1000)), (int)(Mathf.Round(dHEdge.width * 1000)), dHEdge.WallType, edges), true);
            // Removed first, so opening again without closing does not add it twice.
            MessageInterface<MessageDef.OnwallAttr>.msgHandler -= OnwallAttr;
            MessageInterface<MessageDef.OnwallAttr>.msgHandler += OnwallAttr;
        }
    }

    /// <summary>
    /// Static, so the same delegate is removed and added again by OpenUI and CloseUI. Depth and
    /// height arrive scaled by 1000 and are divided back down. They are applied to each listed
    /// segment and to the edge its curve bends, so later rebuilds keep them. Finally the whole
    /// house is recalculated once.
    /// </summary>
    static void OnwallAttr(MessageDef.OnwallAttr arg)
    {
        float width = arg.arg_depht / 1000f;
        for (int i = 0; i < arg.es.Count; i++)
        {
            if (DrawHouseUnit.Instance.allEdges.ContainsKey(arg.es[i]))
            {
                DHEdge dHEdge = (DHEdge)DrawHouseUnit.Instance.allEdges[arg.es[i]];
                dHEdge.width = width;
                dHEdge.height = arg.arg_hegiht / 1000f;
                if (dHEdge.bezierDHEdge != null)
                {
                    dHEdge.bezierDHEdge.e.width = width;
                    dHEdge.bezierDHEdge.e.height = arg.arg_hegiht / 1000f;
                }
            }
        }
        DrawHouseUnit.Instance.CalcHouse();
    }

    void CloseUI()
    {
        MessageInterface<MessageDef.OnwallAttr>.msgHandler -= OnwallAttr;

        e.WallType = e.WallType;
    }

    /// <summary>
    /// Hides the handle, and the per-segment loop restores the look each segment had before
    /// selection.
    /// </summary>
    public override void UnSelecte()
    {
        base.UnSelecte();
        gameObject.SetActive(false);
        for (int i = 0; i < edges.Count; i++)
        {
            if (DrawHouseUnit.Instance.allEdges.ContainsKey(edges[i]))
            {
                DHEdge dHEdge = (DHEdge)DrawHouseUnit.Instance.allEdges[(DHEdge)(edges[i])];
                //还原贴图
                dHEdge.WallType = dHEdge.WallType;
            }
        }
    }

    /// <summary>
    /// Only hides the handle and detaches the panel handler. The generated segments remain in
    /// DrawHouseUnit.
    /// </summary>
    public override void Delete()
    {
        gameObject.SetActive(false);

        CloseUI();
    }

    /// <summary>
    /// Takes an undo snapshot first, then deletes the previous segments from DrawHouseUnit before
    /// clearing the local lists, so old segments are not left behind. Samples run from t = 1/16 to
    /// 16/16. The last sample equals e.p2, so it is skipped and the real e.p2 object is appended
    /// instead, giving 17 points and 16 segments. Finally the straight e is removed, the segments
    /// are added, the house is recalculated, point markers are hidden, and a command linking the
    /// new state to the snapshot is pushed.
    /// </summary>
    private void CurvedWall()
    {
        DrawHouseUnitUndo currentCommand = new DrawHouseUnitUndo(DrawHouseUnit.Instance, null);
        for (int i = 0; i < edges.Count; i++)
        {
            if (DrawHouseUnit.Instance.allEdges.ContainsKey(edges[i]))
            {
                DHEdge dHEdge = (DHEdge)DrawHouseUnit.Instance.allEdges[(DHEdge)edges[i]];
                DrawHouseUnit.Instance.DelWall(new List<Edge>() { dHEdge });
            }
        }

        edges.Clear();
        points.Clear();

        Vector3[] pointsArray = new Vector3[segmentNumber];

        Vector3 curPoint0 = new Vector3(e.p1.x, 0, e.p1.y);
        Vector3 curPoint2 = new Vector3(e.p2.x, 0, e.p2.y);
        Vector3 middlePoint = (curPoint0 + curPoint2) / 2;

        //抛物线控制点
        Vector3 curPoint1 = new Vector3(transform.position.x, 0, transform.position.z);
        // Points are taken relative to the midpoint of e and shifted back after evaluation.
        curPoint0 -= middlePoint;
        curPoint2 -= middlePoint;
        curPoint1 -= middlePoint;

        for (int i = 1; i < segmentNumber + 1; i++)
        {
            float t = (float)i / segmentNumber;
            pointsArray[i - 1] = CalBezierPoint(t, curPoint0, curPoint1, curPoint2) + middlePoint;
        }

        List<DHPoint> pointss = new List<DHPoint>();

        pointss.Add((DHPoint)e.p1);
        points.Add((DHPoint)e.p1);
        for (int i = 0; i < pointsArray.Length - 1; i++)
        {
            DHPoint dHPoint = new DHPoint(pointsArray[i].x, pointsArray[i].z);
            pointss.Add(dHPoint);
            points.Add(dHPoint);
        }
        pointss.Add((DHPoint)e.p2);
        points.Add((DHPoint)e.p2);

        for (int i = 0; i < pointss.Count - 1; i++)
        {
            DHPoint dHPoint = pointss[i + 1];

            edges.Add(new DHEdge(pointss[i], dHPoint, e.width, e.height, e.WallType));
        }

        DrawHouseUnit.Instance.DelWall(new List<Edge>() { e });
        DrawHouseUnit.Instance.AddEdges(edges, this);
        DrawHouseUnit.Instance.CalcHouse();
        HildBezierPoint(false);
        CollectCommandManager.ForwardCommand(new DrawHouseUnitUndo(DrawHouseUnit.Instance, currentCommand));
    }

    /// <summary>
    /// With the control point 2 units off the chord's midpoint, t = 0.5 gives weights 0.25, 0.5 and
    /// 0.25, so the curve's middle lies 1 unit off. The curve bends toward the handle but does not
    /// pass through it.
    /// </summary>
    private Vector3 CalBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        //B(t) = A*(1-t)^2+2*B*t*(1-t)+C*t^2; t ∈ [0,1]  
        float u = 1 - t;
        float tt = t * t;

        return u * u * p0 + 2 * u * t * p1 + tt * p2;
    }

}
