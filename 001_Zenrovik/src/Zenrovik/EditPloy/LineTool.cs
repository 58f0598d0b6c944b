/*
 * Implements a drawing tool that collects clicked points into an ordered chain of SSpot entries
 * and turns that chain into polygon geometry on the active editable mesh. Mouse moves run
 * SnapCursor to place the cursor and show the segment length. Left clicks or a typed length append
 * a spot through AddSpot. When one of four commit conditions holds, RegisterSpots converts the
 * chain and empties it. RegisterSpots chooses a branch from the snap state of the chain's two
 * ends: closing a loop, joining or extending open polygons, adding a new polygon, or cutting
 * between edges. Each change to the chain forwards a LineUndo built from the list state before the
 * change, and Display redraws the chain, a rubber-band segment and dotted alignment guides each
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Vector3  = UnityEngine.Vector3;
using Vector2  = UnityEngine.Vector2;
using Color    = UnityEngine.Color;

namespace Zenrovik.EditPloy
{
    [ToolAttribute(
        EToolGroup.Drawing,
        true,
        "", desc= @"You can draw edges on a surface or on a floor in a row to sketch or cut a polygon

<b>Steps</b>
1. Select Line Tool under Drawing
2. Click LMB on where you want to start to draw.
3. Click LMB to place another point to draw an edge.
4. You can draw successive edges by putting points until pressing SPACE.
5. If you want to go back to the previous point, Press ESC.

<b>Interface</b>
• <b>LMB</b> - Places a point
• <b>SPACE</b> - Confirms the drawn edges.
• <b>ESC</b> - Cancels the previous point.",
        docwebsite= "https://docs.example/drawingtools.html#line-tool",
        priority= 0)]
    public class LineTool : ShapeTool
    {
        /// <summary>
        /// Points of the chain being drawn, in click order. Index 0 is where drawing began, and the
        /// last entry anchors the rubber-band segment, axis snapping and the length readout.
        /// </summary>
        protected	        List<SSpot>					spots_  = new List<SSpot>();
        /// <summary>
        /// Positions of earlier spots the cursor is aligned with at its current position.
        /// SnapCursor fills this list and DrawPolyline draws it as dotted guides from the cursor.
        /// Every mouse move and click clears it.
        /// </summary>
        private             List<Vector3>               dotSpots_ = new List<Vector3>();
        /// <summary>
        /// Set by SnapCursor when it finds an alignment; DrawPolyline draws the guides only while
        /// it is true.
        /// </summary>
        private             bool                        isDotLine;

        /// <summary>
        /// Minimum height given to a new spot when the last polygon is tagged FLOOR; see AddSpot.
        /// </summary>
        float delta=0.01f;

        /// <summary>
        /// The setter replaces the list object itself, so every method here then works on the
        /// assigned list.
        /// </summary>
        public      List<SSpot>                 Spots
        {
            get { return spots_;  }
            set { spots_ = value; }
        }


  
        /// <summary>
        /// Starts each session with an empty chain and the drawing cursor.
        /// </summary>
        public override void Start()
        {
            base.Start();

            spots_.Clear();
            
            CursorCtr.Apply(EnumList.CursorStyle.DrawMini, 0.0f, 22.0f);


            // FloorTop.isStart is reset right after, so this undo entry for the empty chain is
            // forwarded once per raised flag, not on every Start.
            if (FloorTop.isStart)
            {
                CollectCommandManager.ForwardCommand(new LineUndo(spots_, this));
                
                FloorTop.isStart = false;
                
            }
            
           

        }

        public override void End()
        {
            // Pending spots are committed before the lists are cleared, so leaving the tool keeps
            // a chain of two or more points instead of discarding it.
            RegisterSpots();
            spots_.Clear();
            dotSpots_.Clear();
            isDotLine = false;

            base.End();

            // Restores the default cursor and hides any tip that DrawPolyline left visible.
            CursorCtr.Apply(null, 0, 0);
            if (UITip.Instance != null)
            {
                UITip.Instance.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Takes a typed length and places the next spot that far from the last spot, along the
        /// direction toward the cursor. The number uses the same scale as the readout in
        /// OnMouseMove, 1000 per world unit. For example, with the last spot at the origin, the
        /// cursor toward +X and "2500" typed, the spot lands at (2.5, 0, 0). Unparsable input or an
        /// empty chain does nothing.
        /// </summary>
        public override void SetPropertie(string str_)
        {
            // State of the chain before any change; it is passed into the LineUndo forwarded after
            // a successful commit.
            LineUndo cmd = new LineUndo(spots_, this);

            float val = 0.0f;
            if (float.TryParse(str_, out val) && spots_ != null && spots_.Count != 0)
            {
                cursor_.pos = spots_[spots_.Count - 1].pos +
                              (cursor_.pos - spots_[spots_.Count - 1].pos).normalized*val/1000.0f;
                if (AddSpot(cursor_))
                {
                    // Same four commit conditions as in OnLMBDown, checked after the spot was
                    // appended or the loop was closed.
                    if ((spots_.Count >= 3 && cursor_.snapStatus == ESnapStatus.StartingVertex) ||
                        //首先检查spots_列表中的点是否大于或等于3个。如果大于或等于3个，并且当前光标位置(cursor_)的snapStatus为ESnapStatus.StartingVertex（表示正在尝试结束多边形的绘制）
                        (spots_.Count >= 3 && cursor_.IsOnEdge() && spots_[0].IsOnEdge()) ||
                        //检查spots_列表中的点是否也大于或等于3个，并且当前光标位置和列表中的第一个点都在边上
                        (spots_.Count == 2 && spots_[0].IsOnVertex() && spots_[1].IsOnVertex()) ||
                        //检查spots_列表中的点是否恰好有2个，并且这两个点都是顶点
                        (spots_.Count == 2 && spots_[0].IsOnEdge() && spots_[1].IsOnEdge() &&
                        //检查spots_列表中的点是否恰好有2个，并且这两个点都是边上的点，并且这两个点不在同一个边上
                         !AreTwoSpotsOnSameEdge(spots_[0], spots_[1])))
                    {
                        if (RegisterSpots())
                        {
                            // RegisterSpots empties the chain on success, so the cursor spot
                            // becomes the first point of the next chain and drawing continues from
                            // where the last chain ended.
                            spots_.Add(cursor_);
                            CollectCommandManager.ForwardCommand(new LineUndo(spots_, this, cmd));

                            UpdateCursor(ECursorUpdate.OnPolygon);
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Places a spot at the snapped cursor and commits the chain once it closes or connects to
        /// existing geometry. There are four commit cases. Case 1: the cursor snapped back to the
        /// first spot with three or more spots. Case 2: three or more spots that begin and end on
        /// edges. Case 3: a single segment between two vertices. Case 4: a single segment between
        /// edge points on different edges. A segment between two points on the same edge therefore
        /// stays in the chain.
        /// </summary>
        public override void OnLMBDown()
        {
            LineUndo cmd = new LineUndo(spots_, this);

            if (ShareFunction.CursorOnGUI)
                return;
            
            // Snaps before adding so the stored spot uses the position the user saw highlighted.
            SnapCursor();
            
            // Guides gathered by the snap just above are dropped. No guides show right after a
            // click until the next mouse move refills them.
            dotSpots_.Clear();

            if (AddSpot(cursor_))
            {
                if ((spots_.Count >= 3 && cursor_.snapStatus == ESnapStatus.StartingVertex) || //情况 1
                    (spots_.Count >= 3 && cursor_.IsOnEdge() && spots_[0].IsOnEdge()) ||       //情况 2
                    (spots_.Count == 2 && spots_[0].IsOnVertex() &&
                     spots_[1].IsOnVertex()) ||                                                //情况 3
                    (spots_.Count == 2 && spots_[0].IsOnEdge() && spots_[1].IsOnEdge() &&
                     !AreTwoSpotsOnSameEdge(spots_[0], spots_[1])))                            //情况 4
                {
                    //每个条件分别确定了什么时候应该注册这些点，从而在用户界面上创建和显示一个多边形
                    if (RegisterSpots())
                    {
                        // The chain was emptied by the commit, so the cursor spot starts the next
                        // chain.
                        spots_.Add(cursor_);
                        CollectCommandManager.ForwardCommand(new LineUndo(spots_, this, cmd));
                    }
                }
            }
        }
        
        /// <summary>
        /// Commits the chain if possible, otherwise discards any leftover spots, then hides the
        /// input fields. RegisterSpots runs first, so a commit is always tried before the count is
        /// checked.
        /// </summary>
        protected override void Done()
        {
            if (RegisterSpots() || spots_.Count > 0)
            {
                spots_.Clear();
            }

            UInput.SetActiveAll(false);
        }

        /// <summary>
        /// The base handler runs only before the first spot exists; once a chain has started,
        /// SnapCursor alone positions the cursor.
        /// </summary>
        public override void OnMouseMove()
        {
            dotSpots_.Clear();
            if (spots_.Count == 0) //表示没有添加任何顶点
            {
                base.OnMouseMove();
            }

            SnapCursor();
            if (spots_.Count!=0) //说明已经开始添加了第一个顶点了 我们计算这两点的距离
            {
                // Distance from the last spot to the cursor, scaled by 1000 and rounded to an
                // integer: a distance of 1.2346 shows as 1235.
                string distance=((int)Math.Round(1000*Vector3.Distance(spots_[spots_.Count-1].pos,cursor_.pos))).ToString();
                UInput.SetText(new InputPair("长", distance));
            }
          
            
        }

        public override void Display()
        {
            DrawCursor();
            DrawPolyline();

        }

        void DrawOriginIcon(Vector3 pos)
        {
            OriginIcon.transform.localPosition = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(pos));
        }

        /// <summary>
        /// The pivot may move only while no chain is in progress, so it stays fixed during drawing.
        /// </summary>
        public override bool ShouldUpdatePivot()
        {
            return base.ShouldUpdatePivot() && spots_.Count == 0;
        }

        /// <summary>
        /// Draws a dashed line from startPos toward endPos in steps of dotLen, drawing only the
        /// first half of each step. For a length of 0.35 with dotLen 0.1, the loop runs while i
        /// &lt; 3.5. That gives four dashes of 0.05 starting at 0, 0.1, 0.2 and 0.3. Equal points
        /// give length zero and no dashes.
        /// </summary>
        void DrawDotLine(Vector3 startPos, Vector3 endPos, float dotLen)
        {
            float leng = Vector3.Distance(startPos, endPos);
            Vector3 nowStart = startPos;
            Vector3 per = (endPos - startPos).normalized;

            for (int i = 0; i < leng / dotLen; i++)
            {
                Vector3 end = nowStart + per * dotLen;
                GLUtil.DrawLine(nowStart, nowStart + per * dotLen / 2);
                nowStart = end;
            }
        }
        /// <summary>
        /// Draws the overlay in GL lines mode: the stored segments, a segment from the last spot to
        /// the cursor, the origin icon on the first spot, and the dotted guides. The active
        /// object's local-to-world matrix is applied first, so spot positions are treated as local
        /// to that object.
        /// </summary>
        void DrawPolyline()
        {
            GLUtil.Begin(EnumList.GLType.LINES, false);
            GL.MultMatrix(EditablePoly.ActiveObj.transform.localToWorldMatrix);

            
            // All lines in this pass share the one color taken from the cursor state.
            GLUtil.Color = GetLineColor(ref cursor_);
            
            string tip = GetTip();
            // An empty tip means there is no snap to report, and the tip object is hidden.
            // Otherwise the tip is placed 20 pixels right of and 20 below the mouse.
            if (tip != "")
            {
                UITip.Show(tip, ShareFunction.TurnToUGUI(Input.mousePosition + new Vector3(20f, -20f, 0.0f)));
            }
            else if (UITip.Instance != null)
            {
                UITip.Instance.gameObject.SetActive(false);
            }

            // Segments between consecutive stored spots; with fewer than two spots the loop does
            // not run.
            for (int i = 0; i < spots_.Count - 1; i++)
            {
                GLUtil.DrawLine(spots_[i].pos, spots_[i + 1].pos);
            }

            //画线  当前光标位置 
            if (spots_.Count > 0)
            {
                GLUtil.DrawLine(spots_[spots_.Count - 1].pos, cursor_.pos);

                DrawOriginIcon(spots_[0].pos);
                OriginIcon.SetActive(true);
            }
            else
            {
                OriginIcon.SetActive(false);
            }

            if (isDotLine)
            {
                for (int i = 0; i < dotSpots_.Count; i++)
                {
                    DrawDotLine(cursor_.pos, dotSpots_[i], 0.1f);
                }
            }

            GLUtil.End();
        }

        /// <summary>
        /// Returns a short label for the current snap. Auxiliary point and line snaps are checked
        /// first, then the X, Y and Z axis flags, then the plane state, so only the first match is
        /// shown. Any other state gives an empty string.
        /// </summary>
        string GetTip()
        {
            if (cursor_.snapStatus == ESnapStatus.AuxiliaryPoint)
                return "端点";
            else if (cursor_.snapStatus == ESnapStatus.AuxiliaryLine)
                return "交点";

            if (cursor_.XAxis)
                return "在X轴上";
            else if (cursor_.YAxis)
                return "在Y轴上";
            else if (cursor_.ZAxis)
                return "在Z轴上";
            else if (cursor_.snapStatus == ESnapStatus.Plane)
                return "在面上";

            return "";
        }

        /// <summary>
        /// Positions cursor_ and sets its snap flags in this order: a base update onto polygons, an
        /// optional height change, snapping to the first spot, axis snapping relative to the last
        /// spot, then alignment with earlier spots. Later steps can move the cursor again, so the
        /// final position is the last one that applied.
        /// </summary>
        void SnapCursor()
        {
            UpdateCursor(ECursorUpdate.OnPolygon);
            
            // Flags are cleared each call so a flag from the previous position does not survive
            // when no axis snap applies now.
            cursor_.principalAxis = false;
            cursor_.XAxis = false;
            cursor_.YAxis = false;
            cursor_.ZAxis = false;
          
            // In the vertical view, when the last polygon is tagged roof, the cursor is lifted to
            // the configured wall height.
            if (EnumList.viewMode == ViewMode.Vertical)
            {
                if (UModelerEditor.GetLastPolygonInfo != null && UModelerEditor.GetLastPolygonInfo.tag == "roof")
                {
                    cursor_.pos = new Vector3(cursor_.pos.x, DHConfig.WallHeight, cursor_.pos.z);
                }
            }

            if (spots_.Count > 0)
            {
                // Green shows the cursor sits on the first spot, where a click closes the loop;
                // any other position turns it white.
                if (Snapper.SnapSpotToSpecificSpot(ref cursor_, spots_[0]))
                {
                    SetCursorColor(Color.green);
                }
                else
                {
                    SetCursorColor(Color.white);
                }

                // Axis and plane snaps are skipped when the cursor is already on a vertex, so
                // vertex snaps take precedence.
                if (cursor_.IsOnVertex() == false)
                {
                    Snapper.SnapSpotToXZAxis(ref cursor_, spots_[spots_.Count - 1]);
                    Snapper.SnapSpotToYAxis(ref cursor_, spots_[spots_.Count - 1]);
                    
                    // The cursor is marked as on the plane of the last spot only when both have
                    // planes with the same normal and no edge, vertex or axis snap applies.
                    if (spots_[spots_.Count - 1].plane != null && cursor_.plane != null &&   //检查两个点在3D空间中是否位于同一平面上 
                        cursor_.IsOnEdge() == false && cursor_.IsOnVertex() == false &&
                        cursor_.XAxis == false && cursor_.YAxis == false && cursor_.ZAxis == false &&
                        cursor_.plane.Normal == spots_[spots_.Count - 1].plane.Normal)
                    {
                        cursor_.snapStatus = ESnapStatus.Plane;
                    }
                }

                // Alignment guides are searched only when the cursor has a plane.
                if (cursor_.plane != null)
                {
                    isDotLine = false;
                    // Tests every spot except the last against the horizontal and vertical axes
                    // through it. If the cursor's projection onto one axis lies within 7 screen
                    // units of that spot, the cursor moves onto the other axis and the spot is
                    // kept for a guide. A later spot can move the cursor again. The search stops
                    // once the cursor coincides with the last spot.
                    for (int i = 0; i < spots_.Count-1; i++)
                    {
                        if (cursor_.pos == spots_[spots_.Count - 1].pos) break;

                        SSpot posSpot = spots_[i];
                        Vector3 xPos = Snapper.FindProjectedToSpecificAxis(ref cursor_, ref posSpot, Vector2.right);
                        Vector3 yPos = Snapper.FindProjectedToSpecificAxis(ref cursor_, ref posSpot, Vector2.up);

                        if (MathUtil.DistanceOnScreen(xPos, posSpot.pos, EditPolyEx.Context.LocalToWorldMatrix) < 7.0f)
                        {
                            dotSpots_.Add(posSpot.pos);
                            isDotLine = true;
                            cursor_.pos = yPos;
                        }
                        else if (MathUtil.DistanceOnScreen(yPos, posSpot.pos,
                                     EditPolyEx.Context.LocalToWorldMatrix) < 7.0f)
                        {
                            dotSpots_.Add(posSpot.pos);
                            isDotLine = true;
                            cursor_.pos = xPos;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Commits the current chain and reports success. The LINES layer preview is cleared first.
        /// A scene undo is recorded only when record_undo is set and there are two or more spots.
        /// On success the chain is emptied and a LineUndo carrying the earlier state is forwarded.
        /// </summary>
        protected bool RegisterSpots(bool record_undo = true)
        {
     
            LineUndo cmd = new LineUndo(spots_, this);
            
            EditPolyEx.Context.EditableMesh.Clear((int) EMeshCustomLayer.LINES);
            if (record_undo && spots_.Count > 1)
            {
                EditorUndo.RecordScene(UndoFlag.CompactScene);
            }

            if (RegisterSpots(spots_))
            {
                spots_.Clear();
                CollectCommandManager.ForwardCommand(new LineUndo(spots_, this, cmd));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns the spots into geometry, branching on the snap state of the chain's two ends. It
        /// returns false for fewer than two spots and for the failure cases inside each branch.
        /// Every other path returns true, including pairs of ends that match no branch.
        /// </summary>
        bool RegisterSpots(List<SSpot> spots)
        {
            if (spots.Count < 2)
            {
                return false;
            }
            
            // endSpot is the first spot drawn and startSpot the last, so the names run opposite to
            // the drawing order.
            SSpot endSpot = spots[0];
            SSpot startSpot = spots[spots.Count - 1];
    
            
            // Closing the loop: with fewer than three stored spots this reports success without
            // building anything. Otherwise a polygon through all spots is inverted if needed to
            // face the cursor's plane. It is then added to the LINES canvas inside a
            // CanvasReconstructor scope.
            if (cursor_.snapStatus == ESnapStatus.StartingVertex)
            {
                if (spots_.Count < 3)
                {
                    return true;
                }

                SimplePolygon poly =
                    new SimplePolygon(ConvertSpots2Positions(spots), null, false, 0);
                
                if (!poly.Plane.IsTowardSameDirection(cursor_.plane))
                {
                    poly.Invert();
                }

                using (new CanvasReconstructor())
                {
                    EditPolyEx.Context.EditableMesh.Canvas = (int)EMeshCustomLayer.LINES;
                    EditPolyEx.Context.EditableMesh.AddPolygon(poly);
                    Register2DShape();
                }
                
                return true;
            }

            // Both ends are on vertices of open polygons: the drawn chain joins them, either
            // within one polygon or across two.
            if (endSpot.snapStatus == ESnapStatus.Vertex && 
                startSpot.snapStatus == ESnapStatus.Vertex && 
                endSpot.Polygon != null && endSpot.Polygon.IsOpen() &&
                startSpot.Polygon != null && startSpot.Polygon.IsOpen() )
            {
                // Same polygon: bFront holds when the polygon's first vertex is at the last drawn
                // spot and its last vertex at the first drawn spot; the drawn edges are then added
                // in drawing order. bEnd is the mirror case and adds reversed edges. If neither
                // holds, no edges are added.
                if (endSpot.Polygon == startSpot.Polygon)
                {
                    SimplePolygon poly = endSpot.Polygon; 
                    poly.SortEdges();
                    Vertex frontVertex = poly.GetVertex(0);
                    Vertex endVertex = poly.GetVertex(poly.GetVertexCount() - 1);
                    bool bFront = Comparer.IsEquivalent(frontVertex.pos, startSpot.pos) &&
                                  Comparer.IsEquivalent(endVertex.pos, endSpot.pos);
                    
                    bool bEnd = Comparer.IsEquivalent(frontVertex.pos, endSpot.pos) &&
                                Comparer.IsEquivalent(endVertex.pos, startSpot.pos);

                    //扩展开放的多边形中的边
                    for (int i = 0; i < spots_.Count - 1; i++)
                    {
                        if (bFront)
                        {
                            poly.AddEdge(new Edge(spots_[i].pos, spots_[i + 1].pos));
                        }
                        else if (bEnd)
                        {
                            poly.AddEdge(new Edge(spots_[i + 1].pos, spots_[i].pos));
                        }
                    }

                    // The plane is recomputed from the joined vertices and edges. When it differs
                    // from the first spot's plane, the polygon is inverted and given that plane,
                    // then re-added through AddSplitPolygon.
                    if (bFront || bEnd)
                    {
                        PlaneEx plane = MathUtil.ComputePlane(poly.GetVertexList(), poly.GetEdgeList());
                        if (!endSpot.plane.IsEquivalent(plane))
                        {
                            poly.Invert();
                            poly.Plane = endSpot.plane;
                        }

                        poly.ResetUVs();
                        EditPolyEx.Context.EditableMesh.RemovePolygon(poly);
                        EditPolyEx.Context.EditableMesh.AddSplitPolygon(poly);
                    }
                }
                else
                {
                    // Two polygons: polyA owns the first spot and polyB the last. The drawn edges
                    // go into polyA in the direction that continues it, then polyB's edges are
                    // copied, inverted where polyB runs the other way. For example, a chain from
                    // polyA's last vertex to polyB's first vertex copies both unchanged. Ends
                    // matching no pairing return false before anything is removed.
                    SimplePolygon polyA = endSpot.Polygon;
                    SimplePolygon polyB = startSpot.Polygon;
                    
                    polyA.SortEdges();
                    polyB.SortEdges();

                    Vector3 posA0 = polyA.GetVertex(0).pos;
                    Vector3 posA1 = polyA.GetVertex(polyA.GetVertexCount() - 1).pos;
                    Vector3 posB0 = polyB.GetVertex(0).pos;
                    Vector3 posB1 = polyB.GetVertex(polyB.GetVertexCount() - 1).pos;

                    Vector3 posS0 = spots_[0].pos;
                    Vector3 posE0 = spots_[spots_.Count - 1].pos;

                    if ((Comparer.IsEquivalent(posS0, posA1) && Comparer.IsEquivalent(posE0, posB0)) || 
                        (Comparer.IsEquivalent(posS0, posB1) && Comparer.IsEquivalent(posE0, posA0)))
                    {
                        for (int i = 0; i < spots_.Count - 1; i++)
                        {
                            polyA.AddEdge(new Edge(spots_[i].pos, spots_[i + 1].pos));
                        }

                        for (int i = 0; i < polyB.GetEdgeCount(); i++)
                        {
                            polyA.AddEdge(polyB.GetPureEdge(i).Clone());
                        }
                    }
                    else if (Comparer.IsEquivalent(posS0, posA0) && Comparer.IsEquivalent(posE0, posB1))
                    {
                        for (int i = 0; i < spots_.Count - 1; i++)
                        {
                            polyA.AddEdge(new Edge(spots_[i + 1].pos, spots_[i].pos));
                        }

                        for (int i = 0; i < polyB.GetEdgeCount(); i++)
                        {
                            polyA.AddEdge(polyB.GetPureEdge(i).Clone());
                        }
                    }
                    else if (Comparer.IsEquivalent(posS0, posA0) && Comparer.IsEquivalent(posE0, posB0))
                    {
                        for (int i = 0; i < spots_.Count - 1; i++)
                        {
                            polyA.AddEdge(new Edge(spots_[i + 1].pos, spots_[i].pos));
                        }

                        for (int i = 0; i < polyB.GetEdgeCount(); i++)
                        {
                            polyA.AddEdge(polyB.GetPureEdge(i).Clone().Invert());
                        }
                    }
                    else if (Comparer.IsEquivalent(posS0, posA1) && Comparer.IsEquivalent(posE0, posB1))
                    {
                        for (int i = 0; i < spots_.Count - 1; i++)
                        {
                            polyA.AddEdge(new Edge(spots_[i].pos, spots_[i + 1].pos));
                        }

                        for (int i = 0; i < polyB.GetEdgeCount(); i++)
                        {
                            polyA.AddEdge(polyB.GetPureEdge(i).Clone().Invert());
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // If both free ends of the merged polyA lie on edges of one closed polygon on
                    // the first spot's plane, polyA is re-added through AddSplitPolygon. Only the
                    // first such polygon is used.
                    polyA.SortEdges();
                    Vertex frontVertex = polyA.GetVertex(0);
                    Vertex endVertex = polyA.GetVertex(polyA.GetVertexCount() - 1);

                    var polygonList = EditPolyEx.Context.EditableMesh.FindPolygons(spots_[0].plane);
                    for (int i = 0; i < polygonList.Count; i++)
                    {
                        if (polygonList[i].IsOpen() == false)
                        {
                            bool bFront = polygonList[i].FindEdgeCrossingPos(frontVertex.pos) != null;
                            IndexPair endPair = polygonList[i].FindEdgeCrossingPos(endVertex.pos);
                            
                            if (bFront == true && endPair != null)
                            {
                                EditPolyEx.Context.EditableMesh.RemovePolygon(polyA);
                                EditPolyEx.Context.EditableMesh.AddSplitPolygon(polyA);
                                break;
                            }
                        }
                    }

                    // polyB's edges have already been copied into polyA, so polyB is removed in
                    // every joined case.
                    EditPolyEx.Context.EditableMesh.RemovePolygon(polyB);
                }

                EditPolyEx.Context.CompileAll();
            }
            else if (endSpot.snapStatus == ESnapStatus.Vertex && startSpot.snapStatus == ESnapStatus.None ||
                     endSpot.snapStatus == ESnapStatus.None && startSpot.snapStatus == ESnapStatus.Vertex)
            {
                // One end is on a vertex and the other is free. An open polygon at either end is
                // extended with the drawn edges, ordered to continue from its first vertex or its
                // last. If neither end's polygon is open, the chain becomes a new polygon on the
                // last spot's plane.
                if (endSpot.Polygon != null && endSpot.Polygon.IsOpen()) 
                {
                    SimplePolygon poly = endSpot.Polygon;
                    poly.SortEdges();

                    Vector3 pos = poly.GetVertex(0).pos;
                    for (int i = 0; i < spots_.Count - 1; i++)
                    {
                        if (Comparer.IsEquivalent(pos, endSpot.pos))
                        {
                            poly.AddEdge(new Edge(spots_[i + 1].pos, spots_[i].pos));
                        }
                        else
                        {
                            poly.AddEdge(new Edge(spots_[i].pos, spots_[i + 1].pos));
                        }
                    }
                }
                else if (startSpot.Polygon != null && startSpot.Polygon.IsOpen())
                {
                    SimplePolygon poly = startSpot.Polygon;
                    poly.SortEdges();
                    Vector3 pos = poly.GetVertex(0).pos;
                    for (int i = 0; i < spots_.Count - 1; i++)
                    {
                        if (Comparer.IsEquivalent(pos, startSpot.pos))
                        {
                            poly.AddEdge(new Edge(spots_[i].pos, spots_[i + 1].pos));
                        }
                        else
                        {
                            poly.AddEdge(new Edge(spots_[i + 1].pos, spots_[i].pos));
                        }
                    }
                }
                else
                {
                    List<Vector3> poss = ConvertSpots2Positions(spots);
                    if (poss == null)
                    {
                        return false;
                    }
                    
                    SimplePolygon poly = new SimplePolygon(poss, startSpot.plane, true, 0);
                    EditPolyEx.Context.EditableMesh.AddPolygon(poly);
                }
            }
            else if (endSpot.snapStatus == ESnapStatus.None || 
                     startSpot.snapStatus == ESnapStatus.None)
            {
                // Reached when an end is free but the pair is not a vertex with a free point, for
                // instance both ends free; the chain becomes a new polygon on the last spot's
                // plane.
                List<Vector3> poss = ConvertSpots2Positions(spots);
                if (poss == null)
                {
                    return false;
                }

                SimplePolygon poly = new SimplePolygon(poss, startSpot.plane, true, 0);
                EditPolyEx.Context.EditableMesh.AddPolygon(poly);
            }
            else if (endSpot.IsOnEdge() && startSpot.IsOnEdge() && endSpot.Polygon != null && startSpot.Polygon != null)
            {
                // Both ends are attached to polygon edges: the chain becomes a polygon that keeps
                // each spot's UV. Its plane comes from the second spot when there are more than
                // two spots, otherwise from FindBestPlane on the two ends. No plane means failure.
                List<Vertex> vs = ConvertSpots2Vertices(spots);
                if(vs == null)
                {
                    return false;
                }

                PlaneEx plane = spots.Count > 2 ? spots[1].plane : FindBestPlane(endSpot, startSpot);
                if (plane == null)
                {
                    return false;
                }

                SimplePolygon poly = new SimplePolygon(vs, plane, true, 0);


                // If one end is a vertex of an open polygon and the other end's polygon is closed,
                // the open polygon is attached to the new one and then removed from the mesh. On
                // the last-spot side it is first inverted and given the new plane.
                if (endSpot.snapStatus == ESnapStatus.Vertex && endSpot.Polygon.IsOpen() == true && startSpot.Polygon.IsOpen() == false)
                {
                    poly.Attach(endSpot.Polygon);
                    EditPolyEx.Context.EditableMesh.RemovePolygon(endSpot.Polygon);
                }
                else if (startSpot.snapStatus == ESnapStatus.Vertex && startSpot.Polygon.IsOpen() == true && endSpot.Polygon.IsOpen() == false)
                {
                    startSpot.Polygon.Invert();
                    startSpot.Polygon.Plane = plane;
                    poly.Attach(startSpot.Polygon);
                    EditPolyEx.Context.EditableMesh.RemovePolygon(startSpot.Polygon);
                }

                // As in the vertex-join cases, the result goes through AddSplitPolygon and the
                // model is recompiled.
                EditPolyEx.Context.EditableMesh.AddSplitPolygon(poly);
                EditPolyEx.Context.CompileAll();
            }

            return true;
        }
        //判断两个点是否位于同一边上
        bool AreTwoSpotsOnSameEdge(SSpot spot0, SSpot spot1)
        {
            // Finds the closest edge on each spot's own polygon and reports whether both lookups
            // succeed with equivalent edges. A spot without a polygon gives false, which lets case
            // 4 in OnLMBDown treat the pair as on different edges.
            if(spot0.Polygon == null || spot1.Polygon == null)
            {
                return false;
            }

            Edge edge0;
            Vector3 edgePos0;
            bool bOnEdge0 = spot0.Polygon.FindClosestEdge(spot0.pos, out edge0, out edgePos0);

            Edge edge1;
            Vector3 edgePos1;
            bool bOnEdge1 = spot1.Polygon.FindClosestEdge(spot1.pos, out edge1, out edgePos1);

            return bOnEdge0 && bOnEdge1 && edge0.IsEquivalent(edge1);
        }

        /// <summary>
        /// Copies the spot positions in order; an empty list gives null, which callers treat as
        /// failure.
        /// </summary>
        List<Vector3> ConvertSpots2Positions(List<SSpot> spots)
        {
            if (spots.Count == 0)
            {
                return null;
            }

            List<Vector3> poss = new List<Vector3>();
            for (int i = 0; i < spots.Count; i++)
            {
                poss.Add(spots[i].pos);
            }

            return poss;
        }
        
        

        /// <summary>
        /// Like ConvertSpots2Positions, but also carries each spot's UV into its vertex.
        /// </summary>
        List<Vertex> ConvertSpots2Vertices(List<SSpot> spots)
        {
            if (spots.Count == 0)
            {
                return null;
            }

            List<Vertex> vs = new List<Vertex>();
            for (int i = 0; i < spots.Count; i++)
            {
                vs.Add(new Vertex(spots[i].pos, spots[i].uv));
            }

            return vs;
        }

        /// <summary>
        /// Rejects three kinds of spot. First, one that continues the last segment in the same or
        /// opposite direction within 0.001: after (0,0,0) and (1,0,0), both (2,0,0) and (0.5,0,0)
        /// fail. Second, one that lands on the first spot once three or more exist. Third, any
        /// duplicate of a stored position.
        /// </summary>
        protected bool CanAddSpot(SSpot spot)
        {
            if (spots_.Count >= 2)
            {
                Vector3 pre = (spots_[spots_.Count - 1].pos - spots_[spots_.Count - 2].pos).normalized;
                Vector3 cur = (spot.pos - spots_[spots_.Count - 1].pos).normalized;
                if (Comparer.IsEquivalent(pre, cur, 0.001f) || Comparer.IsEquivalent(pre, -cur, 0.001f))
                {
                    return false;
                }
            }

            if (spots_.Count >= 3 && Comparer.IsEquivalent(spots_[0].pos, spot.pos))
            {
                return false;
            }

            for (int i = 0; i < spots_.Count; i++)
            {
                if (Comparer.IsEquivalent(spots_[i].pos, spot.pos))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Appends spot.Clone() and forwards a LineUndo for the change. A rejected spot still
        /// returns true when it closes onto the first of three or more spots, so callers can commit
        /// without storing a duplicate point. Other rejections return false.
        /// </summary>
        protected bool AddSpot(SSpot spot)
        {
            LineUndo cmd = new LineUndo(spots_, this);

            if (!CanAddSpot(spot))
            {
                return spots_.Count >= 3 && Comparer.IsEquivalent(spots_[0].pos, spot.pos);
            }
            
          
            // Example: when the last polygon is tagged FLOOR, a spot at y = 0 or y = -0.2 is
            // stored at y = 0.01, while y = 0.3 is kept.
            if (spot.pos.y<=delta&&UModelerEditor.GetLastPolygonInfo!=null&&UModelerEditor.GetLastPolygonInfo.tag=="FLOOR")   
            {
                spot.pos.y = delta; //重新设定生成的地面的值 防止和其他外部平面重合
            }
            
            spots_.Add(spot.Clone());
            CollectCommandManager.ForwardCommand(new LineUndo(spots_, this, cmd));

            return true;
        }
    }
}
