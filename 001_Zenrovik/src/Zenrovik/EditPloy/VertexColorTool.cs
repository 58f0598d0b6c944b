/*
 * Paints vertex colors in two modes. While Shift is held, Pick raycasts to place a sphere brush,
 * and PaintVertex colors every VertexDict entry inside it. Without Shift, Shelve moves the
 * polygons of the selected vertices from canvas 0 to canvas 1. Each property change then writes
 * the color to those vertices and compiles only index 1. Unshelve moves them back on a mouse
 * press, on End, and before color-based selection. shelved_ records which state is active, and
 * picked_ decides whether the brush is drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    [Tool(EToolGroup.Surface, true, "",
        desc = "Sets colors to the Vertices. Pressing or Dragging LMB holding SHIFT will paint a polygon below the mouse cursor in the selected color.\n\n" +
            "<b>Note</b>\n" +
            "A material with a shader supporting Vertex Color should be set to assign colors with Material Tool.Recommended materials for assigning colors(VC - Vertex Color) are as follows.\n" +
            "• UModelerPro_OnlyVC\n" +
            "• UModelerBasic_OnlyVC" +
            "\n\n<b>Steps - 1</b>\n" +
            "1. Go to Vertex Color Tool\n" +
            "2. Select Vertices like you did in Vertex Tool if no vertex is selected.\n" +
            "3. Click LMB on Color bar in Properties\n" +
            "4. Choose a color which you want.\n" +
            "\n<b>Steps - 2</b>\n" +
            "1. Go to Vertex Color Tool\n" +
            "2. Drag a mouse holding SHIFT\n" +
            "\n<b>Interface</b>\n" +
            "<b>LMB</b> - Selects a vertex and pick a color of the color.\n" +
            "<b>Shift</b> - Makes the sphere brush visible.\n" +
            "<b>SHIFT + LMB</b> - Assigns the color in Color bar in Properties to vertices within the sphere brush.\n" +
            "<b>SHIFT + Scroll Wheel</b> - Increases the size of the brush.\n" +
            "<b>LMB Drag</b> - Selects several vertices in a rectangle.",
        docwebsite = "https://docs.example/surfacetools.html#open-uveditor",
        priority = 2)]
    public class VertexColorTool : SelectTool
    {
        // Set only by a non-Shift press, so a drag extends the rectangle selection only after such
        // a press.
        bool mouseDown_ = false;
        // True while the selected vertices' polygons sit on canvas 1.
        bool shelved_ = false;
        Vector3 cursorPos_ = Vector3.zero;
        // Set by Pick on a Shift raycast hit and forced true by OnPropertiesChanged; Display reads
        // it.
        bool picked_ = false;

        // World-space radius: GetAdaptedVertexSize for the camera and cursor positions, multiplied
        // by brushRadius. With the default of 7 it is seven times that size.
        float radius
        {
            get { return DrawingUtil.GetAdaptedVertexSize(EditorUtil.GetLocalCameraPos(), cursorPos_) * Properties<VertexColorToolProperties>().brushRadius; }
        }

        // Holds one Vertex per polygon token of each selected position. PaintVerticesOnSecondShelf
        // recolors these.
        List<Vertex> selectedVertices_ = new List<Vertex>();

        public VertexColorTool() : base(EElementType.Vertex)
        {
        }

        public void OnEnable()
        {
            SetProperties(typeof(VertexColorToolProperties));
        }

        // Flags are reset before Shelve, so the current selection is moved to canvas 1 as soon as
        // the tool starts.
        public override void Start()
        {
            base.Start();

            shelved_ = false;
            picked_ = false;
            Shelve();
        }

        public override void End()
        {
            Unshelve();
            // Unshelve runs first, so the moved polygons are back on canvas 0 before the model is
            // compiled and the base class ends.
            EditPolyEx.Context.CompileModel(-1);

            base.End();
        }

        public override ToolMode GetToolMode()
        {
            if (EditPolyEx.SelectedElements.VertexCount <= 0)
                return ToolMode.EditMode;
            return ToolMode.ImmediateMode;
        }

        void Pick()
        {
            if (EditorUtil.IsShiftDown())
            {
                RaycastHit hitInfo;
                SimplePolygon pickedPolygon;
                // Needs both a hit and a polygon. Without Shift, or on a miss, execution falls
                // through to false.
                picked_ = EditPolyEx.Context.Raycast(-1, out hitInfo, out pickedPolygon) && (pickedPolygon != null);
                if (picked_)
                {
                    cursorPos_ = hitInfo.point;
                    return;
                }
            }
            picked_ = false;
        }

        void PaintVertex()
        {
            List<VertexInfo> pickedVertices = new List<VertexInfo>();

            // Checks every VertexDict entry against a strict distance test. With radius 0.5, a
            // vertex 0.49 away is painted and one exactly 0.5 away is not.
            for (int i = 0; i < EditPolyEx.Context.VertexDict.GetVertexCount(); i++)
            {
                VertexInfo info = EditPolyEx.Context.VertexDict.GetVertexInfo(i);
                if (Vector3.Distance(info.pos, cursorPos_) < radius)
                {
                    pickedVertices.Add(info);
                }
            }
            // Undo is recorded only when at least one vertex will change, and the model is
            // compiled once after all colors are set.
            if (pickedVertices.Count > 0)
            {
                Color color = Properties<VertexColorToolProperties>().color;
                EditorUndo.RecordScene(UndoFlag.UModeler);
                for (int i = 0; i < pickedVertices.Count; i++)
                    pickedVertices[i].color = color;
                EditPolyEx.Context.CompileModel(-1);
            }
        }
        public override void OnLMBDown()
        {
            // Leaving the shelved state first means both painting and selection work on the whole
            // mesh.
            if (shelved_)
                Unshelve();

            if (EditorUtil.IsShiftDown())
            {
                PaintVertex();
                return;
            }

            base.OnLMBDown();

            // Sums the colors of vertex elements and divides by the selection count. For example,
            // one red and one blue vertex give RGB 0.5, 0, 0.5.
            if (EditPolyEx.SelectedElements.Count > 0)
            {
                Color sum = Color.black;
                for (int i = 0; i < EditPolyEx.SelectedElements.Count; i++)
                {
                    Element e = EditPolyEx.SelectedElements.GetElement(i);

                    if (e.type == EElementType.Vertex)
                    {
                        sum += e.Vertex.color;
                    }
                }
                Properties<VertexColorToolProperties>().color = sum / (float)EditPolyEx.SelectedElements.Count;
                EditorUtil.RepaintEditor();
            }
            mouseDown_ = true;
        }

        public override void OnMouseDrag()
        {
            Pick();

            // Pick runs first, so a Shift drag paints around the freshly hit point.
            if (EditorUtil.IsShiftDown())
            {
                PaintVertex();
                return;
            }

            if (mouseDown_)
                base.OnMouseDrag();
        }

        public override void OnMouseMove()
        {
            Pick();
            // Base hover handling is skipped while the brush is over the mesh.
            if (!picked_)
                base.OnMouseMove();
        }

        public override void OnLMBUp()
        {
            base.OnLMBUp();

            mouseDown_ = false;
        }

        public override void Display()
        {
            base.Display();

            if (picked_)
            {
                // Draws a translucent grey sphere of the current radius at the last hit point.
                DrawingUtil.SetColor(new Color(0.6f, 0.6f, 0.6f, 0.75f));
                DrawingUtil.DrawSphere(cursorPos_, radius);
            }
        }

        public override bool OnMouseScrollWheel(float delta)
        {
            if (EditorUtil.IsShiftDown())
            {
                var properties = Properties<VertexColorToolProperties>();
                // Each scroll step changes the radius by twice the delta, clamped to 2..150. For
                // example, 7 with delta 1 becomes 5. The method returns true only when Shift is
                // held.
                properties.brushRadius -= delta * 2;
                properties.brushRadius = Mathf.Clamp(properties.brushRadius, 2, 150);

                EditorUtil.RepaintEditor();
                return true;
            }
            return false;
        }

        protected override void Cancel()
        {
            // Cancelling switches back to VertexTool.
            EditPolyEx.SwitchTool(ToolFactory.FindTool(typeof(VertexTool)), ESwitchOptions.None);
        }

        public override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();

            // On the first change after unshelving, undo is recorded and the polygons are shelved
            // again. The chosen color is then restored, because Shelve overwrites it with a
            // polygon's color.
            if (!shelved_)
            {
                Color chosen = Properties<VertexColorToolProperties>().color;
                EditorUndo.RecordScene(UndoFlag.CompactScene);
                Shelve();
                Properties<VertexColorToolProperties>().color = chosen;
                EditPolyEx.Context.CompileModel(-1);
            }
            // Runs on every property change, so the shelved vertices always follow the current
            // color.
            picked_ = true;
            PaintVerticesOnSecondShelf();
        }

        public override bool OnInspectorGUI(bool display = true)
        {
            if (!display)
                return true;

            // Selects vertices whose color equals the Color property.
            if (GUILayout.Button(EditorUtil.MakeTooltipGUIContent("Select Vertices", "", "Selects vertices with the color in Color property.")))
            {
                var properties = Properties<VertexColorToolProperties>();
                SelectVerticesWithColor(properties.color);
            }

            GUILayout.Label("Material with Shader having");
            GUILayout.Label("Vertex Color(VC) needs to be set.");

            return true;
        }

        void Unshelve()
        {
            EditPolyEx.Context.EditableMesh.MovePolygonsBetweenShelves(1, 0);

            selectedVertices_.Clear();
            shelved_ = false;
        }

        void Shelve()
        {
            using (new CanvasReconstructor(null))
            {
                List<Vertex> selections = EditPolyEx.SelectedElements.GetVertexList();
                selectedVertices_.Clear();

                for (int i = 0; selections != null && i < selections.Count; i++)
                {
                    // Each selected position maps to one VertexInfo whose tokens list every
                    // polygon corner at that position. Contains stops a polygon shared by two
                    // selected vertices from being moved twice.
                    VertexInfo info = EditPolyEx.Context.VertexDict.FindVertexByPos(selections[i].pos);

                    for (int j = 0; j < info.tokens.Count; j++)
                    {
                        // Reset to 0 on each pass because the previous move left Canvas at 1.
                        EditPolyEx.Context.EditableMesh.Canvas = 0;
                        if (EditPolyEx.Context.EditableMesh.Contains(info.tokens[j].polygon))
                        {
                            EditPolyEx.Context.EditableMesh.RemovePolygon(info.tokens[j].polygon);
                            EditPolyEx.Context.EditableMesh.Canvas = 1;
                            EditPolyEx.Context.EditableMesh.AddPurePolygon(info.tokens[j].polygon);
                        }

                        // Added for every token, whether or not its polygon was moved on this
                        // pass.
                        selectedVertices_.Add(info.tokens[j].polygon.GetVertex(info.tokens[j].vtxIndex));

                        // The property ends up with the polygon color of the last token of the
                        // last selected vertex.
                        if (j == info.tokens.Count - 1)
                            Properties<VertexColorToolProperties>().color = info.tokens[j].polygon.Color;
                    }
                }
            }
            shelved_ = true;
        }
        void PaintVerticesOnSecondShelf()
        {
            for (int i = 0; i < selectedVertices_.Count; i++)
                selectedVertices_[i].color = Properties<VertexColorToolProperties>().color;

            using (new CanvasReconstructor(null))
            {
                // Only canvas 1 polygons have their caches invalidated, and the compile uses index
                // 1 as well.
                EditPolyEx.Context.EditableMesh.Canvas = 1;
                for (int i = 0; i < EditPolyEx.Context.EditableMesh.GetPolygonCount(); i++)
                    EditPolyEx.Context.EditableMesh.GetPolygon(i).InvalidateCacheData();
            }
            EditPolyEx.Context.CompileModel(1);
        }

        void SelectVerticesWithColor(Color color)
        {
            EditorUndo.RecordScene(UndoFlag.CompactScene);
            // Unshelving first returns the moved polygons to canvas 0 before VertexDict is scanned
            // and the selection rebuilt.
            Unshelve();
            EditPolyEx.SelectedElements.Clear();

            for (int i = 0; i < EditPolyEx.Context.VertexDict.GetVertexCount(); i++)
            {
                VertexInfo info = EditPolyEx.Context.VertexDict.GetVertexInfo(i);
                // Mirrored positions are skipped. The match uses Unity's Color equality, which
                // tolerates tiny component differences.
                if (MirrorHelper.IsMirrored(info.pos))
                    continue;

                if (info.color == color)
                    EditPolyEx.SelectedElements.AddVertex(new Vertex(info.pos, info.uv, info.color));
            }
            EditPolyEx.SelectedElements.Compile();
        }
    }

    [System.Serializable]
    public class VertexColorToolProperties : BaseToolProperties
    {
        [Tooltip("Color")]
        public Color color = Color.white;
        [Tooltip("The sphere brush radius")]
        public float brushRadius = 7f;
    }
}
