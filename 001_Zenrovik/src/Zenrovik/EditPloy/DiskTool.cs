using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Draws a disk on a surface: the centre, then a point of the rim, or the radius typed. The
    /// rim is a polygon of kSegments sides; the disk cuts the faces it lies on.
    /// </summary>
    [Tool(EToolGroup.Drawing, true, "",
        desc = "Draws a disk on a surface.\n\n<b>Steps</b>\n1. Click LMB on the centre.\n2. Click LMB on the rim, or type the radius and press ENTER.\n\n" +
            "<b>Interface</b>\n• <b>LMB</b> - Places the centre and the rim.\n• <b>ESC</b> - Cancels the disk.",
        priority = 2)]
    public class DiskTool : TwoSpotTool
    {
        const int kSegments = 24;

        protected override List<Vector3> Outline(Vector3 end)
        {
            ArcShape arc = new ArcShape();
            arc.center = origin_.pos;
            arc.normal = origin_.plane.Normal;
            arc.from = end - origin_.pos;
            arc.size = arc.from.magnitude;
            arc.angle = 360.0f;
            arc.segment_count = kSegments;
            List<Vector2> points;
            MathUtil.CreatePointsOnArc(arc, out points);

            // The last point closes the circle onto the first.
            List<Vector3> rim = new List<Vector3>();
            for (int i = 0; i < points.Count - 1; ++i)
                rim.Add(arc.plane.FromPlaneCoord(points[i]));
            return rim;
        }

        protected override InputPair[] Values(Vector3 end)
        {
            return new[] { new InputPair("半径", Thousandths(Vector3.Distance(origin_.pos, end))) };
        }

        protected override bool TypedEnd(float[] values, out Vector3 end)
        {
            end = origin_.pos + CursorDirection() * values[0];
            return values.Length == 1 && values[0] > 0;
        }

        protected override void Finish(Vector3 end)
        {
            AddShape(new SimplePolygon(Outline(end), origin_.plane, false, 0), ShapeType.Disk);
        }
    }
}
