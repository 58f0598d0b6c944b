using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Base of the tools that take two points on a surface (rectangle, disk, measure, reference
    /// line). The first click puts the origin; the cursor then stays on the origin's plane and the
    /// second click, or values typed in the input bar (thousandths of a unit, as the line tool),
    /// finishes. ESC drops the origin, a second ESC leaves the tool.
    /// </summary>
    public abstract class TwoSpotTool : ShapeTool
    {
        protected bool started_;
        protected SSpot origin_;

        public override void Start()
        {
            base.Start();
            started_ = false;
            CursorCtr.Apply(EnumList.CursorStyle.DrawMini, 0.0f, 22.0f);
        }

        public override void End()
        {
            started_ = false;
            base.End();
            CursorCtr.Apply(null, 0, 0);
            UInput.SetActiveAll(false);
        }

        public override void JobsAfterUndo()
        {
            started_ = false;
        }

        public override void OnMouseMove()
        {
            UpdateCursor(started_ ? ECursorUpdate.OnPlane : ECursorUpdate.OnPolygon);
            if (started_)
                UInput.SetText(Values(cursor_.pos));
        }

        public override void OnLMBDown()
        {
            OnMouseMove();
            if (!started_)
            {
                origin_ = cursor_;
                started_ = true;
                return;
            }
            if (Comparer.IsEquivalent(origin_.pos, cursor_.pos))
                return;
            started_ = false;
            Finish(cursor_.pos);
        }

        /// <summary>
        /// Text that is not a number is refused and the shape stays open.
        /// </summary>
        public override void SetPropertie(string str)
        {
            if (!started_)
                return;
            string[] fields = str.Split(',');
            float[] values = new float[fields.Length];
            for (int i = 0; i < fields.Length; ++i)
            {
                if (!float.TryParse(fields[i], out values[i]))
                    return;
                values[i] /= 1000.0f;
            }
            Vector3 end;
            if (!TypedEnd(values, out end) || Comparer.IsEquivalent(origin_.pos, end))
                return;
            started_ = false;
            Finish(end);
        }

        protected override void Cancel()
        {
            if (started_)
                started_ = false;
            else
                base.Cancel();
        }

        public override void Display()
        {
            DrawCursor();
            if (!started_)
                return;
            List<Vector3> outline = Outline(cursor_.pos);
            GLUtil.Begin(EnumList.GLType.LINES, false);
            GL.MultMatrix(EditPolyEx.Context.LocalToWorldMatrix);
            GLUtil.Color = GetLineColor(ref cursor_);
            int count = Closed ? outline.Count : outline.Count - 1;
            for (int i = 0; i < count; ++i)
                GLUtil.DrawLine(outline[i], outline[(i + 1) % outline.Count]);
            GLUtil.End();
        }

        /// <summary>
        /// The direction from the origin to the cursor on the origin's plane, or the plane's u
        /// axis while they meet.
        /// </summary>
        protected Vector3 CursorDirection()
        {
            Vector3 dir = cursor_.pos - origin_.pos;
            return dir.sqrMagnitude > 1e-12f ? dir.normalized : origin_.plane.uAxis;
        }

        /// <summary>
        /// The shape's points from the origin to end, for the preview and the result.
        /// </summary>
        protected abstract List<Vector3> Outline(Vector3 end);

        protected virtual bool Closed
        {
            get { return true; }
        }

        /// <summary>
        /// What the input bar shows while the cursor is at end.
        /// </summary>
        protected abstract InputPair[] Values(Vector3 end);

        /// <summary>
        /// The second point given by typed values in units; false when they do not fit.
        /// </summary>
        protected abstract bool TypedEnd(float[] values, out Vector3 end);

        protected abstract void Finish(Vector3 end);
    }
}
