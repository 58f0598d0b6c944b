using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Lays a reference line between two points, or a typed length from the first toward the
    /// cursor. The lines are kept on the mesh's AUXILIARY canvas, where the drawing tools snap to
    /// their ends and along them, and are not built into the model.
    /// </summary>
    [Tool(EToolGroup.Drawing, true, "",
        desc = "Lays a reference line to draw along.\n\n<b>Steps</b>\n1. Click LMB on the first point.\n2. Click LMB on the second point, or type the length and press ENTER.\n\n" +
            "<b>Interface</b>\n• <b>LMB</b> - Places a point.\n• <b>ESC</b> - Cancels the line.",
        priority = 11)]
    public class AuxiliaryTool : TwoSpotTool
    {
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
            return new[] { new InputPair("长", Thousandths(Vector3.Distance(origin_.pos, end))) };
        }

        protected override bool TypedEnd(float[] values, out Vector3 end)
        {
            end = origin_.pos + CursorDirection() * values[0];
            return values.Length == 1 && values[0] > 0;
        }

        protected override void Finish(Vector3 end)
        {
            ShapeUndo<BaseTool> before = new ShapeUndo<BaseTool>(ShapeType.Rect, this);
            EditableMesh mesh = EditPolyEx.Context.EditableMesh;
            using (new CanvasReconstructor(mesh))
            {
                mesh.Canvas = (int)EMeshCustomLayer.AUXILIARY;
                mesh.AddPolygon(new SimplePolygon(Outline(end), origin_.plane, true, 0));
            }
            CollectCommandManager.ForwardCommand(new ShapeUndo<BaseTool>(ShapeType.Rect, this, before));
        }
    }
}
