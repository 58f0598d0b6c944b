/*
 * Drives the running program through the shared xUnit fixture to check the catalogue end to end.
 * Each step is a UI path given to program.Click or a text command ("type", "toggle", "mouse",
 * "down", "up", "frames") sent with program.Run, and program.RunUntil waits for a condition. Tests
 * in the "Program" collection share one scene, so most tests first rebuild it: FreshPlan clears it
 * and loads a template house, and OpenLibrary opens the goods panel. Place then searches a goods,
 * clicks its cell and puts the following model down at a FreeSpot. Select clicks a placed model,
 * which opens the property panel and tool bar, so it must run before any Tool button click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>
    /// The catalogue: the category menu, goods lists with paging, brand hall, search and
    /// recommendations; placing, selecting, editing, copying, deleting and undoing furniture;
    /// favourites and usage records.
    /// </summary>
    [Collection("Program")]
    public class CatalogueTests
    {
        /// <summary>
        /// Path prefixes end in '/' so child names can be appended directly. Slider resolves to
        /// "UIRoot/Canvas/UIMain/bg/panel/UICommSliderPanel/".
        /// </summary>
        private const string Main = "UIRoot/Canvas/UIMain/bg/";
        private const string Slider = Main + "panel/UICommSliderPanel/";
        private const string Tool = "UIRoot/Canvas/UIComm/ProductTool/";
        /// <summary>
        /// The collection fixture: one program instance whose scene state carries from test to
        /// test.
        /// </summary>
        private readonly ProgramFixture program;

        public CatalogueTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void MenuAndBrandLabelsAreBuiltFromTheServerAtStart()
        {
            // No clicks come before these checks, so the menu must already exist once startup has
            // finished.
            Transform menu = Find(Main + "modelObj").transform;
            // The paths show the nesting: first level "1" holds the second-level panel "1" with
            // entry "12", which holds the third-level panel "erjiPlane11" with entry "111".
            Assert.Equal("家具", menu.Find("1/Text").GetComponent<Text>().text);
            Assert.Equal("卧室", menu.Find("1/1/Viewport/Content/12/Text").GetComponent<Text>().text);
            Assert.Equal("沙发", menu.Find("1/1/Viewport/Content/erjiPlane11/Viewport/Content/111/Text").GetComponent<Text>().text);
            // Only entries that came in the menu data are built, so there is no child named "16".
            Assert.Null(menu.Find("16"));
            Assert.Equal("臻品家居", Find(Main + "panel/panel_4/panel_0/obj/1").GetComponent<Text>().text);
        }

        [Fact]
        public void CategoryButtonsListTheirGoodsWithTheLevelBelow()
        {
            OpenLibrary();
            Click(Main + "modelObj/1");
            // Category 1 has seven goods, which fit on one page, hence "1/1页" below.
            Assert.True(program.RunUntil(() => Cells(Slider).Count == 7), string.Join(",", Cells(Slider)));
            Assert.Equal("1/1页", Find(Slider + "page/pageItem(Clone)/page").GetComponent<Text>().text);
            // The second and third levels show while the pointer is over the first.
            program.Hover(Main + "modelObj/1");
            // One frame lets the hover open the lower levels so that entry 111 exists and can be
            // clicked.
            program.Run("frames 1");
            Click(Main + "modelObj/1/1/Viewport/Content/erjiPlane11/Viewport/Content/111");
            // Entry 111 narrows the list to the two goods of that third level.
            Assert.True(program.RunUntil(() => Cells(Slider).SequenceEqual(new[] { "GD0000000101", "GD0000000106" })), string.Join(",", Cells(Slider)));
        }

        [Fact]
        public void AStyleChosenUnderTheStyleButtonNarrowsTheCategorysGoods()
        {
            OpenLibrary();
            Click(Main + "modelObj/1");
            Assert.True(program.RunUntil(() => Cells(Slider).Count == 7), string.Join(",", Cells(Slider)));
            // Hovering opens the dropdown's Template list so that its item "2" can be clicked.
            program.Hover(Slider + "style");
            Click(Slider + "style/Template/Viewport/Content/2");
            Assert.Equal("北欧", Text(Slider + "style/Label"));
            // Style 2 together with category 1 leaves only goods 102 and 106.
            Assert.True(program.RunUntil(() => Cells(Slider).SequenceEqual(new[] { "GD0000000102", "GD0000000106" })), string.Join(",", Cells(Slider)));
        }

        [Fact]
        public void SearchListsGoodsByNameAndTipsOnEmptyOrNoMatch()
        {
            OpenLibrary();
            program.Run("type " + Slider + "search 沙发");
            Click(Slider + "searchBtn");
            Assert.True(program.RunUntil(() => Cells(Slider).SequenceEqual(new[] { "GD0000000101", "GD0000000106" })));
            // "type" with no text clears the field, so the search runs on an empty string.
            program.Run("type " + Slider + "search");
            Click(Slider + "searchBtn");
            // The empty-input tip is read straight after the click without waiting.
            Assert.Equal("请输入搜索内容", Tip());
            program.Run("type " + Slider + "search 不存在的商品");
            Click(Slider + "searchBtn");
            // The no-match tip may need more frames, so it is awaited.
            Assert.True(program.RunUntil(() => Tip() == "暂无商品"));
        }

        [Fact]
        public void BrandHallPagesThroughABrandsGoodsAndStopsAtTheLastPage()
        {
            EnsureHouse();
            program.Run("toggle " + Main + "togg/toggle4 on");
            string list = Main + "panel/panel_4/";
            // Brand cells carry no DownOBJBtn, so Cells is called with goods false to list them.
            Assert.True(program.RunUntil(() => Cells(list, false).Contains("1")));
            Click(list + "list/Viewport/Content/1");
            string page = list + "bottom/pageItem(Clone)/";
            // A full page holds 12 cells, and this brand's goods span two pages.
            Assert.True(program.RunUntil(() => Text(page + "page") == "1/2页" && Cells(list).Count == 12), Text(page + "page"));
            Click(page + "next");
            // The last page holds the remainder, fewer than 12.
            Assert.True(program.RunUntil(() => Text(page + "page") == "2/2页" && Cells(list).Count < 12), Text(page + "page"));
            Click(page + "next");
            // Ten frames give a second "next" on the last page time to act; the page must still
            // read "2/2页".
            program.Run("frames 10");
            Assert.Equal("2/2页", Text(page + "page"));
        }

        [Fact]
        public void BrandSearchListsTheBrandsWhoseNameHoldsTheText()
        {
            EnsureHouse();
            // Turning the toggle off and then on reopens the panel, so its brand list is rebuilt
            // whatever an earlier test left behind.
            program.Run("toggle " + Main + "togg/toggle4 off");
            program.Run("toggle " + Main + "togg/toggle4 on");
            string list = Main + "panel/panel_4/";
            Assert.True(program.RunUntil(() => Cells(list, false).SequenceEqual(new[] { "1", "2" })), string.Join(",", Cells(list, false)));
            program.Run("type " + list + "search 木语");
            Click(list + "searchBtn");
            // Only brand 2's name contains "木语".
            Assert.True(program.RunUntil(() => Cells(list, false).SequenceEqual(new[] { "2" })), string.Join(",", Cells(list, false)));
        }

        [Fact]
        public void CombinationLibraryListsALabelsPackagesAndPlacesOne()
        {
            FreshPlan();
            // Off then on reopens the combination library so it lists afresh.
            program.Run("toggle " + Main + "togg/toggle3 off");
            program.Run("toggle " + Main + "togg/toggle3 on");
            Transform menu = Find(Main + "combinationObj").transform;
            Assert.Equal("客厅", menu.Find("810/Text").GetComponent<Text>().text);
            // Opening the library alone lists both packages, before any label is chosen.
            Assert.True(program.RunUntil(() => Cells(Slider).SequenceEqual(new[] { "GP0000000801", "GP0000000802" })), string.Join(",", Cells(Slider)));
            program.Hover(Main + "combinationObj/810");
            // One frame lets the hover unfold label 810's sub-list.
            program.Run("frames 1");
            Click(Main + "combinationObj/810/810/Viewport/Content/8101");
            Assert.True(program.RunUntil(() => Cells(Slider).SequenceEqual(new[] { "GP0000000801" })), string.Join(",", Cells(Slider)));
            Click(Slider + "list/Viewport/Content/GP0000000801");
            // A package, like a single goods, starts following the pointer with DowningMoveCtr.obj
            // tagged "model".
            Assert.True(program.RunUntil(() => DowningMoveCtr.follow && DowningMoveCtr.obj != null && DowningMoveCtr.obj.CompareTag("model")));
            GameObject package = DowningMoveCtr.obj;
            // The area is the 4 x 3 room kept at least 0.6 from each wall, with y 0 so the point
            // lies on the floor.
            Vector3 at = FreeSpot(new Vector3(0.6f, 0, 0.6f), new Vector3(3.4f, 0, 2.4f));
            Mouse(at);
            // Pressing and releasing the left button puts the package down and ends the following.
            program.Run("down 0");
            program.Run("up 0");
            Assert.False(DowningMoveCtr.follow);
            // The model's name ends with "&" and the last digits of the package id, 801 for
            // GP0000000801.
            Assert.EndsWith("&801", package.name);
            // Only x and z of the target are compared, because the model sits on the floor at y 0.
            Assert.True(Vector3.Distance(new Vector3(at.x, 0, at.z), package.transform.position) < 0.01f, package.transform.position.ToString());
        }

        [Fact]
        public void PlacingAGoodsPutsItsModelOnTheFloorWhereClicked()
        {
            Vector3 at;
            GameObject model = Place("布艺沙发", "GD0000000101", out at);
            // The suffix is the goods id's tail: "GD0000000101" gives "&101".
            Assert.EndsWith("&101", model.name);
            Assert.NotNull(model.GetComponent<TuoDongFloor>());
            Assert.Equal(LyMgr.L_Jiaju_floor, model.layer);
            Assert.True(Vector3.Distance(new Vector3(at.x, 0, at.z), model.transform.position) < 0.01f, model.transform.position.ToString());
            // countDic is keyed by that short id, so one placement makes countDic["101"] equal 1.
            Assert.Equal(1, BuildAsset.countDic["101"]);
        }

        [Fact]
        public void AGoodsWithoutModelFilePlacesNothing()
        {
            FreshPlan();
            OpenLibrary();
            program.Run("type " + Slider + "search 床头柜");
            Click(Slider + "searchBtn");
            Assert.True(program.RunUntil(() => Cells(Slider).Contains("GD0000000107")));
            Click(Slider + "list/Viewport/Content/GD0000000107");
            // Sixty frames give a load time to show up; with no model file nothing may be placed
            // or follow the pointer.
            program.Run("frames 60");
            Assert.Empty(Placed());
            Assert.False(DowningMoveCtr.follow && DowningMoveCtr.obj != null);
        }

        [Fact]
        public void SelectingOpensThePropertyPanelWhoseTypedSizesScaleWithinTheirRange()
        {
            Vector3 at;
            GameObject model = Place("布艺沙发", "GD0000000101", out at);
            Select(model);
            Assert.Equal("布艺沙发", Text("UIRoot/Canvas/UIProduct/bg/m_name"));
            // Find takes the path without its trailing '/'.
            Assert.True(Find(Tool.TrimEnd('/')).activeSelf);
            program.Run("type UIRoot/Canvas/UIProduct/bg/width/InputField 1500");
            // The expected scale follows width/1000: 1500 gives 1.5.
            Assert.Equal(1.5f, model.transform.localScale.x, 3);
            program.Run("type UIRoot/Canvas/UIProduct/bg/width/InputField 9000");
            // A width above the range is written back as 2000, the top of the range, and scales to
            // 2.0.
            Assert.Equal("2000", Find("UIRoot/Canvas/UIProduct/bg/width/InputField").GetComponent<InputField>().text);
            Assert.Equal(2f, model.transform.localScale.x, 3);
        }

        [Fact]
        public void AClearedSizeFieldKeepsTheSize()
        {
            Vector3 at;
            GameObject model = Place("布艺沙发", "GD0000000101", out at);
            Select(model);
            program.Run("type UIRoot/Canvas/UIProduct/bg/width/InputField 1500");
            program.Run("type UIRoot/Canvas/UIProduct/bg/width/InputField");
            // Clearing the field puts the last width back in the text and leaves the scale alone.
            Assert.Equal("1500", Find("UIRoot/Canvas/UIProduct/bg/width/InputField").GetComponent<InputField>().text);
            Assert.Equal(1.5f, model.transform.localScale.x, 3);
        }

        [Fact]
        public void RecommendedSlotsOfThePanelHoldRecommendedGoods()
        {
            Vector3 at;
            Select(Place("布艺沙发", "GD0000000101", out at));
            Transform grid = Find("UIRoot/Canvas/UIProduct/bg/gridContent").transform;
            // Recommended slots fill after a load, so the first slot's activation is awaited.
            Assert.True(program.RunUntil(() => grid.GetChild(0).gameObject.activeSelf));
            Assert.Equal("GD0000000101", grid.GetChild(0).name);
            // The recommended goods equals the one selected, yet its button is not marked on.
            Assert.False(grid.GetChild(0).GetComponent<DownOBJBtn>().m_ison);
        }

        [Fact]
        public void TheLastRecommendedGoodsFillsASlotToo()
        {
            Vector3 at;
            Select(Place("布艺沙发", "GD0000000101", out at));
            Transform grid = Find("UIRoot/Canvas/UIProduct/bg/gridContent").transform;
            // With 101 in slot 0, goods 106 must reach slot 2, the last one recommended.
            Assert.True(program.RunUntil(() => grid.GetChild(2).gameObject.activeSelf), "the last recommended goods was not shown");
            Assert.Equal("GD0000000106", grid.GetChild(2).name);
        }

        [Fact]
        public void RotateButtonTurnsAndUndoRedoReplayIt()
        {
            Vector3 at;
            GameObject model = Place("布艺沙发", "GD0000000101", out at);
            Select(model);
            Click(Tool + "XuanZhuan");
            // One click of XuanZhuan turns the model 90 degrees about y.
            Assert.Equal(90f, model.transform.eulerAngles.y, 1);
            // The tool bar's chexiao button undoes the turn and huifu redoes it.
            Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/chexiao");
            Assert.Equal(0f, model.transform.eulerAngles.y, 1);
            Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/huifu");
            Assert.Equal(90f, model.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void TheGizmoTurnsAndLiftsAGoodAndAnotherIsSelectedAfter()
        {
            Vector3 at;
            GameObject model = Place("布艺沙发", "GD0000000101", out at);
            // Passing model as besides keeps the plan and puts the bed more than 2 from the sofa.
            GameObject other = Place("双人床", "GD0000000103", out at, model);
            Select(model);
            // The turning knob is dragged round the model: the model then faces the pointer.
            Vector3 c = model.transform.position;
            // The target lies within 1.5 of the centre in x and z but more than 1 from it, so the
            // drag gives a clear direction.
            Vector3 to = FreeSpot(c - new Vector3(1.5f, 0, 1.5f), c + new Vector3(1.5f, 0, 1.5f), p => Vector3.Distance(p, c) > 1f);
            Drag(GameObject.Find("GameTool/R").transform.position, to);
            // The tolerance is 5.5 degrees because the pointer is only placed on a 0.1 grid.
            Assert.True(Vector3.Angle(model.transform.forward, to - c) < 5.5f, model.transform.eulerAngles + " " + (to - c));
            // In 3D, the good still selected, the lifting knob is dragged up the screen.
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/3D on");
            // The gizmo's knobs move with the camera, so its animation must end before they are
            // read.
            program.RunUntil(() => !Cam.InAnimation);
            Vector3 y = GameObject.Find("GameTool/target/Y").transform.position;
            // Dragging up by the camera's world up vector should lift the model by that vector's y
            // part.
            Drag(y, y + Camera.main.transform.up);
            Assert.Equal(Camera.main.transform.up.y, model.transform.position.y, 1);
            // Back in 2D, clicking the bed must switch the panel from the sofa to it.
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/2D on");
            program.RunUntil(() => !Cam.InAnimation);
            Select(other);
            Assert.Equal("双人床", Text("UIRoot/Canvas/UIProduct/bg/m_name"));
        }

        [Fact]
        public void ReplaceLoadsThePickedGoodWhereTheSelectedOneStands()
        {
            Vector3 at;
            GameObject model = Place("布艺沙发", "GD0000000101", out at);
            Select(model);
            Click(Tool + "XuanZhuan");
            // The position is taken after the turn so both place and angle can be compared with
            // the new goods.
            Vector3 stood = model.transform.position;
            GameObject put = Replace();
            Assert.True(Vector3.Distance(stood, put.transform.position) < 0.01f, put.transform.position + " " + stood);
            // The new goods keeps the 90-degree turn of the goods it replaced.
            Assert.Equal(90f, put.transform.eulerAngles.y, 1);
            Assert.False(DowningMoveCtr.follow);
            // Replace mode ends once the new goods is down.
            Assert.Equal(FunctionInterFace.ModelTiHuan.close, FunctionInterFace.modelTiHuan);
        }

        /// <summary>Job: undo and redo of a replace take both goods as one step.</summary>
        [Fact]
        public void UndoAndRedoOfAReplaceSwapTheTwoGoods()
        {
            Vector3 at;
            GameObject model = Place("布艺沙发", "GD0000000101", out at);
            Select(model);
            GameObject put = Replace();
            Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/chexiao");
            // Single proves undo leaves exactly one active model, and Same proves it is the
            // original object.
            Assert.Same(model, Placed().Single());
            Assert.True(Vector3.Distance(new Vector3(at.x, 0, at.z), model.transform.position) < 0.01f, model.transform.position + " " + at);
            Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/huifu");
            // Redo shows the same object that the replace put down, not a new one.
            Assert.Same(put, Placed().Single());
        }

        [Fact]
        public void MaterialChooserOpensAKindAndLaysItsMaterialOnAPart()
        {
            Vector3 at;
            GameObject model = Place("布艺沙发", "GD0000000101", out at);
            Select(model);
            Click(Tool + "TiHuanMaterial");
            const string Panel = "UIRoot/Canvas/UITihuanMaterial/bg/";
            // The first active part in the part list is chosen.
            Transform part = Find(Panel + "parts/content").transform.Cast<Transform>().First(t => t.gameObject.activeSelf);
            Click(Panel + "parts/content/" + part.name);
            Click(Panel + "materialBtn");
            const string Kinds = "UIRoot/Canvas/UILoftMaterial/bg/list/Viewport/Content/";
            // Kind 1 counts as listed once its icon texture has loaded.
            Assert.True(program.RunUntil(() => GameObject.Find(Kinds + "1")?.GetComponent<UIMaterialItem>().img.texture != null), "no kind with its icon");
            Click(Kinds + "1");
            // Clicking kind 1 refills the same content with its materials, among them 301.
            Assert.True(program.RunUntil(() => GameObject.Find(Kinds + "301")?.GetComponent<UIMaterialItem>().img.texture != null), "the kind's materials are not listed");
            // The tile texture is kept so the model's renderers can be checked against it.
            Texture tile = Find(Kinds + "301").GetComponent<UIMaterialItem>().img.texture;
            Click(Kinds + "301");
            Click(Panel + "sure");
            Click(Panel + "close");
            // The model's own part wears it (the joined preview is hidden once closed).
            Assert.Contains(model.GetComponentsInChildren<MeshRenderer>(), r => r.sharedMaterial.mainTexture == tile);
        }

        [Fact]
        public void APictureHangsOnTheWallUnderThePointerInThePlan()
        {
            FreshPlan();
            OpenLibrary();
            program.Run("type " + Slider + "search 装饰画");
            Click(Slider + "searchBtn");
            Assert.True(program.RunUntil(() => Cells(Slider).Contains("GD0000000105")));
            Click(Slider + "list/Viewport/Content/GD0000000105");
            Assert.True(program.RunUntil(() => DowningMoveCtr.follow && DowningMoveCtr.obj != null && DowningMoveCtr.obj.CompareTag("model")));
            GameObject picture = DowningMoveCtr.obj;
            // The pointer is on the top wall's room half (the wall, 0.24 thick, runs along z 3).
            Vector3 wall = FreeSpot(new Vector3(1f, 0, 2.95f), new Vector3(3f, 0, 2.95f));
            Mouse(wall);
            // Two frames let the following picture reach the pointer before the click.
            program.Run("frames 2");
            program.Run("down 0");
            program.Run("up 0");
            BoxCollider box = picture.GetComponent<BoxCollider>();
            Assert.Equal(0f, picture.transform.eulerAngles.y, 1);
            // The box's back face, centre.z plus half size.z scaled, must reach z 2.88, that is 3
            // minus half the 0.24 wall.
            Assert.Equal(2.88f, picture.transform.position.z + (box.center.z + box.size.z / 2f) * picture.transform.localScale.z, 2);
            Assert.Equal(wall.x, picture.transform.position.x, 2);
            // A picture hangs above the floor, not at y 0.
            Assert.True(picture.transform.position.y > 0, picture.transform.position.ToString());
            Select(picture);
            Assert.Equal("装饰画", Text("UIRoot/Canvas/UIProduct/bg/m_name"));
        }

        [Fact]
        public void UndoOfAPlacementTakesTheModelAwayAndRedoBringsItBack()
        {
            Vector3 at;
            GameObject model = Place("布艺沙发", "GD0000000101", out at);
            Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/chexiao");
            // Undo hides the model (activeSelf false) and does not destroy it, so redo can show
            // the same object again.
            Assert.False(model.activeSelf);
            Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/huifu");
            Assert.True(model.activeSelf);
            Assert.True(Vector3.Distance(new Vector3(at.x, 0, at.z), model.transform.position) < 0.01f);
        }

        [Fact]
        public void CopyFollowsTheMouseUntilPutDownAndDeleteRemovesTheCopy()
        {
            Vector3 at;
            GameObject model = Place("布艺沙发", "GD0000000101", out at);
            Select(model);
            Click(Tool + "Copy");
            // Copy adds exactly one more active model; Single fails otherwise.
            GameObject copy = Placed().Single(m => m != model);
            // A copy's name carries "FZ" after the source's suffix.
            Assert.EndsWith("&101FZ", copy.name);
            // More than 1.6 from the original, so the copy does not land on it.
            Vector3 to = FreeSpot(new Vector3(0.6f, 0, 0.6f), new Vector3(3.4f, 0, 2.4f), p => Vector3.Distance(p, at) > 1.6f);
            Mouse(to);
            program.Run("frames 2");
            program.Run("down 0");
            program.Run("up 0");
            // The copy follows the pointer until the click, so it lands at the target in the floor
            // plane within 0.05.
            Assert.True(Vector3.Distance(new Vector3(to.x, 0, to.z), new Vector3(copy.transform.position.x, 0, copy.transform.position.z)) < 0.05f, copy.transform.position + " " + to);
            Select(copy);
            Click(Tool + "Del");
            // Delete hides the copy, and only the original is left in Placed.
            Assert.False(copy.activeSelf);
            Assert.Single(Placed());
        }

        [Fact]
        public void DraggingAModelMovesItOnTheFloor()
        {
            Vector3 at;
            GameObject model = Place("布艺沙发", "GD0000000101", out at);
            // The grip is on the model but off the gizmo's middle knob, so pressing there drags
            // the model.
            Vector3 grip = ModelSpot(model);
            Vector3 to = FreeSpot(new Vector3(0.6f, 0, 0.6f), new Vector3(3.4f, 0, 2.4f), p => Vector3.Distance(p, grip) > 1f);
            Drag(grip, to);
            Vector3 moved = model.transform.position - at;
            // The move is compared with the pointer's offset (to minus grip), not with to itself,
            // because the grip was not at the model's centre.
            Assert.True(Vector3.Distance(new Vector3(moved.x, 0, moved.z), new Vector3(to.x - grip.x, 0, to.z - grip.z)) < 0.1f, model.transform.position + " " + at);
        }

        [Fact]
        public void FavouriteAndUsageRecordListsShowThePlacedGoods()
        {
            Vector3 at;
            Select(Place("双人床", "GD0000000103", out at));
            Click(Tool + "ShouCang");
            // The tip after ShouCang should mention "收藏".
            Assert.True(program.RunUntil(() => Tip() != null && Tip().Contains("收藏")), Tip());
            program.Run("toggle " + Main + "togg/toggle5 on");
            program.Run("frames 2");
            string kind = Main + "panel/panel_5/kind";
            Click(kind);
            // The dropdown items are named by index and label, so item 1 is "我的收藏" and item 2 is
            // "使用记录".
            Click(kind + "/Dropdown List/Item 1: 我的收藏");
            Assert.True(program.RunUntil(() => Cells(Main + "panel/panel_5/", false).Contains("GD0000000103")));
            Click(kind);
            Click(kind + "/Dropdown List/Item 2: 使用记录");
            Assert.True(program.RunUntil(() => Cells(Main + "panel/panel_5/", false).Contains("GD0000000103")));
        }

        [Fact]
        public void CeilingGoodsHangUnderTheCeiling()
        {
            Vector3 at;
            GameObject lamp = Place("吸顶灯", "GD0000000104", out at);
            // Ceiling goods get TuoDongRoof and hang 0.01 below the wall height.
            Assert.NotNull(lamp.GetComponent<TuoDongRoof>());
            Assert.Equal(DHConfig.WallHeight - 0.01f, lamp.transform.position.y, 2);
            // A copy made in 3D follows the pointer on the ceiling until put down.
            Mouse(lamp.transform.position);
            program.Run("down 0");
            program.Run("up 0");
            Assert.True(program.RunUntil(() => GameObject.Find("UIProduct") != null), "the lamp is not selected");
            // Twenty frames let the tool bar finish sliding in, as in Select.
            program.Run("frames 20");
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/3D on");
            program.RunUntil(() => !Cam.InAnimation);
            Click(Tool + "Copy");
            GameObject copy = Placed().Single(m => m != lamp);
            // The search plane is at wall height, so each screen point is on the ceiling.
            Vector3 to = FreeSpot(new Vector3(0.6f, DHConfig.WallHeight, 0.6f), new Vector3(3.4f, DHConfig.WallHeight, 2.4f), p => Vector3.Distance(p, lamp.transform.position) > 1f);
            Mouse(to);
            program.Run("frames 2");
            program.Run("down 0");
            program.Run("up 0");
            // The copy lands at the target's x and z, 0.01 under the ceiling.
            Assert.True(Vector3.Distance(new Vector3(to.x, DHConfig.WallHeight - 0.01f, to.z), copy.transform.position) < 0.05f, copy.transform.position + " " + to);
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/2D on");
            program.RunUntil(() => !Cam.InAnimation);
        }

        // ---- the user's steps ----

        private static GameObject Find(string path)
        {
            // Resolves a full hierarchy path in the running program.
            return Host.Program.Find(path);
        }

        private static string Text(string path)
        {
            return Find(path).GetComponent<Text>().text;
        }

        private static string Tip()
        {
            // The tip text is read from the top canvas's tips panel; tests use it for assertions
            // and failure messages.
            return Text("UIRoot/TopCanvas/tipsPanel/Instruction");
        }

        private void Click(string path)
        {
            program.Click(path);
            // Two frames after each click let its handlers run before the next check.
            program.Run("frames 2");
        }

        private void Mouse(Vector3 world)
        {
            // Commands take screen coordinates, so a world point is projected through the main
            // camera.
            Vector3 p = Camera.main.WorldToScreenPoint(world);
            program.Run("mouse " + p.x + " " + p.y);
        }

        /// <summary>The names of the active cells in a panel's list (by default only goods cells).</summary>
        private static List<string> Cells(string panel, bool goods = true)
        {
            Transform content = Find(panel + "list/Viewport/Content").transform;
            // Inactive cells are skipped. With goods true, only cells holding a DownOBJBtn count.
            return content.Cast<Transform>().Where(t => t.gameObject.activeSelf && (!goods || t.GetComponent<DownOBJBtn>() != null))
                .Select(t => t.name).ToList();
        }

        /// <summary>The placed furniture still in the plan.</summary>
        private static List<GameObject> Placed()
        {
            // Without a model root the plan has no furniture. Undone or deleted models stay as
            // inactive children, so only active ones are returned.
            return DownAssetController.Model == null ? new List<GameObject>()
                : DownAssetController.Model.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.gameObject).ToList();
        }

        /// <summary>
        /// A point of the area that no panel covers on the screen and no structure (a column another
        /// class left; clearing the scene keeps them) stands on.
        /// </summary>
        private static Vector3 FreeSpot(Vector3 min, Vector3 max, Func<Vector3, bool> also = null)
        {
            EventSystem es = EventSystem.current;
            // The list is reused for every sample; EventSystem.RaycastAll clears it before filling
            // it.
            List<RaycastResult> hits = new List<RaycastResult>();
            // Samples every 0.1 in rows of z, each row x ascending, so the point nearest min in
            // that order is returned. From min (0.6,0,0.6) the tries are (0.6,0,0.6), (0.7,0,0.6),
            // and so on.
            for (float z = min.z; z <= max.z; z += 0.1f)
            {
                for (float x = min.x; x <= max.x; x += 0.1f)
                {
                    // Every sample keeps min.y, so a ceiling height in min gives points on the
                    // ceiling.
                    Vector3 w = new Vector3(x, min.y, z);
                    Vector3 screen = Camera.main.WorldToScreenPoint(w);
                    es.RaycastAll(new PointerEventData(es) { position = screen }, hits);
                    RaycastHit structure;
                    // A point is kept only when no UI element is under it and the camera ray meets
                    // nothing on the L_JieGou layer within 1000, and it passes also if given.
                    if (hits.Count == 0 && !Physics.Raycast(Camera.main.ScreenPointToRay(screen), out structure, 1000f, 1 << LyMgr.L_JieGou)
                        && (also == null || also(w)))
                    {
                        return w;
                    }
                }
            }
            // Thrown when no sample in the area passes.
            throw new InvalidOperationException("panels cover the whole area");
        }

        /// <summary>A point on the model's top, clear of the gizmo's knob at its middle.</summary>
        private static Vector3 ModelSpot(GameObject model)
        {
            Vector3 c = model.transform.position;
            // The candidates make a ring: the ±0.4 square around the centre without the inner ±0.2
            // square. With c (2,0,1) the first try is (1.6,0,0.6), whose |dx| of 0.4 passes.
            return FreeSpot(c + new Vector3(-0.4f, 0, -0.4f), c + new Vector3(0.4f, 0, 0.4f),
                p => Mathf.Abs(p.x - c.x) > 0.2f || Mathf.Abs(p.z - c.z) > 0.2f);
        }

        /// <summary>
        /// A plan with walls: the first template house, when the plan has none. The start window,
        /// which opens once the catalogue has loaded, is closed first.
        /// </summary>
        private void EnsureHouse()
        {
            // The welcome window covers the panels, so it is closed before any toggle.
            if (GameObject.Find("UIWelcomePanel") != null)
            {
                Click("UIRoot/Canvas/UIWelcomePanel/bg/close");
            }
            // Any wall edge counts as a house, and then nothing is loaded.
            if (DrawHouseUnit.Instance.allEdges.Count > 0)
            {
                return;
            }
            program.Run("toggle " + Main + "togg/toggle1 on");
            List<string> cells = null;
            // A cell still loading its picture ("00") may lie over it.
            Assert.True(program.RunUntil(() => (cells = Cells(Main + "panel/panel_1/", false)).Contains("TPL0000000001") && !cells.Contains("00")), string.Join(",", cells));
            Click(Main + "panel/panel_1/list/Viewport/Content/TPL0000000001");
            // The house counts as loaded once its walls have edges.
            Assert.True(program.RunUntil(() => DrawHouseUnit.Instance.allEdges.Count > 0));
        }

        private void OpenLibrary()
        {
            EnsureHouse();
            // Off then on reopens the goods panel, so its list is fresh.
            program.Run("toggle " + Main + "togg/toggle2 off");
            program.Run("toggle " + Main + "togg/toggle2 on");
            // The panel exists only after the toggle takes effect, hence the wait.
            Assert.True(program.RunUntil(() => GameObject.Find("UICommSliderPanel") != null));
        }

        /// <summary>
        /// A fresh plan in the 2D view: the display menu's "clear scene", confirmed, then the first
        /// template house (a 4 x 3 room from the origin).
        /// </summary>
        private void FreshPlan()
        {
            // The draw toggle is turned off and the 2D view chosen before the toolbar is clicked.
            program.Run("toggle " + Main + "panel/panel_0/draw off");
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/2D on");
            if (DrawHouseUnit.Instance.allEdges.Count > 0)
            {
                // Clearing runs only when walls exist; its confirm dialog is clicked only if it
                // opened.
                Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/cleans/Pnl/canvasBtn");
                if (GameObject.Find("UICommonTips") != null)
                {
                    Click("UIRoot/Canvas/UICommonTips/bg/btns/btn1");
                }
            }
            EnsureHouse();
            // Template loading can move the camera, so its animation must end before screen points
            // are computed.
            program.RunUntil(() => !Cam.InAnimation);
            // After clearing, no furniture may be left.
            Assert.Empty(Placed());
        }

        /// <summary>
        /// Searches the goods, clicks its cell and puts the model down on a free floor spot: in a
        /// fresh plan, or away from the model besides.
        /// </summary>
        private GameObject Place(string name, string guid, out Vector3 at, GameObject besides = null)
        {
            // Without besides the plan is rebuilt; with it the new goods joins the existing one.
            if (besides == null)
            {
                FreshPlan();
            }
            OpenLibrary();
            program.Run("type " + Slider + "search " + name);
            Click(Slider + "searchBtn");
            Assert.True(program.RunUntil(() => Cells(Slider).Contains(guid)));
            Click(Slider + "list/Viewport/Content/" + guid);
            // The clicked cell starts a model following the pointer; it is awaited before the
            // pointer moves.
            Assert.True(program.RunUntil(() => DowningMoveCtr.follow && DowningMoveCtr.obj != null && DowningMoveCtr.obj.CompareTag("model")));
            GameObject model = DowningMoveCtr.obj;
            // With besides, the point must be more than 2 from that model.
            at = FreeSpot(new Vector3(0.6f, 0, 0.6f), new Vector3(3.4f, 0, 2.4f), p => besides == null || Vector3.Distance(p, besides.transform.position) > 2f);
            Mouse(at);
            // Two frames let the model reach the pointer before the click puts it down.
            program.Run("frames 2");
            program.Run("down 0");
            program.Run("up 0");
            // The pointer leaves the gizmo's knob, which sits over the model's middle.
            Vector3 put = at;
            Mouse(FreeSpot(new Vector3(0.2f, 0, 0.2f), new Vector3(3.8f, 0, 2.8f), p => Vector3.Distance(p, put) > 1.6f));
            program.Run("frames 2");
            // After putting it down, the model no longer follows.
            Assert.False(DowningMoveCtr.follow);
            return model;
        }

        /// <summary>Presses the mouse at one point, drags it to another and lets go.</summary>
        private void Drag(Vector3 from, Vector3 to)
        {
            Mouse(from);
            program.Run("frames 2");
            program.Run("down 0");
            // A midpoint gives a move event between press and target before the release.
            Mouse((from + to) / 2);
            Mouse(to);
            program.Run("up 0");
        }

        /// <summary>Replaces the selected good by the 106 good picked in the list that 替换 opens; the good put.</summary>
        private GameObject Replace()
        {
            Click(Tool + "TiHuanModel");
            // TiHuanModel opens the goods list with 106 among its cells.
            Assert.True(program.RunUntil(() => Cells(Slider).Contains("GD0000000106")), string.Join(",", Cells(Slider)));
            Click(Slider + "list/Viewport/Content/GD0000000106");
            Assert.True(program.RunUntil(() => Placed().Any(m => m.name.EndsWith("&106"))));
            // Five frames let the old goods go, so Single proves only the new one remains.
            program.Run("frames 5");
            GameObject put = Placed().Single();
            Assert.EndsWith("&106", put.name);
            return put;
        }

        private void Select(GameObject model)
        {
            // Pressing on the model's ring spot selects it; the wait gives up if UIProduct never
            // opens, and the message shows EnumList.payProject.
            Mouse(ModelSpot(model));
            program.Run("down 0");
            program.Run("up 0");
            Assert.True(program.RunUntil(() => GameObject.Find("UIProduct") != null), "mode " + EnumList.payProject);
            // The tool bar slides in from below the window (ModelSelect.UIToolplane, 0.3 s).
            program.Run("frames 20");
        }
    }
}
