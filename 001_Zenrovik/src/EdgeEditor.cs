/*
 * Lets the user drag one geometry edge of an EditRegion with the mouse. Hovering hooks HighLight
 * into UFrame.OnLineHighLightEvt, which draws a GL quad over the edge. A press records the
 * cursor's offsets from the object and both end points, then picks a movement axis. Dragging moves
 * the object and computes candidate end points. Release writes those points into the edge and
 * recomputes the region. Every handler returns early for non-geometry edges or when the pointer is
 * over UI. The static materials and dragFlag are shared by all edges, and Check measures how two
 * parallel edges overlap.
 */
using System.Collections.Generic;
using UnityEngine;
using AnalyticGeometry2D;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class EdgeEditor : MonoBehaviour
{
    public EdEdge e;
    public EditRegion editRegion;
    private enum MoveMode
    {
        Free,
        X_Only,
        Z_Only
    }
    /// <summary>
    /// Static and created once by the first Start, so all edges draw with the same material
    /// instances.
    /// </summary>
    static Material highLtMat;
    static Material caliperMat;
    Vector3 offset;
    Vector2 offP1;
    Vector2 offP2;
    Point movedP1;
    Point movedP2;
    public static float caliperWid = 0.008f;
    public Vector3[] quad;
    public EnumList.EdgeDir edgeDir;
    MoveMode moveMode = MoveMode.Free;
    /// <summary>
    /// 鼠标是否正在拖拽当前这条边
    /// </summary>
    public static bool dragFlag = false;
    void Start()
    {
        if (highLtMat == null)
        {
            highLtMat = Instantiate(Resources.Load<Material>("Materials/Gizm"));
        }
        if (caliperMat == null)
        {
            caliperMat = Instantiate(Resources.Load<Material>("Materials/Gizm"));
        }
        caliperMat.color = new Color32(0, 0, 0, 120);
        edgeDir = e.dir;
    }

    void CreateInputUI(Edge e1, Edge e2, Vector2 objPos, int length)
    {
        // Measured from the screen centre. Example: a point at (800, 400) on a 1600×900 screen
        // gives (0, -50).
        Vector3 uiPos = Camera.main.WorldToScreenPoint(new Vector3(objPos.x, 0, objPos.y)) - new Vector3(Screen.width / 2, Screen.height / 2, 0);
        e.uiPos = objPos;
    }
    private void OnMouseEnter()
    {
        if (EventSystem.current.IsPointerOverGameObject()) return;
        if (e.type != EnumList.EdgeType.geometry) return;
        if (EditRegion.drawType != EnumList.DrawType.none)
        {
            return;
        }
        //鼠标划过的时候，变色
        highLtMat.color = new Color32(88, 163, 243, 255);
        UFrame.OnLineHighLightEvt += HighLight;
    }
    private void OnMouseExit()
    {
        if (EventSystem.current.IsPointerOverGameObject()) return;
        if (e.type != EnumList.EdgeType.geometry) return;
        // During a drag, the highlight stays on even after the cursor leaves the collider;
        // OnMouseUp clears it.
        if (!dragFlag)
        {
            UFrame.OnLineHighLightEvt -= HighLight;
        }
    }
    private void OnMouseDown()
    {
        if (EventSystem.current.IsPointerOverGameObject()) return;
        if (e.type != EnumList.EdgeType.geometry) return;
        if (EditRegion.drawType != EnumList.DrawType.none)
        {
            return;
        }
        //鼠标按下的时候 是  世界坐标点击的边的中心位置  ，计算出点击位置和 选中墙面的偏移量
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The edge's 2D y maps to world z, so the end point offsets take the cursor's x and z.
        offset = mousePos - this.transform.position;
        offP1 = new Vector2(mousePos.x, mousePos.z) - new Vector2(e.p1.x, e.p1.y);
        offP2 = new Vector2(mousePos.x, mousePos.z) - new Vector2(e.p2.x, e.p2.y);
        // offP2 - offP1 equals p1 - p2, the edge direction. Within 45° of vertical, the edge moves
        // along X only; otherwise it moves along Z only. Example: p1 (0,0) and p2 (0,3) give
        // (0,-3), 0° from down, so X_Only. An exact 45° goes to Z_Only.
        if (Vector3.Angle(offP2 - offP1, Vector2.up) < 45 || Vector3.Angle(offP2 - offP1, Vector2.down) < 45)
        {
            moveMode = MoveMode.X_Only;
        }
        else
        {
            moveMode = MoveMode.Z_Only;
        }
    }

    private void OnMouseUp()
    {
        if (EventSystem.current.IsPointerOverGameObject()) return;
        if (e.type != EnumList.EdgeType.geometry) return;
        // Cleared before the draw-mode check, so the drag state resets in every mode.
        dragFlag = false;
        if (EditRegion.drawType != EnumList.DrawType.none)
        {
            return;
        }
        // Assigning null removes every subscriber, not only this edge's HighLight.
        UFrame.OnLineHighLightEvt = null;
        // A click with no drag leaves the moved points null, so the edge is left unchanged.
        if (movedP1 == null || movedP2 == null)
        {
            return;
        }
        // Writes into the edge's existing point objects field by field instead of replacing them.
        e.p1.x = movedP1.x;
        e.p1.y = movedP1.y;
        e.p2.x = movedP2.x;
        e.p2.y = movedP2.y;
        // Runs only after both ends are updated, so the region is rebuilt from a consistent edge.
        editRegion.ReCalcRegion();
        // Reset so that a later click without a drag does not reapply an old move.
        movedP1 = null;
        movedP2 = null;
    }

    private void OnMouseDrag()
    {
        if (EventSystem.current.IsPointerOverGameObject()) return;
        if (e.type != EnumList.EdgeType.geometry) return;
        dragFlag = true;
        if (EditRegion.drawType != EnumList.DrawType.none)
        {
            return;
        }
        Cam.freezeCam = true;
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        switch (moveMode)
        {
            case MoveMode.X_Only:
                // Only x follows the cursor. Example: offP1.x = 1 and the cursor at x = 5 give
                // p1.x = 4, and y is kept.
                this.transform.position = new Vector3(mousePos.x - offset.x, this.transform.position.y, this.transform.position.z);
                movedP1 = new Point(mousePos.x - offP1.x, e.p1.y);
                movedP2 = new Point(mousePos.x - offP2.x, e.p2.y);
                break;
            case MoveMode.Z_Only:
                this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, mousePos.z - offset.z);
                movedP1 = new Point(e.p1.x, mousePos.z - offP1.y);
                movedP2 = new Point(e.p2.x, mousePos.z - offP2.y);
                break;
            case MoveMode.Free:
                this.transform.position = mousePos - offset;
                movedP1 = new Point(mousePos.x - offP1.x, mousePos.z - offP1.y);
                movedP2 = new Point(mousePos.x - offP2.x, mousePos.z - offP2.y);
                break;
        }
    }
    private void HighLight()
    {
        //鼠标选中的时候， 让墙面的外轮廓生成新的mesh
        Vector3[] quad;
        if (movedP1 != null && movedP2 != null)
        {
            // During a drag the preview uses the moved points, otherwise the stored ones. Only the
            // first quad from GetQuad is drawn.
            quad = Edge.GetQuad(new Vector2(movedP1.x, movedP1.y), new Vector2(movedP2.x, movedP2.y), .05f)[0];
        }
        else
        {
            quad = Edge.GetQuad(e.p1, e.p2, .05f)[0];
        }
        // The pass is set before GL.Begin so the vertices use highLtMat. Push/PopMatrix restore
        // the matrices after the world-space quad is drawn.
        highLtMat.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.QUADS);
        for (int i = 0; i < quad.Length; i++)
        {
            GL.Vertex3(quad[i].x, quad[i].y, quad[i].z);
        }
        GL.End();
        GL.PopMatrix();
    }
    /// <summary>
    /// 判断两条门顶沿的可视区域是否重叠
    /// </summary>
    /// <param name="e1"></param>
    /// <param name="e2"></param>
    /// <param name="center"></param>
    /// <returns></returns>
    private bool Check(EdEdge e1, EdEdge e2, out Vector2 center)
    {
        Vector2 negativeInfinity = Vector2.negativeInfinity;
        if (e1.dir == EnumList.EdgeDir.Down || e1.dir ==  EnumList.EdgeDir.Up)
        {
            //两条门顶沿都是横向的，那么判断 两条门顶沿是否相交
            float x_max;
            float x_min;
            if (e1.p1.x > e1.p2.x)
            {
                x_max = e1.p1.x;
                x_min = e1.p2.x;
            }
            else
            {
                x_max = e1.p2.x;
                x_min = e1.p1.x;
            }
            float _x_max;
            float _x_min;
            if (e2.p1.x > e2.p2.x)
            {
                _x_max = e2.p1.x;
                _x_min = e2.p2.x;
            }
            else
            {
                _x_max = e2.p2.x;
                _x_min = e2.p1.x;
            }
            if (x_max < _x_min || x_min > _x_max)
            {
                center = negativeInfinity;
                return false;
            }

            var l = new List<float>() { x_max, x_min, _x_max, _x_min };
            l.Sort();
            center = new Vector2((l[1] + l[2]) / 2, e2.p1.y);
            return true;
        }
        else if (e1.dir == EnumList.EdgeDir.Left || e1.dir == EnumList.EdgeDir.Right)
        {
            float _y_max;
            float _y_min;
            if (e1.p1.y > e1.p2.y)
            {
                _y_max = e1.p1.y;
                _y_min = e1.p2.y;
            }
            else
            {
                _y_max = e1.p2.y;
                _y_min = e1.p1.y;
            }
            float y_max;
            float y_min;
            if (e2.p1.y > e2.p2.y)
            {
                y_max = e2.p1.y;
                y_min = e2.p2.y;
            }
            else
            {
                y_max = e2.p2.y;
                y_min = e2.p1.y;
            }
            if (_y_max < y_min || _y_min > y_max)
            {
                center = negativeInfinity;
                return false;
            }
            var l = new List<float>() { _y_max, _y_min, y_max, y_min };
            l.Sort();
            center = new Vector2(e2.p1.x, (l[1] + l[2]) / 2);
            return true;
        }
        center = negativeInfinity;
        return false;
    }
    private void OnDestroy()
    {
        // Unsubscribes so the event no longer calls a destroyed edge.
        UFrame.OnLineHighLightEvt -= HighLight;
    }
}
