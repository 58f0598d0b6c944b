/*
 * Lets the user drag a wall corner with the mouse, snapping it through the house unit's Attach
 * call, and sets hover and warning colours on the point's three materials. Mouse down keeps a copy
 * of the start point, hides the linked edge objects and hooks GL drawing of those edges into
 * UFrame. Dragging moves p live. Mouse up either shows the edges again or rebuilds them at the
 * drop position, recalculates the house, refreshes any bezier edges keyed by the start point and
 * records an undo command.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AnalyticGeometry2D;

public class PointUnit : MonoBehaviour
{
    [HideInInspector]
    public DHPoint p;
    [HideInInspector]
    public DrawHouseUnit dHUnit;

    Material[] mats;
    Vector3 offset;
    DHPoint op;
    DHPoint bezierDHPoint;

    /// <summary>
    /// Caches the materials on first use. Returns true and shows warning colours when exactly one
    /// edge links to the point. Indexes three materials.
    /// </summary>
    public bool CheckColor()
    {
        if (mats == null)
        {
            mats = GetComponent<MeshRenderer>().materials;
        }

        if (p.linkedEdges.Count == 1)
        {
            if (mats[0])
            {
                mats[0].color = new Color32(95, 95, 95, 220);
            }
            if (mats[1])
            {
                mats[1].color = DHConfig.pointWarrning;
            }
            if (mats[2])
            {
                mats[2].color = new Color32(95, 95, 95, 220);
            }

            return true;
        }
        else
        {
            if (mats[0])
            {
                mats[0].color = new Color32(255, 255, 255, 0);
            }
            if (mats[1])
            {
                mats[1].color = DHConfig.pointMat.color;
            }
            if (mats[2])
            {
                mats[2].color = DHConfig.pointMat.color;
            }
            return false;
        }
    }
    void OnMouseEnter()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;


        if (mats[0])
        {
            mats[0].color = new Color32(255, 255, 255, 255);
        }
        if (mats[1])
        {
            mats[1].color = new Color32(150, 165, 200, 255);
        }
        if (mats[2])
        {
            mats[2].color = new Color32(150, 165, 200, 255);
        }
    }
    void OnMouseExit()
    {
        CheckColor();
    }

    void OnMouseDown()
    {
        if (ShareFunction.CursorOnGUI || !DownAssetController.isOver) return;
        if (DrawHouseUnit.Instance.drawType != EnumList.DrawType.None) return;

        op = new DHPoint(p);
        // Keeps the gap between the cursor and the point so the point does not jump to the cursor
        // when the drag starts.
        offset = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;

        for (int i = 0; i < p.linkedEdges.Count; i++)
        {
            ((DHEdge)p.linkedEdges[i]).instanceObj?.SetActive(false);
        }
        // These hooks stay set until OnMouseUp clears them, so the dragged edges are drawn with GL
        // while their objects are hidden.
        UFrame.EdgeQuadsEvt = DrawGLline;
        UFrame.Instance.AttachHltEvt = dHUnit.DrawHight;

        bezierDHPoint = InspectRefreshE();
    }

    /// <summary>
    /// Scans the keys with Equals rather than doing a dictionary lookup, and returns the stored key
    /// instance so RefreshE can index with it.
    /// </summary>
    DHPoint InspectRefreshE()
    {
        foreach (var item in BezierDHEdge.allDHPointBezier)
        {
            if (op.Equals(item.Key))
            {
                return item.Key;
            }
        }

        return null;
    }

    void RefreshE()
    {
        if (bezierDHPoint != null)
        {
            List<BezierDHEdge> beziers = BezierDHEdge.allDHPointBezier[bezierDHPoint];
            for (int i = 0; i < beziers.Count; i++)
            {
                beziers[i].RefreshE(bezierDHPoint, p);
            }
        }

        // Cleared so a later drop cannot refresh the same bezier edges again.
        bezierDHPoint = null;
    }

    void OnMouseUp()
    {
        if (!DownAssetController.isOver) return;

        // Snapshot taken before any change; at the end it is paired with the after-state to form
        // one undo step.
        DrawHouseUnitUndo attachState = new DrawHouseUnitUndo(DrawHouseUnit.Instance);

        if (DrawHouseUnit.Instance.drawType != EnumList.DrawType.None) return;
        if (op == null || p == op)
        {
            for (int i = 0; i < p.linkedEdges.Count; i++)
            {
                ((DHEdge)p.linkedEdges[i]).instanceObj?.SetActive(true);
            }
        }
        else
        {
            List<Edge> linkedDats = new List<Edge>();

            DHPoint orig = new DHPoint(p);

            for (int i = 0; i < p.linkedEdges.Count; i++)
            {
                // Copies are taken while p still holds the dropped position.
                linkedDats.Add(new DHEdge(p.linkedEdges[i] as DHEdge));
            }
            // Puts p back at its start coordinates before the old edges are deleted, while the
            // copies keep the new position.
            p.x = op.x;
            p.y = op.y;

            dHUnit.DelWall(new List<Edge>(p.linkedEdges));
            dHUnit.AddEdges(linkedDats);
            dHUnit.CalcHouse();

            // Leaves p as a separate copy of the dropped position.
            p = new DHPoint(orig);

            RefreshE();
        }
        
        CollectCommandManager.ForwardCommand(new DrawHouseUnitUndo(DrawHouseUnit.Instance, attachState));

        UFrame.EdgeQuadsEvt = null;
        UFrame.Instance.AttachHltEvt = null;
    }
    void OnMouseDrag()
    {
        if (!DownAssetController.isOver) return;

        if (DrawHouseUnit.Instance.drawType != EnumList.DrawType.None) return;

        // Frozen before the movement check, so the camera stays still even while the mouse is not
        // moving.
        Cam.freezeCam = true;

        if (ShareFunction.CursorOnGUI || !InputEvt.MouseMoveing) return;


        Vector3 v = Camera.main.ScreenToWorldPoint(Input.mousePosition) - offset;

        // The drag flags are set only for the duration of the Attach call.
        p.isDrag = true;
        for (int i = 0; i < p.linkedEdges.Count; i++)
        {
            ((DHEdge)p.linkedEdges[i]).isDrag = true;
        }
        // World x and z map to the point's x and y. The world y is kept as the height of the
        // object.
        dHUnit.attachPoint = dHUnit.Attach(new DHPoint(v.x, v.z), DrawHouseUnit.axiskValue, DrawHouseUnit.pointValue, null, op);
        p.isDrag = false;
        for (int i = 0; i < p.linkedEdges.Count; i++)
        {
            ((DHEdge)p.linkedEdges[i]).isDrag = false;
        }
        // If Attach returns a point, its snapped position is used. Otherwise the raw cursor
        // position is used.
        if (dHUnit.attachPoint != null)
        {
            p.x = dHUnit.attachPoint.p.x;
            p.y = dHUnit.attachPoint.p.y;
            transform.position = new Vector3(p.x, v.y, p.y);
        }
        else
        {
            p.x = v.x;
            p.y = v.z;
            transform.position = new Vector3(p.x, v.y, p.y);
        }
    }

    void DrawGLline()
    {
        // Builds wall-width quads for every linked edge and sends their vertices, four per quad,
        // to GL each time UFrame fires.
        List<Vector3[]> es = Edge.GetQuads(p.linkedEdges, DHConfig.wallWidth, 0);

        DHConfig.matDragLine.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.QUADS);
        for (int i = 0; i < es.Count; i++)
        {
            for (int j = 0; j < es[i].Length; j++)
            {
                GL.Vertex(es[i][j]);
            }
        }
        GL.End();
        GL.PopMatrix();
    }
}
