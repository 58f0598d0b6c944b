using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Measures the distance between two points: the input bar shows it while the second point
    /// follows the cursor and after it is clicked, and the measured line is shown as a ruler until
    /// the next measure or ESC. Global measures in the world, Local in the edited object's space.
    /// </summary>
    [Tool(EToolGroup.Drawing, true, "",
        desc = "Measures a distance.\n\n<b>Steps</b>\n1. Click LMB on the first point.\n2. Click LMB on the second point; the length shows in the input bar.\n\n" +
            "<b>Interface</b>\n• <b>LMB</b> - Places a point.\n• <b>ESC</b> - Clears the measure.",
        priority = 10)]
    public class RulerTool : TwoSpotTool
    {
        public RulerType rulerType = RulerType.Global;

        RulerEdge measured_;

        public override void Start()
        {
            base.Start();
            measured_ = null;
            CursorCtr.Apply(EnumList.CursorStyle.Ruler, 0, 0);
        }

        public override void OnLMBDown()
        {
            if (!started_)
                measured_ = null;
            base.OnLMBDown();
        }

        protected override void Cancel()
        {
            if (!started_ && measured_ != null)
                measured_ = null;
            else
                base.Cancel();
        }

        public override List<RulerEdge> GetRulerEdges()
        {
            if (started_)
                return new List<RulerEdge> { new RulerEdge(origin_.pos, cursor_.pos, ColorSet.orange) };
            return measured_ == null ? null : new List<RulerEdge> { measured_ };
        }

        protected override List<Vector3> Outline(Vector3 end)
        {
            return new List<Vector3> { origin_.pos, end };
        }

        protected override bool Closed
        {
            get { return false; }
        }

        protected override InputPair[] Values(Vector3 end)
        {
            return new[] { new InputPair("长", Thousandths(Length(origin_.pos, end))) };
        }

        /// <summary>
        /// A measure takes no typed values.
        /// </summary>
        protected override bool TypedEnd(float[] values, out Vector3 end)
        {
            end = origin_.pos;
            return false;
        }

        protected override void Finish(Vector3 end)
        {
            measured_ = new RulerEdge(origin_.pos, end, ColorSet.orange);
            UInput.SetText(Values(end));
        }

        float Length(Vector3 a, Vector3 b)
        {
            if (rulerType == RulerType.Local)
                return Vector3.Distance(a, b);
            Matrix4x4 toWorld = EditPolyEx.Context.LocalToWorldMatrix;
            return Vector3.Distance(toWorld.MultiplyPoint(a), toWorld.MultiplyPoint(b));
        }
    }
}
