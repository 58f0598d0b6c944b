using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using BRAMENIA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>
    /// Lights and render: the render panel opened from the side bar (after the save), sizes,
    /// a render by the renderer stand-in up to the uploaded list item, the album, the light panels.
    /// </summary>
    [Collection("Program")]
    public class RenderTests
    {
        private const string Render = "UIRoot/Canvas/UIRender/bg/";
        private const string Lights = "UIRoot/Canvas/UICustomLightSource/bg/";
        private readonly ProgramFixture program;

        public RenderTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>A fresh plan (the clear-scene button, which also forgets the plan's name) with one
        /// room drawn as a loaded plan draws it.</summary>
        private void NewRoom(float w, float d)
        {
            if (Clean.AliveHouse())
            {
                Draw(w, d);
            }
            program.Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/cleans/Pnl/canvasBtn");
            program.Run("click UIRoot/Canvas/UICommonTips/bg/btns/btn1");
            Draw(w, d);
        }

        private void Draw(float w, float d)
        {
            Vector2[] p = { new Vector2(0, 0), new Vector2(w, 0), new Vector2(w, d), new Vector2(0, d) };
            program.AddWalls(p[0], p[1], p[2], p[3], p[0]);
        }

        /// <summary>The side bar's render button on a new room: the save dialog, then the render panel.</summary>
        private void OpenRenderPanel(float w = 4, float d = 3)
        {
            NewRoom(w, d);
            ReopenRenderPanel();
        }

        /// <summary>The side bar's render button; a plan not yet saved asks for a name first.</summary>
        private void ReopenRenderPanel()
        {
            program.Run("click UIRoot/Canvas/UIComm/xuanran/xuanran_Btn");
            if (GameObject.Find("UISave") != null)
            {
                program.Run("type UIRoot/Canvas/UISave/bg/jibenPanel/InputField render test");
                program.Run("click UIRoot/Canvas/UISave/bg/sure");
            }
            Assert.True(program.RunUntil(() => GameObject.Find("UIRender") != null), "the render panel did not open");
        }

        private static Transform RenderList()
        {
            return GameObject.Find("UIRoot").transform.Find("Canvas/UIComm/xuanran/xuanranPanel/scrollRect/gridLayoutContent");
        }

        /// <summary>Starts an 800 x 450 render from the panel; returns the list item it makes.</summary>
        private Transform StartRender()
        {
            program.Run("toggle " + Render + "size/M800_450 on");
            program.Run("click " + Render + "renderBtn");
            Assert.Null(GameObject.Find("UIRender"));
            return RenderList().GetChild(0);
        }

        [Fact]
        public void RenderButtonSavesPlanAndOpensRenderPanel()
        {
            OpenRenderPanel();
            Assert.False(string.IsNullOrEmpty(script.loginRegister.LoginSucces.OrderID));
            Camera cam = Singleton<RendCamera>.Instance.rendCamera;
            Assert.Equal(2f, cam.transform.position.x, 1);
            Assert.Equal(1.5f, cam.transform.position.z, 1);
            Assert.Same(cam.targetTexture, GameObject.Find("UIRender").GetComponent<UIRender>().m_viewImg.texture);
            Assert.Equal(Singleton<RenderManager>.Instance.xyMaxWidth / 2f + 0.15f, RenderSet.renderTopCam.orthographicSize, 3);

            program.Run("click " + Render + "close");
            program.Run("frames 1");
            Assert.Null(GameObject.Find("UIRender"));
            Assert.True(RenderSet.renderTopCam == null);
            Assert.False(XuanRanPanel.isCreateRenderingPanel);
        }

        [Fact]
        public void SizeTogglesSetTheRenderSize()
        {
            OpenRenderPanel();
            BShotRenderManager shot = Singleton<BShotRenderManager>.Instance;
            program.Run("toggle " + Render + "size/M1920_1080 on");
            Assert.Equal((1920, 1080, 2), (shot.renderX, shot.renderY, Singleton<RenderSetData>.Instance.Resolution));
            program.Run("toggle " + Render + "size/M800_450 on");
            Assert.Equal((800, 450, 1), (shot.renderX, shot.renderY, Singleton<RenderSetData>.Instance.Resolution));
            program.Run("click " + Render + "close");

            // Once the panel is closed the size no longer follows the message.
            MessageInterface<MessageDef.IsRenderPoto>.Dispatch(new MessageDef.IsRenderPoto { arg_jisuSize = EnumList.IsJiSuSize.M2560_1440 });
            Assert.Equal(800, shot.renderX);
        }

        [Fact]
        public void RenderRunsToAnUploadedListItem()
        {
            OpenRenderPanel();
            RenderTexture active = RenderTexture.active;
            Transform item = StartRender();
            Assert.True(program.RunUntil(() => item.name.Contains("/files/renders/")), "the render was not uploaded");
            Assert.False(BocsCyclesServer.CyclesIsRunning());
            Assert.False(item.Find("Image").gameObject.activeSelf);
            Assert.True(program.RunUntil(() => item.GetComponent<RawImage>().texture != null && item.GetComponent<RawImage>().texture.width == 800));
            Assert.Equal(450, item.GetComponent<RawImage>().texture.height);
            // The preview is read back without leaving the active render texture on its released temporary.
            Assert.Same(active, RenderTexture.active);
            // The renderer's frame: opaque and not black.
            Color pixel = ((Texture2D)item.GetComponent<RawImage>().texture).GetPixel(400, 225);
            Assert.True(pixel.a > 0.99f && pixel.r > 0.1f, pixel.ToString());
            Assert.Equal("渲染图保存成功", GameObject.Find("UIRoot").transform.Find("TopCanvas/tipsPanel/Instruction").GetComponent<Text>().text);
            Assert.NotNull(item.GetComponent<Button>());
            // The side list is sized to its items.
            GridLayoutGroup grid = RenderList().GetComponent<GridLayoutGroup>();
            int n = RenderList().childCount;
            Assert.Equal(grid.cellSize.y * n + grid.spacing.y * (n - 1), RenderList().GetComponent<RectTransform>().sizeDelta.y);
            // The render lights (ceiling grid, sun) were placed for the room.
            Assert.True(Singleton<RenderLights>.Instance.InRoomParent.childCount > 0);
            Assert.True(Singleton<RenderLights>.Instance.OutRoomParent.childCount >= 6);
        }

        [Fact]
        public void StopButtonEndsTheRender()
        {
            OpenRenderPanel();
            Transform item = StartRender();
            int count = RenderList().childCount;
            Stop(item);
            Assert.False(BocsCyclesServer.CyclesIsRunning());
            Assert.Equal(count - 1, RenderList().childCount);
        }

        [Fact]
        public void VrRenderTurnsTheCameraUpAndStopRestoresIt()
        {
            OpenRenderPanel();
            program.Run("toggle " + Render + "type/VR on");
            Transform rig = Singleton<RendCamera>.Instance.rendCamera.transform.parent;
            Quaternion before = rig.localRotation;
            Transform item = StartRender();
            Assert.True(program.RunUntil(() => item.Find("Image").gameObject.activeSelf));
            Assert.Equal((4096, 2048), (BocsCyclesServer._width, BocsCyclesServer._height));
            Assert.True(Quaternion.Angle(Quaternion.Euler(-90, 0, 0), rig.localRotation) < 0.1f);
            Click(item.Find("Image/StopRendBut"));
            Assert.Equal(800, Singleton<BShotRenderManager>.Instance.renderX);
            Assert.True(Quaternion.Angle(before, rig.localRotation) < 0.1f);

            // The kind stays chosen for the next panel: back to a normal render.
            OpenRenderPanel();
            program.Run("toggle " + Render + "type/Normal on");
            program.Run("click " + Render + "close");
            Assert.Equal(EnumList.RenderType.Normal, Singleton<RenderManager>.Instance._renderType);
        }

        [Fact]
        public void MissingRendererLeavesARenderThatStops()
        {
            string exe = Path.Combine(Application.dataPath, "sj.exe");
            File.Move(exe, exe + ".off");
            Transform item = null;
            try
            {
                OpenRenderPanel();
                item = StartRender();
                program.Run("frames 10");
                Assert.False(BocsCyclesServer.CyclesIsRunning());
                Assert.Equal("0%", item.Find("Image/Ratio").GetComponent<Text>().text);
                Click(item.Find("Image/StopRendBut"));
                Assert.True(item == null);
            }
            finally
            {
                File.Move(exe + ".off", exe);
                // A renderer of another process makes this one run on: stopped here, not by a later test.
                if (item != null)
                {
                    Click(item.Find("Image/StopRendBut"));
                }
            }
        }

        [Fact]
        public void AlbumDeleteRemovesTheRender()
        {
            OpenRenderPanel();
            Transform item = StartRender();
            Assert.True(program.RunUntil(() => item.name.Contains("/files/renders/")), "the render was not uploaded");
            string url = item.name;
            Click(item);
            Transform thumbs = null;
            Assert.True(program.RunUntil(() => (thumbs = GameObject.Find("UIRoot").transform.Find("TopCanvas/UIRenderAlbumContent/xuanranPanel/n_bg(2)/n_bg(3)/n_bg(1)")) != null && Has(thumbs, url)));
            int count = thumbs.childCount;
            program.Run("click UIRoot/TopCanvas/UIRenderAlbumContent/xuanranPanel/del");
            Assert.True(program.RunUntil(() => thumbs.childCount == count - 1));
            Assert.False(Has(thumbs, url));
            Assert.DoesNotContain(url, Singleton<RendedTexturesList>.Instance.names);
            // Closing the big view shows the album of the order's renders, without the deleted one.
            program.Run("click UIRoot/TopCanvas/UIRenderAlbumContent/xuanranPanel/close");
            Transform album = null;
            Assert.True(program.RunUntil(() => (album = GameObject.Find("UIRoot").transform.Find("TopCanvas/UIRenderAlbum/gridLayoutContent")) != null && album.childCount == count - 1));
            Assert.False(Has(album, url));
            program.Run("click UIRoot/TopCanvas/UIRenderAlbum/return");
        }

        [Fact]
        public void TemplateRecoloursTheRoomLights()
        {
            OpenRenderPanel();
            program.Run("click " + Render + "lightBtn");
            program.Run("frames 2");
            program.Run("toggle " + Lights + "base/b0 on");
            // The new light is the one following the pointer.
            UpdatePos placing = System.Array.Find(Singleton<RenderLights>.Instance.InRoomParent.GetComponentsInChildren<UpdatePos>(), u => u.enabled);
            Light light = placing.GetComponent<Light>();
            Assert.Equal((Color)RenderLights.roomsLightColors[0], light.color);
            program.Run("toggle " + Lights + "template/t2 on");
            Assert.Equal((Color)RenderLights.roomsLightColors[2], light.color);
            Assert.NotNull(light.GetComponent<BocsCyclesLight>());
            program.Run("click " + Render + "close");
            Assert.Null(GameObject.Find("UICustomLightSource"));
        }

        [Fact]
        public void SunSettingsSetTheSunBrightness()
        {
            OpenRenderPanel();
            // A first render builds the sun lights; the settings below still reach the next one.
            Stop(StartRender());
            ReopenRenderPanel();
            program.Run("click " + Render + "lightBtn");
            program.Run("frames 2");
            program.Run("click " + Lights + "sunSetting");
            program.Run("frames 2");
            const string sun = "UIRoot/Canvas/UISunSetting/bg/";
            program.Run("type " + sun + "brightnessInput 40");
            Assert.Equal(2f, Singleton<RenderSunLightData>.Instance.LightIntensity);
            Assert.Equal(40f, GameObject.Find("UISunSetting").GetComponent<UISunSetting>().m_brightnessSlider.value);
            program.Run("click " + sun + "color");
            Assert.True(GameObject.Find("UIRender").GetComponent<UIRender>().m_colorPanel.activeSelf);
            program.Run("click " + Render + "close");

            ReopenRenderPanel();
            Stop(StartRender());
            Light fill = Singleton<RenderLights>.Instance.OutRoomParent.GetComponentInChildren<Light>();
            Assert.Equal(0.02f, fill.intensity, 4);
            AssertEmission("light_" + fill.gameObject.GetInstanceID(), 0.02f, RenderSunLightData._color);
        }

        /// <summary>Job: a sun brightness typed again, where the slider already stands, is scaled as the slider's is.</summary>
        [Fact]
        public void SunBrightnessTypedAtTheSlidersValueIsScaledAlike()
        {
            OpenRenderPanel();
            program.Run("click " + Render + "lightBtn");
            program.Run("frames 2");
            program.Run("click " + Lights + "sunSetting");
            program.Run("frames 2");
            const string sun = "UIRoot/Canvas/UISunSetting/bg/";
            program.Run("type " + sun + "brightnessInput 20");
            program.Run("type " + sun + "brightnessInput 20");
            Assert.Equal(1f, Singleton<RenderSunLightData>.Instance.LightIntensity);
            program.Run("click " + Render + "close");
        }

        /// <summary>Job: a colour picked from the sun panel after a first render tints the next render's sun.</summary>
        [Fact]
        public void AColourPickedFromTheSunPanelTintsTheNextSun()
        {
            OpenRenderPanel();
            Stop(StartRender());
            In2D();
            ReopenRenderPanel();
            program.Run("click " + Render + "lightBtn");
            program.Run("frames 2");
            program.Run("click " + Lights + "sunSetting");
            program.Run("frames 2");
            program.Run("click UIRoot/Canvas/UISunSetting/bg/color");
            program.Run("type UIRoot/Canvas/UIRender/colorPanel/hex 0080FF");
            program.Run("frames 1");
            Stop(StartRender());
            Light sun = Singleton<RenderLights>.Instance.OutRoomParent.GetComponentInChildren<Light>();
            AssertEmission("light_" + sun.gameObject.GetInstanceID(), sun.intensity, new Color32(0x00, 0x80, 0xFF, 0xFF));

            // The picker back to white, as the other tests have it.
            In2D();
            ReopenRenderPanel();
            program.Run("click UIRoot/Canvas/UISunSetting/bg/color");
            program.Run("type UIRoot/Canvas/UIRender/colorPanel/hex FFFFFF");
            program.Run("frames 1");
            program.Run("click " + Render + "close");
        }

        /// <summary>Job: a colour picked in a light's panel after a first render tints the next render's sun.</summary>
        [Fact]
        public void AColourPickedAfterARenderTintsTheNextSun()
        {
            OpenRenderPanel();
            Stop(StartRender());
            In2D();
            ReopenRenderPanel();
            PlaceBaseLight("30");
            program.Run("click UIRoot/Canvas/UILightSetting/bg/color");
            program.Run("type UIRoot/Canvas/UIRender/colorPanel/hex FFCC99");
            program.Run("frames 1");
            program.Run("click UIRoot/Canvas/UILightSetting/bg/delete");
            Stop(StartRender());
            Light sun = Singleton<RenderLights>.Instance.OutRoomParent.GetComponentInChildren<Light>();
            AssertEmission("light_" + sun.gameObject.GetInstanceID(), sun.intensity, new Color32(0xFF, 0xCC, 0x99, 0xFF));

            // The picker back to white, as the other tests have it.
            In2D();
            ReopenRenderPanel();
            PlaceBaseLight("30");
            program.Run("click UIRoot/Canvas/UILightSetting/bg/color");
            program.Run("type UIRoot/Canvas/UIRender/colorPanel/hex FFFFFF");
            program.Run("click UIRoot/Canvas/UILightSetting/bg/delete");
            program.Run("click " + Render + "close");
        }

        [Fact]
        public void CeilingLightsOfARenderSitOnTheOddCellsOfTheNewRoomsGrid()
        {
            OpenRenderPanel();
            Stop(StartRender());
            // A new plan with a 6 x 6 room: cells of half the wall height, a light on every odd one.
            OpenRenderPanel(6, 6);
            Stop(StartRender());
            List<Vector3> spots = new List<Vector3>();
            foreach (Light light in Singleton<RenderLights>.Instance.InRoomParent.GetComponentsInChildren<Light>())
            {
                if (light.name == "roomLight" && light.transform.position.y > 1)
                {
                    spots.Add(light.transform.position);
                }
            }
            Assert.Equal(4, spots.Count);
            foreach (Vector3 p in spots)
            {
                Assert.True(Mathf.Abs(p.x - 1.5f) < 0.1f || Mathf.Abs(p.x - 4.5f) < 0.1f, "x " + p.x);
                Assert.True(Mathf.Abs(p.z - 1.5f) < 0.1f || Mathf.Abs(p.z - 4.5f) < 0.1f, "z " + p.z);
            }
        }

        [Fact]
        public void LightSettingsAndTemplatesReachTheRenderer()
        {
            OpenRenderPanel();
            Color plain = Picture(StartRender());
            // A base light put down on the top view and set brighter.
            ReopenRenderPanel();
            Light first = PlaceBaseLight("30");
            // Lowered to 30 cm, under where the next light is put down.
            program.Run("slider UIRoot/Canvas/UILightSetting/bg/gaodu 30");
            program.Run("click UIRoot/Canvas/UILightSetting/bg/close");
            Assert.Equal((3f, 0.3f), (first.intensity, first.transform.position.y));
            Color one = Picture(StartRender());
            AssertEmission("light_" + first.gameObject.GetInstanceID(), 300, RenderLights.roomsLightColors[0]);

            // A second one, brighter still, and a template that recolours the room lights.
            In2D();
            ReopenRenderPanel();
            // The first light, hidden when the panel closed, can be picked again.
            Assert.True(first.GetComponentInParent<TuoDongLight>().GetComponent<BoxCollider>().enabled);
            Light second = PlaceBaseLight("80");
            program.Run("click UIRoot/Canvas/UILightSetting/bg/close");
            program.Run("click " + Render + "lightBtn");
            program.Run("frames 2");
            program.Run("toggle " + Lights + "template/t3 on");
            program.Run("click " + Lights + "close");
            Color two = Picture(StartRender());
            AssertEmission("light_" + first.gameObject.GetInstanceID(), 300, RenderLights.roomsLightColors[3]);
            AssertEmission("light_" + second.gameObject.GetInstanceID(), 800, RenderLights.roomsLightColors[3]);

            Assert.True(one.r + one.g + one.b > (plain.r + plain.g + plain.b) * 1.08f, plain + " " + one);
            Assert.True(two.r > one.r * 1.15f, one + " " + two);
            Assert.True(two.b / two.r < one.b / one.r * 0.8f, one + " " + two);
        }

        /// <summary>Job: a lamp placed after a first render lights the next one, and no longer once cleared away.</summary>
        [Fact]
        public void ACatalogueLampLightsTheRendersWhileItStands()
        {
            NewRoom(4, 3);
            ReopenRenderPanel();
            Stop(StartRender());
            In2D();
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle2 off");
            program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle2 on");
            const string slider = "UIRoot/Canvas/UIMain/bg/panel/UICommSliderPanel/";
            program.Run("type " + slider + "search 吸顶灯");
            program.Run("click " + slider + "searchBtn");
            Assert.True(program.RunUntil(() => GameObject.Find("GD0000000104") != null));
            program.Run("click " + slider + "list/Viewport/Content/GD0000000104");
            Assert.True(program.RunUntil(() => DowningMoveCtr.follow && DowningMoveCtr.obj != null && DowningMoveCtr.obj.CompareTag("model")));
            GameObject lamp = DowningMoveCtr.obj;
            Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(1, 0, 1));
            program.Run("mouse " + p.x + " " + p.y);
            program.Run("frames 2");
            program.Run("down 0");
            program.Run("up 0");
            program.Run("frames 2");
            PhysicsLightData data = lamp.GetComponent<PhysicsLightData>();
            Assert.Equal(EnumList.RendLightType.CraneLight_61, data.rendLightType);
            Assert.Equal("Glow", data.glowGo.name);

            ReopenRenderPanel();
            Transform item = StartRender();
            Transform light = Singleton<RenderLights>.Instance.RoomsLightParent.Find("TheLight");
            Assert.Equal(data.glowGo.transform.position, light.position);
            Assert.Equal(6f, light.GetComponent<Light>().intensity);
            Stop(item);
            string lit = "light_" + light.gameObject.GetInstanceID();
            AssertEmission(lit, 600, new Color(1, 0.95f, 0.85f));

            program.Click("UIRoot/Canvas/UIComm/GongJu/mainFrame/cleans/Pnl/furnitureBtn");
            program.Run("click UIRoot/Canvas/UICommonTips/bg/btns/btn1");
            ReopenRenderPanel();
            Stop(StartRender());
            Assert.Null(Singleton<RenderLights>.Instance.RoomsLightParent.Find("TheLight"));
            Assert.DoesNotContain(lit, File.ReadAllText(Path.Combine(Application.dataPath, "sj.scene.xml")));
        }

        /// <summary>
        /// Adds a base light from the light panel and puts it down with a click where the top view
        /// (which it follows) and the plan camera see the same floor spot, which selects it; then
        /// sets its brightness in the light settings that open (left open).
        /// </summary>
        private Light PlaceBaseLight(string brightness)
        {
            program.Run("click " + Render + "lightBtn");
            program.Run("frames 2");
            program.Run("click " + Lights + "base/b0");
            program.Run("click " + Lights + "close");
            // The new light is the one following the pointer.
            UpdatePos placing = System.Array.Find(Singleton<RenderLights>.Instance.InRoomParent.GetComponentsInChildren<UpdatePos>(), u => u.enabled);
            Light light = placing.GetComponent<Light>();
            Camera top = RenderSet.renderTopCam;
            Vector3 a = new Vector3(0, 0, 10);
            Vector3 b = new Vector3(100, 100, 10);
            Vector3 da = top.ScreenToWorldPoint(a) - Camera.main.ScreenToWorldPoint(a);
            Vector3 db = top.ScreenToWorldPoint(b) - Camera.main.ScreenToWorldPoint(b);
            program.Run("mouse " + (-da.x * 100 / (db.x - da.x)) + " " + (-da.z * 100 / (db.z - da.z)));
            program.Run("frames 1");
            program.Run("down 0");
            program.Run("up 0");
            Assert.True(program.RunUntil(() => GameObject.Find("UILightSetting") != null));
            program.Run("slider UIRoot/Canvas/UILightSetting/bg/brightness " + brightness);
            return light;
        }

        /// <summary>Waits for the render's upload; the mean colour of its picture.</summary>
        private Color Picture(Transform item)
        {
            Assert.True(program.RunUntil(() => item.name.Contains("/files/renders/")), "the render was not uploaded");
            Color sum = Color.clear;
            Color[] pixels = ((Texture2D)item.GetComponent<RawImage>().texture).GetPixels();
            foreach (Color c in pixels)
            {
                sum += c;
            }
            return sum / pixels.Length;
        }

        /// <summary>Checks strength and colour of the named light's emission in the scene the renderer received.</summary>
        private static void AssertEmission(string light, float strength, Color color)
        {
            string scene = File.ReadAllText(Path.Combine(Application.dataPath, "sj.scene.xml"));
            Match m = Regex.Match(scene, "<shader name=\"" + light + "0\">\\s*<emission [^>]*color=\"([^ ]*) ([^ ]*) ([^\"]*)\" strength=\"([^\"]*)\"");
            Assert.True(m.Success, light);
            float[] v = new float[4];
            for (int i = 0; i < 4; i++)
            {
                v[i] = float.Parse(m.Groups[i + 1].Value, CultureInfo.InvariantCulture);
            }
            Assert.Equal(strength, v[3], 2);
            Assert.True(Mathf.Abs(v[0] - color.r) + Mathf.Abs(v[1] - color.g) + Mathf.Abs(v[2] - color.b) < 0.001f, m.Value);
        }

        /// <summary>Back to the plan view (a stop turns the view to 3D).</summary>
        private void In2D()
        {
            program.Run("toggle UIRoot/TopCanvas/UITitle/bg/view/2D on");
            program.RunUntil(() => !Cam.InAnimation);
        }

        /// <summary>Stops a render with its list item's stop button once it shows progress.</summary>
        private void Stop(Transform item)
        {
            Assert.True(program.RunUntil(() => item.Find("Image").gameObject.activeSelf));
            Click(item.Find("Image/StopRendBut"));
        }

        /// <summary>Whether a child has this name (a URL: Transform.Find would take it as a path).</summary>
        private static bool Has(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>A click on a list item or its stop button (the item's name, a URL, is written as its
        /// place "#N" in the path); a stop turns the view to 3D, whose camera switch is let finish so no
        /// later test inherits it.</summary>
        private void Click(Transform t)
        {
            string path = "";
            for (Transform p = t; p != null; p = p.parent)
            {
                int i = 0;
                while (p.name.Contains("/") && p.parent.GetChild(i) != p)
                {
                    i++;
                }
                path = "/" + (p.name.Contains("/") ? "#" + i : p.name) + path;
            }
            program.Run("click " + path.Substring(1));
            program.Run("frames 2");
            program.RunUntil(() => !Cam.InAnimation);
        }
    }
}
