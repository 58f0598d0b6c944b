using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Draws an arc on a surface: its two ends, then a point it passes through (or the bulge
    /// typed, from the chord toward the cursor). The arc is a polyline of kSegments pieces that
    /// cuts the faces it crosses, as a drawn line does.
    /// </summary>
    [Tool(EToolGroup.Drawing, true, "",
        desc = "Draws an arc on a surface.\n\n<b>Steps</b>\n1. Click LMB on the start.\n2. Click LMB on the end, or type the chord length and press ENTER.\n3. Click LMB where the arc passes, or type the bulge and press ENTER.\n\n" +
            "<b>Interface</b>\n• <b>LMB</b> - Places a point.\n• <b>ESC</b> - Cancels the arc.",
        priority = 3)]
    public class ArcTool : ShapeTool
    {
        const int kSegments = 12;

        EArcStage stage_ = EArcStage.PutFirstSpot;
        SSpot first_;
        Vector3 second_;

        public override void Start()
        {
            base.Start();
            stage_ = EArcStage.PutFirstSpot;
            CursorCtr.Apply(EnumList.CursorStyle.DrawMini, 0.0f, 22.0f);
        }

        public override void End()
        {
            stage_ = EArcStage.PutFirstSpot;
            base.End();
            CursorCtr.Apply(null, 0, 0);
            UInput.SetActiveAll(false);
        }

        public override void JobsAfterUndo()
        {
            stage_ = EArcStage.PutFirstSpot;
        }

        bool Placing
        {
            get { return stage_ == EArcStage.PutSecondSpot || stage_ == EArcStage.DrawArc; }
        }

        public override void OnMouseMove()
        {
            UpdateCursor(Placing ? ECursorUpdate.OnPlane : ECursorUpdate.OnPolygon);
            if (stage_ == EArcStage.PutSecondSpot)
                UInput.SetText(new InputPair("长", Thousandths(Vector3.Distance(first_.pos, cursor_.pos))));
            else if (stage_ == EArcStage.DrawArc)
                UInput.SetText(new InputPair("高", Thousandths(Mathf.Abs(Bulge(cursor_.pos)))));
        }

        public override void OnLMBDown()
        {
            OnMouseMove();
            if (!Placing)
            {
                first_ = cursor_;
                stage_ = EArcStage.PutSecondSpot;
            }
            else if (stage_ == EArcStage.PutSecondSpot)
                PutSecond(cursor_.pos);
            else
                Finish(cursor_.pos);
        }

        /// <summary>
        /// The chord length while the end is placed, the bulge while the arc is; text that is not
        /// a number is refused.
        /// </summary>
        public override void SetPropertie(string str)
        {
            float value;
            if (!Placing || !float.TryParse(str, out value) || value <= 0)
                return;
            value /= 1000.0f;
            if (stage_ == EArcStage.PutSecondSpot)
            {
                Vector3 dir = cursor_.pos - first_.pos;
                PutSecond(first_.pos + (dir.sqrMagnitude > 1e-12f ? dir.normalized : first_.plane.uAxis) * value);
                return;
            }
            float side = Bulge(cursor_.pos) < 0 ? -1 : 1;
            Finish((first_.pos + second_) * 0.5f + Side() * side * value);
        }

        protected override void Cancel()
        {
            if (Placing)
                stage_ = EArcStage.PutFirstSpot;
            else
                base.Cancel();
        }

        public override void Display()
        {
            DrawCursor();
            if (!Placing)
                return;
            List<Vector3> points = stage_ == EArcStage.DrawArc ? ArcPoints(cursor_.pos) : null;
            if (points == null)
                points = new List<Vector3> { first_.pos, stage_ == EArcStage.DrawArc ? second_ : cursor_.pos };
            GLUtil.Begin(EnumList.GLType.LINES, false);
            GL.MultMatrix(EditPolyEx.Context.LocalToWorldMatrix);
            GLUtil.Color = GetLineColor(ref cursor_);
            for (int i = 0; i + 1 < points.Count; ++i)
                GLUtil.DrawLine(points[i], points[i + 1]);
            GLUtil.End();
        }

        void PutSecond(Vector3 pos)
        {
            if (Comparer.IsEquivalent(first_.pos, pos))
                return;
            second_ = pos;
            stage_ = EArcStage.DrawArc;
        }

        void Finish(Vector3 through)
        {
            List<Vector3> points = ArcPoints(through);
            if (points == null)
                return;
            stage_ = EArcStage.Done;
            AddShape(new SimplePolygon(points, first_.plane, true, 0), ShapeType.Arc);
        }

        /// <summary>
        /// The chord's perpendicular on the plane.
        /// </summary>
        Vector3 Side()
        {
            return Vector3.Cross(first_.plane.Normal, second_ - first_.pos).normalized;
        }

        /// <summary>
        /// Signed distance of pos from the chord, along Side.
        /// </summary>
        float Bulge(Vector3 pos)
        {
            return Vector3.Dot(pos - (first_.pos + second_) * 0.5f, Side());
        }

        /// <summary>
        /// The arc from the first to the second point through the given one, on the first point's
        /// plane; null when the three lie on a line.
        /// </summary>
        List<Vector3> ArcPoints(Vector3 through)
        {
            PlaneEx plane = new PlaneEx(first_.plane.Normal, first_.pos);
            Vector2 b = plane.ToPlaneCoord(second_);
            Vector2 c = plane.ToPlaneCoord(through);
            float d = 2 * (b.x * c.y - b.y * c.x);
            if (Mathf.Abs(d) < 1e-8f)
                return null;
            // The centre of the circle through the origin (the first point), b and c.
            Vector2 center = new Vector2(c.y * b.sqrMagnitude - b.y * c.sqrMagnitude, b.x * c.sqrMagnitude - c.x * b.sqrMagnitude) / d;

            ArcShape arc = new ArcShape();
            arc.center = plane.FromPlaneCoord(center);
            arc.normal = plane.Normal;
            arc.from = first_.pos - arc.center;
            arc.size = center.magnitude;
            arc.segment_count = kSegments;
            // Counter-clockwise from the start to the end when that way passes the through point,
            // else clockwise.
            float toEnd = MathUtil.ComputeAngleOnDisc(b - center, -center);
            float toThrough = MathUtil.ComputeAngleOnDisc(c - center, -center);
            arc.angle = (toThrough <= toEnd ? toEnd : toEnd - 2 * Mathf.PI) * Mathf.Rad2Deg;

            List<Vector2> points;
            MathUtil.CreatePointsOnArc(arc, out points);
            List<Vector3> result = new List<Vector3>();
            for (int i = 0; i < points.Count; ++i)
                result.Add(arc.plane.FromPlaneCoord(points[i]));
            result[0] = first_.pos;
            result[result.Count - 1] = second_;
            return result;
        }
    }
}
