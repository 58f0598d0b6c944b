/*
 * Moves the selected mesh elements, either by dragging them directly or through a gizmo, and
 * rebuilds every step from a snapshot of the selection taken when the move starts. StartTransform
 * clones the selection and records its center. Each offset Transform call turns the offset into a
 * matrix, and Transform(Matrix4x4) restores the snapshot and applies that matrix through a
 * TransformHelper that is created on the first call after Done. FinishTransform only marks the
 * stage Done, so a later edit of the distance property can replay the move. Done commits and drops
 * the helper, and it runs on each press, on each StartTransform and at tool end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    public class TransformTool : SelectTool
    {
        /// <summary>
        /// Stage values: None after Start, Done or a press on nothing; Transform after
        /// StartTransform; Done after FinishTransform; AssignProperties when a property edit
        /// follows a finished move.
        /// </summary>
        protected ETransformStage stage_;
        /// <summary>
        /// Selection center when the move began; it serves as the default pivot and as the
        /// reference for distance and direction.
        /// </summary>
        protected Vector3 initCenterPos_ = Vector3.zero;

        protected Vector3 centerPos_ = Vector3.zero;
        /// <summary>
        /// Unit direction of the last non-zero move; OnPropertiesChanged scales it by the typed
        /// distance.
        /// </summary>
        protected Vector3 transformDir_ = Vector3.zero;

        /// <summary>
        /// True only when the press began on a selection and a grab point was found, so a drag
        /// moves elements instead of box-selecting.
        /// </summary>
        bool selectedFirst_;
        Vector2 firstDownPos_;

        /// <summary>
        /// Null outside a move; Transform(Matrix4x4) does nothing while it is null, so every offset
        /// Transform must come first.
        /// </summary>
        TransformHelper tmHelper_;

        /// <summary>
        /// Snapshot of the selection at the start, restored before each new matrix is applied so
        /// that offsets never add up.
        /// </summary>
        ElementSet initSelectedElements_;

        TranslationHelper translationHelper_ = new TranslationHelper();

        /// <summary>
        /// Gates the mouse, property and offset-transform paths; while false they return early.
        /// </summary>
        protected bool canTrans=true;

        public TransformTool(EElementType element_type)
            : base(element_type)
        {

        }

        public void OnEnable()
        {
            SetProperties(typeof(TransformToolProperties));
        }

        public override List<RulerEdge> GetRulerEdges()
        {
            var edges = base.GetRulerEdges();
            Vector3 pivot_pos = GetPivotPos();

            // The extra ruler edge appears only when the pivot differs from the start center, for
            // example when the 3D cursor is the pivot, and it runs from the pivot to the current
            // center.
            if (edges != null && !Comparer.IsEquivalent(pivot_pos, initCenterPos_))
                edges.Add(new RulerEdge(pivot_pos, EditPolyEx.SelectedElements.CalculateCenterPos(), ColorSet.orange));

            return edges;
        }

        public override void Start()
        {
            base.Start();

            initCenterPos_ = EditPolyEx.SelectedElements.Count > 0 ? EditPolyEx.SelectedElements.CalculateCenterPos() : Vector3.zero;

            if (EditPolyEx.SelectedElements.Count > 0)
                UpdateGizmo();
            else
                GizmoHandler.Destroy();

            stage_ = ETransformStage.None;
        }

        public override void End()
        {
            GizmoHandler.Destroy();

            Done();
            base.End();
        }

        public override void OnPropertiesChanged()
        {
            if (!canTrans)
                return;

            // A property edit right after a finished move switches to AssignProperties, so the
            // distance field re-applies the move; in other stages the edit only refreshes the
            // gizmo.
            if (stage_ == ETransformStage.Done)
                stage_ = ETransformStage.AssignProperties;

            var gizmo = GizmoHandler.gizmo;
            if (stage_ == ETransformStage.AssignProperties && gizmo != null && gizmo.GetType() == EGizmoType.Translation)
            {
                var props = Properties<TransformToolProperties>();
                // Example: transformDir_ (1,0,0) and distance 2 give a translation of (2,0,0), and
                // a start center of (0,0,0) becomes (2,0,0).
                Matrix4x4 tmTrans = Matrix4x4.TRS(transformDir_ * props.distance, Quaternion.identity, Vector3.one);

                centerPos_ = tmTrans.MultiplyPoint(initCenterPos_);
                Transform(tmTrans);
            }

            UpdateGizmo();
        }

        public override void OnLMBDown()
        {
            // Commits any pending move before base handles the press, so the next move opens its
            // own undo record.
            Done();
            base.OnLMBDown();

            if (!canTrans)
                return;

            selectedFirst_ = EditPolyEx.SelectedElements.Count > 0;
            firstDownPos_ = EditorUtil.GetMousePos();

            initCenterPos_ = centerPos_ = Vector3.zero;
            initSelectedElements_ = null;

            if (selectedFirst_)
            {
                int count = EditPolyEx.SelectedElements.Count;
                // The last selected element supplies the grab point that the drag is measured
                // from.
                var last_selected_element = EditPolyEx.SelectedElements.GetElement(count - 1);

                Vector3 hit_pos = Vector3.zero;
                bool hit_result = false;

                // Snapshot taken before hit testing; a missed hit still leaves the stage at
                // Transform while the drag falls back to selection.
                StartTransform();

                if (last_selected_element.type == EElementType.Vertex)
                {
                    hit_pos = last_selected_element.Vertex.pos;
                    hit_result = true;
                }
                else if (last_selected_element.type == EElementType.Edge)
                {
                    float t = 0.0f;
                    // Edges and polygons give a grab point where the local mouse ray meets them; a
                    // vertex uses its own position.
                    if (ClippedEdgeHitTest(last_selected_element.Edge, EditorUtil.GetLocalCameraPos(), EditPolyEx.LocalRay.origin, EditPolyEx.LocalRay.direction, out t))
                    {
                        hit_pos = EditPolyEx.LocalRay.origin + EditPolyEx.LocalRay.direction * t;
                        hit_result = true;
                    }
                }
                else if (last_selected_element.type == EElementType.Polygon)
                {
                    float t = 0.0f;
                    if (last_selected_element.Polygon.RayHit(EditPolyEx.LocalRay.origin, EditPolyEx.LocalRay.direction, out t))
                    {
                        hit_pos = EditPolyEx.LocalRay.origin + EditPolyEx.LocalRay.direction * t;
                        hit_result = true;
                    }
                }

                if (hit_result)
                {
                    // Builds a camera-facing plane through the grab point, and drag offsets are
                    // measured on that plane.
                    translationHelper_.Init(hit_pos);
                }
                else
                    selectedFirst_ = false;

                UpdateGizmo();
            }
            else
                stage_ = ETransformStage.None;
        }

        public override void OnLMBUp()
        {
            base.OnLMBUp();

            if (!canTrans)
                return;

            // A plain click also ends in the Done stage; the helper stays until the next Done.
            FinishTransform();

            if (EditPolyEx.SelectedElements.Count == 0)
                GizmoHandler.Destroy();
        }

        public override void OnMouseDrag()
        {
            // Box-selection path: the gizmo and the start center follow the selection as it
            // changes.
            if (!selectedFirst_)
            {
                base.OnMouseDrag();
                UpdateGizmo();
                initCenterPos_ = EditPolyEx.SelectedElements.CalculateCenterPos();
            }
            else
            {
                if (!canTrans)
                    return;

                dragStatus_ = EDragStatus.Transforming;

                // Movement smaller than 5 in mouse coordinates from the press point leaves the
                // elements where they are, so a click does not nudge them.
                if (MathUtil.IsRectangleSizeOver(firstDownPos_, EditorUtil.GetMousePos(), 5.0f))
                {
                    // Offset is the snapped distance from the grab point to where the current ray
                    // meets the camera plane.
                    Transform(translationHelper_.CalculateDifference(EditPolyEx.LocalRay), Quaternion.identity, Vector3.one);

                    UpdateGizmo();
                }
            }
        }

        public override bool OnInspectorGUI(bool display = true)
        {
            if (!display)
                return true;

            // Moves the selection as one complete move, with an offset from its center to the 3D
            // cursor.
            if (GUILayout.Button(new GUIContent("Move to Cursor", EditorUtil.MakeTooltip("Move to Cursor", "", "Moves the current selected elements to the 3D cursor position."))))
            {
                StartTransform();
                Transform(CursorTool.cursorPos - EditPolyEx.SelectedElements.CalculateCenterPos(), Quaternion.identity, Vector3.one);
                FinishTransform();
            }
            return true;
        }

        protected override void StartTransform()
        {
            Done();

            initSelectedElements_ = EditPolyEx.SelectedElements.Clone();
            initCenterPos_ = centerPos_ = initSelectedElements_.CalculateCenterPos();

            stage_ = ETransformStage.Transform;
        }

        protected override void FinishTransform()
        {
            stage_ = ETransformStage.Done;
        }

        protected override void Transform(Vector3 move_offset, Quaternion rot_offset, Vector3 scale_offset)
        {
            if (!canTrans)
                return;

            var props = Properties<TransformToolProperties>();
            var shift_down = EditorUtil.IsShiftDown();

            // The first call after Done records an undo step and creates the helper; a pending
            // copy flag or a held Shift asks it to duplicate, and the copy flag is then cleared.
            if (tmHelper_ == null)
            {
                EditorUndo.RecordScene(UndoFlag.CompactScene, null, "UModeler");

                tmHelper_ = new TransformHelper(EditPolyEx.SelectedElements, EditPolyEx.SelectedElements.copied || shift_down, props.insertVertex);
                EditPolyEx.SelectedElements.copied = false;
            }

            // The matrix is built around the pivot and framed by the average normal of the
            // snapshot, not of the moved elements.
            Matrix4x4 tmTrans = EditorUtil.ConvertTRS2Matrix(GetPivotPos(), initSelectedElements_.CalculateAverageNormal(), move_offset, rot_offset, scale_offset);
            Transform(tmTrans);

            centerPos_ = EditPolyEx.SelectedElements.CalculateCenterPos();
            // Example: the center moves from (0,0,0) to (0,3,4), so distance is 5 and
            // transformDir_ becomes (0,0.6,0.8).
            props.distance = Vector3.Distance(centerPos_, initCenterPos_);

            // A zero move keeps the previous direction instead of normalizing a zero vector.
            if (!Comparer.IsEquivalent(centerPos_, initCenterPos_))
                transformDir_ = (centerPos_ - initCenterPos_).normalized;
        }

        protected virtual void Transform(Matrix4x4 tm)
        {
            if (tmHelper_ == null)
                return;

            var props = Properties<TransformToolProperties>();

            // Restoring the snapshot first makes each matrix relative to the start position.
            EditPolyEx.SelectedElements.ReplaceWith(initSelectedElements_);

            Matrix4x4 tm_apply_snap;
            // The helper may snap to a polygon or a vertex; tm_apply_snap is the matrix that is
            // actually applied.
            tmHelper_.Transform(tm, props.snapToPolygon, props.snapToVertex, out tm_apply_snap);

            EditPolyEx.SelectedElements.Transform(tm_apply_snap);
            EditPolyEx.SelectedElements.UpdateVertexBoxes(EElementType.None);
        }

        protected override void CreateGizmo(EGizmoType gizmoType)
        {
            base.CreateGizmo(gizmoType);

            if (EditPolyEx.SelectedElements.Count > 0)
            {
                Vector3 center_pos = EditPolyEx.SelectedElements.CalculateCenterPos();

                var props = Properties<TransformToolProperties>();
                var gizmo = GizmoHandler.gizmo;
                // The gizmo sits at the selection center unless cursorAsPivot is on and the
                // current gizmo is not a translation gizmo; in that case it sits at the 3D cursor.
                GizmoHandler.Create(gizmoType, props.cursorAsPivot == false || (gizmo != null && gizmo.GetType() == EGizmoType.Translation) ? center_pos : CursorTool.cursorPos, EditPolyEx.SelectedElements.CalculateAverageNormal(), StartTransform, Transform, FinishTransform);
            }
            else
                GizmoHandler.Destroy();
        }

        public override void UpdateGizmo()
        {
            CreateGizmo(UModelerSettings.gizmoType);
        }

        protected override void Done()
        {
            if (tmHelper_ != null)
            {
                // Finish commits the helper's work, and the gizmo axes are then re-aligned to the
                // selection's new average normal.
                tmHelper_.Finish();
                tmHelper_ = null;

                GizmoHandler.UpdateFrame(EditPolyEx.SelectedElements.CalculateAverageNormal());
            }

            stage_ = ETransformStage.None;
        }

        protected virtual Vector3 GetPivotPos()
        {
            var props = Properties<TransformToolProperties>();
            var gizmo = GizmoHandler.gizmo;
            // Uses the same rule as the gizmo placement in CreateGizmo, so rotation and scale turn
            // around the cursor, while translation always uses the start center.
            if (props.cursorAsPivot == true && (gizmo == null || gizmo.GetType() != EGizmoType.Translation))
                return CursorTool.cursorPos;

            return initCenterPos_;
        }
    }
}
