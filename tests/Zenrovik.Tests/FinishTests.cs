/*
 * Drives the running program as a user would, checking floor and wall finishes. Each test builds a
 * plan with DrawRoom and opens the finishes panel with EnterHardDecoration. It then sends clicks,
 * mouse moves, typing and keys through program.Run and reads MatsUtil's record for a surface
 * together with that surface's rendered texture. The usual sequence is: pick a tile so its picture
 * is on the cursor, put the mouse on a free floor point, then press and release. Mouse points are
 * world points projected through Camera.main and are rejected while ShareFunction.CursorOnGUI
 * reports a panel under the cursor. Tests share one program through the "Program" collection, so
 * Dispose closes the panel to leave the next test outside the mode.
 */
using IDisposable = System.IDisposable;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>
    /// Finishes: hard-decoration mode, materials from the catalogue on a floor, tile settings and
    /// their undo, laying-pattern schemes, the tile cell's materials list, the region editor.
    /// </summary>
    [Collection("Program")]
    public class FinishTests : IDisposable
    {
        private const string Canvas = "UIRoot/Canvas/";
        /// <summary>
        /// Name of the first room's floor object; material records and renderers are looked up by
        /// it.
        /// </summary>
        private const string Floor = "0Room0_Floor";
        /// <summary>
        /// Undo and Redo buttons on the floor-tile panel's top bar; each click steps back or
        /// forward over one change.
        /// </summary>
        private const string Undo = Canvas + "UIComm/FloorTile/m_top/chexiao";
        private const string Redo = Canvas + "UIComm/FloorTile/m_top/huifu";
        /// <summary>
        /// Shared with every test in the collection, so the state a test leaves is what the next
        /// one starts from.
        /// </summary>
        private readonly ProgramFixture program;

        public FinishTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>Leaves hard-decoration mode through the panel's close button, as a user does.</summary>
        public void Dispose()
        {
            // Find returns null once the panel is closed, so the button is clicked only while it
            // is open.
            if (GameObject.Find(Canvas + "UIHardFitting") != null)
            {
                program.Run("click " + Canvas + "UIHardFitting/close");
            }
        }

        /// <summary>
        /// A fresh plan (the clear-scene button and its confirm) with one 4 x 3 m room, or two rooms
        /// split at x = 2, whose walls are added as a reopened plan adds them (DrawHouseUnit).
        /// </summary>
        private void DrawRoom(bool twoRooms = false)
        {
            // The clear button and its confirm are clicked only when Clean.AliveHouse() returns
            // false.
            if (!Clean.AliveHouse())
            {
                program.Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/cleans/Pnl/canvasBtn");
                program.Run("click UIRoot/Canvas/UICommonTips/bg/btns/btn1");
            }
            // Later asserts compare texture names with floorTex, so it must be loaded first.
            Assert.True(program.RunUntil(() => Singleton<DHConfig>.Instance.floorTex != null), "no default floor texture");
            // p[0] to p[3] are the corners of the 4 x 3 rectangle; p[4] and p[5] are the ends of
            // the dividing wall at x = 2.
            Vector2[] p = { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(0, 3), new Vector2(2, 0), new Vector2(2, 3) };
            List<AnalyticGeometry2D.Edge> edges = new List<AnalyticGeometry2D.Edge>();
            for (int i = 0; i < (twoRooms ? 5 : 4); i++)
            {
                // For i = 0 to 3 the side runs from p[i] to p[(i + 1) % 4], so i = 3 closes (0, 3)
                // to (0, 0); with two rooms, i = 4 adds the wall from (2, 0) to (2, 3).
                Vector2 a = p[i], b = i < 4 ? p[(i + 1) % 4] : p[5];
                edges.Add(new DHEdge(new DHPoint(a.x, a.y), new DHPoint(b.x, b.y), DHConfig.wallWidth, DHConfig.WallHeight, EnumList.IsWall.commWall));
            }
            DrawHouseUnit.Instance.AddEdges(edges, null);
            // Rooms and floors exist only after CalcHouse; the two frames let their objects
            // appear.
            DrawHouseUnit.Instance.CalcHouse();
            program.Run("frames 2");
        }

        /// <summary>
        /// The main menu's hard-decoration button, clicked; it lists the finishes catalogue (硬装)
        /// with no further click.
        /// </summary>
        private void EnterHardDecoration()
        {
            // An open panel is closed first, so the menu button always enters the mode afresh.
            if (GameObject.Find(Canvas + "UIHardFitting") != null)
            {
                program.Run("click " + Canvas + "UIHardFitting/close");
            }
            program.Click(Canvas + "UIMain/bg/dingzhi/Pnl/list/YingZhuang");
            // The listed tile GD0000000301 shows that the catalogue has loaded.
            Assert.True(program.RunUntil(() => GameObject.Find(Canvas + "UISliderPanel/list/Viewport/Content/GD0000000301") != null), "the tile is not listed");
        }

        /// <summary>Clicks a tile in the catalogue and waits until its picture is on the cursor.</summary>
        private void PickTile(string id = "GD0000000301")
        {
            // Each pick gets its own copy of the picture.
            Texture former = HouseDeco.tmpTex;
            program.Run("click " + Canvas + "UISliderPanel/list/Viewport/Content/" + id);
            // Comparing with the former reference makes a second pick of the same id wait for its
            // new copy; the name check ties it to the requested id.
            Assert.True(program.RunUntil(() => HouseDeco.tmpTex != former && HouseDeco.tmpTex.name == id), "the tile was not picked up");
        }

        /// <summary>Puts the mouse on world point p, which no panel may cover.</summary>
        private void MouseAt(Vector3 p)
        {
            Vector3 at = Camera.main.WorldToScreenPoint(p);
            // Screen coordinates are truncated to whole pixels for the mouse command.
            program.Run("mouse " + (int)at.x + " " + (int)at.y);
            Assert.False(ShareFunction.CursorOnGUI, "a panel covers " + p);
        }

        private void ClickAt(Vector3 p)
        {
            MouseAt(p);
            program.Run("down 0");
            program.Run("up 0");
            // One frame lets the click be handled before the caller checks anything.
            program.Run("frames 1");
        }

        /// <summary>Picks the tile from the catalogue and puts it down on the room's floor.</summary>
        private void PaintFloorWithTile()
        {
            PickTile();
            MouseOnFloor();
            program.Run("down 0");
            program.Run("up 0");
        }

        /// <summary>Puts the mouse on a point of the floor that no panel or label covers.</summary>
        private void MouseOnFloor()
        {
            // Four points inside the 4 x 3 room, clear of its centre, tried in order; when all are
            // covered, the mouse stays on the last one and nothing fails here.
            foreach (Vector3 p in new[] { new Vector3(1f, 0f, 0.8f), new Vector3(3f, 0f, 2.2f), new Vector3(1f, 0f, 2.2f), new Vector3(3f, 0f, 0.8f) })
            {
                Vector3 at = Camera.main.WorldToScreenPoint(p);
                program.Run("mouse " + (int)at.x + " " + (int)at.y);
                if (!ShareFunction.CursorOnGUI)
                {
                    return;
                }
            }
        }

        private static Texture FloorTexture()
        {
            return GameObject.Find(Floor).GetComponent<MeshRenderer>().material.mainTexture;
        }

        [Fact]
        public void HardDecorationModeIsEnteredAndLeft()
        {
            DrawRoom();
            EnterHardDecoration();
            // Entering sets both the main state and the pay project to YingZhuang.
            Assert.Equal(EnumList.MainState.YingZhuang, EnumList.m_mainState);
            Assert.Equal(EnumList.PayProjec.YingZhuang, EnumList.payProject);
            Assert.NotNull(GameObject.Find(Canvas + "UIHardFitting/content1/161"));

            program.Run("click " + Canvas + "UIHardFitting/close");
            // Closing resets the pay project to NONE and leaves the YingZhuang state.
            Assert.Equal(EnumList.PayProjec.NONE, EnumList.payProject);
            Assert.NotEqual(EnumList.MainState.YingZhuang, EnumList.m_mainState);
            Assert.Null(GameObject.Find(Canvas + "UIHardFitting"));
        }

        [Fact]
        public void CatalogueTileIsLaidOnTheFloor()
        {
            DrawRoom();
            EnterHardDecoration();
            PaintFloorWithTile();
            MatInfoEx info = MatsUtil.Instance.Get(Floor);
            // The record, the loaded texture and the renderer must all agree on the one tile.
            Assert.Equal(new[] { "GD0000000301" }, info.matUVInfo.mainTexIds);
            Assert.Equal("GD0000000301", info.texs[0].name);
            Assert.Same(info.MainTex, FloorTexture());
            // The default floor shares the tile's picture and keeps its own name.
            Assert.Equal(Singleton<DHConfig>.Instance.defaultFloorID, Singleton<DHConfig>.Instance.floorTex.name);
        }

        [Fact]
        public void TileIsLaidOnAWallFaceIn3D()
        {
            DrawRoom();
            EnterHardDecoration();
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/3D on");
            // Thirty frames let the camera settle in the 3D view.
            program.Run("frames 30");
            // The far wall's face, at a point that no panel covers.
            const string wall = "0Room0wall3";
            bool onWall = false;
            string mouse = null;
            // Scans x from 0.5 to 3.5 along the far wall at height 1.5, just in front of the wall
            // line z = 3, stopping at the first point with no panel over it whose ray hits the
            // wall's collider; mouse keeps that point's command.
            for (float x = 0.5f; x < 4f && !onWall; x += 0.5f)
            {
                Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(x, 1.5f, 2.85f));
                mouse = "mouse " + (int)at.x + " " + (int)at.y;
                program.Run(mouse);
                RaycastHit hit;
                onWall = !ShareFunction.CursorOnGUI && Physics.Raycast(Camera.main.ScreenPointToRay(at), out hit, Mathf.Infinity, Camera.main.cullingMask) && hit.collider.name == wall;
            }
            Assert.True(onWall, "no free point on the wall");
            // Picked from the list, the tile is brought back to that point.
            PickTile();
            // Clicking the catalogue moved the mouse, so it is put back on the wall point first.
            program.Run(mouse);
            program.Run("down 0");
            program.Run("up 0");
            MatInfoEx info = MatsUtil.Instance.Get(wall);
            Assert.Equal("GD0000000301", info.texs[0].name);
            Assert.Same(info.MainTex, GameObject.Find(wall).GetComponent<MeshRenderer>().material.mainTexture);
        }

        [Fact]
        public void TileDroppedOffTheHouseIsSpent()
        {
            DrawRoom();
            EnterHardDecoration();
            Texture former = FloorTexture();
            PickTile();
            // A point of the ground beside the house that no panel covers.
            foreach (Vector3 p in new[] { new Vector3(-3f, 0f, -2f), new Vector3(7f, 0f, -2f), new Vector3(7f, 0f, 5f) })
            {
                Vector3 at = Camera.main.WorldToScreenPoint(p);
                program.Run("mouse " + (int)at.x + " " + (int)at.y);
                if (!ShareFunction.CursorOnGUI)
                {
                    break;
                }
            }
            Assert.False(ShareFunction.CursorOnGUI, "no free point beside the house");
            program.Run("down 0");
            program.Run("up 0");
            // A second click on the floor shows that the tile was spent: the floor keeps its
            // former texture.
            MouseOnFloor();
            program.Run("down 0");
            program.Run("up 0");
            Assert.Same(former, FloorTexture());
        }

        [Fact]
        public void UndoOfALaidTileBringsBackTheFormerFinish()
        {
            DrawRoom();
            EnterHardDecoration();
            MatInfoEx before = MatsUtil.Instance.Get(Floor);
            Texture former = FloorTexture();
            PaintFloorWithTile();
            Assert.NotSame(former, FloorTexture());

            program.Run("click " + Undo);
            // Undo must put back the very same record object, not an equal copy.
            Assert.Same(before, MatsUtil.Instance.Get(Floor));
            Assert.Equal(Singleton<DHConfig>.Instance.floorTex.name, MatsUtil.Instance.Get(Floor).texs[0].name);
            Assert.Same(before.MainTex, FloorTexture());
        }

        [Fact]
        public void TileOffsetAngleGroutAndAlignmentAreSetUndoneAndRedone()
        {
            DrawRoom();
            EnterHardDecoration();
            PaintFloorWithTile();
            // A second click on the tiled floor opens the region settings panel.
            MouseOnFloor();
            program.Run("down 0");
            program.Run("up 0");
            string panel = Canvas + "UIRegionalSetting/bg/";
            Assert.True(GameObject.Find(panel + "top") != null, "the grout row is hidden for a tile");
            // set is read again after the edits, undos and redos, so these must change this object
            // in place.
            MatUVInfo set = MatsUtil.Instance.Get(Floor).matUVInfo;
            Vector2[] uv = GameObject.Find(Floor).GetComponent<MeshFilter>().mesh.uv;
            var first = (set.ofstX, set.ofstY, set.angle, set.lineWidth, set.aliType);

            // Five edits: x offset, y offset, angle, grout width, and alignment option #4
            // (CenterCenter); hence five undos and five redos below.
            program.Run("type " + panel + "x/InputField 300");
            program.Run("type " + panel + "y/InputField 200");
            program.Run("type " + panel + "angle/InputField 45");
            program.Run("type " + panel + "top/widthInput 5");
            program.Hover(panel + "dropDown");
            program.Run("click " + panel + "dropDown/panel/gridLayoutContent/#4");
            var last = (300f, 200f, 45f, 5f, EnumList.AlignmentType.CenterCenter);
            Assert.Equal(last, (set.ofstX, set.ofstY, set.angle, set.lineWidth, set.aliType));
            // Changing the settings must rebuild the floor mesh's UVs.
            Assert.NotEqual(uv, GameObject.Find(Floor).GetComponent<MeshFilter>().mesh.uv);

            for (int i = 0; i < 5; i++)
            {
                program.Run("click " + Undo);
            }
            Assert.Equal(first, (set.ofstX, set.ofstY, set.angle, set.lineWidth, set.aliType));
            Assert.Equal(uv, GameObject.Find(Floor).GetComponent<MeshFilter>().mesh.uv);
            // The panel's x field follows the undo as well.
            Assert.Equal("0", GameObject.Find(panel + "x/InputField").GetComponent<InputField>().text);
            for (int i = 0; i < 5; i++)
            {
                program.Run("click " + Redo);
            }
            Assert.Equal(last, (set.ofstX, set.ofstY, set.angle, set.lineWidth, set.aliType));
        }

        [Fact]
        public void SchemeLaysAMultiTilePatternFromTheServedTiles()
        {
            DrawRoom();
            EnterHardDecoration();
            // The tabs can be clicked only once DownYZGoods.canClick is set.
            Assert.True(program.RunUntil(() => DownYZGoods.canClick), "the catalogue tabs are not in");
            program.Run("click " + Canvas + "UIHardFitting/button2");
            program.Run("wait " + Canvas + "UIProgramme/bg/list/Viewport/Content/double/#4");
            // 间隔铺 (JianGePu): rows of two tiles in turn.
            string pattern = Canvas + "UIProgramme/bg/list/Viewport/Content/double/#4";
            Assert.Equal("间隔铺", Host.Program.Find(pattern + "/Background/Label").GetComponent<Text>().text);
            // It lies below the list's fold: the wheel over the list brings it up.
            program.Hover(Canvas + "UIProgramme/bg/list/Viewport/Content/single/#0");
            // Hovering the list first sends the wheel to it, scrolling the pattern into view
            // before the click.
            program.Run("wheel -300");
            program.Run("click " + pattern);
            // A picked pattern puts a TL-prefixed picture on the cursor.
            Assert.True(program.RunUntil(() => HouseDeco.tmpTex != null && HouseDeco.tmpTex.name.StartsWith("TL")), "the pattern's tiles did not come");
            // The two tiles are fetched side by side.
            program.Run("frames 10");
            MouseOnFloor();
            program.Run("down 0");
            program.Run("up 0");
            MatInfoEx info = MatsUtil.Instance.Get(Floor);
            Assert.Equal(EnumList.ProgramMapType.JianGePu, info.matUVInfo.programMapType);
            Assert.Equal(new[] { "TL0000004253", "TL0000004257" }, info.matUVInfo.mainTexIds);
            // One repeat: a row of each tile (32 px), composed from the served pictures.
            Texture2D cell = (Texture2D)info.MainTex;
            // A 32 x 64 cell holds two 32-pixel rows, so pixel (16, 16) comes from the first tile
            // and (16, 48) from the second; the last assert makes sure the two tiles differ, so
            // the order is really checked.
            Assert.Equal(new[] { 32, 64 }, new[] { cell.width, cell.height });
            Assert.Same(cell, FloorTexture());
            Assert.Equal(((Texture2D)info.texs[0]).GetPixel(16, 16), cell.GetPixel(16, 16));
            Assert.Equal(((Texture2D)info.texs[1]).GetPixel(16, 16), cell.GetPixel(16, 48));
            Assert.NotEqual(cell.GetPixel(16, 16), cell.GetPixel(16, 48));
        }

        [Fact]
        public void TileCellListsTheServedFinishesAndTakesOne()
        {
            DrawRoom();
            EnterHardDecoration();
            PaintFloorWithTile();
            MouseOnFloor();
            program.Run("down 0");
            program.Run("up 0");
            // The first grid cell's button opens the list of materials for that tile cell.
            program.Run("click " + Canvas + "UIRegionalSetting/bg/grid/#0/Btn");
            string list = Canvas + "UIStyleMaterial/bg/list/Viewport/Content/";
            // Waits until the wallpaper's thumbnail has loaded, not just until its item exists.
            Assert.True(program.RunUntil(() => GameObject.Find(list + "GD0000000302/img")?.GetComponent<RawImage>().texture != null), "the wallpaper is not listed");
            Assert.NotNull(GameObject.Find(list + "GD0000000301"));
            // Both tiles fit on one page of the list.
            Assert.Equal("1/1页", Host.Program.Find(Canvas + "UIStyleMaterial/bg/page/#0/page").GetComponent<Text>().text);

            program.Run("click " + list + "GD0000000302");
            Assert.Equal(new[] { "GD0000000302" }, MatsUtil.Instance.Get(Floor).matUVInfo.mainTexIds);
            program.Run("click " + Canvas + "UIStyleMaterial/bg/close");
            Assert.Null(GameObject.Find(Canvas + "UIStyleMaterial"));
        }

        [Fact]
        public void FloorSplitInTheRegionEditorTakesATileARegionAndIsReopened()
        {
            DrawRoom();
            EnterHardDecoration();
            // Saved to check that leaving the editor restores the camera mask and leaves the
            // floor's own finish alone.
            int mask = Camera.main.cullingMask;
            Texture floor = FloorTexture();
            // The floor's tool box, then its 2D edit.
            EditInTwoD(MouseOnFloor);
            EditRegion region = EditRegion.curEditRg;
            Assert.NotNull(region);
            // While editing, the camera renders only the edit-region layer.
            Assert.Equal(1 << LyMgr.L_EditRegion, Camera.main.cullingMask);

            // A rectangle in the left of the floor (the edit copy lies round the origin).
            program.Run("click " + Canvas + "UIComm/FloorTile/m_top/rectangle");
            // Two corner clicks draw a rectangle; the count of 2 is the rest of the floor (plane
            // 0) plus the rectangle (plane 1).
            ClickAt(new Vector3(-1.5f, 0f, -1.2f));
            ClickAt(new Vector3(-0.6f, 0f, 1.2f));
            Assert.Equal(2, region.planeObjs.Count);
            // SPACE ends the rectangles, so the clicks below only lay tiles.
            program.Run("key Space");
            string outer = Floor + "_ER_Plane_0", inner = Floor + "_ER_Plane_1";
            PickTile();
            // GD0000000301 goes into the outer region at (1.5, -1), TL0000004754 into the
            // rectangle at (-1, 0).
            ClickAt(new Vector3(1.5f, 0f, -1f));
            PickTile("TL0000004754");
            ClickAt(new Vector3(-1f, 0f, 0f));

            program.Run("click UIRoot/TopCanvas/EditorBtn");
            Assert.Null(EditRegion.curEditRg);
            Assert.Equal(mask, Camera.main.cullingMask);
            Assert.Equal("GD0000000301", MatsUtil.Instance.Get(outer).texs[0].name);
            Assert.Equal("TL0000004754", MatsUtil.Instance.Get(inner).texs[0].name);
            // The regions lie back on the floor, the inner one over x 0.5 .. 1.4; the floor keeps its finish.
            Bounds b = GameObject.Find(inner).GetComponent<MeshRenderer>().bounds;
            // The edit copy is centred on the origin and the floor's centre is (2, 1.5): x -1.5 ..
            // -0.6 moves to 0.5 .. 1.4, centre 0.95; z -1.2 .. 1.2 moves to 0.3 .. 2.7, centre
            // 1.5; checked to one decimal.
            Assert.Equal(0.95f, b.center.x, 1);
            Assert.Equal(1.5f, b.center.z, 1);
            Assert.Equal(LyMgr.L_FloorLayer, GameObject.Find(inner).layer);
            Assert.Same(floor, FloorTexture());

            // The inner region's own 2D button reopens the floor's regions; a third is added.
            EditInTwoD(() => MouseAt(new Vector3(0.95f, 0f, 1.5f)));
            // Reopening reuses the same EditRegion object, so its plane list keeps growing.
            Assert.Same(region, EditRegion.curEditRg);
            program.Run("click " + Canvas + "UIComm/FloorTile/m_top/rectangle");
            ClickAt(new Vector3(0.6f, 0f, -1.2f));
            ClickAt(new Vector3(1.5f, 0f, 1.2f));
            Assert.Equal(3, region.planeObjs.Count);
            program.Run("click UIRoot/TopCanvas/EditorBtn");
            Assert.Null(EditRegion.curEditRg);
        }

        /// <summary>In the 3D view, the tool box of the surface under the mouse, then its 2D edit.</summary>
        private void EditInTwoD(System.Action mouseOnSurface)
        {
            // Toggling 2D and then 3D makes a fresh switch to the 3D view; the wait lasts until
            // the camera has stopped animating and is perspective.
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/2D on");
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/3D on");
            Assert.True(program.RunUntil(() => !Cam.InAnimation && !Camera.main.orthographic), "no 3D view");
            mouseOnSurface();
            program.Run("down 0");
            program.Run("up 0");
            program.Run("wait " + Canvas + "UITools/Bg/#0");
            // The label check makes sure the first tool is the 2D one before clicking it; thirty
            // frames let the 2D edit open.
            Assert.Equal("2D", Host.Program.Find(Canvas + "UITools/Bg/#0").GetComponent<Text>().text);
            program.Run("click " + Canvas + "UITools/Bg/#0");
            program.Run("frames 30");
        }

        [Fact]
        public void TileOnOneFloorLeavesTheOtherRoomsFloor()
        {
            DrawRoom(true);
            Assert.Equal(2, DrawHouseUnit.Instance.regions.Count);
            EnterHardDecoration();
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/3D on");
            // The floors are tiled from the 2D view, reached after leaving 3D.
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/2D on");
            Assert.True(program.RunUntil(() => !Cam.InAnimation && EnumList.viewMode == EnumList.ViewType.TwoD), "no 2D view");
            List<GameObject> floors = new List<GameObject>(CreateHouse.floorObjs.Values);
            Assert.Equal(2, floors.Count);
            // Textures captured per index, in the same order as floors.
            Texture[] before = floors.ConvertAll(f => f.GetComponent<MeshRenderer>().material.mainTexture).ToArray();
            PaintFloorWithTile();
            int laid = floors.FindIndex(f => MatsUtil.Instance.Get(f.name)?.texs[0].name == "GD0000000301");
            Assert.True(laid >= 0, "no floor took the tile");
            Assert.NotSame(before[laid], floors[laid].GetComponent<MeshRenderer>().material.mainTexture);
            // With exactly two floors, 1 - laid is the other one, which must keep its own texture.
            Assert.Same(before[1 - laid], floors[1 - laid].GetComponent<MeshRenderer>().material.mainTexture);
        }
    }
}
