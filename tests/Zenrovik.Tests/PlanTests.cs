using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Zenrovik.Tests
{
    /// <summary>The house plan: walls drawn with the mouse, rooms, wall edits, undo/redo, wall panel, structures.</summary>
    [Collection("Program")]
    public class PlanTests
    {
        private const string Huxing = "UIRoot/Canvas/UIMain/bg/panel/panel_0/";
        private const string Frame = "UIRoot/Canvas/UIComm/GongJu/mainFrame/";
        private readonly ProgramFixture program;
        private readonly ITestOutputHelper output;

        public PlanTests(ProgramFixture program, ITestOutputHelper output)
        {
            this.program = program;
            this.output = output;
        }

        [Fact]
        public void Explore()
        {
            NewPlan();
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle0 on");
            program.Run("toggle " + Huxing + "draw on");
            Camera cam = Camera.main;
            output.WriteLine("cam " + cam.transform.position + " ortho " + cam.orthographic + " size " + cam.orthographicSize + " view " + EnumList.viewMode);
            Vector3 sp = cam.WorldToScreenPoint(new Vector3(4, 0, 3));
            output.WriteLine("rot " + cam.transform.eulerAngles + " screen " + sp + " back " + cam.ScreenToWorldPoint(sp) + " aspect " + cam.aspect + " " + Screen.width + "x" + Screen.height);
            output.WriteLine("proj " + cam.projectionMatrix);
            Room(2, 1, 4, 3);
            output.WriteLine("edges " + DrawHouseUnit.Instance.allEdges.Count + " regions " + DrawHouseUnit.Instance.regions.Count);
            program.Run("dump ROOT");
        }

        /// <summary>A fresh plan, as the toolbar's clear-scene confirm does it (Clean.CleanScenes), in the 2D view.</summary>
        private void NewPlan()
        {
            DrawHouseUnit.EndDraw();
            Clean.CleanScenes();
            program.RunUntil(() => !Cam.InAnimation, 120);
        }

        /// <summary>Draws a closed w x d room with corner (x, z), one click a corner.</summary>
        private void Room(float x, float z, float w, float d)
        {
            Click(x, z);
            Click(x + w, z);
            Click(x + w, z + d);
            Click(x, z + d);
            Click(x, z);
        }

        /// <summary>A left click on the floor at world point (x, z).</summary>
        private void Click(float x, float z)
        {
            Mouse(x, z);
            output.WriteLine("mouse " + Input.mousePosition + " -> " + Camera.main.ScreenToWorldPoint(Input.mousePosition) + " cam " + Camera.main.transform.position + " size " + Camera.main.orthographicSize+ " o " + Camera.main.orthographic);
            var hits = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();
            var d = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = Input.mousePosition };
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(d, hits);
            output.WriteLine("ui hits: " + string.Join(", ", hits.Select(h => h.gameObject.name)));
            program.Run("down 0");
            program.Run("up 0");
            output.WriteLine("view " + EnumList.viewMode);
            foreach (var pair in DrawHouseUnit.Instance.allEdges)
            {
                DHEdge e = (DHEdge)pair.Value;
                output.WriteLine("  edge " + e.p1 + "-" + e.p2 + " f0 " + e.wallEdges[0]?.p1 + "-" + e.wallEdges[0]?.p2 + " f1 " + e.wallEdges[1]?.p1 + "-" + e.wallEdges[1]?.p2
                    + " plan " + string.Join(" ", CreateHouse.Instance.CalcPlan(new[] { new Vector3(e.p1.x, 0, e.p1.y), new Vector3(e.wallEdges[1].p1.x, 0, e.wallEdges[1].p1.y), new Vector3(e.wallEdges[1].p2.x, 0, e.wallEdges[1].p2.y), new Vector3(e.p2.x, 0, e.p2.y), new Vector3(e.wallEdges[0].p1.x, 0, e.wallEdges[0].p1.y), new Vector3(e.wallEdges[0].p2.x, 0, e.wallEdges[0].p2.y) })));
            }
        }

        private void Mouse(float x, float z)
        {
            Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
            program.Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", s.x, s.y));
        }
    }
}
