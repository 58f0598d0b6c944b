using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;

/// <summary>
/// Handle on one 2D wall object: a click selects the wall and opens the wall panel, dragging moves
/// the wall sideways (its corners take the walls meeting there along), and on release the linked
/// walls are rebuilt as one undoable step, as PointUnit does for a corner.
/// </summary>
public class EdgeUnit : SelecteUtil
{
    [HideInInspector]
    public DHEdge e;
    [HideInInspector]
    public DrawHouseUnit dHUnit;

    Vector3 downPos;
    Vector3 objPos;
    DHPoint op1;
    DHPoint op2;
    bool moved;

    void OnMouseDown()
    {
        if (ShareFunction.CursorOnGUI || !DownAssetController.isOver) return;
        if (DrawHouseUnit.Instance.drawType != EnumList.DrawType.None) return;

        // Snapshots of both ends before the drag; OnMouseUp puts them back to delete the old walls.
        op1 = new DHPoint((DHPoint)e.p1);
        op2 = new DHPoint((DHPoint)e.p2);
        downPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        objPos = transform.position;
        moved = false;
    }

    void OnMouseDrag()
    {
        if (!DownAssetController.isOver || op1 == null) return;
        if (DrawHouseUnit.Instance.drawType != EnumList.DrawType.None) return;

        Cam.freezeCam = true;

        if (ShareFunction.CursorOnGUI || !InputEvt.MouseMoveing) return;

        // Only the part of the mouse move across the wall counts, so the wall stays parallel.
        Vector3 v = Camera.main.ScreenToWorldPoint(Input.mousePosition) - downPos;
        Vector2 nor = e.normal.normalized;
        float d = v.x * nor.x + v.z * nor.y;
        if (!moved && Mathf.Abs(d) < 0.001f) return;
        if (!moved)
        {
            moved = true;
            SetLinkedActive(false);
        }
        e.p1.x = op1.x + nor.x * d;
        e.p1.y = op1.y + nor.y * d;
        e.p2.x = op2.x + nor.x * d;
        e.p2.y = op2.y + nor.y * d;
        transform.position = objPos + new Vector3(nor.x * d, 0, nor.y * d);
    }

    void OnMouseUp()
    {
        if (!DownAssetController.isOver || op1 == null) return;

        DrawHouseUnitUndo attachState = new DrawHouseUnitUndo(DrawHouseUnit.Instance);

        if (DrawHouseUnit.Instance.drawType != EnumList.DrawType.None) return;

        if (!moved)
        {
            op1 = null;
            Selecte();
            return;
        }

        // Copies with the moved ends are made first; the ends are put back so DelWall finds the
        // walls under their stored keys, then the copies are added.
        DHPoint p1 = (DHPoint)e.p1;
        DHPoint p2 = (DHPoint)e.p2;
        List<Edge> linked = new List<Edge>(p1.linkedEdges);
        for (int i = 0; i < p2.linkedEdges.Count; i++)
        {
            if (!linked.Contains(p2.linkedEdges[i]))
            {
                linked.Add(p2.linkedEdges[i]);
            }
        }
        if (!linked.Contains(e))
        {
            linked.Add(e);
        }
        List<Edge> linkedDats = new List<Edge>();
        for (int i = 0; i < linked.Count; i++)
        {
            linkedDats.Add(new DHEdge(linked[i] as DHEdge));
        }
        p1.x = op1.x;
        p1.y = op1.y;
        p2.x = op2.x;
        p2.y = op2.y;
        op1 = null;

        dHUnit.DelWall(linked);
        dHUnit.AddEdges(linkedDats);
        dHUnit.CalcHouse();

        CollectCommandManager.ForwardCommand(new DrawHouseUnitUndo(DrawHouseUnit.Instance, attachState));
    }

    void SetLinkedActive(bool b)
    {
        List<Edge> linked = new List<Edge>(((DHPoint)e.p1).linkedEdges);
        linked.AddRange(((DHPoint)e.p2).linkedEdges);
        for (int i = 0; i < linked.Count; i++)
        {
            if (linked[i] != e)
            {
                ((DHEdge)linked[i]).instanceObj?.SetActive(b);
            }
        }
    }

    /// <summary>
    /// Highlights the wall and opens the wall panel for it.
    /// </summary>
    public override void Selecte()
    {
        if (SelecteUtil.selectedObjs.Contains(this)) return;
        SelecteUtil.UnSelecteAll();
        base.Selecte();
        GetComponent<MeshRenderer>().material = DHConfig.selecteWallMat2D;
        // The panel's Init sets its sliders, which sends their values: no handler may rebuild the wall then.
        MessageInterface<MessageDef.OnwallAttr>.msgHandler -= OnwallAttr;
        CommInter.OnOpenWindow(EnumList.PanelName.UIWall, new UIWallData((int)Mathf.Round(e.Length * 1000),
            (int)Mathf.Round(e.height * 1000), (int)Mathf.Round(e.width * 1000), e.WallType, new List<Edge> { e }), true);
        MessageInterface<MessageDef.OnwallAttr>.msgHandler += OnwallAttr;
    }

    public override void UnSelecte()
    {
        base.UnSelecte();
        MessageInterface<MessageDef.OnwallAttr>.msgHandler -= OnwallAttr;
        // Setting the type again puts the wall's own material back.
        e.WallType = e.WallType;
        CommInter.OnCloseWindow(EnumList.PanelName.UIWall);
    }

    /// <summary>
    /// Removes the wall from the plan as one undoable step.
    /// </summary>
    public override void Delete()
    {
        UnSelecte();
        DrawHouseUnitUndo attachState = new DrawHouseUnitUndo(DrawHouseUnit.Instance);
        dHUnit.DelWall(new List<Edge> { e });
        dHUnit.CalcHouse();
        CollectCommandManager.ForwardCommand(new DrawHouseUnitUndo(DrawHouseUnit.Instance, attachState));
    }

    /// <summary>
    /// Panel values are millimetres; thickness and height go to every listed wall, then the house
    /// is rebuilt. Static, so it outlives the wall object that the rebuild replaces; the selection
    /// goes on to the rebuilt wall.
    /// </summary>
    static void OnwallAttr(MessageDef.OnwallAttr arg)
    {
        if (arg.es == null) return;
        for (int i = 0; i < arg.es.Count; i++)
        {
            if (DrawHouseUnit.Instance.allEdges.ContainsKey(arg.es[i]))
            {
                DHEdge dHEdge = (DHEdge)DrawHouseUnit.Instance.allEdges[arg.es[i]];
                dHEdge.width = arg.arg_depht / 1000f;
                dHEdge.height = arg.arg_hegiht / 1000f;
            }
        }
        DrawHouseUnit.Instance.CalcHouse();
        if (arg.es.Count == 1 && DrawHouseUnit.Instance.allEdges.ContainsKey(arg.es[0]))
        {
            ((DHEdge)DrawHouseUnit.Instance.allEdges[arg.es[0]]).instanceObj.GetComponent<EdgeUnit>().Selecte();
        }
    }
}
