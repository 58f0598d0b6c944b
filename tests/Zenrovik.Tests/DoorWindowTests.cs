using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AnalyticGeometry2D;
using LitJson;
using UnityEngine;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>Doors, windows and wall holes: placing them on a wall, the cut, resize, move, flip, delete, undo, properties, restore.</summary>
    [Collection("Program")]
    public class DoorWindowTests
    {
        private const string Huxing = "UIRoot/Canvas/UIMain/bg/panel/panel_0/";
        private readonly ProgramFixture program;

        public DoorWindowTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>Each plan-panel toggle gives its opening, snapped onto the wall under the mouse, cut through both wall faces.</summary>
        [Fact]
        public void TogglesPlaceOpeningsThatCutTheWall()
        {
            NewRoom();
            var cases = new[]
            {
                ("piaoChuang", "pw", 4f, 1.5f), ("chuang", "nw", 3f, 3f), ("tuiLaMen", "ym", 1.2f, 3f),
                ("shuangKaiMen", "skm", 3f, 0f), ("danKaiMen", "dkm", 1f, 0f), ("luoDiChuang", "ld", 0f, 1.5f),
            };
            foreach (var (toggle, name0, x, z) in cases)
            {
                DWinfo dw = Place(toggle, x, z);
                Assert.Equal(name0, dw.name0);
                AssertCut(dw);
                Assert.Equal(x, dw.transform.parent.position.x, 1);
                Assert.Equal(z, dw.transform.parent.position.z, 1);
            }
            Assert.Equal(6, DWManager.dwObjs.Count);
        }

        /// <summary>The opening takes the size of its goods' model: a 900*100*2100 door, a 1500*100*1400 window.</summary>
        [Fact]
        public void OpeningsTakeTheSizeOfTheirModel()
        {
            NewRoom();
            DWinfo door = Loaded(Place("danKaiMen", 1, 0));
            DWinfo window = Loaded(Place("chuang", 4, 1.5f));
            Assert.Equal(0.45f, door.HalfLentgh, 2);
            Assert.Equal(2.1f, door.Height, 2);
            Assert.Equal(0.75f, window.HalfLentgh, 2);
            Assert.Equal(1.4f, window.Height, 2);
            List<Vector3> hole = Hole(door.curAttach.wallEdges[0]);
            Assert.Equal(0.9f, hole.Max(v => v.x) - hole.Min(v => v.x), 2);
            Assert.Equal(2.1f, hole.Max(v => v.y) - hole.Min(v => v.y), 2);
        }

        /// <summary>
        /// An opening that overlaps another, one dropped off every wall, and one cancelled with a right click are removed;
        /// one longer than the free stretch of wall is fitted into it.
        /// </summary>
        [Fact]
        public void IllegalOrCancelledPlacementsAreRemoved()
        {
            NewRoom();
            DWinfo first = Place("danKaiMen", 4, 0.7f);
            DWinfo overlapping = Place("danKaiMen", 4, 1.5f);
            // The new opening shows where the pointer is: away from the walls.
            Mouse(0.8f, 1);
            DWinfo offWall = Place("chuang", 0.8f, 1);
            program.Run("click " + Huxing + "chuang");
            DWinfo cancelled = DWManager.Instance.currDwObj.GetComponentInChildren<DWinfo>();
            Mouse(1, 3);
            program.Run("down 1");
            program.Run("up 1");
            program.Run("frames 2");
            Assert.True(overlapping == null && offWall == null && cancelled == null);
            Assert.Equal(new[] { first }, DWManager.dwObjs.ToArray());
            AssertCut(first);
            DWinfo fitted = Place("shuangKaiMen", 4, 2.2f);
            AssertCut(fitted);
            float freeFrom = first.transform.parent.position.z + first.HalfLentgh;
            Assert.InRange(Mathf.Min(fitted.p0.position.z, fitted.p1.position.z), freeFrom, 3);
            Assert.InRange(Mathf.Max(fitted.p0.position.z, fitted.p1.position.z), freeFrom, 3 - DHConfig.wallWidth);
        }

        /// <summary>Dragging the selected opening's end handle along the wall lengthens it; undo gives the old length back.</summary>
        [Fact]
        public void EndHandleResizesAndUndoRestores()
        {
            NewRoom();
            DWinfo dw = Loaded(Place("danKaiMen", 1, 0));
            float half = dw.HalfLentgh;
            Click(1, 0);
            Assert.True(dw.p1.gameObject.activeSelf);
            Transform end = dw.p0.position.x > dw.p1.position.x ? dw.p0 : dw.p1;
            float fixedX = 1 - half;
            Mouse(end.position.x, 0);
            program.Run("down 0");
            Mouse(end.position.x + 0.2f, 0);
            Mouse(end.position.x + 0.5f, 0);
            program.Run("up 0");
            Assert.True(dw.HalfLentgh > half + 0.2f);
            Assert.Equal(fixedX, Mathf.Min(dw.p0.position.x, dw.p1.position.x), 2);
            Assert.Equal(fixedX + dw.HalfLentgh, dw.transform.parent.position.x, 2);
            AssertCut(dw);
            Undo();
            Assert.Equal(half, dw.HalfLentgh, 2);
            Assert.Equal(1, dw.transform.parent.position.x, 2);
        }

        /// <summary>Pressing on an opening and dragging it moves it along the wall, its cut with it.</summary>
        [Fact]
        public void DragMovesAlongTheWall()
        {
            NewRoom();
            DWinfo dw = Loaded(Place("chuang", 1, 0));
            Mouse(1, 0);
            program.Run("down 0");
            Mouse(2, 0);
            Mouse(2.8f, 0);
            program.Run("up 0");
            program.Run("frames 3");
            Assert.Equal(2.8f, dw.transform.parent.position.x, 1);
            AssertCut(dw);
        }

        /// <summary>
        /// The 2D menu of a selected door mirrors it, then turns it half round on its wall; delete closes the
        /// cut, and undo brings the door back.
        /// </summary>
        [Fact]
        public void MenuFlipsAndDeletesAndUndoBringsItBack()
        {
            NewRoom();
            DWinfo dw = Loaded(Place("danKaiMen", 4, 1));
            DHEdge wall = dw.curAttach;
            float angle = dw.transform.parent.eulerAngles.y;
            Click(4, 1);
            program.Run("frames 2");
            program.Run("click UIRoot/Canvas/UIMenu/bg/rotate");
            Assert.Equal(-1, dw.transform.parent.localScale.x);
            program.Run("click UIRoot/Canvas/UIMenu/bg/rotate");
            Assert.Equal((angle + 180) % 360, dw.transform.parent.eulerAngles.y, 1);
            program.Run("click UIRoot/Canvas/UIMenu/bg/del");
            program.Run("frames 2");
            Assert.Empty(DWManager.dwObjs);
            Assert.Empty(wall.wallEdges[0].dws);
            Undo();
            DWinfo back = DWManager.dwObjs.Single();
            Assert.Equal(dw.guid, back.guid);
            Assert.Equal(1, back.transform.parent.position.z, 2);
            AssertCut(back);
            // The Delete key deletes the selected opening as the menu's button does.
            Click(4, 1);
            program.Run("frames 2");
            program.Run("key Delete");
            program.Run("frames 2");
            Assert.Empty(DWManager.dwObjs);
            Assert.Empty(wall.wallEdges[0].dws);
        }

        /// <summary>
        /// The wall-hole tool cuts a hole; in the free view a click on its frame opens its panel, whose arch height
        /// turns the flat top into an arch in the wall faces. Back in the plan the frame takes no clicks.
        /// </summary>
        [Fact]
        public void WallHoleArchFromItsPanel()
        {
            NewRoom();
            DWinfo hole = Place("hole", 2.8f, 3);
            Assert.Equal("0", hole.goodID);
            AssertCut(hole);
            Assert.Equal(4, Hole(hole.curAttach.wallEdges[0]).Count);
            BoxCollider frame = hole.holeFrame.GetComponent<BoxCollider>();
            Assert.False(frame.enabled);
            View("free");
            Assert.True(frame.enabled);
            Mouse(frame.bounds.center);
            program.Run("down 0");
            program.Run("up 0");
            program.Run("frames 2");
            program.Run("type UIRoot/Canvas/UIHoleAtt/bg/lidi/InputField 300");
            Assert.Equal(0.3f, hole.arcHigh, 3);
            Assert.True(Hole(hole.curAttach.wallEdges[0]).Count > 4);
            Assert.Null(hole.transform.Find("center"));
            View("2D");
            Assert.False(frame.enabled);
        }

        /// <summary>A door's saved entry (DWManager.SaveData, read back as RegainHouseMgr reads it) is put back in its place on the redrawn plan.</summary>
        [Fact]
        public void SavedDoorIsRestoredWithThePlan()
        {
            NewRoom();
            DWinfo dw = Loaded(Place("danKaiMen", 1.5f, 3));
            OrderMgr.upload.Clear();
            DWManager.SaveData();
            JsonData saved = JsonMapper.ToObject(JsonMapper.ToJson(OrderMgr.upload));
            List<Info> infos = new List<Info>();
            for (int i = 0; i < saved.Count; i++)
            {
                infos.Add(new Info((JsonData)saved[i].ToJson()));
            }
            NewRoom();
            Assert.Empty(DWManager.dwObjs);
            DWManager.Instance.RestoreDW(infos);
            DWinfo back = Loaded(DWManager.dwObjs.Single());
            Assert.Equal("dkm", back.name0);
            Assert.Equal(1.5f, back.transform.parent.position.x, 2);
            Assert.Equal(3, back.transform.parent.position.z, 2);
            AssertCut(back);
        }

        /// <summary>
        /// The 3D view shows the door's model in place of its plan symbol and no 2D wall blocks; a click on the
        /// model opens its properties, where a typed width resizes the opening and its cut. The plan view swaps back.
        /// </summary>
        [Fact]
        public void ThreeDShowsTheModelWhosePanelSetsWidth()
        {
            NewRoom();
            DWinfo dw = Loaded(Place("danKaiMen", 1, 0));
            Assert.False(dw.dwOBJ.activeInHierarchy);
            View("3D");
            Assert.True(dw.dwOBJ.activeInHierarchy);
            Assert.False(dw.gameObject.activeInHierarchy);
            Assert.False(CreateHouse.Instance.Draft2D.gameObject.activeInHierarchy);
            // A click on the floor first drops the door's small menu, which stays by the door.
            Click(2.5f, 2f);
            Mouse(dw.dwOBJ.GetComponent<BoxCollider>().bounds.center);
            program.Run("down 0");
            program.Run("up 0");
            program.Run("frames 3");
            program.Run("type UIRoot/Canvas/UIProduct/bg/width/InputField 1500");
            Assert.Equal(0.75f, dw.HalfLentgh, 2);
            AssertCut(dw);
            View("2D");
            Assert.False(dw.dwOBJ.activeInHierarchy);
            Assert.True(dw.gameObject.activeInHierarchy);
            Assert.True(CreateHouse.Instance.Draft2D.gameObject.activeInHierarchy);
        }

        /// <summary>The opening is on its wall and cut out of both faces of it.</summary>
        private static void AssertCut(DWinfo dw)
        {
            Assert.NotNull(dw.curAttach);
            Assert.Contains(dw, dw.curAttach.dws);
            foreach (InOutDHEdge face in dw.curAttach.wallEdges)
            {
                Assert.Contains(dw, face.dws);
                Assert.NotEmpty(face.instanceObj.GetComponent<PolygonInfo>().holdPolygons);
            }
        }

        private static List<Vector3> Hole(InOutDHEdge face)
        {
            return face.instanceObj.GetComponent<PolygonInfo>().holdPolygons.Single();
        }

        /// <summary>
        /// A fresh plan (the toolbar's clear scene, confirmed, which also drops the openings) with a 4 x 3 room at
        /// the origin, its walls added as a reopened plan adds them.
        /// </summary>
        private void NewRoom()
        {
            // The catalogue's loading window covers the toolbar until the catalogue is in.
            program.RunUntil(() => GameObject.Find("UIProgress") == null);
            program.RunUntil(() => !Cam.InAnimation);
            program.Run("toggle " + Huxing + "draw off");
            View("2D");
            if (!Clean.AliveHouse())
            {
                program.Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/cleans/Pnl/canvasBtn");
                program.Run("click UIRoot/Canvas/UICommonTips/bg/btns/btn1");
            }
            Assert.Empty(DWManager.dwObjs);
            program.AddWalls(new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(0, 3), new Vector2(0, 0));
            Cam.Top(DrawHouseUnit.Instance.Center(10));
            Assert.True(program.RunUntil(() => !Cam.InAnimation && Camera.main.orthographic));
        }

        /// <summary>The title bar's view toggle (2D, 3D or free), until the camera has moved.</summary>
        private void View(string toggle)
        {
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/" + toggle + " on");
            program.RunUntil(() => !Cam.InAnimation);
            program.Run("frames 2");
        }

        /// <summary>Picks the opening on the plan panel, brings the mouse to the wall at (x, z) and clicks there; null when it was not kept.</summary>
        private DWinfo Place(string toggle, float x, float z)
        {
            if (!Host.Program.Find(Huxing + toggle).activeInHierarchy)
            {
                program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
                program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle0 on");
            }
            program.Run("click " + Huxing + toggle);
            DWinfo dw = DWManager.Instance.currDwObj.GetComponentInChildren<DWinfo>();
            Click(x, z);
            program.Run("frames 2");
            return dw;
        }

        /// <summary>Waits for the opening's model (and goods record) from the server.</summary>
        private DWinfo Loaded(DWinfo dw)
        {
            Assert.True(program.RunUntil(() => dw.dwOBJ != null && dw.json != null), "the opening's model did not load");
            return dw;
        }

        private void Undo()
        {
            program.Run("keydown LeftControl");
            program.Run("key Z");
            program.Run("keyup LeftControl");
            program.Run("frames 2");
        }

        private void Click(float x, float z)
        {
            Mouse(x, z);
            program.Run("down 0");
            program.Run("up 0");
        }

        private void Mouse(float x, float z)
        {
            Mouse(new Vector3(x, 0, z));
        }

        private void Mouse(Vector3 world)
        {
            Vector3 s = Camera.main.WorldToScreenPoint(world);
            program.Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", s.x, s.y));
        }
    }
}
