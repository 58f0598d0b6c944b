using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Pushes or pulls a face of the mesh along its normal (PushPullType.Individual): a click on
    /// the face, then the mouse sets the height and a second click (or the release of a drag, or a
    /// typed height) finishes. The face moves by the height and a side face joins each of its
    /// edges to the moved one; a negative height pushes it in.
    /// </summary>
    [Tool(EToolGroup.Add, true, "",
        desc = "Pushes or pulls a face along its normal.\n\n<b>Steps</b>\n1. Click LMB on a face.\n2. Move the mouse to set the height and click LMB, or type the height and press ENTER.\n\n" +
            "<b>Interface</b>\n• <b>LMB</b> - Picks the face, then finishes.\n• <b>LMB Drag</b> - Pulls the face while held.\n• <b>ESC</b> - Drops the face.",
        priority = 1000)]
    public class PushPullTool : ShapeTool
    {
        SimplePolygon face_;
        Vector3 start_;
        float height_;
        bool dragged_;

        public override void Start()
        {
            base.Start();
            face_ = null;
            CursorCtr.Apply(EnumList.CursorStyle.Extrude, 0, 0);
        }

        public override void End()
        {
            face_ = null;
            base.End();
            CursorCtr.Apply(null, 0, 0);
            UInput.SetActiveAll(false);
        }

        public override void JobsAfterUndo()
        {
            face_ = null;
        }

        /// <summary>
        /// Only closed faces of the model are taken.
        /// </summary>
        public override void OnLMBDown()
        {
            if (face_ != null)
            {
                Finish();
                return;
            }
            RaycastHit hit;
            SimplePolygon polygon;
            if (EditPolyEx.Context.Raycast(0, out hit, out polygon) && polygon != null && !polygon.IsOpen())
            {
                face_ = polygon;
                start_ = hit.point;
                height_ = 0;
                dragged_ = false;
                UInput.SetText(new InputPair("高", "0"));
            }
        }

        public override void OnLMBUp()
        {
            if (face_ != null && dragged_ && height_ != 0)
                Finish();
        }

        public override void OnMouseMove()
        {
            if (face_ == null)
                UpdateCursor(ECursorUpdate.OnPolygon);
            else
                UpdateHeight();
        }

        public override void OnMouseDrag()
        {
            if (face_ == null)
                return;
            dragged_ = true;
            UpdateHeight();
        }

        /// <summary>
        /// A typed height finishes; text that is not a number is refused.
        /// </summary>
        public override void SetPropertie(string str)
        {
            float value;
            if (face_ == null || !float.TryParse(str, out value))
                return;
            height_ = value / 1000.0f;
            Finish();
        }

        protected override void Cancel()
        {
            if (face_ != null)
                face_ = null;
            else
                base.Cancel();
        }

        /// <summary>
        /// The height is where the normal through the picked point passes nearest the mouse ray.
        /// </summary>
        void UpdateHeight()
        {
            Ray ray = EditPolyEx.LocalRay;
            Vector3 n = face_.Plane.Normal;
            Vector3 d = ray.direction.normalized;
            Vector3 w = start_ - ray.origin;
            float b = Vector3.Dot(n, d);
            if (1 - b * b < 1e-6f)
                return;
            height_ = Snapper.Snap((b * Vector3.Dot(d, w) - Vector3.Dot(n, w)) / (1 - b * b));
            UInput.SetText(new InputPair("高", Thousandths(height_)));
        }

        void Finish()
        {
            SimplePolygon face = face_;
            face_ = null;
            if (Mathf.Abs(height_) < 0.001f)
                return;

            ShapeUndo<PushPullTool> before = new ShapeUndo<PushPullTool>(ShapeType.PushPull, this);
            Vector3 move = face.Plane.Normal * height_;
            SimplePolygon cap = face.Clone();
            List<Vertex> vertices = cap.GetVertexList();
            for (int i = 0; i < vertices.Count; ++i)
                vertices[i].pos += move;
            cap.Plane = new PlaneEx(face.Plane.Normal, vertices[0].pos);

            EditableMesh mesh = EditPolyEx.Context.EditableMesh;
            using (new CanvasReconstructor(mesh))
            {
                mesh.Canvas = 0;
                mesh.RemovePolygon(face);
                mesh.AddPolygon(cap);
                // Each side turns with its edge, so it faces out of a pulled face and into a
                // pushed one.
                List<Edge> edges = face.GetEdgeList();
                for (int i = 0; i < edges.Count; ++i)
                    mesh.AddPolygon(new SimplePolygon(new List<Vector3> { edges[i].p0, edges[i].p1, edges[i].p1 + move, edges[i].p0 + move }, null, false, 0));
            }
            EditPolyEx.Context.CompileAll();
            CollectCommandManager.ForwardCommand(new ShapeUndo<PushPullTool>(ShapeType.PushPull, this, before));
        }

        public override void Display()
        {
            DrawCursor();
            if (face_ == null)
                return;
            Vector3 move = face_.Plane.Normal * height_;
            GLUtil.Begin(EnumList.GLType.LINES, false);
            GL.MultMatrix(EditPolyEx.Context.LocalToWorldMatrix);
            GLUtil.Color = ColorSet.orange;
            List<Edge> edges = face_.GetEdgeList();
            for (int i = 0; i < edges.Count; ++i)
            {
                GLUtil.DrawLine(edges[i].p0 + move, edges[i].p1 + move);
                GLUtil.DrawLine(edges[i].p0, edges[i].p0 + move);
            }
            GLUtil.End();
        }
    }
}
