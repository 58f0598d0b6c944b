/*
 * Drives the hard-decoration polygon editor through the program fixture's text commands (clicks,
 * mouse moves, key presses, typing) and checks the mesh of the active editable object after each
 * tool's gestures. Every test first calls Enter, which resets the plan, walls a 4 x 3 m room and
 * enters hard decoration with a wiped canvas, so no test depends on geometry left by another.
 * Room-relative points go through MouseAt, which projects them to screen pixels with the main
 * camera, so the camera set up in Enter must not move between projecting and clicking. Dispose
 * closes the panel after each test, so the next Enter starts from the main view.
 */
using IDisposable = System.IDisposable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenrovik.EditPloy;

namespace Zenrovik.Tests
{
    /// <summary>
    /// The modelling tools of hard decoration, started from the FloorTop bar or by their keys and
    /// used on the floor of a 4 x 3 m room seen from above. Points are given from the room's corner
    /// (X0, Z0); the room's middle, under its name, is left alone.
    /// </summary>
    [Collection("Program")]
    public class PolyEditTests : IDisposable
    {
        private const string Canvas = "UIRoot/Canvas/";
        private const string Bar = Canvas + "UIComm/FloorTile/m_top/";
        /// <summary>
        /// The trailing '#' is completed with an index in TypeValues, so Field + 0 is the first box
        /// of the input bar.
        /// </summary>
        private const string Field = Canvas + "UIComm/FloorTile/m_bottom/#";
        /// <summary>
        /// Room corner in world X and Z: a point (x, z) maps to world (X0 + x, 0, Z0 + z), so (1,
        /// 1) is world (1.5, -0.5).
        /// </summary>
        private const float X0 = 0.5f;
        private const float Z0 = -1.5f;
        /// <summary>
        /// Shared by every class in the Program collection, which xUnit runs one test at a time, so
        /// state left by one test is what the next one meets.
        /// </summary>
        private readonly ProgramFixture program;

        public PolyEditTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>Leaves hard decoration, and with it the tool, through the panel's close button (ESC would
        /// quit the program).</summary>
        public void Dispose()
        {
            // Checked first because a test may already have closed the panel itself, as
            // EachBarButtonAndShortcutStartsItsTool does; the close is only clicked while the
            // panel still exists.
            if (GameObject.Find(Canvas + "UIHardFitting") != null)
            {
                program.Run("click " + Canvas + "UIHardFitting/close");
            }
        }

        /// <summary>
        /// A fresh plan with one 4 x 3 m room right of the view's middle (the welcome panel closed),
        /// hard decoration entered from the main menu, the drawing canvas wiped and the view zoomed in.
        /// </summary>
        private void Enter()
        {
            // Clears the plan data, then waits until DHConfig has a default floor texture before
            // any walls are added; RunUntil returns false if it never appears, and the assert then
            // stops the test with that message.
            SystemEvt.CleanData();
            Assert.True(program.RunUntil(() => Singleton<DHConfig>.Instance.floorTex != null), "no default floor texture");
            // Closed so the panel does not cover the floor; MouseAt fails the test when the cursor
            // lies on a panel.
            if (GameObject.Find(Canvas + "UIWelcomePanel") != null)
            {
                program.Run("click " + Canvas + "UIWelcomePanel/bg/close");
            }
            // Corners in world X, Z: (0.5, -1.5), (4.5, -1.5), (4.5, 1.5), (0.5, 1.5); AddWalls
            // gets the first one again at the end to close the loop.
            Vector2[] p = { new Vector2(X0, Z0), new Vector2(X0 + 4, Z0), new Vector2(X0 + 4, Z0 + 3), new Vector2(X0, Z0 + 3) };
            program.AddWalls(p[0], p[1], p[2], p[3], p[0]);
            program.Click(Canvas + "UIMain/bg/dingzhi/Pnl/list/YingZhuang");
            // Confirms the menu entry switched the program into hard decoration before any bar
            // button is used.
            Assert.Equal(EnumList.PayProjec.YingZhuang, EnumList.payProject);
            // Wipes whatever the canvas holds, so the vertex counts asserted later only count what
            // the test draws.
            program.Run("click " + Bar + "clean");
            // The cursor is put inside the room before the wheel event, and 60 frames then let the
            // view settle; every later MouseAt projects with the camera as it is left here.
            MouseAt(3f, 1f);
            program.Run("wheel 0.5");
            program.Run("frames 60");
        }

        private void MouseAt(float x, float z)
        {
            // Projects the room point at floor height (y = 0) to screen pixels; the int casts drop
            // the fractions before the command is sent.
            Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(X0 + x, 0f, Z0 + z));
            program.Run("mouse " + (int)at.x + " " + (int)at.y);
            // A click on a panel would go to the panel and not to the floor, so the test fails
            // here at once.
            Assert.False(ShareFunction.CursorOnGUI, "a panel covers " + x + ", " + z);
        }

        private void ClickAt(float x, float z)
        {
            MouseAt(x, z);
            // Press and release at the same position, with no move between, make a single click.
            program.Run("down 0");
            program.Run("up 0");
        }

        /// <summary>Types into the input bar's field and presses Enter.</summary>
        private void TypeValues(params string[] values)
        {
            // Value i goes into box #i: for a rectangle, "3000", "500" puts 3000 in #0 and 500 in
            // #1, and Return then applies both.
            for (int i = 0; i < values.Length; i++)
            {
                program.Run("type " + Field + i + " " + values[i]);
            }
            program.Run("key Return");
        }

        private static Mesh Model()
        {
            // Read afresh on each call, so an assert always sees the mesh as it is after the last
            // command.
            return EditablePoly.ActiveObj.GetComponent<MeshFilter>().sharedMesh;
        }

        /// <summary>A 2 x 1 m rectangle from (1, 1) to (3, 2), drawn with the bar's rectangle tool.</summary>
        private void DrawRect()
        {
            // Two clicks give opposite corners, room (1, 1) and (3, 2): world x 1.5 to 3.5 and z
            // -0.5 to 0.5, a 2 x 1 m face with one vertex per corner.
            program.Run("click " + Bar + "rectangle");
            ClickAt(1f, 1f);
            ClickAt(3f, 2f);
            Assert.Equal(4, Model().vertexCount);
        }

        private static void Near(float expected, float actual)
        {
            // Accepts ±0.02 m, so an expected 2 m passes from 1.98 to 2.02; clicks land on whole
            // pixels, which shifts points slightly.
            Assert.InRange(actual, expected - 0.02f, expected + 0.02f);
        }

        [Fact]
        public void EachBarButtonAndShortcutStartsItsTool()
        {
            Enter();
            // Each pair is a bar button's object name and the tool type it must make current; each
            // click in the loop also replaces the tool started before it.
            var buttons = new[] { ("straightLine", typeof(LineTool)), ("rectangle", typeof(RectTool)), ("circle", typeof(DiskTool)), ("circularArc", typeof(ArcTool)),
                ("stretching", typeof(PushPullTool)), ("deviation", typeof(InsetTool)), ("measureBg", typeof(RulerTool)), ("referenceLineBg", typeof(AuxiliaryTool)) };
            foreach (var (button, tool) in buttons)
            {
                program.Run("click " + Bar + button);
                Assert.IsType(tool, EditPolyEx.CurrentTool);
            }
            program.Run("key Alpha1");
            Assert.IsType<VertexTool>(EditPolyEx.CurrentTool);
            program.Run("key I");
            Assert.IsType<InsetTool>(EditPolyEx.CurrentTool);
            // While the input bar shows a value, a key is typed there and keeps the tool.
            program.Run("click " + Bar + "rectangle");
            ClickAt(1f, 1f);
            MouseAt(3f, 2.5f);
            program.Run("key Alpha1");
            Assert.IsType<RectTool>(EditPolyEx.CurrentTool);
            // Typing a colour into the bar's vertexColor field starts the vertex colour tool even
            // while a rectangle is half drawn.
            program.Run("type " + Bar + "vertexColor #00FF00");
            Assert.IsType<VertexColorTool>(EditPolyEx.CurrentTool);
            // Leaving hard decoration ends the tool.
            program.Run("click " + Canvas + "UIHardFitting/close");
            Assert.Null(EditPolyEx.CurrentTool);
        }

        [Fact]
        public void RectangleIsDrawnByClicksAndBySidesTypedAndUndone()
        {
            Enter();
            DrawRect();
            // A rectangle face is two triangles: 6 indices / 3 = 2.
            Assert.Equal(2, Model().triangles.Length / 3);
            Near(2f, Model().bounds.size.x);
            Near(1f, Model().bounds.size.z);

            // A second rectangle is started at (0.5, 0.5) and the mouse is put on (1, 1) so the
            // input bar is live; the entry with "abc" adds nothing, and the model keeps only the
            // first rectangle's 4 vertices.
            ClickAt(0.5f, 0.5f);
            MouseAt(1f, 1f);
            TypeValues("abc", "500");
            Assert.Equal(4, Model().vertexCount);
            // 3000 and 500 are read as millimetres: from corner (0.5, 0.5) the new rectangle
            // reaches room x 3.5 (world 4.0), and the model's lowest z is room 0.5 (world -1.0).
            TypeValues("3000", "500");
            Near(X0 + 3.5f, Model().bounds.max.x);
            Near(Z0 + 0.5f, Model().bounds.min.z);

            // chexiao takes back the typed rectangle, leaving the first one's 4 vertices and 2 m
            // width; huifu then brings it back.
            program.Run("click " + Bar + "chexiao");
            Assert.Equal(4, Model().vertexCount);
            Near(2f, Model().bounds.size.x);
            program.Run("click " + Bar + "huifu");
            Near(X0 + 3.5f, Model().bounds.max.x);
        }

        [Fact]
        public void ALineBetweenMiddleCornersOfTwoOpenLinesKeepsBoth()
        {
            Enter();
            program.Run("click " + Bar + "straightLine");
            // Each pass draws an open line through (1, z), (2, z + 0.5), (3, z) and Space ends it,
            // so two separate two-edge lines lie at z 0.5 and 1.5, each counted as one polygon.
            foreach (float z in new[] { 0.5f, 1.5f })
            {
                ClickAt(1f, z);
                ClickAt(2f, z + 0.5f);
                ClickAt(3f, z);
                program.Run("key Space");
            }
            EditableMesh mesh = EditPolyEx.Context.EditableMesh;
            Assert.Equal(2, mesh.GetPolygonCount());
            // Neither corner ends its line, so the lines cannot be joined and both stay.
            ClickAt(2f, 1f);
            ClickAt(2f, 2f);
            Assert.Equal(2, mesh.GetPolygonCount());
            // Each is still a two-edge line, so the clicks on (2, 1) and (2, 2) added no edge to
            // either.
            Assert.All(new[] { 0, 1 }, i => Assert.Equal(2, mesh.GetPolygon(i).GetEdgeCount()));
        }

        [Fact]
        public void DiskIsDrawnAndUndone()
        {
            Enter();
            program.Run("click " + Bar + "circle");
            // Centre (1, 2.2) and rim point (1.5, 2.2) give a radius of 0.5 m, hence the 1 x 1 m
            // bounds.
            ClickAt(1f, 2.2f);
            ClickAt(1.5f, 2.2f);
            // 24 rim vertices triangulate into 24 - 2 = 22 triangles.
            Assert.Equal(24, Model().vertexCount);
            Assert.Equal(22, Model().triangles.Length / 3);
            Near(1f, Model().bounds.size.x);
            Near(1f, Model().bounds.size.z);

            program.Run("click " + Bar + "chexiao");
            // Undoing the only shape leaves an empty mesh on the same object, so Model() still
            // finds its filter.
            Assert.Equal(0, Model().vertexCount);
        }

        [Fact]
        public void ArcCutsAFaceAndIsUndone()
        {
            Enter();
            DrawRect();
            program.Run("click " + Bar + "circularArc");
            // Arc ends (1, 1.2) and (1, 1.8) lie on the rectangle's left edge, and the third click
            // (1.35, 1.5) bows the arc into the face.
            ClickAt(1f, 1.2f);
            ClickAt(1f, 1.8f);
            ClickAt(1.35f, 1.5f);
            // The rectangle is cut into the part inside the arc and the rest, both holding the arc's 13 points.
            Assert.Equal(2, EditPolyEx.Context.EditableMesh.GetPolygonCount());
            Assert.Equal(4 + 13 + 13, Model().vertexCount);

            program.Run("click " + Bar + "chexiao");
            Assert.Equal(4, Model().vertexCount);
        }

        [Fact]
        public void FaceIsPulledByATypedHeightAndUndone()
        {
            Enter();
            DrawRect();
            program.Run("click " + Bar + "stretching");
            // A click inside the rectangle picks its face; 500 is read as millimetres, so the face
            // rises 0.5 m.
            ClickAt(1.3f, 1.3f);
            TypeValues("500");
            // 20 = 4 + 4 × 4 vertices and 10 triangles, that is five faces of two triangles each.
            Assert.Equal(4 + 4 * 4, Model().vertexCount);
            Assert.Equal(10, Model().triangles.Length / 3);
            Assert.Equal(0.5f, Model().bounds.size.y, 3);

            program.Run("click " + Bar + "chexiao");
            Assert.Equal(4, Model().vertexCount);
            // Undo also brings the height back to 0, so the face lies flat again.
            Assert.Equal(0f, Model().bounds.size.y, 3);
        }

        [Fact]
        public void DistanceIsMeasured()
        {
            Enter();
            program.Run("click " + Bar + "measureBg");
            ClickAt(1f, 1f);
            ClickAt(3f, 1f);
            // The first box shows the distance in millimetres; 1980 to 2020 allows for pixel
            // rounding of the 2 m between the clicks.
            Assert.InRange(int.Parse(Host.Program.Find(Field + "0").GetComponent<InputField>().text), 1980, 2020);
            RulerEdge ruler = EditPolyEx.CurrentTool.GetRulerEdges()[0];
            Near(2f, Vector3.Distance(ruler.p0, ruler.p1));
        }

        [Fact]
        public void ReferenceLineIsLaidSnappedToAndUndone()
        {
            Enter();
            program.Run("click " + Bar + "referenceLineBg");
            ClickAt(1f, 0.5f);
            ClickAt(3f, 0.5f);
            EditableMesh mesh = EditPolyEx.Context.EditableMesh;
            // Reference lines live on the AUXILIARY canvas, so their count is read only while
            // Canvas is switched to it; it is set back to 0 before other tools are used.
            mesh.Canvas = (int)EMeshCustomLayer.AUXILIARY;
            Assert.Equal(1, mesh.GetPolygonCount());
            Near(2f, mesh.GetPolygon(0).GetPureEdge(0).Length);
            mesh.Canvas = 0;

            // A rectangle's corner put just off the line lands on it.
            program.Run("click " + Bar + "rectangle");
            ClickAt(1.5f, 0.52f);
            ClickAt(2.8f, 1f);
            Near(Z0 + 0.5f, Model().bounds.min.z);

            // Two undos: the first takes back the rectangle, the second the reference line, so the
            // auxiliary canvas is empty again.
            program.Run("click " + Bar + "chexiao");
            program.Run("click " + Bar + "chexiao");
            // Read again from the context rather than reusing the earlier reference.
            mesh = EditPolyEx.Context.EditableMesh;
            mesh.Canvas = (int)EMeshCustomLayer.AUXILIARY;
            Assert.Equal(0, mesh.GetPolygonCount());
            mesh.Canvas = 0;
        }

        [Fact]
        public void VertexIsDraggedAloneUndoneAndThenPainted()
        {
            Enter();
            DrawRect();
            // Kept to prove later that dragging a vertex leaves the camera where it was.
            Vector3 camera = Camera.main.transform.position;
            // Another tool of the bar ends the rectangle (and its input bar); the key then starts the vertex tool.
            program.Run("click " + Bar + "measureBg");
            program.Run("key Alpha1");
            Assert.IsType<VertexTool>(EditPolyEx.CurrentTool);
            // The press lands on the rectangle's corner (3, 2); the mouse then moves 25 and 50
            // pixels right before the release, dragging only that vertex.
            MouseAt(3f, 2f);
            Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(X0 + 3f, 0f, Z0 + 2f));
            program.Run("down 0");
            program.Run("mouse " + ((int)at.x + 25) + " " + (int)at.y);
            program.Run("mouse " + ((int)at.x + 50) + " " + (int)at.y);
            program.Run("up 0");
            // SPACE commits the move.
            program.Run("key Space");
            // The expected growth of the width is the world x between the release and press
            // pixels; this holds only while the camera stays put, which the next line checks.
            float moved = Camera.main.ScreenToWorldPoint(new Vector3((int)at.x + 50, (int)at.y, 0)).x - Camera.main.ScreenToWorldPoint(new Vector3((int)at.x, (int)at.y, 0)).x;
            Assert.Equal(camera, Camera.main.transform.position);
            Near(2f + moved, Model().bounds.size.x);

            program.Run("click " + Bar + "chexiao");
            Near(2f, Model().bounds.size.x);

            // A colour typed after the undo paints the corner Shift-clicked.
            program.Run("type " + Bar + "vertexColor #FF0000");
            program.Run("keydown LeftShift");
            MouseAt(2.9f, 1.9f);
            MouseAt(3f, 2f);
            program.Run("down 0");
            program.Run("up 0");
            program.Run("keyup LeftShift");
            Vector3[] corners = Model().vertices;
            // The corner is found by position, within 5 cm of room (3, 2), rather than by its
            // index in the vertex array.
            int corner = System.Array.FindIndex(corners, v => Vector3.Distance(v, new Vector3(X0 + 3f, 0f, Z0 + 2f)) < 0.05f);
            Assert.Equal(Color.red, Model().colors[corner]);
        }

        [Fact]
        public void VerticesArePaintedInTheColourTypedAndUndone()
        {
            Enter();
            DrawRect();
            program.Run("type " + Bar + "vertexColor #FF0000");
            program.Run("keydown LeftShift");
            MouseAt(1.1f, 1.1f);
            MouseAt(1f, 1f);
            program.Run("down 0");
            program.Run("up 0");
            program.Run("keyup LeftShift");
            // Red on the clicked corner with white still present shows that not every vertex was
            // painted.
            Assert.Contains(Color.red, Model().colors);
            Assert.Contains(Color.white, Model().colors);

            program.Run("click " + Bar + "chexiao");
            Assert.DoesNotContain(Color.red, Model().colors);
        }

        [Fact]
        public void ACornerClickedTakesTheColourTypedNext()
        {
            Enter();
            DrawRect();
            program.Run("type " + Bar + "vertexColor #FF0000");
            // A plain click on (3, 2) after red was typed takes the corner; blue, typed next, is
            // the colour it must show, not the earlier red.
            ClickAt(3f, 2f);
            program.Run("type " + Bar + "vertexColor #0000FF");
            // The face of the clicked corner is painted on the shelf while the tool holds it.
            Mesh face = EditPolyEx.Context.ShelfObject.GetComponent<MeshFilter>().sharedMesh;
            int corner = System.Array.FindIndex(face.vertices, v => Vector3.Distance(v, new Vector3(X0 + 3f, 0f, Z0 + 2f)) < 0.05f);
            Assert.Equal(Color.blue, face.colors[corner]);
        }
    }
}
