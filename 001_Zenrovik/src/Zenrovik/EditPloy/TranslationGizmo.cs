/*
 * Draws a translation gizmo made of three axis arrows and three small squares, hit-tests a ray
 * against them, and turns later rays into move offsets. StartTransform takes the nearest hit,
 * whose axis sets the drag mode: height helpers for a single axis, or a plane helper for a square.
 * It also records the start position. Transform then works out an absolute offset from that start
 * on each call, moves the gizmo there, and passes the offset to gizmoProcessor. The square
 * vertices are rebuilt on every read and flipped toward the camera, so each square stays on the
 * camera side of the center.
 */
using UnityEngine;

namespace Zenrovik.EditPloy
{
    public class TranslationGizmo : Gizmo
    {
        /// <summary>
        /// Plane helper used when one of the squares is dragged.
        /// </summary>
        TranslationHelper translationManipulator_ = new TranslationHelper();
        Vector3 beginningPos_ = Vector3.zero;

        /// <summary>
        /// The first helper measures the drag from the grab point; the second measures along the
        /// same axis from the selection center and is used for Ctrl alignment.
        /// </summary>
        HeightHelper heightHelperFromHitPos = new HeightHelper();//ByHitPos
        HeightHelper heightHelperFromSelection = new HeightHelper();//BySelection

        /// <summary>
        /// Nearest hit at press time; its axis fixes the drag mode until the next press.
        /// </summary>
        GizmoHitTestResult hitResultAtBeginning_;//最初の最もヒットした場所

        /// <summary>
        /// Square side is 20% of the arrow size; with size 1 each square is 0.2 across.
        /// </summary>
        private float window_size { get { return size * 0.2f; } }

        public override GizmoHitTestResult RayHit(Ray ray)
        {
            GizmoHitTestResult result = null;
            // Large starting distance so that any hit wins; squares are tested first, and an arrow
            // replaces a square only if it is strictly closer.
            float min_t = 3e+10f;

            {
                Vector3[][] window_vertices = { xAxisWindowVertices, yAxisWindowVertices, zAxisWindowVertices };

                for (int i = 0; i < 3; i++)
                {
                    float window_t;
                    if (MathUtil.RayRectangle(EditPolyEx.LocalRay.origin, EditPolyEx.LocalRay.direction, window_vertices[i], out window_t) && window_t < min_t)
                    {
                        if (result == null)
                            result = new GizmoHitTestResult();

                        result.t = window_t;
                        result.hitPos = ray.origin + ray.direction * window_t;
                        // Square axes are stored at indices 3 to 5 of gizmoAxisEnums_, and arrow
                        // axes at 0 to 2.
                        result.axis = gizmoAxisEnums_[i + 3];
                        min_t = window_t;
                    }
                }
            }

            {
                for (int i = 0; i < 3; i++)
                {
                    float t;
                    // Each arrow is hit-tested as a segment 1.15 times the size long, with
                    // edgeHitWidth as its thickness tolerance.
                    bool hit = new Edge(position, position + GetAxis(i) * size * 1.15f).RayHit(ray.origin, ray.direction, out t, edgeHitWidth);
                    if (hit && t < min_t)
                    {
                        if (result == null)
                            result = new GizmoHitTestResult();

                        result.t = t;
                        result.hitPos = ray.origin + ray.direction * t;
                        result.axis = gizmoAxisEnums_[i];
                        min_t = t;
                    }
                }
            }
            return result;
        }

        public override void Display()
        {
            float size_ = size;

            {

                Vector3[][] window_vertices = { xAxisWindowVertices, yAxisWindowVertices, zAxisWindowVertices };

                for (int i = 0; i < 3; i++)
                {
                    // The selected square is drawn in the selection color; its fill uses alpha
                    // 0.15 so geometry behind stays visible.
                    Color color = (selectedAxis == gizmoAxisEnums_[i + 3] ? DrawingUtil.SelectedColor() : axisColors_[i]);
                    Color trans_color = color;
                    trans_color.a = 0.15f;
                    DrawingUtil.SetColor(color);
                    DrawingUtil.DrawSolidRectangle(window_vertices[i], trans_color, color);
                }
            }

            //xyz矢印の表示
            Quaternion[] axiss = { rotation * DrawingUtil.Xaxis, rotation * DrawingUtil.Yaxis, rotation * DrawingUtil.Zaxis };
            for (int i = 0; i < 3; i++)
            {
                DrawingUtil.SetColor(selectedAxis == gizmoAxisEnums_[i] ? DrawingUtil.SelectedColor() : axisColors_[i]);
                DrawingUtil.DrawArrowCap((Vector3)position, axiss[i], size_);
            }
        }

        public override EGizmoType GetType()
        {
            return EGizmoType.Translation;
        }

        Vector3[] xAxisWindowVertices
        {
            get
            {
                Quaternion axis_inverse = Quaternion.Inverse(rotation);
                // The camera position and the center are both taken into the gizmo's rotated
                // frame, so each comparison below is along one gizmo axis.
                Vector3 camera_pos = axis_inverse * EditPolyEx.Context.WorldToLocalTM.MultiplyPoint(EditPolyEx.CurrentCamera.transform.position);  // camera pos (local X-Y space)
                Vector3 center = axis_inverse * position;
                // Picks the half-axis toward the camera; with center y 0 and camera y 5 the square
                // grows along +Y.
                Vector3 TopDirY = center.y < camera_pos.y ? Vector3.up : -Vector3.up;
                Vector3 RightDirZ = center.z < camera_pos.z ? Vector3.forward : -Vector3.forward;
                //Gizmoのローカル空間に戻して平面の4つの頂点を導出
                TopDirY = rotation * TopDirY;
                RightDirZ = rotation * RightDirZ;
                // The X square lies in the gizmo's Y-Z plane, with corners at the center, the top,
                // the diagonal and the right.
                return new Vector3[]{
                    position,
                    position + TopDirY * window_size,
                    position + TopDirY * window_size + RightDirZ * window_size,
                    position + RightDirZ * window_size,
                };
            }
        }

        Vector3[] yAxisWindowVertices
        {
            get
            {
                Quaternion axis_inverse = Quaternion.Inverse(rotation);
                Vector3 camera_pos = axis_inverse * EditPolyEx.Context.WorldToLocalTM.MultiplyPoint(EditPolyEx.CurrentCamera.transform.position);  // camera pos (local X-Y space)
                Vector3 center = axis_inverse * position;
                Vector3 TopDirX = center.x < camera_pos.x ? Vector3.right : -Vector3.right;
                Vector3 RightDirZ = center.z < camera_pos.z ? Vector3.forward : -Vector3.forward;
                //Gizmoのローカル空間に戻して平面の4つの頂点を導出
                TopDirX = rotation * TopDirX;
                RightDirZ = rotation * RightDirZ;
                // The Y square lies in the X-Z plane and is built the same way.
                return new Vector3[]{
                    position,
                    position + RightDirZ * window_size,
                    position + RightDirZ * window_size + TopDirX * window_size,
                    position + TopDirX * window_size,
                };
            }
        }

        Vector3[] zAxisWindowVertices
        {
            get
            {
                Quaternion axis_inverse = Quaternion.Inverse(rotation);
                Vector3 camera_pos = axis_inverse * EditPolyEx.Context.WorldToLocalTM.MultiplyPoint(EditPolyEx.CurrentCamera.transform.position);  // camera pos (local X-Y space)
                Vector3 center = axis_inverse * position;
                Vector3 TopDirY = center.y < camera_pos.y ? Vector3.up : -Vector3.up;
                Vector3 RightDirX = center.x < camera_pos.x ? Vector3.right : -Vector3.right;
                //Gizmoのローカル空間に戻して平面の4つの頂点を導出
                TopDirY = rotation * TopDirY;
                RightDirX = rotation * RightDirX;
                // The Z square lies in the X-Y plane and is built the same way.
                return new Vector3[]{
                    position,
                    position + TopDirY * window_size,
                    position + TopDirY * window_size + RightDirX * window_size,
                    position + RightDirX * window_size,
                };
            }
        }

        public override bool StartTransform(Ray ray)
        {
            hitResultAtBeginning_ = RayHit(EditPolyEx.LocalRay);
            if (hitResultAtBeginning_ != null)
            {
                //選択されたAxisから移動時の始まりと終わりにおける面を導出
                gizmoStarter?.Invoke();
                selectedAxis = hitResultAtBeginning_.axis;

                if (selectedAxis == EGizmoAxis.X || selectedAxis == EGizmoAxis.Y || selectedAxis == EGizmoAxis.Z)
                {
                    // Single-axis drag: both helpers use the axis direction, one through the grab
                    // point and one through the selection center.
                    heightHelperFromHitPos.Init(selectedAxisDir, hitResultAtBeginning_.hitPos);
                    heightHelperFromSelection.Init(selectedAxisDir, EditPolyEx.SelectedElements.CalculateCenterPos());
                }
                else
                {
                    // Square drag: the plane helper uses the selected axis direction as its normal
                    // and passes through the grab point.
                    translationManipulator_.Init(selectedAxisDir, hitResultAtBeginning_.hitPos);
                }

                // The start position is kept so that each Transform sets an absolute position
                // instead of adding steps.
                beginningPos_ = position;
                return true;
            }
            else
            {
                selectedAxis = EGizmoAxis.None;
                return false;
            }
        }

        public override bool Transform(Ray ray)
        {
            //選択されたAxisに沿った移動分posを修正する
            if (selectedAxis == EGizmoAxis.None)
            {
                return false;
            }

            Vector3 move_offset = Vector3.zero;
            if (selectedAxis == EGizmoAxis.X || selectedAxis == EGizmoAxis.Y || selectedAxis == EGizmoAxis.Z)
            {
                bool align_selected = false;
                if (EditorUtil.IsControlDown())
                {
                    // With Ctrl held over a vertex, the offset is that vertex's signed distance
                    // from the selection-center plane along the axis; a vertex 2 units ahead gives
                    // 2 times the axis direction.
                    int id = SelectTool.VertexHitTest(EditPolyEx.Context.VertexDict);
                    if (id != -1)
                    {
                        var hit_pos = EditPolyEx.Context.VertexDict.GetVertexPos(id);
                        move_offset = heightHelperFromSelection.plane.GetDistanceToPoint(hit_pos) * selectedAxisDir;
                        align_selected = true;
                    }
                }

                if (!align_selected)
                    move_offset = (heightHelperFromHitPos.CalculateHeight(ray)) * selectedAxisDir;
            }
            else
                move_offset = translationManipulator_.CalculateDifference(ray);

            position = (Vector3)beginningPos_ + (Vector3)move_offset;

            //Transformの呼び出しで移動する
            gizmoProcessor?.Invoke(move_offset, Quaternion.identity, Vector3.one);
            return true;
        }
    }
}
