using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>
    /// The house plan: walls drawn with the mouse in the 2D view, rooms and the 3D house, wall and
    /// corner edits, undo and redo, the wall panel, structure parts.
    /// </summary>
    [Collection("Program")]
    public class PlanTests
    {
        private const string Huxing = "UIRoot/Canvas/UIMain/bg/panel/panel_0/";
        private const string Frame = "UIRoot/Canvas/UIComm/GongJu/mainFrame/";
        private readonly ProgramFixture program;

        public PlanTests(ProgramFixture program)
        {
            this.program = program;
        }

        private static DrawHouseUnit Plan
        {
            get { return DrawHouseUnit.Instance; }
        }

        [Fact]
        public void DrawingARoomBuildsTheHouse()
        {
            NewPlan();
            DrawRoom(2, 1, 4, 3);
            Assert.Equal(4, Plan.allEdges.Count);
            Assert.Single(Plan.regions);
            GameObject floor = GameObject.Find("0Room0_Floor");
            Assert.NotNull(floor);
            Vector3 size = floor.GetComponent<MeshFilter>().sharedMesh.bounds.size;
            Assert.Equal(4 - DHConfig.wallWidth, size.x, 2);
            Assert.Equal(3 - DHConfig.wallWidth, size.z, 2);
            Assert.Equal(4, GameObject.Find("ROOT/House3D/House0/Room0/walls").transform.childCount);
            Assert.Equal(4, GameObject.Find("ROOT/House3D/House0/OutWalls").transform.childCount);
        }

        /// <summary>
        /// The 2D wall block and the ceiling sit over their wall and floor, and the block takes a
        /// click at its end.
        /// </summary>
        [Fact]
        public void WallBlocksAndCeilingsSitOverTheirWalls()
        {
            NewPlan();
            DrawRoom(2, 1, 4, 3);
            DHEdge wall = (DHEdge)Plan.allEdges.Values.First(e => e.p1.y == 1 && e.p2.y == 1);
            Bounds block = WorldBounds(Plan.walls[wall]);
            Assert.Equal(2 - DHConfig.wallWidth / 2, block.min.x, 2);
            Assert.Equal(6 + DHConfig.wallWidth / 2, block.max.x, 2);
            Bounds floor = WorldBounds(GameObject.Find("0Room0_Floor"));
            Bounds roof = WorldBounds(GameObject.Find("ROOT/House3D/House0/Room0/0roof0"));
            Assert.Equal(floor.center.x, roof.center.x, 2);
            Assert.Equal(floor.center.z, roof.center.z, 2);
        }

        /// <summary>A new plan's 4 x 3 room and a wall drawn across it at x = 4.</summary>
        private void SplitRoom()
        {
            NewPlan();
            DrawRoom(2, 1, 4, 3);
            program.Run("toggle " + Huxing + "draw on");
            Click(4, 0);
            Click(4, 5);
            program.Run("toggle " + Huxing + "draw off");
        }

        [Fact]
        public void AWallAcrossARoomSplitsItInTwo()
        {
            SplitRoom();
            // The new wall and the two walls it crosses are cut at the crossings.
            Assert.Equal(9, Plan.allEdges.Count);
            Assert.Equal(2, Plan.regions.Count);
        }

        [Fact]
        public void AWallThroughARoomsCornerIsCutThere()
        {
            NewPlan();
            DrawRoom(2, 1, 4, 3);
            program.Run("toggle " + Huxing + "draw on");
            Click(0, 3);
            Click(3, 0);
            program.Run("toggle " + Huxing + "draw off");
            // The new wall meets the room only at its corner (2, 1), where it is cut in two.
            Assert.Equal(6, Plan.allEdges.Count);
            Assert.Equal(4, Plan.allEdges.Values.Count(e => e.p1.x == 2 && e.p1.y == 1 || e.p2.x == 2 && e.p2.y == 1));
        }

        [Fact]
        public void RightClickEndsARunOfWallsAndTheToggleLeavesTheTool()
        {
            NewPlan();
            program.Run("toggle " + Huxing + "draw on");
            Click(2, 1);
            Click(6, 1);
            program.Run("down 1");
            program.Run("up 1");
            Click(2, 4);
            Click(6, 4);
            // Two separate walls: the run ended at (6, 1), so nothing joins it to (2, 4).
            Assert.Equal(2, Plan.allEdges.Count);
            program.Run("toggle " + Huxing + "draw off");
            Assert.False(DrawHouseUnit.Active);
            Click(2, 6);
            Click(6, 6);
            Assert.Equal(2, Plan.allEdges.Count);
        }

        [Fact]
        public void UndoOnAnEmptyPlanAsksForAPlan()
        {
            NewPlan();
            program.Run("click " + Frame + "chexiao");
            Assert.Contains("请绘制一个闭合户型图", GameObject.Find("UIRoot/TopCanvas/tipsPanel/Instruction").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Empty(Plan.allEdges);
        }

        [Fact]
        public void UndoAndRedoButtonsAndKeysStepThroughWallEdits()
        {
            NewPlan();
            DrawRoom(2, 1, 4, 3);
            program.Run("click " + Frame + "chexiao");
            Assert.Equal(3, Plan.allEdges.Count);
            Assert.Empty(Plan.regions);
            program.Run("click " + Frame + "huifu");
            Assert.Equal(4, Plan.allEdges.Count);
            Assert.Single(Plan.regions);
            program.Run("keydown LeftControl");
            program.Run("key Z");
            program.Run("keyup LeftControl");
            Assert.Empty(Plan.regions);
            program.Run("keydown LeftControl");
            program.Run("key Y");
            program.Run("keyup LeftControl");
            Assert.Single(Plan.regions);
        }

        [Fact]
        public void TheWallPanelSetsThicknessAndHeight()
        {
            NewPlan();
            DrawRoom(2, 1, 4, 3);
            Click(4, 1);
            program.Run("frames 1");
            GameObject panel = GameObject.Find("UIWall");
            Assert.True(panel != null && panel.activeInHierarchy, "the wall panel did not open");
            Assert.Equal("4000", panel.transform.Find("bg/length/InputField").GetComponent<UnityEngine.UI.InputField>().text);
            DHEdge wall = (DHEdge)Plan.allEdges.Values.First(e => e.p1.y == 1 && e.p2.y == 1);
            // A common wall keeps the storey height; only a low wall takes its own.
            program.Run("type " + Path(panel) + "/bg/height/InputField 1200");
            Assert.Equal(DHConfig.WallHeight, wall.height, 3);
            program.Run("toggle " + Path(panel) + "/bg/type/low on");
            program.Run("type " + Path(panel) + "/bg/height/InputField 1200");
            program.Run("type " + Path(panel) + "/bg/depth/InputField 240");
            Assert.Equal(EnumList.IsWall.lowWall, wall.WallType);
            Assert.Equal(1.2f, wall.height, 3);
            Assert.Equal(0.24f, wall.width, 3);
            // Both faces of the low wall are as high as it; the other walls keep the storey height.
            Assert.All(wall.wallEdges, f => Assert.Equal(1.2f, WorldBounds(f.instanceObj).max.y, 3));
            DHEdge other = (DHEdge)Plan.allEdges.Values.First(e => e.p1.y == 4 && e.p2.y == 4);
            Assert.Equal(DHConfig.WallHeight, WorldBounds(other.wallEdges[0].instanceObj).max.y, 3);
            // The floor is cut back by the thicker wall.
            Vector3 size = GameObject.Find("0Room0_Floor").GetComponent<MeshFilter>().sharedMesh.bounds.size;
            Assert.Equal(3 - DHConfig.wallWidth / 2 - 0.12f, size.z, 2);
        }

        [Fact]
        public void DraggingAWallMovesItAndUndoPutsItBack()
        {
            NewPlan();
            DrawRoom(2, 1, 4, 3);
            Drag(new Vector2(4, 1), new Vector2(4.5f, 0));
            Assert.Single(Plan.regions);
            Assert.Contains(Plan.allPoints.Values, p => Mathf.Abs(p.x - 2) < 0.01f && Mathf.Abs(p.y) < 0.01f);
            Assert.DoesNotContain(Plan.allPoints.Values, p => p.x == 2 && p.y == 1);
            program.Run("click " + Frame + "chexiao");
            Assert.Contains(Plan.allPoints.Values, p => p.x == 2 && p.y == 1);
        }

        [Fact]
        public void DraggingACornerReshapesTheRoom()
        {
            NewPlan();
            DrawRoom(2, 1, 4, 3);
            Drag(new Vector2(6, 4), new Vector2(7, 5));
            Assert.Equal(4, Plan.allEdges.Count);
            Assert.Single(Plan.regions);
            Assert.Contains(Plan.allPoints.Values, p => Mathf.Abs(p.x - 7) < 0.01f && Mathf.Abs(p.y - 5) < 0.01f);
            Assert.DoesNotContain(Plan.allPoints.Values, p => p.x == 6 && p.y == 4);
        }

        [Fact]
        public void DeletingAWallOpensTheRoomAndUndoClosesIt()
        {
            NewPlan();
            DrawRoom(2, 1, 4, 3);
            Click(4, 1);
            Assert.Single(SelecteUtil.selectedObjs);
            program.Run("key Delete");
            program.Run("frames 2");
            Assert.Equal(3, Plan.allEdges.Count);
            Assert.Empty(Plan.regions);
            Assert.Null(GameObject.Find("0Room0_Floor"));
            program.Run("click " + Frame + "chexiao");
            Assert.Single(Plan.regions);
        }

        /// <summary>The 户型 panel's column (zhuzi), following the mouse at (7, 4).</summary>
        private void StartColumn()
        {
            program.Run("click " + Huxing + "zhuzi");
            Mouse(7, 4);
            program.Run("frames 2");
        }

        [Fact]
        public void AColumnFollowsTheMouseUntilAClickPlacesIt()
        {
            OpenHuxingPanelOnARoom();
            StartColumn();
            program.Run("down 0");
            program.Run("up 0");
            Mouse(6.5f, 2);
            program.Run("frames 2");
            Transform column = JieGouMgr.JieGouParent.transform.Cast<Transform>().Last(t => t.name.StartsWith("zhuzi"));
            Assert.Equal(7, column.position.x, 1);
            Assert.Equal(4, column.position.z, 1);
        }

        [Fact]
        public void ARightClickDropsAColumnBeingPlaced()
        {
            OpenHuxingPanelOnARoom();
            int before = JieGouMgr.JieGouParent.transform.childCount;
            StartColumn();
            Assert.Equal(before + 1, JieGouMgr.JieGouParent.transform.childCount);
            program.Run("down 1");
            program.Run("up 1");
            Assert.Equal(before, JieGouMgr.JieGouParent.transform.childCount);
        }

        /// <summary>
        /// The 户型 panel's 层高 button opens the storey setting: a typed height raises the ceiling
        /// and every wall but a low one, which keeps its own height.
        /// </summary>
        [Fact]
        public void TheStoreyHeightPanelRaisesCeilingAndWalls()
        {
            NewPlan();
            DrawRoom(2, 1, 4, 3);
            string old = Mathf.RoundToInt(DHConfig.WallHeight * 1000).ToString();
            Click(4, 1);
            program.Run("frames 1");
            // Common first, so that low is a change whichever type the panel shows.
            program.Run("toggle UIRoot/Canvas/UIWall/bg/type/common on");
            program.Run("toggle UIRoot/Canvas/UIWall/bg/type/low on");
            program.Run("type UIRoot/Canvas/UIWall/bg/height/InputField 1200");
            program.Run("click UIRoot/Canvas/UIWall/bg/close");
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle0 on");
            program.Run("click " + Huxing + "cenggao");
            const string panel = "UIRoot/Canvas/UIFloorSetting/";
            Assert.Equal(old, Host.Program.Find(panel + "bg/height").GetComponent<UnityEngine.UI.InputField>().text);
            try
            {
                program.Run("type " + panel + "bg/height 3200");
                program.Run("frames 1");
                Assert.Equal(3.2f, GameObject.Find("ROOT/House3D/House0/Room0/0roof0").transform.position.y, 2);
                DHEdge low = (DHEdge)Plan.allEdges.Values.First(e => e.p1.y == 1 && e.p2.y == 1);
                DHEdge common = (DHEdge)Plan.allEdges.Values.First(e => e.p1.y == 4 && e.p2.y == 4);
                Assert.All(low.wallEdges, f => Assert.Equal(1.2f, WorldBounds(f.instanceObj).max.y, 3));
                Assert.Equal(3.2f, WorldBounds(common.wallEdges[0].instanceObj).max.y, 3);
                Assert.Equal(3.2f, WorldBounds(Plan.walls[common]).max.y, 3);
            }
            finally
            {
                program.Run("type " + panel + "bg/height " + old);
                program.Run("click " + panel + "m_bg");
            }
            Assert.Null(GameObject.Find("UIFloorSetting"));
        }

        /// <summary>
        /// A floor click in the plan opens its panel; the name typed there shows on the room's
        /// label, and the panel opens with it again.
        /// </summary>
        [Fact]
        public void TwoRoomsTakeTheNamesTypedForThem()
        {
            SplitRoom();
            const string name = "UIRoot/Canvas/UIRegionalSetting/bg/name";
            Click(3, 2);
            program.Run("type " + name + " 客厅");
            Click(5, 2);
            program.Run("type " + name + " 卧室");
            Assert.Equal(new[] { "客厅", "卧室" }, CreateHouse.roomsInfos.Values.OrderBy(r => r.uiPos.x)
                .Select(r => r.uiObj.transform.Find("name").GetComponent<UnityEngine.UI.Text>().text));
            Click(3, 2);
            Assert.Equal("客厅", Host.Program.Find(name).GetComponent<UnityEngine.UI.InputField>().text);
            program.Run("click UIRoot/Canvas/UIRegionalSetting/bg/close");
        }

        /// <summary>A wall just made thicker stays selected: it and the next wall go with Delete and come back with Ctrl+Z.</summary>
        [Fact]
        public void AnEditedWallAndTheNextAreDeletedAndUndone()
        {
            NewPlan();
            DrawRoom(2, 1, 4, 3);
            Click(4, 1);
            program.Run("frames 1");
            program.Run("type UIRoot/Canvas/UIWall/bg/depth/InputField 240");
            program.Run("key Delete");
            Click(6, 2.5f);
            program.Run("key Delete");
            Assert.Equal(2, Plan.allEdges.Count);
            Undo();
            Undo();
            Assert.Equal(4, Plan.allEdges.Count);
            Assert.Single(Plan.regions);
            Assert.Contains(Plan.allEdges.Values, e => Mathf.Abs(((DHEdge)e).width - 0.24f) < 0.001f);
        }

        /// <summary>
        /// Two rooms side by side, 240 and 200 mm walls and a dragged corner: every wall takes a click
        /// at its middle (the 2D wall, not the 3D cap under it, meets the pointer).
        /// </summary>
        [Fact]
        public void EveryWallTakesAClickAfterThicknessEditsInTwoRooms()
        {
            NewPlan();
            DrawRoom(-2, -1.5f, 4, 3);
            program.Run("toggle " + Huxing + "draw on");
            Click(2, -1.5f);
            Click(4, -1.5f);
            Click(4, 1.5f);
            Click(2, 1.5f);
            program.Run("toggle " + Huxing + "draw off");
            Click(4, 0);
            program.Run("frames 1");
            program.Run("type UIRoot/Canvas/UIWall/bg/depth/InputField 240");
            Click(2, 0);
            program.Run("frames 1");
            program.Run("type UIRoot/Canvas/UIWall/bg/depth/InputField 200");
            Drag(new Vector2(4, -1.5f), new Vector2(4.5f, -1));
            foreach (DHEdge wall in Plan.allEdges.Values.Cast<DHEdge>().ToList())
            {
                Click((wall.p1.x + wall.p2.x) / 2, (wall.p1.y + wall.p2.y) / 2);
                Assert.Same(wall, ((EdgeUnit)Assert.Single(SelecteUtil.selectedObjs)).e);
            }
            program.Run("click UIRoot/Canvas/UIWall/bg/close");
        }

        [Fact]
        public void APillarIsSelectedAgainDeletedAndBroughtBack()
        {
            OpenHuxingPanelOnARoom();
            int before = JieGouMgr.JieGouParent.transform.childCount;
            StartColumn();
            Click(7, 4);
            program.Run("frames 2");
            GameObject pillar = JieGouDrag.lastEelecObj;
            Assert.NotNull(pillar);
            Click(9, 6);
            Assert.Null(JieGouDrag.lastEelecObj);
            Click(7, 4);
            Assert.Same(pillar, JieGouDrag.lastEelecObj);
            program.Run("key Delete");
            program.Run("frames 2");
            Assert.Equal(before, JieGouMgr.JieGouParent.transform.childCount);
            Undo();
            Mouse(5, 2);
            program.Run("frames 2");
            Transform back = JieGouMgr.JieGouParent.transform.Cast<Transform>().Last();
            Assert.Equal(before + 1, JieGouMgr.JieGouParent.transform.childCount);
            Assert.Equal(7, back.position.x, 1);
            Assert.Equal(4, back.position.z, 1);
        }

        [Fact]
        public void ARightClickLeavesAPillarBroughtBackByUndo()
        {
            OpenHuxingPanelOnARoom();
            int before = JieGouMgr.JieGouParent.transform.childCount;
            StartColumn();
            Click(7, 4);
            program.Run("key Delete");
            program.Run("frames 2");
            Undo();
            program.Run("frames 2");
            Assert.Equal(before + 1, JieGouMgr.JieGouParent.transform.childCount);
            program.Run("down 1");
            program.Run("up 1");
            program.Run("frames 2");
            Assert.Equal(before + 1, JieGouMgr.JieGouParent.transform.childCount);
        }

        /// <summary>A pillar selected in the plan goes 1000 mm from the wall on its left when 1000 is typed in that distance box.</summary>
        [Fact]
        public void APillarStandsAtTheDistanceTypedInItsBox()
        {
            OpenHuxingPanelOnARoom();
            StartColumn();
            Click(7, 4);
            Transform pillar = JieGouDrag.lastEelecObj.transform;
            program.Run("click UIRoot/Canvas/m_import/left");
            program.Run("type UIRoot/Canvas/m_import/left 1000");
            Assert.Equal(2 + DHConfig.wallWidth / 2 + 1, pillar.position.x - pillar.localScale.x / 2, 3);
        }

        /// <summary>In the top view (where undoing a ceiling lamp leads) a pillar dragged goes with the pointer.</summary>
        [Fact]
        public void APillarDraggedInTheTopViewFollowsThePointer()
        {
            OpenHuxingPanelOnARoom();
            StartColumn();
            Click(7, 4);
            Transform pillar = JieGouDrag.lastEelecObj.transform;
            const string Slider = "UIRoot/Canvas/UIMain/bg/panel/UICommSliderPanel/";
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle2 on");
            program.Run("wait " + Slider + "search");
            program.Run("type " + Slider + "search 吸顶灯");
            program.Run("click " + Slider + "searchBtn");
            program.Run("wait " + Slider + "list/Viewport/Content/GD0000000104");
            program.Run("click " + Slider + "list/Viewport/Content/GD0000000104");
            Assert.True(program.RunUntil(() => DowningMoveCtr.follow && DowningMoveCtr.obj != null && DowningMoveCtr.obj.CompareTag("model")), "the lamp does not follow the pointer");
            Click(4, 2);
            Undo();
            program.RunUntil(() => !Cam.InAnimation);
            Assert.Equal(EnumList.ViewType.Top, EnumList.viewMode);
            Drag(new Vector2(7.2f, 3.8f), new Vector2(4.2f, 2.8f));
            Assert.Equal(4, pillar.position.x, 2);
            Assert.Equal(3, pillar.position.z, 2);
        }

        [Fact]
        public void TheGridDrawerStaysThePlansAfterAViewChange()
        {
            NewPlan();
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/3D on");
            program.RunUntil(() => !Cam.InAnimation);
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/2D on");
            program.RunUntil(() => !Cam.InAnimation);
            Assert.Same(DrawHouseUnit.Instance, UFrame.DrawGridEvt.Target);
        }

        /// <summary>A fresh plan in the 2D view: the toolbar's clear scene, confirmed.</summary>
        private void NewPlan()
        {
            // The catalogue's loading window covers the toolbar until the catalogue is in.
            program.RunUntil(() => GameObject.Find("UIProgress") == null);
            program.ShowHuxing();
            program.Run("toggle " + Huxing + "draw off");
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/2D on");
            if (!Clean.AliveHouse())
            {
                program.Click(Frame + "cleans/Pnl/canvasBtn");
                program.Run("click UIRoot/Canvas/UICommonTips/bg/btns/btn1");
            }
            program.RunUntil(() => !Cam.InAnimation);
        }

        /// <summary>
        /// A 6 x 4 room, then the 户型 tab, whose panel opens once the plan has walls. Parts are put
        /// at (7, 4), clear of the room label at the room's centre.
        /// </summary>
        private void OpenHuxingPanelOnARoom()
        {
            NewPlan();
            DrawRoom(2, 1, 6, 4);
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle0 on");
            program.Run("frames 1");
        }

        /// <summary>Draws a closed w x d room with corner (x, z) with the 户型 panel's draw tool, one click a corner.</summary>
        private void DrawRoom(float x, float z, float w, float d)
        {
            program.Run("toggle " + Huxing + "draw on");
            Click(x, z);
            Click(x + w, z);
            Click(x + w, z + d);
            Click(x, z + d);
            Click(x, z);
            program.Run("toggle " + Huxing + "draw off");
        }

        /// <summary>Ctrl+Z.</summary>
        private void Undo()
        {
            program.Run("keydown LeftControl");
            program.Run("key Z");
            program.Run("keyup LeftControl");
        }

        /// <summary>A left click on the floor at world point (x, z).</summary>
        private void Click(float x, float z)
        {
            Mouse(x, z);
            program.Run("down 0");
            program.Run("up 0");
        }

        /// <summary>Presses at one floor point, moves in two steps to another and releases.</summary>
        private void Drag(Vector2 from, Vector2 to)
        {
            Mouse(from.x, from.y);
            program.Run("down 0");
            Vector2 half = (from + to) / 2;
            Mouse(half.x, half.y);
            Mouse(to.x, to.y);
            program.Run("up 0");
            program.Run("frames 1");
        }

        private void Mouse(float x, float z)
        {
            Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
            program.Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", s.x, s.y));
        }

        /// <summary>The object's mesh bounds in world space (the plan's objects are neither rotated nor scaled).</summary>
        private static Bounds WorldBounds(GameObject go)
        {
            Bounds b = go.GetComponent<MeshFilter>().sharedMesh.bounds;
            return new Bounds(b.center + go.transform.position, b.size);
        }

        private static string Path(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }
    }
}
