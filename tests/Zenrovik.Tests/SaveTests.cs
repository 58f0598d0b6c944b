/*
 * Drives the running editor through the shared ProgramFixture and checks both the scene and the
 * server's records. Clicks, typing, toggles, mouse moves and frame steps are sent to the program
 * as text commands. Most tests start from NewPlan, build walls with Room, AddWalls or the draw
 * tool, save with SaveAs or the toolbar button, and reopen the plan through OpenMyList and Path.
 * Server-side checks go through MyPlans, Detail and Get, which all end in Send. Static program
 * state such as LoginSucces.OrderID, LoginSucces.tokens, PlaneUIMgr.BaseInfo,
 * DrawHouseUnit.Instance and DWManager.dwObjs carries over from one test to the next. The
 * "Program" collection keeps xUnit from running these tests in parallel with the others in that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using script.loginRegister;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>
    /// Plans on the server: saving (toolbar save, save window), the saved list, reopening, editing
    /// and saving again, template houses, clearing the scene, and the session (poll, taken
    /// account, logout on quit).
    /// </summary>
    [Collection("Program")]
    public class SaveTests
    {
        /// <summary>
        /// Path prefix of the toolbar. The save button and the file and cleans menus used below
        /// hang under it.
        /// </summary>
        private const string Frame = "UIRoot/Canvas/UIComm/GongJu/mainFrame/";
        /// <summary>
        /// Path prefix of the left panels: panel_0 draws the 户型 after toggle0, panel_1 lists
        /// templates after toggle1, and panel_5 lists the user's plans after toggle5.
        /// </summary>
        private const string Panel = "UIRoot/Canvas/UIMain/bg/panel/";
        private readonly ProgramFixture program;

        public SaveTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void SaveButtonUploadsThePlanAndKeepsItsOrder()
        {
            NewPlan();
            Room(4, 3);
            // Six hex characters of a new GUID make the name unique, so the checks cannot match a
            // plan saved by another test.
            string name = "保存 " + Guid.NewGuid().ToString("N").Substring(0, 6);
            string before = LoginSucces.OrderID;
            SaveAs(name);
            Assert.Contains("保存成功", Tip());
            // Saving a new plan replaces the order id the program held before.
            Assert.NotEqual(before, LoginSucces.OrderID);
            JsonData order = Detail(LoginSucces.OrderID);
            Assert.Equal(name, order["name"].ToString());
            Assert.EndsWith(".jpg", order["img"].ToString());
            // The order's content list holds the URL of the stored design JSON. Entry 0 is the
            // plan's first version.
            string url = order["content"][0]["content"].ToString();
            Assert.Contains("/oss/", url);
            JsonData design = Get(url)["Design"][0];
            // Room(4, 3) closes a rectangle, so the stored design has four walls and one room.
            Assert.Equal(4, design["walls"].Count);
            Assert.Equal(1, design["roomInfo"].Count);
        }

        [Fact]
        public void SaveRefusesWhatCannotBeSaved()
        {
            NewPlan();
            // With no closed room drawn, the button shows a tip and the save window never opens.
            program.Run("click " + Frame + "save_as_btn");
            Assert.Null(GameObject.Find("UISave"));
            Assert.Contains("请绘制一个闭合户型图", Tip());

            Room(4, 3);
            int before = MyPlans().Count;
            // With a room drawn the window opens, but confirming with an empty name only shows a
            // tip and keeps the window up.
            program.Run("click " + Frame + "save_as_btn");
            program.Run("click UIRoot/Canvas/UISave/bg/sure");
            Assert.Contains("请输入户型名称", Tip());
            Assert.NotNull(GameObject.Find("UISave"));

            string order = LoginSucces.OrderID;
            string token = LoginSucces.tokens;
            // An invalid token makes the server refuse the upload. The real token is put back
            // before any assertion, so the MyPlans call that checks the count runs with the real
            // one.
            LoginSucces.tokens = "expired";
            program.Run("type UIRoot/Canvas/UISave/bg/jibenPanel/InputField 过期");
            program.Run("click UIRoot/Canvas/UISave/bg/sure");
            program.Run("frames 2");
            LoginSucces.tokens = token;
            // A refused save leaves the order id and the server's plan count unchanged.
            Assert.Equal(order, LoginSucces.OrderID);
            Assert.Equal(before, MyPlans().Count);
        }

        [Fact]
        public void SavedPlanIsListedAndReopensAsSaved()
        {
            NewPlan();
            Room(5, 4);
            string name = "再开 " + Guid.NewGuid().ToString("N").Substring(0, 6);
            SaveAs(name, "王五");
            // The list cells and the reopened plan's OrderID both use the order's guid, so it is
            // read from the server's detail.
            string guid = Detail(LoginSucces.OrderID)["guid"].ToString();
            // The walls are recorded before NewPlan clears them, so they can be compared after
            // reopening.
            List<string> walls = Walls();
            NewPlan();

            GameObject cell = OpenMyList(guid);
            Assert.Equal(name, cell.transform.Find("UserName").GetComponent<Text>().text);
            program.Run("click " + Path(cell.transform));
            // The plan loads over several frames. The message is shown if RunUntil reports that
            // the condition never held.
            Assert.True(program.RunUntil(() => DrawHouseUnit.Instance.allEdges.Count == 4), "the plan did not reopen");
            // Walls() is sorted and direction-free, so edges that come back in another order or
            // drawn the other way still compare equal.
            Assert.Equal(walls, Walls());
            Assert.Single(DrawHouseUnit.Instance.regions);
            Assert.Equal(name, PlaneUIMgr.BaseInfo.planeName);
            Assert.Equal("王五", PlaneUIMgr.BaseInfo.UserName);
            Assert.Equal(guid, LoginSucces.OrderID);
        }

        [Fact]
        public void WelcomeWindowListsSavedPlansAndOpensOne()
        {
            NewPlan();
            Room(4, 3);
            string name = "欢迎 " + Guid.NewGuid().ToString("N").Substring(0, 6);
            SaveAs(name);
            string id = LoginSucces.OrderID;
            NewPlan();
            // A welcome window left open is closed first, so the window used below is the one this
            // line opens.
            if (GameObject.Find("UIWelcomePanel") != null)
            {
                program.Run("click UIRoot/Canvas/UIWelcomePanel/bg/close");
            }
            CommInter.OnOpenWindow(EnumList.PanelName.UIWelcomePanel);
            // Cells in this list are named by the order id, while the 我的 list uses the guid.
            Transform list = Host.Program.Find("UIRoot/Canvas/UIWelcomePanel/bg/list/Viewport/Content").transform;
            Assert.True(program.RunUntil(() => list.Find(id) != null), "the saved plan is not listed");
            Assert.Equal(name, list.Find(id + "/lab").GetComponent<Text>().text);
            program.Run("click " + Path(list.Find(id)));
            Assert.True(program.RunUntil(() => DrawHouseUnit.Instance.allEdges.Count == 4), "the plan did not reopen");
            // Opening a plan from the welcome window also closes that window.
            Assert.Null(GameObject.Find("UIWelcomePanel"));
            Assert.Equal(name, PlaneUIMgr.BaseInfo.planeName);
            Assert.Equal(Detail(id)["guid"].ToString(), LoginSucces.OrderID);
        }

        [Fact]
        public void ReopenedPlanEditedIsSavedAsANewVersion()
        {
            NewPlan();
            Room(6, 4);
            SaveAs("改动 " + Guid.NewGuid().ToString("N").Substring(0, 6));
            string guid = Detail(LoginSucces.OrderID)["guid"].ToString();
            NewPlan();
            program.Run("click " + Path(OpenMyList(guid).transform));
            Assert.True(program.RunUntil(() => DrawHouseUnit.Instance.allEdges.Count == 4), "the plan did not reopen");
            // Counted after reopening, so the assertion below shows that saving an opened plan
            // adds no new plan.
            int plans = MyPlans().Count;

            // The wall from (3,0) to (3,4) splits the 6 x 4 room. Each long wall is split in two
            // and the new wall is added, so 4 + 2 + 1 = 7 walls and two rooms.
            program.AddWalls(new Vector2(3, 0), new Vector2(3, 4));
            // For a plan that already has an order, the button saves without opening the save
            // window.
            program.Run("click " + Frame + "save_as_btn");
            program.Run("frames 2");
            Assert.Null(GameObject.Find("UISave"));
            Assert.Equal(guid, LoginSucces.OrderID);
            Assert.Equal(plans, MyPlans().Count);
            JsonData content = Detail(guid)["content"];
            // The edit is kept as a second content entry of the same order, and content[1] holds
            // the new design.
            Assert.Equal(2, content.Count);
            JsonData design = Get(content[1]["content"].ToString())["Design"][0];
            Assert.Equal(7, design["walls"].Count);
            Assert.Equal(2, design["roomInfo"].Count);
        }

        [Fact]
        public void TemplateHousesAreListedSearchedAndOpened()
        {
            NewPlan();
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
            Transform list = Host.Program.Find(Panel + "panel_1/list/Viewport/Content").transform;
            // Only cells named TPL… are counted, since the list may also hold other cells, such as
            // one still loading its picture.
            Assert.True(program.RunUntil(() => Cells(list).Count(c => c.name.StartsWith("TPL")) == 2), "the templates are not listed");
            Assert.Contains("两室户 6×4", Cells(list).Select(c => c.Find("UserName").GetComponent<Text>().text));

            // The search for 两室 must leave only TPL0000000002, the template named "两室户 6×4".
            program.Run("type " + Panel + "panel_1/search 两室");
            program.Run("click " + Panel + "panel_1/searchBtn");
            Assert.True(program.RunUntil(() => Cells(list).Count == 1 && Cells(list)[0].name == "TPL0000000002"), "the search found no template");
            program.Run("click " + Path(Cells(list)[0]));
            Assert.True(program.RunUntil(() => DrawHouseUnit.Instance.allEdges.Count > 0), "the template did not open");
            program.Run("frames 2");
            Assert.Equal(2, DrawHouseUnit.Instance.regions.Count);
            // A template opened but not yet saved carries no order, so OrderID reads "0".
            Assert.Equal("0", LoginSucces.OrderID);
        }

        /// <summary>
        /// The template list's filter column (筛选) holds the room types and styles: a style keeps its
        /// templates, and a room type narrows the list further.
        /// </summary>
        [Fact]
        public void TemplatesAreFilteredByStyleAndRoomType()
        {
            NewPlan();
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle0 on");
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
            Transform list = Host.Program.Find(Panel + "panel_1/list/Viewport/Content").transform;
            Assert.True(program.RunUntil(() => Cells(list).Count(c => c.name.StartsWith("TPL")) == 2), "the templates are not listed");
            program.Run("click " + Panel + "panel_1/screen");
            Transform left = Host.Program.Find(Panel + "panel_1/left").transform;
            // Column #0 of the filter holds the room types in this order, one Text per child of
            // obj.
            Assert.Equal(new[] { "客厅", "卧室", "厨房" }, left.GetChild(0).Find("obj").Cast<Transform>().Select(t => t.GetComponent<Text>().text));
            // Style entry 2 of column #1 leaves only TPL0000000002.
            program.Run("click " + Panel + "panel_1/left/#1/obj/2");
            Assert.True(program.RunUntil(() => Cells(list).Count == 1 && Cells(list)[0].name == "TPL0000000002"), "the style kept other templates");
            // Adding room type 3 of column #0 on top of that style leaves no template.
            program.Run("click " + Panel + "panel_1/left/#0/obj/3");
            Assert.True(program.RunUntil(() => Cells(list).Count == 0), "the room type did not narrow the list");
            program.Run("click " + Panel + "panel_1/dis");
        }

        /// <summary>
        /// A template opened, changed and saved with the tool bar's save (the edit service, no order yet) is kept
        /// as a new plan of the user's and reopens from 我的.
        /// </summary>
        [Fact]
        public void TemplateOpenedChangedAndSavedReopensFromMyPlans()
        {
            NewPlan();
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
            Transform list = Host.Program.Find(Panel + "panel_1/list/Viewport/Content").transform;
            // A cell still loading its picture ("00") may lie over it.
            Assert.True(program.RunUntil(() => list.Find("TPL0000000001") != null && list.Find("00") == null), "the template is not listed");
            program.Run("click " + Path(list.Find("TPL0000000001")));
            Assert.True(program.RunUntil(() => DrawHouseUnit.Instance.allEdges.Count == 4), "the template did not open");
            // A wall at x = 2 splits the 4 x 3 template into two rooms: 7 walls, the same count as
            // in the edit test above.
            program.AddWalls(new Vector2(2, 0), new Vector2(2, 3));
            program.Run("click " + Frame + "save_as_btn");
            program.Run("frames 2");
            Assert.Contains("保存成功", Tip());
            // The first listed plan is taken to be the one just saved, so this relies on the
            // server listing newest first.
            JsonData saved = MyPlans()[0];
            // The saved plan keeps the template's name, since no name was typed.
            Assert.Equal("一室户 4×3", saved["name"].ToString());

            NewPlan();
            program.Run("click " + Path(OpenMyList(saved["guid"].ToString()).transform));
            Assert.True(program.RunUntil(() => DrawHouseUnit.Instance.allEdges.Count == 7), "the changed plan did not reopen");
            Assert.Equal(2, DrawHouseUnit.Instance.regions.Count);
        }

        /// <summary>
        /// 编辑方案 on a plan never saved stores it; 卧室 picked in its window is stored as the 卧室 id and shown
        /// again in the window of the reopened plan.
        /// </summary>
        [Fact]
        public void RoomTypePickedInTheSaveWindowIsStoredAndShownAgain()
        {
            NewPlan();
            Room(4, 3);
            const string save = "UIRoot/Canvas/UISave/bg/";
            string name = "卧室 " + Guid.NewGuid().ToString("N").Substring(0, 6);
            program.Click(Frame + "file/Pnl/editScheme");
            program.Run("type " + save + "jibenPanel/InputField " + name);
            program.Run("toggle " + save + "fangan on");
            Dropdown type = Host.Program.Find(save + "fanganPanel/roomType").GetComponent<Dropdown>();
            // The room types reach the dropdown over several frames, and three are expected.
            Assert.True(program.RunUntil(() => type.options.Count == 3), "the room types are not listed");
            program.Run("click " + save + "fanganPanel/roomType");
            // Unity names each shown dropdown item "Item <index>: <text>", so this clicks option
            // 1, 卧室.
            program.Run("click " + save + "fanganPanel/roomType/Dropdown List/Item 1: 卧室");
            Assert.Equal("卧室", type.captionText.text);
            program.Run("click " + save + "sure");
            program.Run("frames 2");
            Assert.Contains("保存成功", Tip());
            JsonData saved = MyPlans()[0];
            Assert.Equal(name, saved["name"].ToString());
            // The server stores the picked room type as zone "4".
            Assert.Equal("4", Detail(saved["guid"].ToString())["zone"].ToString());

            NewPlan();
            program.Run("click " + Path(OpenMyList(saved["guid"].ToString()).transform));
            Assert.True(program.RunUntil(() => DrawHouseUnit.Instance.allEdges.Count == 4), "the plan did not reopen");
            program.Click(Frame + "file/Pnl/editScheme");
            program.Run("toggle " + save + "fangan on");
            type = Host.Program.Find(save + "fanganPanel/roomType").GetComponent<Dropdown>();
            Assert.True(program.RunUntil(() => type.captionText.text == "卧室"), "the room type is not shown again");
            // Closes the window without saving a second time.
            program.Run("click " + save + "close");
        }

        /// <summary>
        /// After a trace picture imported from the welcome window, and after 清空场景, the 户型 tab opens its panel
        /// and a room is drawn with its draw tool.
        /// </summary>
        [Fact]
        public void HuxingTabOpensItsPanelToDrawAfterATracePictureOrAClear()
        {
            NewPlan();
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
            string png = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "trace-" + Guid.NewGuid().ToString("N") + ".png");
            // A blank 2000 x 1000 PNG is written to the temp folder. Once imported, it appears in
            // the scene as copyCAD.
            System.IO.File.WriteAllBytes(png, new Texture2D(2000, 1000).EncodeToPNG());
            program.ImportTracePicture(png);
            Assert.NotNull(GameObject.Find("copyCAD"));
            DrawRoomFromTheHuxingTab();
            // Removes the trace picture before the clear below.
            program.Run("click UIRoot/Canvas/UIComm/linmotu/del");

            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
            // Clearing asks first. btn1 confirms, and every edge is gone.
            program.Click(Frame + "cleans/Pnl/canvasBtn");
            program.Run("click UIRoot/Canvas/UICommonTips/bg/btns/btn1");
            Assert.Empty(DrawHouseUnit.Instance.allEdges);
            DrawRoomFromTheHuxingTab();
        }

        /// <summary>
        /// A plan holding a good (saved with no group) and a door reopens with both.
        /// </summary>
        [Fact]
        public void PlanWithAGoodAndADoorReopensWithThem()
        {
            NewPlan();
            Room(4, 3);
            PlaceGood("茶几", "GD0000000102", 2.5f, 1.8f);
            Assert.Single(Goods());
            Vector3 placed = Goods()[0].GetComponentInChildren<ModelInfo>().transform.position;
            // xUnit compares to one decimal place, so 2.5 matches any x that rounds to it.
            Assert.Equal(2.5f, placed.x, 1);
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle0 on");
            program.Run("click " + Panel + "panel_0/danKaiMen");
            // Clicking at (1,0) on the room's bottom wall puts a single door there. The door's
            // model loads later, hence the wait for dwOBJ.
            Mouse(1, 0);
            program.Run("down 0");
            program.Run("up 0");
            Assert.True(program.RunUntil(() => DWManager.dwObjs.Count == 1 && DWManager.dwObjs.Single().dwOBJ != null), "the door did not load");
            // The mouse moves off after placing, and the door must stay at x = 1.
            Mouse(2, 1.5f);
            program.Run("frames 2");
            Assert.Equal(1, DWManager.dwObjs.Single().transform.parent.position.x, 1);

            SaveAs("带家具 " + Guid.NewGuid().ToString("N").Substring(0, 6));
            string guid = Detail(LoginSucces.OrderID)["guid"].ToString();
            NewPlan();
            Assert.Empty(Goods());
            Assert.Empty(DWManager.dwObjs);
            program.Run("click " + Path(OpenMyList(guid).transform));
            Assert.True(program.RunUntil(() => Goods().Count == 1 && DWManager.dwObjs.Count == 1), "the good or the door did not come back");
            // Any transform of the reopened good within 5 cm of the saved ModelInfo position
            // passes, so the good's root and child offsets do not matter. On failure the message
            // lists every child with its position.
            Assert.True(program.RunUntil(() => Goods()[0].GetComponentsInChildren<Transform>().Any(t => Vector3.Distance(t.position, placed) < 0.05f)), "the good is not where it was saved: " + string.Join(",", Goods()[0].GetComponentsInChildren<Transform>().Select(t => t.name + t.position)));
            Assert.Equal(1, DWManager.dwObjs.Single().transform.parent.position.x, 1);
        }

        /// <summary>A tile laid on the floor comes back with the reopened plan, and the loading window closes.</summary>
        [Fact]
        public void PlanWithAFloorFinishReopensWithIt()
        {
            NewPlan();
            Room(4, 3);
            const string tile = "UIRoot/Canvas/UISliderPanel/list/Viewport/Content/GD0000000301";
            program.Click("UIRoot/Canvas/UIMain/bg/dingzhi/Pnl/list/YingZhuang");
            Assert.True(program.RunUntil(() => GameObject.Find(tile) != null), "the tile is not listed");
            // The tile counts as picked up once HouseDeco.tmpTex differs from this texture.
            Texture former = HouseDeco.tmpTex;
            program.Run("click " + tile);
            Assert.True(program.RunUntil(() => HouseDeco.tmpTex != former), "the tile was not picked up");
            // Clicking inside the room at (1, 0.8) lays the tile on the floor, whose material key
            // is "0Room0_Floor".
            Mouse(1, 0.8f);
            program.Run("down 0");
            program.Run("up 0");
            Assert.Equal("GD0000000301", MatsUtil.Instance.Get("0Room0_Floor").matUVInfo.mainTexIds[0]);
            program.Run("click UIRoot/Canvas/UIHardFitting/close");

            SaveAs("铺砖 " + Guid.NewGuid().ToString("N").Substring(0, 6));
            string guid = Detail(LoginSucces.OrderID)["guid"].ToString();
            NewPlan();
            program.Run("click " + Path(OpenMyList(guid).transform));
            // The null-conditional covers the frames before the floor material exists. The loading
            // window must also have closed.
            Assert.True(program.RunUntil(() => GameObject.Find("UIWaitFor") == null && MatsUtil.Instance.Get("0Room0_Floor")?.matUVInfo.mainTexIds[0] == "GD0000000301"), "the floor's tile did not come back");
        }

        /// <summary>
        /// The goods of a reopened plan are counted as placed ones: the Excel quotation lists them and a copy of one
        /// adds one.
        /// </summary>
        [Fact]
        public void ReopenedPlansGoodsAreQuotedAndCopiedWithTheirCount()
        {
            NewPlan();
            Room(4, 3);
            PlaceGood("布艺沙发", "GD0000000101", 1, 1);
            PlaceGood("布艺沙发", "GD0000000101", 3, 2.2f);
            SaveAs("报价 " + Guid.NewGuid().ToString("N").Substring(0, 6));
            string guid = Detail(LoginSucces.OrderID)["guid"].ToString();
            NewPlan();
            program.Run("click " + Path(OpenMyList(guid).transform));
            Assert.True(program.RunUntil(() => Goods().Count == 2), "the goods did not come back");
            // Two copies of the same good share one quotation row with a count of 2.
            Assert.Equal("布艺沙发 2", SofaRow());

            // Clicking at the first sofa's floor position selects it and opens UIProduct.
            Vector3 sofa = Goods()[0].transform.position;
            Mouse(sofa.x, sofa.z);
            program.Run("down 0");
            program.Run("up 0");
            Assert.True(program.RunUntil(() => GameObject.Find("UIProduct") != null), "the sofa is not selected");
            program.Run("frames 20");
            // The copy follows the mouse until the next click puts it down. After that no
            // CopyFollowMouse is left, and the quotation count rises to 3.
            program.Run("click UIRoot/Canvas/UIComm/ProductTool/Copy");
            Mouse(2, 1.6f);
            program.Run("frames 2");
            program.Run("down 0");
            program.Run("up 0");
            Assert.Equal(3, Goods().Count);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<CopyFollowMouse>());
            Assert.Equal("布艺沙发 3", SofaRow());
        }

        [Fact]
        public void ClearingTheSceneAsksFirstAndEmptiesThePlan()
        {
            NewPlan();
            program.Click(Frame + "cleans/Pnl/canvasBtn");
            // On an empty scene, clearing shows a tip and no confirm dialog.
            Assert.Contains("当前场景为空", Tip());
            Assert.Null(GameObject.Find("UICommonTips"));

            Room(4, 3);
            // A name is set so the next steps can show that cancelling keeps it and confirming
            // clears it to null.
            PlaneUIMgr.BaseInfo.planeName = "清空";
            program.Click(Frame + "file/Pnl/newBuild");
            // btn0 cancels, so the four walls stay. btn1 below confirms.
            program.Run("click UIRoot/Canvas/UICommonTips/bg/btns/btn0");
            Assert.Equal(4, DrawHouseUnit.Instance.allEdges.Count);
            program.Click(Frame + "file/Pnl/newBuild");
            program.Run("click UIRoot/Canvas/UICommonTips/bg/btns/btn1");
            program.Run("frames 2");
            // Clean.AliveHouse reads true on an emptied scene, the same check NewPlan ends with.
            Assert.True(Clean.AliveHouse());
            Assert.Empty(DrawHouseUnit.Instance.walls);
            Assert.Null(PlaneUIMgr.BaseInfo.planeName);
        }

        [Fact]
        public void TakenAccountSavesTheWorkAndLogsOutOnQuit()
        {
            NewPlan();
            Room(4, 3);
            string old = LoginSucces.tokens;
            // 320 idle frames with a valid token must raise no session window.
            program.Run("frames 320");
            Assert.Null(GameObject.Find("UIStateConfirm"));

            // Logging the same account in from the test gives a new token and takes the session
            // from the program.
            WWWForm form = new WWWForm();
            form.AddField("username", "demo");
            form.AddField("password", "demo123");
            form.AddField("type", "1");
            string token = Send(UnityWebRequest.Post(IUrl._instance.login, form))["pr_token"].ToString();
            try
            {
                // The program reports the taken session with UIStateConfirm.
                Assert.True(program.RunUntil(() => GameObject.Find("UIStateConfirm") != null), "the taken account was not reported");
                program.Run("frames 1");
                // The count is read with the new token, since the program's old one is no longer
                // the session's.
                int plans = MyPlans(token).Count;
                // Leaving through exit saves the open work as one more plan of the account.
                program.Run("click UIRoot/Canvas/UIStateConfirm/bg/exit");
                program.Run("frames 2");
                Assert.Equal(plans + 1, MyPlans(token).Count);
                Assert.Equal("100", Get(IUrl._instance.tokenExam + "&token=" + old + "&type=0")["code"].ToString());
            }
            finally
            {
                // Runs even when an assertion fails: the program takes the new token so later
                // tests keep a working session, and the window is closed.
                LoginSucces.tokens = token;
                CommInter.OnCloseWindow(EnumList.PanelName.UIStateConfirm, true);
            }
        }

        /// <summary>An empty plan: walls (if any) cleared through the toolbar's new-plan dialog.</summary>
        private void NewPlan()
        {
            // The catalogue's loading window covers the toolbar until the catalogue is in.
            program.RunUntil(() => GameObject.Find("UIProgress") == null);
            // Ends any drawing left by an earlier test before the toolbar is used.
            DrawHouseUnit.EndDraw();
            // An empty scene gets a room first, so the new-plan button has walls to clear and
            // shows the confirm dialog whose btn1 the next lines click.
            if (Clean.AliveHouse())
            {
                Room(4, 3);
            }
            program.Click(Frame + "file/Pnl/newBuild");
            program.Run("click UIRoot/Canvas/UICommonTips/bg/btns/btn1");
            // Waits for the camera's animation to end, so later mouse positions map to the settled
            // view.
            program.RunUntil(() => !Cam.InAnimation);
            Assert.True(Clean.AliveHouse());
        }

        /// <summary>A w x d room at the origin.</summary>
        private void Room(float w, float d)
        {
            // The fifth point returns to the origin and closes the loop, giving four walls and one
            // room.
            program.AddWalls(new Vector2(0, 0), new Vector2(w, 0), new Vector2(w, d), new Vector2(0, d), new Vector2(0, 0));
        }

        /// <summary>The toolbar's save; a new plan gets its name, and the user's when given, in the save window.</summary>
        private void SaveAs(string name, string user = null)
        {
            program.Run("click " + Frame + "save_as_btn");
            program.Run("type UIRoot/Canvas/UISave/bg/jibenPanel/InputField " + name);
            if (user != null)
            {
                // Only typed when given, so the user field is left as the window fills it
                // otherwise.
                program.Run("type UIRoot/Canvas/UISave/bg/jibenPanel/name " + user);
            }
            program.Run("click UIRoot/Canvas/UISave/bg/sure");
            // Two frames let the save run. A closed window shows it went through.
            program.Run("frames 2");
            Assert.Null(GameObject.Find("UISave"));
        }

        /// <summary>The good searched by name in the catalogue, its cell clicked and the good put down at x, z.</summary>
        private void PlaceGood(string name, string id, float x, float z)
        {
            const string slider = "UIRoot/Canvas/UIMain/bg/panel/UICommSliderPanel/";
            // Turning the tab off and then on opens the catalogue panel afresh even when the tab
            // was already on, since Unity does not raise a toggle's change for an unchanged value.
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle2 off");
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle2 on");
            Assert.True(program.RunUntil(() => GameObject.Find("UICommSliderPanel") != null));
            program.Run("type " + slider + "search " + name);
            program.Run("click " + slider + "searchBtn");
            Assert.True(program.RunUntil(() => GameObject.Find(slider + "list/Viewport/Content/" + id) != null), "the good is not listed");
            program.Run("click " + slider + "list/Viewport/Content/" + id);
            // The good is held when DowningMoveCtr follows an object tagged "model".
            Assert.True(program.RunUntil(() => DowningMoveCtr.follow && DowningMoveCtr.obj != null && DowningMoveCtr.obj.CompareTag("model")), "the good does not follow the mouse");
            Mouse(x, z);
            program.Run("frames 2");
            program.Run("down 0");
            program.Run("up 0");
            // The click must release the good. The mouse then moves off it by (1, 0.8).
            Assert.False(DowningMoveCtr.follow, "the good was not put down");
            Mouse(x + 1, z + 0.8f);
            program.Run("frames 2");
        }

        /// <summary>The Excel quotation exported from the tool menu: its first row's name and count.</summary>
        private string SofaRow()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            // The path is handed to the program before the export is clicked. ExportTests.SofaRow
            // then reads the row from that workbook, and the file is deleted.
            program.Run("file " + path);
            program.Click("UIRoot/Canvas/UIComm/GongJu/tool/Pnl/exportExcel");
            string row = ExportTests.SofaRow(path);
            System.IO.File.Delete(path);
            return row;
        }

        /// <summary>The 户型 tab, then a 4 x 3 room drawn with its panel's draw tool, one click a corner.</summary>
        private void DrawRoomFromTheHuxingTab()
        {
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle0 on");
            Assert.True(Host.Program.Find(Panel + "panel_0").activeInHierarchy, "the 户型 panel did not open");
            program.Run("toggle " + Panel + "panel_0/draw on");
            // One click per corner. The last point repeats the first to close the room, giving the
            // four edges asserted below.
            foreach (Vector2 p in new[] { new Vector2(1, 1), new Vector2(5, 1), new Vector2(5, 4), new Vector2(1, 4), new Vector2(1, 1) })
            {
                Mouse(p.x, p.y);
                program.Run("down 0");
                program.Run("up 0");
            }
            program.Run("toggle " + Panel + "panel_0/draw off");
            Assert.Equal(4, DrawHouseUnit.Instance.allEdges.Count);
        }

        /// <summary>The placed goods still in the plan.</summary>
        private static List<GameObject> Goods()
        {
            // Only active children of Model count. With no Model yet the list is empty.
            return DownAssetController.Model == null ? new List<GameObject>()
                : DownAssetController.Model.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.gameObject).ToList();
        }

        private void Mouse(float x, float z)
        {
            // Projects the floor point (x, 0, z) to screen pixels. The invariant culture keeps a
            // dot as the decimal mark in the command.
            Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
            program.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y));
        }

        /// <summary>The walls as sorted "x1,z1-x2,z2" texts.</summary>
        private static List<string> Walls()
        {
            // Each edge's two end texts are sorted, and then the list is sorted. For example, an
            // edge from (4,0) to (0,0) becomes "0,0-4,0" either way round.
            return DrawHouseUnit.Instance.allEdges.Keys.Select(e => string.Join("-", new[] { e.p1, e.p2 }.Select(p => p.x + "," + p.y).OrderBy(s => s))).OrderBy(s => s).ToList();
        }

        /// <summary>The "my" tab's saved-plan list, until the cell of the plan shows.</summary>
        private GameObject OpenMyList(string guid)
        {
            // Switches to 户型 first, then to 我的, before waiting for the plan's cell.
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle5 on");
            Transform list = Host.Program.Find(Panel + "panel_5/list/Viewport/Content").transform;
            Assert.True(program.RunUntil(() => list.Find(guid) != null), "the saved plan is not listed");
            return list.Find(guid).gameObject;
        }

        private static List<Transform> Cells(Transform list)
        {
            // Inactive cells are left out, so counts cover only the shown cells.
            return list.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        }

        private static string Path(Transform t)
        {
            // Builds the full hierarchy path by recursion, e.g. ".../Content/<guid>", which the
            // click command takes.
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        private static string Tip()
        {
            // Text of the tip panel on TopCanvas, where the program shows its messages.
            return GameObject.Find("TopCanvas").transform.Find("tipsPanel/Instruction").GetComponent<Text>().text;
        }

        /// <summary>The user's saved plans (first page) as the server lists them.</summary>
        private static JsonData MyPlans(string token = null)
        {
            // Page 1 of the plans. The token parameter lets the taken-account test query with the
            // new token.
            return Get(string.Format(IUrl._instance.saveHuxingJson, token ?? LoginSucces.tokens, 1))["data"];
        }

        private static JsonData Detail(string order)
        {
            // The detail is read with the program's current token.
            return Get(IUrl._instance.backHuxingOrderDeatail + LoginSucces.tokens + "&oid=" + order)["data"];
        }

        private static JsonData Get(string url)
        {
            return Send(UnityWebRequest.Get(url));
        }

        /// <summary>A request signed as the program signs it, its JSON answer.</summary>
        private static JsonData Send(UnityWebRequest www)
        {
            // Disposes the request once its answer is read.
            using (www)
            {
                // Adds the program's own headers so the server accepts the request as it would
                // from the program.
                CommonUtils.SendHead(www);
                www.SendWebRequest();
                // Spins on isDone rather than waiting on a callback, so Send returns only with the
                // full answer.
                while (!www.isDone)
                {
                }
                return JsonMapper.ToObject(www.downloadHandler.text);
            }
        }
    }
}
