/*
 * A two-click drawing tool built on TwoSpotTool, which supplies the first point (origin_) and the
 * cursor: the rectangle is derived from the diagonal by projecting it on the surface plane's two
 * axes, its size is reported for the input fields, typed sizes are turned into an end point, and
 * finishing adds a closed polygon on that plane.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Draws a rectangle on a surface along the surface's axes: one corner, then the opposite one,
    /// or "length,width" typed toward the cursor. It cuts the faces it lies on.
    /// </summary>
    [Tool(EToolGroup.Drawing, true, "",
        desc = "Draws a rectangle on a surface.\n\n<b>Steps</b>\n1. Click LMB on the first corner.\n2. Click LMB on the opposite corner, or type the length and width and press ENTER.\n\n" +
            "<b>Interface</b>\n• <b>LMB</b> - Places a corner.\n• <b>ESC</b> - Cancels the rectangle.",
        priority = 1)]
    public class RectTool : TwoSpotTool
    {
        protected override List<Vector3> Outline(Vector3 end)
        {
            // Example with uAxis along x and vAxis along z: origin (0,0,0) and end (3,1,2) give
            // corners (0,0,0), (3,0,0), (3,0,2), (0,0,2); the part of the diagonal off the plane
            // is dropped.
            PlaneEx plane = origin_.plane;
            Vector3 d = end - origin_.pos;
            Vector3 u = plane.uAxis * Vector3.Dot(d, plane.uAxis);
            Vector3 v = plane.vAxis * Vector3.Dot(d, plane.vAxis);
            return new List<Vector3> { origin_.pos, origin_.pos + u, origin_.pos + u + v, origin_.pos + v };
        }

        protected override InputPair[] Values(Vector3 end)
        {
            Vector3 d = end - origin_.pos;
            return new[]
            {
                new InputPair("长", Thousandths(Mathf.Abs(Vector3.Dot(d, origin_.plane.uAxis)))),
                new InputPair("宽", Thousandths(Mathf.Abs(Vector3.Dot(d, origin_.plane.vAxis))))
            };
        }

        /// <summary>
        /// One value gives a square.
        /// </summary>
        protected override bool TypedEnd(float[] values, out Vector3 end)
        {
            PlaneEx plane = origin_.plane;
            Vector3 d = cursor_.pos - origin_.pos;
            // Typed sizes are laid toward the cursor's quadrant: length 2 with the cursor on the
            // negative u side puts the end 2 units back along uAxis.
            float su = Vector3.Dot(d, plane.uAxis) < 0 ? -1 : 1;
            float sv = Vector3.Dot(d, plane.vAxis) < 0 ? -1 : 1;
            float length = values[0];
            float width = values.Length > 1 ? values[1] : values[0];
            end = origin_.pos + plane.uAxis * su * length + plane.vAxis * sv * width;
            return length > 0 && width > 0;
        }

        protected override void Finish(Vector3 end)
        {
            List<Vector3> corners = Outline(end);
            // A zero length or width gives two equal corners, and then no shape is added.
            if (Comparer.IsEquivalent(corners[0], corners[1]) || Comparer.IsEquivalent(corners[0], corners[3]))
                return;
            AddShape(new SimplePolygon(corners, origin_.plane, false, 0), ShapeType.Rect);
        }
    }
}
