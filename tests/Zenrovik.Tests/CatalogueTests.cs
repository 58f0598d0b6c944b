using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Zenrovik.Tests
{
    [Collection("Program")]
    public class CatalogueTests
    {
        private readonly ProgramFixture program;
        private readonly ITestOutputHelper output;
        private const string Main = "UIRoot/Canvas/UIMain/bg/";

        public CatalogueTests(ProgramFixture program, ITestOutputHelper output)
        {
            this.program = program;
            this.output = output;
        }

        private static GameObject Find(string path)
        {
            return Host.Program.Find(path);
        }

        private void EnsureHouse()
        {
            if (DrawHouseUnit.Instance.allEdges.Count > 0)
            {
                return;
            }
            program.Run("toggle " + Main + "togg/toggle1 on");
            Assert.True(program.RunUntil(() => Find(Main + "panel/panel_1/list/Viewport/Content").transform.Find("TPL0000000001") != null, 300));
            program.Run("click " + Main + "panel/panel_1/list/Viewport/Content/TPL0000000001");
            Assert.True(program.RunUntil(() => DrawHouseUnit.Instance.allEdges.Count > 0, 300));
        }

        private void Mouse(Vector3 world)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(world);
            program.Run("mouse " + p.x + " " + p.y);
        }

        [Fact]
        public void Explore()
        {
            EnsureHouse();
            program.Run("toggle " + Main + "togg/toggle2 on");
            program.Run("frames 30");
            program.Run("click " + Main + "modelObj/1");
            Assert.True(program.RunUntil(() => Find(Main + "panel").GetComponentsInChildren<DownOBJBtn>().Any(b => b.name == "GD0000000101"), 100));
            GameObject cell = Find(Main + "panel").GetComponentsInChildren<DownOBJBtn>().First(b => b.name == "GD0000000101").gameObject;
            program.Run("click " + Path(cell.transform));
            Mouse(new Vector3(2, 0, 1.5f));
            bool ok = program.RunUntil(() => DowningMoveCtr.obj != null && DowningMoveCtr.follow, 300);
            output.WriteLine("follow " + ok + " obj " + DowningMoveCtr.obj);
            Mouse(new Vector3(1, 0, 1f));
            program.Run("frames 3");
            output.WriteLine("pos " + DowningMoveCtr.obj?.transform.position);
            program.Run("down 0");
            program.Run("up 0");
            program.Run("frames 3");
            output.WriteLine("placed " + DowningMoveCtr.obj?.transform.position + " follow " + DowningMoveCtr.follow + " model " + DownAssetController.Model?.transform.childCount);
            GameObject placed = DownAssetController.Model.transform.GetChild(DownAssetController.Model.transform.childCount - 1).gameObject;
            output.WriteLine("placed obj " + placed.name + " layer " + placed.layer + " comps " + string.Join(",", placed.GetComponents<Component>().Select(c => c.GetType().Name)));
            program.Run("frames 3");
            output.WriteLine("box " + placed.GetComponent<BoxCollider>().size + " center " + placed.GetComponent<BoxCollider>().center + " scale " + placed.transform.lossyScale+ " pos " + placed.transform.position);
            Mouse(new Vector3(1.3f, 0.2f, 1.3f));
            program.Run("down 0");
            output.WriteLine("after down: " + string.Join(",", Enumerable.Range(0, Find("UIRoot/Canvas").transform.childCount).Select(i => Find("UIRoot/Canvas").transform.GetChild(i).name)));
            program.Run("up 0");
            output.WriteLine("after up: " + string.Join(",", Enumerable.Range(0, Find("UIRoot/Canvas").transform.childCount).Select(i => Find("UIRoot/Canvas").transform.GetChild(i).name)));
            program.Run("frames 5");
            var hits = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = Input.mousePosition }, hits);
            output.WriteLine("over GUI " + ShareFunction.CursorOnGUI + " mouse " + Input.mousePosition + " hits " + string.Join(",", hits.Select(h => Path(h.gameObject.transform))) + " mouseOnTool " + OperateTool.mouseOnTool + " czth " + EnumList.isCZTH + " pay " + EnumList.payProject);
            foreach (var h in hits) { var m = typeof(RectTransform).GetMethod("ScreenRect", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance); output.WriteLine(h.gameObject.name + " " + m.Invoke(h.gameObject.transform, null)); }
            for (float z = 0.2f; z < 3; z += 0.4f) { string line = ""; for (float x = 0.2f; x < 4; x += 0.4f) { Vector3 sp = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z)); hits.Clear(); UnityEngine.EventSystems.EventSystem.current.RaycastAll(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = sp }, hits); line += hits.Count > 0 ? "#" : "."; } output.WriteLine(line); }
            try { placed.GetComponent<TuoDongFloor>().Selecte(); } catch (Exception e) { output.WriteLine(e.ToString()); }
            output.WriteLine("UIProduct " + (GameObject.Find("UIProduct") != null) + " tool " + Find("UIRoot/Canvas/UIComm/ProductTool").activeInHierarchy + " sel " + CommData.m_seleObject);
            var sw = new System.IO.StringWriter();
            Console.SetOut(sw);
            program.Run("dump UIRoot/Canvas/UIProduct");
            output.WriteLine(sw.ToString());
        }

        private static string Path(Transform t)
        {
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }
    }
}
