/*
 * Drives the running program through text commands sent to a shared ProgramFixture, such as click,
 * toggle, type, slider, mouse, down, up and frames, and then checks the scene objects and
 * singletons those commands change. Each test first calls FreshPlan, which closes leftover windows
 * through Dispose, switches to the 2D view and clears any drawn edges, so every test starts from
 * an empty plan. DrawRoom and Mouse turn floor points into screen positions through the main
 * camera, so they rely on FreshPlan having waited for the camera to stop moving. Sharing the
 * Program collection keeps these tests from running in parallel with other tests in that
 * collection.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>
    /// The views' layout and bindings: the plan's middle is free of panels while no dialog is open,
    /// the drawing window's toggles and zoom act, the tile alignment grid picks what it shows.
    /// </summary>
    [Collection("Program")]
    public class ViewTests : IDisposable
    {
        private const string Canvas = "UIRoot/Canvas/";
        /// <summary>
        /// Holds the draw toggle and the zhuzi button; FreshPlan shows this panel through
        /// ShowHuxing before any of them is used.
        /// </summary>
        private const string Huxing = Canvas + "UIMain/bg/panel/panel_0/";
        private readonly ProgramFixture program;

        public ViewTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>Leaves the drawing window and hard-decoration mode through their close buttons.</summary>
        public void Dispose()
        {
            // A close button is clicked only if it is present, so Dispose does nothing for windows
            // that never opened, and FreshPlan can reuse it at the start of every test.
            foreach (string close in new[] { "UITuZhi/bg/close", "UIRegionalSetting/bg/close", "UIHardFitting/close", "UIAttrParts/bg/close" })
            {
                if (GameObject.Find(Canvas + close) != null)
                {
                    program.Run("click " + Canvas + close);
                }
            }
        }

        [Fact]
        public void ThePlansMiddleTakesARoomAPillarAtItsCentreAndAGood()
        {
            FreshPlan();
            // The floor point under the screen's middle.
            Vector3 c = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 10f));
            // Only x and z matter on the floor, so y is zeroed; the later position checks drop y
            // the same way.
            c.y = 0;
            // Offsetting by half of 4 and 3 centres the room on c, with its corners running from
            // c-(2,0,1.5) to c+(2,0,1.5).
            DrawRoom(c + new Vector3(-2, 0, -1.5f), 4, 3);
            Assert.Single(DrawHouseUnit.Instance.regions);

            program.Run("toggle " + Canvas + "UIMain/bg/togg/toggle1 on");
            program.Run("toggle " + Canvas + "UIMain/bg/togg/toggle0 on");
            // Counting children before the click lets the test require exactly one new pillar,
            // whatever the parent already held.
            int before = JieGouMgr.JieGouParent.transform.childCount;
            program.Run("click " + Huxing + "zhuzi");
            Mouse(c);
            program.Run("frames 2");
            program.Run("down 0");
            program.Run("up 0");
            // Moving the cursor 3 units away after the click shows that the object stays where it
            // was clicked and does not follow the cursor.
            Mouse(c + new Vector3(3, 0, 0));
            program.Run("frames 2");
            Assert.Equal(before + 1, JieGouMgr.JieGouParent.transform.childCount);
            // Children are walked in order, so Last picks the most recently appended zhuzi child.
            Transform column = JieGouMgr.JieGouParent.transform.Cast<Transform>().Last(t => t.name.StartsWith("zhuzi"));
            Assert.True(Vector3.Distance(c, new Vector3(column.position.x, 0, column.position.z)) < 0.05f, column.position.ToString());

            string slider = Canvas + "UIMain/bg/panel/UICommSliderPanel/";
            program.Run("toggle " + Canvas + "UIMain/bg/togg/toggle2 on");
            // RunUntil's result is asserted, so a panel that never appears fails the test here.
            Assert.True(program.RunUntil(() => GameObject.Find("UICommSliderPanel") != null));
            program.Run("type " + slider + "search 布艺沙发");
            program.Run("click " + slider + "searchBtn");
            Assert.True(program.RunUntil(() => GameObject.Find(slider + "list/Viewport/Content/GD0000000101") != null));
            program.Run("click " + slider + "list/Viewport/Content/GD0000000101");
            Assert.True(program.RunUntil(() => DowningMoveCtr.follow && DowningMoveCtr.obj != null && DowningMoveCtr.obj.CompareTag("model")));
            GameObject model = DowningMoveCtr.obj;
            // The offset (1,0,0.7) keeps the point inside the room, which spans ±2 by ±1.5, but
            // away from the pillar at c.
            Vector3 at = c + new Vector3(1, 0, 0.7f);
            Mouse(at);
            program.Run("frames 2");
            program.Run("down 0");
            program.Run("up 0");
            Mouse(c + new Vector3(3, 0, 0));
            program.Run("frames 2");
            // follow being false shows that the click dropped the model instead of leaving it on
            // the cursor.
            Assert.False(DowningMoveCtr.follow);
            Assert.True(Vector3.Distance(at, new Vector3(model.transform.position.x, 0, model.transform.position.z)) < 0.05f, model.transform.position.ToString());
            // Clearing the plan from the tool bar takes the pillar too, so later tests find a bare floor.
            program.Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/cleans/Pnl/canvasBtn");
            // btn1 confirms the clear; after one frame JieGouParent must no longer exist.
            program.Run("click UIRoot/Canvas/UICommonTips/bg/btns/btn1");
            program.Run("frames 1");
            Assert.Null(GameObject.Find("JieGouParent"));
        }

        [Fact]
        public void TheDrawingWindowsTogglesAndZoomAct()
        {
            FreshPlan();
            DrawRoom(Vector3.zero, 4, 3);
            program.Click(Canvas + "UIComm/GongJu/tool/Pnl/exportDrawings");
            string w = Canvas + "UITuZhi/bg/";
            Assert.True(program.RunUntil(() => GameObject.Find(w + "close") != null), "the drawing window did not open");
            RawImage plan = GameObject.Find(w + "view/scale/plan").GetComponent<RawImage>();
            Transform scale = GameObject.Find(w + "view/scale").transform;
            // Keeping the old reference lets the next assert tell that turning chicun off assigned
            // a new texture object.
            Texture picture = plan.texture;
            program.Run("toggle " + w + "chicun off");
            Assert.NotSame(picture, plan.texture);
            program.Run("click " + w + "large");
            // The third argument compares to 3 decimal places, so float rounding in the scale
            // cannot fail the check.
            Assert.Equal(1.1f, scale.localScale.x, 3);
            program.Run("click " + w + "small");
            Assert.Equal(1f, scale.localScale.x, 3);
            // The asserted values trace the zoom rules: large takes 1 to 1.1, small brings it back
            // to 1, slider value 0.5 gives 1.5, and reset returns the scale to 1 and the slider to
            // 0.
            program.Run("slider " + w + "zoom 0.5");
            Assert.Equal(1.5f, scale.localScale.x, 3);
            program.Run("click " + w + "reset");
            Assert.Equal(1f, scale.localScale.x, 3);
            Assert.Equal(0f, GameObject.Find(w + "zoom").GetComponent<Slider>().value);
        }

        [Fact]
        public void TheAlignmentGridsMiddleCentresTheTile()
        {
            FreshPlan();
            // This is the middle of the 3 x 3 room drawn from the origin.
            Vector3 c = new Vector3(1.5f, 0, 1.5f);
            DrawRoom(Vector3.zero, 3, 3);
            program.Click(Canvas + "UIMain/bg/dingzhi/Pnl/list/YingZhuang");
            program.Run("click " + Canvas + "UIHardFitting/button1");
            string tile = Canvas + "UISliderPanel/list/Viewport/Content/GD0000000301";
            Assert.True(program.RunUntil(() => GameObject.Find(tile) != null), "the tile is not listed");
            program.Run("click " + tile);
            Assert.True(program.RunUntil(() => HouseDeco.tmpTex != null && HouseDeco.tmpTex.name == "GD0000000301"), "the tile was not picked up");
            Mouse(c);
            // Two clicks are sent at the room's middle, and the settings panel is awaited only
            // after both.
            program.Run("down 0");
            program.Run("up 0");
            program.Run("down 0");
            program.Run("up 0");
            string panel = Canvas + "UIRegionalSetting/bg/";
            Assert.True(program.RunUntil(() => GameObject.Find(panel + "dropDown") != null), "the tile settings did not open");
            // info is fetched once and checked after each pick, so the dropdown must change this
            // same object.
            MatInfoEx info = MatsUtil.Instance.Get("0Room0_Floor");
            // Mesh.uv returns a copy, so this array keeps the UVs from before any alignment
            // choice.
            Vector2[] uv = GameObject.Find("0Room0_Floor").GetComponent<MeshFilter>().mesh.uv;

            // The dropdown's list opens on hover; entry #4 must give CenterCenter and entry #8
            // RightBottom.
            program.Hover(panel + "dropDown");
            program.Run("click " + panel + "dropDown/panel/gridLayoutContent/#4");
            Assert.Equal(EnumList.AlignmentType.CenterCenter, info.matUVInfo.aliType);
            Assert.Equal("居中对齐", GameObject.Find(panel + "dropDown/Text").GetComponent<Text>().text);
            // Arrays are compared element by element, so this shows that centring moved the tile's
            // UVs on the floor.
            Assert.NotEqual(uv, GameObject.Find("0Room0_Floor").GetComponent<MeshFilter>().mesh.uv);
            program.Hover(panel + "dropDown");
            program.Run("click " + panel + "dropDown/panel/gridLayoutContent/#8");
            Assert.Equal(EnumList.AlignmentType.RightBottom, info.matUVInfo.aliType);
        }

        /// <summary>
        /// No dialog open, the 2D view and an empty plan: the welcome window closed, the display menu's
        /// "clear scene" confirmed.
        /// </summary>
        private void FreshPlan()
        {
            // Dispose runs first, so a window left by an earlier failed test is closed before the
            // plan is reset.
            Dispose();
            // The welcome window opens once, when the catalogue has loaded.
            if (GameObject.Find(Canvas + "UIWelcomePanel") != null)
            {
                program.Run("frames 1");
                program.Run("click " + Canvas + "UIWelcomePanel/bg/close");
            }
            program.ShowHuxing();
            // With draw mode off, clicks no longer add wall corners the way they do inside
            // DrawRoom.
            program.Run("toggle " + Huxing + "draw off");
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/2D on");
            if (DrawHouseUnit.Instance.allEdges.Count > 0)
            {
                program.Click(Canvas + "UIComm/GongJu/mainFrame/cleans/Pnl/canvasBtn");
                // The confirm dialog is clicked only if it appeared.
                if (GameObject.Find(Canvas + "UICommonTips") != null)
                {
                    program.Run("click " + Canvas + "UICommonTips/bg/btns/btn1");
                }
            }
            // The camera may still move after the switch to 2D, and Mouse converts points through
            // it, so this waits until Cam.InAnimation is false.
            program.RunUntil(() => !Cam.InAnimation);
            Assert.Empty(DrawHouseUnit.Instance.allEdges);
        }

        /// <summary>A w x d room drawn with the mouse from its corner at the floor point from.</summary>
        private void DrawRoom(Vector3 from, float w, float d)
        {
            program.Run("toggle " + Huxing + "draw on");
            // Five points are clicked, and the last repeats the first to close the outline; the
            // first test expects this to give a single region.
            foreach (Vector3 p in new[] { Vector3.zero, new Vector3(w, 0, 0), new Vector3(w, 0, d), new Vector3(0, 0, d), Vector3.zero })
            {
                Mouse(from + p);
                program.Run("down 0");
                program.Run("up 0");
            }
            program.Run("toggle " + Huxing + "draw off");
        }

        private void Mouse(Vector3 world)
        {
            // Screen x and y come from the main camera; the depth in z is not sent.
            Vector3 p = Camera.main.WorldToScreenPoint(world);
            // InvariantCulture keeps the decimal separator a dot on any locale, so the numbers in
            // the command are written the same way on every machine.
            program.Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y));
        }
    }
}
