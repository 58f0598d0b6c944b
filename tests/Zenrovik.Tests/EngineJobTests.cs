using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>
    /// Jobs that hang on how the engine answers the pointer: a dropdown item picked with the mouse,
    /// a light placed and clicked in the render panel's top view and given a colour in the picker.
    /// </summary>
    [Collection("Program")]
    public class EngineJobTests
    {
        private const string Render = "UIRoot/Canvas/UIRender/";
        private readonly ProgramFixture program;

        public EngineJobTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>Job: the "my" panel's kind list, opened, takes the item the pointer clicks.</summary>
        [Fact]
        public void PointerPicksAnItemOfTheKindList()
        {
            const string kind = "UIRoot/Canvas/UIMain/bg/panel/panel_5/kind";
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle5 on");
            program.Run("click " + kind);
            Press(kind + "/Dropdown List/Item 1: 我的收藏");
            Assert.Equal(1, GameObject.Find(kind).GetComponent<Dropdown>().value);
            program.Run("click " + kind);
            Press(kind + "/Dropdown List/Item 0: 我的搭配");
            Assert.Equal(0, GameObject.Find(kind).GetComponent<Dropdown>().value);
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle5 off");
        }

        /// <summary>Job: a point light put down away from the origin in the top view is clicked there,
        /// and the hex code typed in the colour picker becomes the light colour.</summary>
        [Fact]
        public void LightInTheTopViewIsClickedAndColouredInThePicker()
        {
            // AliveHouse is true when the plan is empty.
            if (!Clean.AliveHouse())
            {
                program.Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/cleans/Pnl/canvasBtn");
                program.Run("click UIRoot/Canvas/UICommonTips/bg/btns/btn1");
            }
            Vector2[] p = { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(0, 3) };
            program.AddWalls(p[0], p[1], p[2], p[3], p[0]);
            program.Run("click UIRoot/Canvas/UIComm/xuanran/xuanran_Btn");
            program.Run("type UIRoot/Canvas/UISave/bg/jibenPanel/InputField engine test");
            program.Run("click UIRoot/Canvas/UISave/bg/sure");
            Assert.True(program.RunUntil(() => GameObject.Find("UIRender") != null), "the render panel did not open");

            program.Run("click " + Render + "bg/lightBtn");
            program.Run("frames 2");
            Vector3 at = new Vector3(0.6f, DHConfig.WallHeight / 2, 0.5f);
            Vector3 s = RenderSet.renderTopCam.WorldToScreenPoint(at);
            program.Run("toggle UIRoot/Canvas/UICustomLightSource/bg/base/b1 on");
            program.Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", s.x, s.y));
            program.Run("frames 2");
            Transform lights = GameObject.Find("UICustomLightSource").GetComponent<UICustomLightSource>().DmLightParent.transform;
            Transform light = lights.GetChild(lights.childCount - 1);
            Assert.True(Vector3.Distance(at, light.position) < 0.01f, light.position.ToString());
            program.Run("down 0");
            program.Run("up 0");
            Assert.False(light.GetComponent<UpdatePos>().enabled);
            Assert.NotNull(GameObject.Find("UILightSetting"));

            program.Run("click UIRoot/Canvas/UILightSetting/bg/color");
            program.Run("type " + Render + "colorPanel/hex #3366CC");
            program.Run("frames 1");
            Assert.Equal((Color)new Color32(0x33, 0x66, 0xCC, 0xFF), Singleton<RenderSunLightData>.Instance.LightColor);

            program.Run("type " + Render + "colorPanel/hex FFFFFF");
            program.Run("click UIRoot/Canvas/UILightSetting/bg/delete");
            program.Run("click " + Render + "bg/close");
            Assert.Null(GameObject.Find("UIRender"));
        }

        /// <summary>Points the mouse at the middle of the UI object as its root canvas shows it, and
        /// presses and releases the left button there.</summary>
        private void Press(string path)
        {
            RectTransform rt = (RectTransform)GameObject.Find(path).transform;
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            Vector2 s = RectTransformUtility.WorldToScreenPoint(rt.GetComponentInParent<Canvas>().rootCanvas.worldCamera, (corners[0] + corners[2]) / 2f);
            program.Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", s.x, s.y));
            program.Run("down 0");
            program.Run("up 0");
            program.Run("frames 1");
        }
    }
}
