/*
 * These xUnit tests drive the running program through ProgramFixture's text commands ("click",
 * "frames", "down", "up", "mouse", "type") and its Click, Hover and RunUntil helpers, then check
 * scene objects found by hierarchy path and static state such as EnumList.payProject,
 * DowningMoveCtr.obj and UILoftStyle.profileId. Most tests go through a chain of helpers: DrawRoom
 * makes a fresh 4 x 3 m room, ClickMenu and EnterCabinets open a catalogue, Load clicks a goods
 * cell until a draggable cabinet exists, and Place or PutDown clicks it onto a free floor spot.
 * Because the fixture and its scene are shared by the "Program" collection, DrawRoom and Dispose
 * clear what earlier tests left behind.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>
    /// Custom cabinets: the cabinet catalogue, loading a wardrobe from the server's JSON into boards,
    /// placing it, its part tree, attributes and materials, trims, worktop and undo/redo.
    /// </summary>
    [Collection("Program")]
    public class CabinetTests : System.IDisposable
    {
        /// <summary>
        /// Each path constant ends with "/" so that a child's name can be appended directly; Panel
        /// and Goods are built on top of Canvas.
        /// </summary>
        private const string Canvas = "UIRoot/Canvas/";
        private const string Panel = Canvas + "UIYiGUI/";
        private const string Goods = Panel + "DingZhi_UI/YiGui_GoodsPanel/";
        /// <summary>
        /// Shared by every test in the collection, so any object or panel a test leaves open is
        /// still there for the next one.
        /// </summary>
        private readonly ProgramFixture program;
        private readonly Xunit.Abstractions.ITestOutputHelper output;

        public CabinetTests(ProgramFixture program, Xunit.Abstractions.ITestOutputHelper output)
        {
            this.program = program;
            this.output = output;
        }

        /// <summary>Leaves the cabinet mode through the panel's close button, which also unselects and closes the attributes.</summary>
        public void Dispose()
        {
            // GameObject.Find returns null for a missing or inactive panel, so the close click is
            // only sent when a test left the cabinet mode open.
            if (GameObject.Find(Canvas + "UIYiGUI") != null)
            {
                program.Run("click " + Panel + "close");
                // Runs two frames so the close takes effect before the next test starts.
                program.Run("frames 2");
            }
        }

        [Fact]
        public void WardrobeMenuListsItsCategoryAndGoods()
        {
            EnterCabinets("yigui");
            // The category tab and the goods cell are addressed by the ids in their paths; after
            // entry the first tab is on and the goods fit on one page.
            Assert.Equal("衣柜", Find(Panel + "left/yichu/content/731/Label").GetComponent<Text>().text);
            Assert.True(Find(Panel + "left/yichu/content/731").GetComponent<Toggle>().isOn);
            Assert.Equal("单门衣柜", Find(Goods + "list/Viewport/Content/GD0000000502/Text").GetComponent<Text>().text);
            Assert.Equal("1/1页", Find(Goods + "page/pageItem(Clone)/page").GetComponent<Text>().text);
            // Close leaves the cabinet mode and empties the tabs.
            Assert.Equal(EnumList.PayProjec.YiGui, EnumList.payProject);
            program.Run("click " + Panel + "close");
            program.Run("frames 2");
            Assert.Null(GameObject.Find(Canvas + "UIYiGUI"));
            Assert.Equal(EnumList.PayProjec.NONE, EnumList.payProject);
        }

        [Fact]
        public void ATabsLabelIsClickedInItsHoverPanelOverTheGoodsAndListsItsGoods()
        {
            EnterCabinets("yigui");
            // Pointing at the tab shows its labels beside it, over the goods panel; the pointer goes on to one.
            program.Hover(Panel + "left/yichu/content/731");
            program.Run("click " + Panel + "left/yichu/content/731/731/Viewport/Content/7311");
            Assert.Equal("7311", DingZhi_UIControl.currentType);
            // The goods list is filled later, so the test polls with RunUntil, which returns false
            // if the condition never becomes true.
            Assert.True(program.RunUntil(() => Find(Goods + "list/Viewport/Content/GD0000000502") != null), "the label's goods are not listed");
        }

        [Fact]
        public void AKindWithoutGoodsShowsTheEmptyNotice()
        {
            EnterCabinets("yigui");
            // The leftTwo button switches the kind to ZuHe, whose tab then appears but whose goods
            // list is empty.
            program.Run("click " + Panel + "left/leftTwo");
            Assert.Equal(Define.DefaultType.ZuHe, Define.defType);
            Assert.True(program.RunUntil(() => GameObject.Find(Panel + "left/zuhe/content/751") != null), "no tab of the kind");
            Assert.True(program.RunUntil(() => GameObject.Find("UINull") != null), "no empty notice");
            // Path rebuilds the full hierarchy path, proving the empty notice was placed inside
            // the goods panel and not elsewhere.
            Assert.Equal(Panel + "DingZhi_UI/YiGui_GoodsPanel/UINull", Path(GameObject.Find("UINull").transform));
            Assert.Equal("暂无商品", Find("UIRoot/TopCanvas/tipsPanel/Instruction").GetComponent<Text>().text);
        }

        [Fact]
        public void WithoutAHouseTheCabinetMenuOnlyTips()
        {
            DrawRoom();
            // Clearing the data and destroying ROOT leaves no house, so the menu click below must
            // only show a tip and never open the cabinet panel.
            SystemEvt.CleanData();
            GameObject root = GameObject.Find("ROOT");
            if (root != null)
            {
                Object.DestroyImmediate(root);
            }
            ClickMenu("yigui");
            Assert.Null(GameObject.Find(Canvas + "UIYiGUI"));
            Assert.Equal(EnumList.PayProjec.NONE, EnumList.payProject);
        }

        [Fact]
        public void WardrobeIsBuiltFromTheServersJsonIntoBoards()
        {
            GameObject closet = LoadWardrobe();
            Assert.Equal("ROOT/YiGui", Path(closet.transform.parent));
            Assert.Equal("单门衣柜", closet.name);
            // Only meshes on the LyMgr.L_Board layer count, so meshes on other layers do not add
            // to the five boards.
            MeshFilter[] boards = closet.GetComponentsInChildren<MeshFilter>().Where(m => m.gameObject.layer == LyMgr.L_Board).ToArray();
            Assert.Equal(5, boards.Length);
            // Each board stands at its own place: the sides 782 apart, the top 1982 over the bottom.
            Vector3 at(string name) => boards.Single(m => m.name == name).GetComponent<Renderer>().bounds.center;
            Assert.Equal(0.782f, at("右侧板").x - at("左侧板").x, 2);
            Assert.Equal(1.982f, at("顶板").y - at("底板").y, 2);
            Assert.Equal(0.8f, boards.Single(m => m.name == "门板").GetComponent<Renderer>().bounds.size.x, 2);
            // The union starts from the first board's bounds and grows to cover every board,
            // giving the whole wardrobe's outer box.
            Bounds b = boards[0].GetComponent<Renderer>().bounds;
            foreach (MeshFilter m in boards)
            {
                b.Encapsulate(m.GetComponent<Renderer>().bounds);
            }
            // The ranges accept a box of about 800 x 2000 x 600 mm with a little slack for board
            // thickness.
            Assert.InRange(b.size.x, 0.79f, 0.82f);
            Assert.InRange(b.size.y, 1.99f, 2.02f);
            Assert.InRange(b.size.z, 0.59f, 0.62f);
        }

        [Fact]
        public void KitchenCabinetIsListedAndBuiltUnderChuGui()
        {
            // Same path as the wardrobe but through the chugui menu, so the cabinet must land
            // under ROOT/ChuGui and payProject must be ChuGui.
            GameObject cabinet = Load("chugui", "GD0000000501");
            Assert.Equal(EnumList.PayProjec.ChuGui, EnumList.payProject);
            Assert.Equal("ROOT/ChuGui", Path(cabinet.transform.parent));
            Assert.Equal("单门地柜", cabinet.name);
            Assert.Equal(5, cabinet.GetComponentsInChildren<MeshFilter>().Count(m => m.gameObject.layer == LyMgr.L_Board));
            Assert.Equal(0.36f, cabinet.transform.position.y, 2);
        }

        [Fact]
        public void LoadedWardrobeFollowsTheMouseUntilPutDownOnTheFloor()
        {
            GameObject closet = LoadWardrobe();
            TuoDongDIY drag = closet.GetComponent<TuoDongDIY>();
            Assert.Equal("ClosetFloor", closet.tag);
            // The floor spot is searched in the 1..3 m by 1..2 m area so no panel intercepts the
            // pointer.
            Vector3 at = FreeSpot(new Vector3(1f, 0, 1f), new Vector3(3f, 0, 2f));
            Mouse(at);
            program.Run("frames 2");
            // Before the click the wardrobe tracks the pointer, checked to one decimal.
            Assert.Equal(at.x, closet.transform.position.x, 1);
            program.Run("down 0");
            program.Run("up 0");
            program.Run("frames 2");
            // An ID of 1 on TuoDongDIY is what the tests take as "put down".
            Assert.Equal(1, drag.ID);
            // Moving the pointer 0.8 m and 0.5 m further must leave the put-down wardrobe where it
            // was.
            Mouse(at + new Vector3(0.8f, 0, 0.5f));
            program.Run("frames 2");
            Assert.Equal(at.x, closet.transform.position.x, 1);
            Assert.Equal(at.z, closet.transform.position.z, 1);
            Assert.Equal(1f, closet.transform.position.y, 1);
        }

        [Fact]
        public void UndoAndRedoOfAPlacementHideAndBringBackTheWardrobe()
        {
            GameObject closet = Place("yigui", "GD0000000502");
            Vector3 at = closet.transform.position;
            // Undo (chexiao) only deactivates the wardrobe, so the same reference is reactivated
            // by redo (huifu) and keeps its position.
            program.Run("click " + Panel + "DingZhi_UI/YiguiTool/chexiao");
            program.Run("frames 2");
            Assert.False(closet.activeSelf);
            program.Run("click " + Panel + "DingZhi_UI/YiguiTool/huifu");
            program.Run("frames 2");
            Assert.True(closet.activeSelf);
            Assert.Equal(at, closet.transform.position);
        }

        [Fact]
        public void PlacedWardrobeOpensItsAttributesAndPartTree()
        {
            Place("yigui", "GD0000000502");
            const string Attr = Canvas + "UICommonAttribute/Attribute/attribg/";
            Assert.Equal("单门衣柜", Find(Attr + "name").GetComponent<Text>().text);
            Transform tree = Find(Attr + "attriScroll/Viewport/Content/单门衣柜/children").transform;
            // The part tree lists the wardrobe's children in this order under its own node.
            Assert.Equal(new[] { "左侧板", "右侧板", "底板", "顶板", "门板", "拉手" }, tree.Cast<Transform>().Select(t => t.name).ToArray());
            // Each parameter row shows its own name and value.
            EditorInputItem[] rows = Find(Attr + "parameter/canshu").GetComponentsInChildren<EditorInputItem>();
            // Each row is read as its name label plus its input field's text, e.g. "宽度 800".
            Assert.Equal(new[] { "宽度 800", "深度 580", "高度 2000", "离地 0" }, rows.Select(r => r._name.text + " " + r._inputField.text).ToArray());
            // A part's node selects that board.
            program.Run("click " + Attr + "attriScroll/Viewport/Content/单门衣柜/children/顶板/name");
            program.Run("frames 2");
            Assert.Equal("顶板", Alchemy.ClosetTools.currentSelected.name);
            Assert.Equal("顶板", Find(Attr + "name").GetComponent<Text>().text);
            program.Run("click " + Attr + "close");
            program.Run("frames 2");
            Assert.Null(GameObject.Find(Canvas + "UICommonAttribute"));
        }

        [Fact]
        public void KitchenCabinetGetsAWorktopOfThePickedMaterialAndTheTypedThicknessOnly()
        {
            GameObject cabinet = Place("chugui", "GD0000000501");
            // Generate clicks the worktop button and confirms, which opens the UITaiMian panel.
            Generate("taimianBtn");
            const string Tai = Canvas + "UITaiMian/bg/";
            // The default material's icon is loaded later, so the test waits for a texture before
            // using the picker.
            Assert.True(program.RunUntil(() => Find(Tai + "materialBtn/Image").GetComponent<RawImage>().texture != null), "the worktop's default material is not served");
            // Its material picker lists the material kinds; a kind opens its materials, one is taken.
            program.Run("click " + Tai + "materialBtn");
            const string Kinds = Canvas + "UILoftMaterial/bg/list/Viewport/Content";
            // Only active children are counted; the list is ready once exactly three kinds are
            // shown.
            Assert.True(program.RunUntil(() => GameObject.Find(Kinds) != null && GameObject.Find(Kinds).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) == 3), "no material kinds");
            Assert.Equal("板材", Find(Kinds + "/3").GetComponent<UIMaterialItem>().nameLab.text);
            Assert.True(program.RunUntil(() => Find(Kinds + "/1").GetComponent<UIMaterialItem>().img.texture != null), "no icon of the kind");
            program.Run("click " + Kinds + "/1");
            // The null-conditional guards the wait while item 301 does not exist yet, as
            // GameObject.Find then returns null.
            Assert.True(program.RunUntil(() => GameObject.Find(Kinds + "/301")?.GetComponent<UIMaterialItem>().img.texture != null), "the kind's materials are not listed");
            // The tile's texture is kept so the worktop's material can later be checked to use the
            // very same texture object.
            Texture tile = Find(Kinds + "/301").GetComponent<UIMaterialItem>().img.texture;
            program.Run("click " + Kinds + "/301");
            program.Run("frames 2");
            Assert.Null(GameObject.Find(Canvas + "UILoftMaterial"));
            // A thickness that is not a whole number of millimetres above 0 is refused.
            program.Run("type " + Tai + "thickInput 0");
            // Typing 0 leaves the field at 45 rather than taking the value; 30 is then accepted.
            Assert.Equal("45", Find(Tai + "thickInput").GetComponent<InputField>().text);
            program.Run("type " + Tai + "thickInput 30");
            program.Run("click " + Tai + "sure");
            program.Run("frames 2");
            Assert.Null(GameObject.Find(Canvas + "UITaiMian"));
            // Assert.Same checks reference identity, so the worktop really shows the picked tile
            // and not a copy loaded anew.
            Assert.Same(tile, cabinet.transform.Find("单门地柜_台面").GetComponent<Renderer>().sharedMaterial.mainTexture);
            Bounds top = cabinet.transform.Find("单门地柜_台面").GetComponent<Renderer>().bounds;
            // The typed 30 mm thickness shows as 0.030 m of height; width and depth follow the
            // cabinet.
            Assert.Equal(0.030f, top.size.y, 3);
            Assert.Equal(0.564f, top.size.x, 3);
            Assert.Equal(0.560f, top.size.z, 3);
            // It lies on the top board, 720 mm over the floor.
            Bounds board = cabinet.transform.Find("顶板").GetComponentInChildren<Renderer>().bounds;
            // 0.72 m is the worktop's underside, which must match the 720 mm in the comment above,
            // centred over the top board.
            Assert.Equal(0.72f, top.min.y, 3);
            Assert.Equal(board.center.x, top.center.x, 3);
            Assert.Equal(board.center.z, top.center.z, 3);
        }

        /// <summary>Job: a material kind lists each material of its page, a kind of one material too.</summary>
        [Fact]
        public void EachMaterialKindListsAllItsMaterials()
        {
            Place("chugui", "GD0000000501");
            Generate("taimianBtn");
            program.Run("click " + Canvas + "UITaiMian/bg/materialBtn");
            const string Kinds = Canvas + "UILoftMaterial/bg/list/Viewport/Content";
            // Lists the names of the active children only, so hidden rows from an earlier kind are
            // not counted.
            string[] listed() => Find(Kinds).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
            // 墙纸 and 板材 hold one material each, 瓷砖 a page of 12.
            foreach ((string kind, int count, string last) in new[] { ("2", 1, "302"), ("3", 1, "503"), ("1", 12, "4380") })
            {
                Assert.True(program.RunUntil(() => GameObject.Find(Kinds + "/" + kind)?.GetComponent<UIMaterialItem>().img.texture != null), "no kind " + kind);
                program.Run("click " + Kinds + "/" + kind);
                // Both the count and the last name must match; on failure the message shows what
                // was listed.
                Assert.True(program.RunUntil(() => listed().Length == count && listed().Last() == last), kind + " lists " + string.Join(" ", listed()));
                // The first crumb goes back to the list of kinds so the next kind can be clicked.
                program.Run("click " + Canvas + "UILoftMaterial/bg/crumbs/0");
            }
            program.Run("click " + Canvas + "UILoftMaterial/bg/close");
            // Cancel closes the worktop panel so the test builds nothing.
            program.Run("click " + Canvas + "UITaiMian/bg/cancel");
        }

        [Fact]
        public void WardrobeGetsATopMoulding()
        {
            GameObject closet = Place("yigui", "GD0000000502");
            Generate("dingxianBtn");
            Assert.Equal("顶线", Find(Canvas + "UIDingXian/bg/title").GetComponent<Text>().text);
            program.Run("click " + Canvas + "UIDingXian/bg/sure");
            // The moulding is built later, so the test waits for the child named after the
            // wardrobe with the _顶线 suffix.
            Assert.True(program.RunUntil(() => closet.transform.Find("单门衣柜_顶线") != null), "no top moulding");
            Bounds crown = closet.transform.Find("单门衣柜_顶线").GetComponent<Renderer>().bounds;
            Assert.InRange(crown.size.x, 0.76f, 1f);
        }

        [Fact]
        public void WardrobesSkirtingPickedInTheStyleListStands100mmHighAtItsFoot()
        {
            GameObject closet = Place("yigui", "GD0000000502");
            Generate("jiaoxianBtn");
            program.Run("click " + Canvas + "UIDingXian/bg/styleBtn");
            const string Item = Canvas + "UILoftStyle/bg/list/Viewport/Content/SC1HZZEW5SNB";
            // Waits for both the item and its icon before clicking it.
            Assert.True(program.RunUntil(() => GameObject.Find(Item) != null && GameObject.Find(Item + "/Image").GetComponent<RawImage>().texture != null), "no skirting listed");
            program.Run("click " + Item);
            program.Run("frames 2");
            Assert.Null(GameObject.Find(Canvas + "UILoftStyle"));
            // Picking an item closes the style list and keeps its id in the static profileId,
            // which the confirm then uses.
            Assert.Equal("SC1HZZEW5SNB", UILoftStyle.profileId);
            program.Run("click " + Canvas + "UIDingXian/bg/sure");
            Assert.True(program.RunUntil(() => closet.transform.Find("单门衣柜_脚线") != null), "no skirting");
            // The profile's first edge (100 mm) stands on the floor, its 15 mm reach out round the bottom board.
            Bounds skirting = closet.transform.Find("单门衣柜_脚线").GetComponent<Renderer>().bounds;
            Bounds bottom = closet.transform.Find("底板").GetComponentInChildren<Renderer>().bounds;
            Assert.Equal(0.1f, skirting.size.y, 3);
            Assert.Equal(bottom.min.y, skirting.min.y, 3);
            // Depth grows by 0.03 m, 15 mm on each side of the bottom board.
            Assert.Equal(bottom.size.z + 0.03f, skirting.size.z, 3);
        }

        [Fact]
        public void WardrobeGetsThePickedNumberOfSlidingDoors()
        {
            GameObject closet = Place("yigui", "GD0000000502");
            Generate("yimenBtn");
            program.Run("click " + Canvas + "UIYiMen/bg/shangShu");
            // Unity's Dropdown names its list items "Item N: text", so this picks index 1, the
            // three-door choice.
            program.Run("click " + Canvas + "UIYiMen/bg/shangShu/Dropdown List/Item 1: 三扇");
            program.Run("click " + Canvas + "UIYiMen/bg/sure");
            program.Run("frames 2");
            Assert.Null(GameObject.Find(Canvas + "UIYiMen"));
            Renderer[] doors = closet.GetComponentsInChildren<Renderer>().Where(r => r.name.StartsWith("单门衣柜_移门")).ToArray();
            Assert.Equal(3, doors.Length);
            // Each door is one third of the 0.8 m front, about 0.267 m, and 2 m high.
            Assert.All(doors, d => Assert.Equal(0.8f / 3, d.bounds.size.x, 3));
            Assert.All(doors, d => Assert.Equal(2f, d.bounds.size.y, 3));
            // Side by side over the front, the middle one on the outer rail.
            Assert.Equal(0.8f, doors.Max(d => d.bounds.max.x) - doors.Min(d => d.bounds.min.x), 3);
            // The first two doors, in hierarchy order, differ by 18 mm in depth, putting the
            // middle one on the other rail.
            Assert.Equal(0.018f, doors[0].bounds.center.z - doors[1].bounds.center.z, 3);
        }

        [Fact]
        public void SinkAndCooktopPickedFromTheirListsStandOnTwoCabinetsWorktops()
        {
            GameObject sinkCabinet = Place("chugui", "GD0000000501");
            StandOnWorktop(sinkCabinet, "IsWaterTank", "GD0000000603", "_水槽");
            // Clicking the same goods cell again builds a second cabinet; the wait requires a new
            // DowningMoveCtr.obj, not the first cabinet.
            program.Run("click " + Goods + "list/Viewport/Content/GD0000000501");
            Assert.True(program.RunUntil(() => DowningMoveCtr.obj != null && DowningMoveCtr.obj != sinkCabinet && DowningMoveCtr.obj.GetComponent<TuoDongDIY>() != null), "no second cabinet");
            // Starting the free-spot search at x = 2.3 m puts the second cabinet beside the first.
            GameObject cooktopCabinet = PutDown(DowningMoveCtr.obj, 2.3f);
            StandOnWorktop(cooktopCabinet, "IsCookingBench", "GD0000000604", "_灶台");
            Assert.Same(sinkCabinet.transform.parent, cooktopCabinet.transform.parent);
            // Each is the model picked: the sink box 500 x 200 x 400 mm, the cooktop 500 x 50 x 400.
            Assert.Equal("(0.500, 0.200, 0.400)", sinkCabinet.transform.Find("单门地柜_水槽").GetComponentInChildren<Renderer>().bounds.size.ToString("F3"));
            Assert.Equal("(0.500, 0.050, 0.400)", cooktopCabinet.transform.Find("单门地柜_灶台").GetComponentInChildren<Renderer>().bounds.size.ToString("F3"));
        }

        [Fact]
        public void SelectedCabinetsToolBarTurnsAndDeletesIt()
        {
            GameObject closet = Place("yigui", "GD0000000502");
            Assert.True(Find(Panel + "menu/Six").activeInHierarchy);
            float y = closet.transform.eulerAngles.y;
            program.Run("click " + Panel + "menu/Six/XuanZhuan");
            // The rotate button turns the cabinet 90 degrees about y, compared modulo 360 to one
            // decimal.
            Assert.Equal((y + 90) % 360, closet.transform.eulerAngles.y, 1);
            program.Run("click " + Panel + "menu/Six/Del");
            program.Run("frames 2");
            // Delete deactivates the cabinet rather than destroying it, so the reference stays
            // valid.
            Assert.False(closet.activeSelf);
        }

        [Fact]
        public void SelectedWardrobeMirrorsInPlaceAndUndoes()
        {
            GameObject closet = Place("yigui", "GD0000000502");
            Vector3 at = closet.GetComponent<BoxCollider>().bounds.center;
            program.Run("click " + Panel + "menu/Six/FanZhuan");
            // The wardrobe itself is mirrored where it stands, not its holder ROOT/YiGui.
            Assert.Equal(new Vector3(1, 1, -1), closet.transform.localScale);
            Assert.Equal(Vector3.one, closet.transform.parent.localScale);
            Assert.Equal(at, closet.GetComponent<BoxCollider>().bounds.center);
            // Undo of the mirror keeps the wardrobe active and restores scale one.
            program.Run("click " + Panel + "DingZhi_UI/YiguiTool/chexiao");
            program.Run("frames 2");
            Assert.True(closet.activeSelf);
            Assert.Equal(Vector3.one, closet.transform.localScale);
        }

        // ---- the user's steps ----

        private void Mouse(Vector3 world)
        {
            // The "mouse" command takes screen pixels, so the world point is projected through the
            // main camera first.
            Vector3 p = Camera.main.WorldToScreenPoint(world);
            program.Run("mouse " + p.x + " " + p.y);
        }

        /// <summary>A floor point that no panel covers on the screen.</summary>
        private static Vector3 FreeSpot(Vector3 min, Vector3 max)
        {
            UnityEngine.EventSystems.EventSystem es = UnityEngine.EventSystems.EventSystem.current;
            List<UnityEngine.EventSystems.RaycastResult> hits = new List<UnityEngine.EventSystems.RaycastResult>();
            // Scans the area in 0.1 m steps, row by row along z then x, and returns the first
            // floor point where no UI element is hit.
            for (float z = min.z; z <= max.z; z += 0.1f)
            {
                for (float x = min.x; x <= max.x; x += 0.1f)
                {
                    Vector3 w = new Vector3(x, 0, z);
                    es.RaycastAll(new UnityEngine.EventSystems.PointerEventData(es) { position = Camera.main.WorldToScreenPoint(w) }, hits);
                    if (hits.Count == 0)
                    {
                        return w;
                    }
                }
            }
            // Reached only when every sampled point is under some UI element.
            throw new System.InvalidOperationException("panels cover the whole area");
        }

        private static GameObject Find(string path)
        {
            // All lookups by path in these tests go through the host program's Find.
            return Host.Program.Find(path);
        }

        private static string Path(Transform t)
        {
            // Recurses up to the root, joining names with "/", e.g. "ROOT/YiGui" for a cabinet's
            // parent.
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        /// <summary>A fresh plan with one 4 x 3 m room.</summary>
        private void DrawRoom()
        {
            // The cabinet panel is closed first so the plan is cleared outside the cabinet mode.
            if (GameObject.Find(Canvas + "UIYiGUI") != null)
            {
                program.Run("click " + Panel + "close");
                program.Run("frames 2");
            }
            SystemEvt.CleanData();
            // Clearing the plan keeps the cabinets; the last test's ones go with their groups.
            foreach (string group in new[] { "ROOT/YiGui", "ROOT/ChuGui" })
            {
                GameObject cabinets = GameObject.Find(group);
                if (cabinets != null)
                {
                    Object.DestroyImmediate(cabinets);
                }
            }
            // The four corners of a 4 x 3 m rectangle; repeating p[0] closes the wall loop.
            Vector2[] p = { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(0, 3) };
            program.AddWalls(p[0], p[1], p[2], p[3], p[0]);
        }

        /// <summary>The main menu's cabinet button, clicked.</summary>
        private void ClickMenu(string name)
        {
            // The menu is reached once the loading bar, drawn over it, is gone.
            Assert.True(program.RunUntil(() => GameObject.Find("UIRoot/TopCanvas/UIProgress") == null), "still loading");
            // The cabinet menu item is addressed by its kind name, yigui or chugui.
            program.Click(Canvas + "UIMain/bg/dingzhi/Pnl/list/" + name);
            program.Run("frames 2");
        }

        /// <summary>A fresh room, then the wardrobe or kitchen-cabinet catalogue with its first category's goods listed.</summary>
        private void EnterCabinets(string kind)
        {
            DrawRoom();
            ClickMenu(kind);
            // The cabinet panel must exist right after the click; the goods arrive later and count
            // only when active with a DownDIYBtn.
            Assert.NotNull(Find(Canvas + "UIYiGUI"));
            Assert.True(program.RunUntil(() => Find(Goods + "list/Viewport/Content").transform.Cast<Transform>()
                .Any(t => t.gameObject.activeSelf && t.GetComponent<DownDIYBtn>() != null)), "no goods listed");
        }

        /// <summary>Loads the cabinet from the menu and puts it down on a free floor spot with a click.</summary>
        private GameObject Place(string kind, string guid)
        {
            // Places the cabinet starting the free-spot search at x = 1 m.
            return PutDown(Load(kind, guid), 1f);
        }

        /// <summary>Puts the loaded cabinet down with a click on the first free floor spot from x on.</summary>
        private GameObject PutDown(GameObject cabinet, float x)
        {
            // Moves the pointer to the free spot, lets the cabinet follow for two frames, then
            // clicks to put it down.
            Mouse(FreeSpot(new Vector3(x, 0, 1f), new Vector3(3.5f, 0, 2f)));
            program.Run("frames 2");
            program.Run("down 0");
            program.Run("up 0");
            program.Run("frames 2");
            Assert.Equal(1, cabinet.GetComponent<TuoDongDIY>().ID);
            return cabinet;
        }

        /// <summary>One of the tool bar's generate buttons, then the confirm bar's "sure".</summary>
        private void Generate(string button)
        {
            // The tool bar's generate button is clicked through Click, then the confirm bar's sure
            // is clicked through the command text.
            program.Click(Panel + "DingZhi_UI/YiguiTool/shengcheng/Pnl/" + button);
            program.Run("frames 2");
            program.Run("click " + Canvas + "UISureAndCancle/sure");
            program.Run("frames 2");
        }

        /// <summary>The cabinet's worktop, then the sink or cooktop picked in the style list, standing in the middle of the worktop.</summary>
        private void StandOnWorktop(GameObject cabinet, string button, string guid, string part)
        {
            Generate("taimianBtn");
            // Accepts the worktop with its default material and thickness, so the sink or cooktop
            // has a worktop to stand on.
            program.Run("click " + Canvas + "UITaiMian/bg/sure");
            Generate(button);
            // Both the sink and the cooktop are picked through the UIWaterTank panel and the
            // UICommMaterial list.
            program.Run("click " + Canvas + "UIWaterTank/bg/styleBtn");
            string item = Canvas + "UICommMaterial/bg/list/Viewport/Content/" + guid;
            Assert.True(program.RunUntil(() => GameObject.Find(item) != null && GameObject.Find(item + "/Image").GetComponent<RawImage>().texture != null), guid + " not listed");
            program.Run("click " + item);
            program.Run("click " + Canvas + "UIWaterTank/bg/sure");
            // The model is found by the cabinet's name plus the part suffix; its renderer appears
            // only once the model has been built.
            Transform model = cabinet.transform.Find(cabinet.name + part);
            Assert.True(program.RunUntil(() => model.GetComponentInChildren<Renderer>() != null), "nothing built");
            program.Run("frames 2");
            Bounds top = cabinet.transform.Find(cabinet.name + "_台面").GetComponent<Renderer>().bounds;
            Bounds own = model.GetComponentInChildren<Renderer>().bounds;
            // The model's underside must meet the worktop's top face and be centred on it in x and
            // z, to three decimals.
            Assert.Equal(top.max.y, own.min.y, 3);
            Assert.Equal(top.center.x, own.center.x, 3);
            Assert.Equal(top.center.z, own.center.z, 3);
        }

        /// <summary>Clicks the wardrobe's cell and waits until the built wardrobe follows the mouse.</summary>
        private GameObject LoadWardrobe()
        {
            // Uses the wardrobe goods id; Load does the catalogue entry and the wait.
            return Load("yigui", "GD0000000502");
        }

        private GameObject Load(string kind, string guid)
        {
            EnterCabinets(kind);
            program.Run("click " + Goods + "list/Viewport/Content/" + guid);
            // Building finishes later, so the test waits until DowningMoveCtr.obj holds an object
            // with TuoDongDIY, which is then returned.
            Assert.True(program.RunUntil(() => DowningMoveCtr.obj != null && DowningMoveCtr.obj.GetComponent<TuoDongDIY>() != null), "the wardrobe was not built");
            return DowningMoveCtr.obj;
        }
    }
}
