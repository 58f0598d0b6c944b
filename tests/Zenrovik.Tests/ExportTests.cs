using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using OfficeOpenXml;
using UnityEngine;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>Exports (DXF, Excel) and CAD imports, driven from the tool panels.</summary>
    [Collection("Program")]
    public class ExportTests
    {
        private const string Tool = "UIRoot/Canvas/UIComm/GongJu/tool/Pnl/";
        private const string Window = "UIRoot/TopCanvas/UICalPlanDrawing/bg/";
        private const string TuZhiWindow = "UIRoot/Canvas/UITuZhi/bg/";
        private const string Bar = "UIRoot/Canvas/UIComm/FloorTile/m_top/";
        private const string Huxing = "UIRoot/Canvas/UIMain/bg/panel/panel_0/";
        private readonly ProgramFixture program;
        private readonly string dir = Directory.CreateTempSubdirectory("zenrovik-export").FullName;

        public ExportTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>Job: DXF export from the tool panel writes the framed sheet and the plan outline of each placed model.</summary>
        [Fact]
        public void CadExportDrawsPlacedModelsInTheFrame()
        {
            NewRoom(4, 3);
            GameObject sofa = PlaceGood("101", new Vector3(1, 0, 1));
            string path = Export(Tool + "exportCad", "plan.dxf");

            List<Entity> lines = Entities(path).Where(e => e.Type == "LINE").ToList();
            AssertFrame(lines);
            List<Entity> model = lines.Where(e => !e.Has(62)).ToList();
            Assert.NotEmpty(model);
            Bounds b = sofa.GetComponent<BoxCollider>().bounds;
            Assert.Equal(b.min.x, model.Min(e => Math.Min(e.D(10), e.D(11))), 2);
            Assert.Equal(b.max.x, model.Max(e => Math.Max(e.D(10), e.D(11))), 2);
            Assert.Equal(b.min.z, model.Min(e => Math.Min(e.D(20), e.D(21))), 2);
            Assert.Equal(b.max.z, model.Max(e => Math.Max(e.D(20), e.D(21))), 2);
        }

        /// <summary>A cancelled save dialog writes nothing and tells no success, and the next export holds one frame only.</summary>
        [Fact]
        public void CancelledCadExportLeavesNothingBehind()
        {
            NewRoom(4, 3);
            program.Run("file");
            program.Click(Tool + "exportCad");
            program.Run("frames 1");
            Assert.Empty(Directory.GetFiles(dir));
            Transform tip = GameObject.Find("UIRoot").transform.Find("TopCanvas/tipsPanel");
            Assert.False(tip.gameObject.activeSelf && tip.Find("Instruction").GetComponent<UnityEngine.UI.Text>().text == "导出成功");

            List<Entity> lines = Entities(Export(Tool + "exportCad", "again.dxf")).Where(e => e.Type == "LINE").ToList();
            Assert.Equal(9, lines.Count);
            AssertFrame(lines);
        }

        /// <summary>
        /// Job: the plan picture window (导出图纸) shows each plan's area and its save button writes the plan's
        /// picture where the dialog says; a plan DXF exported after a construction drawing holds no title of it.
        /// </summary>
        [Fact]
        public void PlanPictureWindowSavesThePictureOfEachPlan()
        {
            foreach (int w in new[] { 4, 6 })
            {
                NewRoom(w, 3);
                program.Click(Tool + "exportDrawings");
                Assert.True(program.RunUntil(() => GameObject.Find("UITuZhi") != null), "the plan picture window did not open");
                Assert.Null(GameObject.Find("UITitle"));
                float inner = (w - DHConfig.wallWidth) * (3 - DHConfig.wallWidth);
                Assert.Equal(inner, float.Parse(GameObject.Find(TuZhiWindow + "area").GetComponent<UnityEngine.UI.InputField>().text, CultureInfo.InvariantCulture), 1);
                string path = Path.Combine(dir, "plan" + w + ".png");
                program.Run("file " + path);
                program.Run("click " + TuZhiWindow + "wholeHouse");
                program.Run("frames 2");
                Assert.True(File.Exists(path), "no picture written");
                program.Run("click " + TuZhiWindow + "close");
                program.Run("frames 2");
                Assert.NotNull(GameObject.Find("UITitle"));
            }
            Drawings(rows => ExportRow(rows[2], "wall.dxf"));
            List<string> texts = Entities(Export(Tool + "exportCad", "after.dxf")).Where(e => e.Type == "TEXT").Select(e => e.S(1)).ToList();
            Assert.DoesNotContain("尺寸", texts);
        }

        /// <summary>Job: the tile bar's CAD sheet button (YZExport) writes the empty framed sheet.</summary>
        [Fact]
        public void CadPlansButtonWritesTheFramedSheet()
        {
            NewRoom(4, 3);
            TileBar(() =>
            {
                List<Entity> all = Entities(Export(Bar + "CadPlans", "sheet.dxf"));
                Assert.All(all, e => Assert.Equal("LINE", e.Type));
                Assert.Equal(9, all.Count);
                AssertFrame(all);
            });
        }

        /// <summary>
        /// Job: construction drawings list floor, roof and each wall of the room; the shown drawing is
        /// exported: the floor as the room's inner outline, a wall as its length by height, titled.
        /// </summary>
        [Fact]
        public void ConstructionDrawingsExportTheShownDrawing()
        {
            NewRoom(4, 3);
            Drawings(rows =>
            {
                Assert.Equal(new[] { "地面", "顶面", "墙面1", "墙面2", "墙面3", "墙面4" }, rows.Select(r => r.nameText.text.Split(' ')[1]));
                Entity floor = Entities(ExportRow(rows[0], "floor.dxf")).Single(e => e.Type == "3DFACE");
                CreateHouse.RoomInfo room = CreateHouse.roomsInfos.Values.Single();
                for (int i = 0; i < 4; i++)
                {
                    Assert.Equal(room.points[i].x, floor.D(10 + i), 3);
                    Assert.Equal(room.points[i].y, floor.D(20 + i), 3);
                }

                List<Entity> wall = Entities(ExportRow(rows[2], "wall.dxf"));
                Entity face = wall.Single(e => e.Type == "3DFACE");
                double[] xs = Enumerable.Range(0, 4).Select(i => face.D(10 + i)).ToArray();
                double[] ys = Enumerable.Range(0, 4).Select(i => face.D(20 + i)).ToArray();
                Assert.Equal(new[] { 0, DHConfig.WallHeight }, new[] { ys.Min(), ys.Max() }.Select(y => (float)Math.Round(y, 3)));
                List<string> texts = wall.Where(e => e.Type == "TEXT").Select(e => e.S(1)).ToList();
                Assert.Contains("尺寸", texts);
                Assert.Contains(Math.Round((xs.Max() - xs.Min()) * 1000) + "x" + Math.Round(ys.Max() * 1000), texts);
                Assert.Contains(rows[2].nameText.text, texts);
            });
        }

        /// <summary>Rule: opening the drawings (twice) leaves the wall's opening where it is, and the wall drawing shows it.</summary>
        [Fact]
        public void ConstructionDrawingsLeaveWallHolesInPlace()
        {
            NewRoom(4, 3);
            if (!Host.Program.Find(Huxing + "chuang").activeInHierarchy)
            {
                program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
                program.Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle0 on");
            }
            program.Run("click " + Huxing + "chuang");
            Mouse(new Vector3(2, 0, 3));
            program.Run("down 0");
            program.Run("up 0");
            Assert.True(program.RunUntil(() => DWManager.dwObjs.Count == 1 && DWManager.dwObjs.Single().dwOBJ != null), "the window did not load");
            PolygonInfo[] holed = GameObject.FindObjectsOfType<PolygonInfo>().Where(p => p.holdPolygons.Count > 0).ToArray();
            Assert.NotEmpty(holed);
            List<Vector3> before = holed.SelectMany(p => p.holdPolygons.SelectMany(h => h)).ToList();

            Drawings(rows => { });
            Drawings(rows =>
            {
                Assert.Equal(before, holed.SelectMany(p => p.holdPolygons.SelectMany(h => h)));
                List<Entity> faces = rows.Skip(2).Select((r, i) => Entities(ExportRow(r, "wall" + i + ".dxf")).Where(e => e.Type == "3DFACE").ToList()).Single(f => f.Count == 2);
                double[] wall = Enumerable.Range(0, 4).Select(i => faces[0].D(10 + i)).ToArray();
                for (int i = 0; i < 4; i++)
                {
                    Assert.InRange(faces[1].D(10 + i), wall.Min(), wall.Max());
                    Assert.InRange(faces[1].D(20 + i), 0.01, DHConfig.WallHeight - 0.01);
                }
            });
        }

        /// <summary>Job: the Excel quotation lists each placed good once, with its name and count.</summary>
        [Fact]
        public void ExcelQuotationListsPlacedGoods()
        {
            NewRoom(4, 3);
            PlaceGood("101", new Vector3(1, 0, 1));
            PlaceGood("101", new Vector3(3, 0, 1));
            PlaceGood("102", new Vector3(3, 0, 2.3f));
            string path = Export(Tool + "exportExcel", "quote.xlsx");

            using (ExcelPackage package = new ExcelPackage(new FileInfo(path)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets["sheet1"];
                Assert.Equal("名称", sheet.Cells[6, 4].Value);
                Assert.Equal("101 布艺沙发 2", sheet.Cells["A7"].Text + " " + sheet.Cells["D7"].Text + " " + sheet.Cells["J7"].Text);
                Assert.Equal("102 方形茶几 1", sheet.Cells["A8"].Text + " " + sheet.Cells["D8"].Text + " " + sheet.Cells["J8"].Text);
                Assert.Null(sheet.Cells["A9"].Value);
            }
        }

        /// <summary>Job: a good deleted with the Delete key leaves the quotation, and its undo brings it back.</summary>
        [Fact]
        public void ExcelQuotationCountsADeleteAndItsUndo()
        {
            NewRoom(4, 3);
            PlaceGood("101", new Vector3(1, 0, 1));
            PlaceGood("101", new Vector3(3, 0, 1));
            Mouse(new Vector3(3.3f, 0, 1.2f));
            program.Run("down 0");
            program.Run("up 0");
            program.Run("key Delete");
            Assert.Equal("布艺沙发 1", SofaRow(Export(Tool + "exportExcel", "deleted.xlsx")));
            program.Run("click UIRoot/Canvas/UIComm/GongJu/mainFrame/chexiao");
            Assert.Equal("布艺沙发 2", SofaRow(Export(Tool + "exportExcel", "undone.xlsx")));
        }

        /// <summary>The Excel quotation's first row: the good's name and count.</summary>
        internal static string SofaRow(string path)
        {
            using (ExcelPackage package = new ExcelPackage(new FileInfo(path)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets["sheet1"];
                return sheet.Cells["D7"].Text + " " + sheet.Cells["J7"].Text;
            }
        }

        /// <summary>Rules: an old file at the chosen path is replaced, not opened; a cancelled dialog leaves it as it was.</summary>
        [Fact]
        public void ExcelExportReplacesAnOldFileAndCancelKeepsIt()
        {
            NewRoom(4, 3);
            string path = Path.Combine(dir, "old.xlsx");
            File.WriteAllText(path, "not a workbook");
            program.Run("file " + path);
            program.Click(Tool + "exportExcel");
            using (ExcelPackage package = new ExcelPackage(new FileInfo(path)))
            {
                Assert.Equal("报价清单", package.Workbook.Worksheets["sheet1"].Cells[1, 2].Value);
                Assert.Null(package.Workbook.Worksheets["sheet1"].Cells["A7"].Value);
            }
            byte[] written = File.ReadAllBytes(path);
            program.Run("file");
            program.Click(Tool + "exportExcel");
            Assert.Equal(written, File.ReadAllBytes(path));
        }

        /// <summary>
        /// Job (the underlay; the code has no DXF underlay): a picture imported from the welcome window lies under
        /// the plan (one unit per 1000 pixels), is scaled by the ruler length typed in the underlay bar, hidden by
        /// its toggle and removed by its delete button.
        /// </summary>
        [Fact]
        public void TracePictureLiesUnderThePlan()
        {
            NewRoom(4, 3);
            string png = Path.Combine(dir, "trace.png");
            File.WriteAllBytes(png, new Texture2D(2000, 1000).EncodeToPNG());
            program.ImportTracePicture(png);
            program.Run("frames 2");
            GameObject plane = GameObject.Find("copyCAD");
            Assert.NotNull(plane);
            Assert.Equal(new Vector3(2, 1, 1), plane.transform.localScale);

            // The ruler comes with the picture: the first click on the setting button hides it, the second
            // shows it again with the length field.
            program.Run("click UIRoot/Canvas/UIComm/linmotu/setting");
            program.Run("click UIRoot/Canvas/UIComm/linmotu/setting");
            program.Run("type UIRoot/Canvas/UIComm/linmotu/proportPanel/rulerInput 500");
            program.Run("click UIRoot/Canvas/UIComm/linmotu/proportPanel/sure");
            Assert.Equal(new Vector3(1, 0.5f, 0.5f), plane.transform.localScale);
            program.Run("toggle UIRoot/Canvas/UIComm/linmotu/isShow off");
            program.Run("frames 1");
            Assert.False(plane.activeSelf);
            program.Run("click UIRoot/Canvas/UIComm/linmotu/del");
            program.Run("frames 1");
            Assert.Null(GameObject.Find("copyCAD"));
        }

        /// <summary>Opens the construction drawings from the tile bar, hands over the rows, then closes the window.</summary>
        private void Drawings(Action<PlanDrawingItem[]> use)
        {
            TileBar(() =>
            {
                program.Run("click " + Bar + "ConstructionPlans");
                program.Run("frames 2");
                try
                {
                    use(GameObject.FindObjectOfType<UICalPlanDrawing>().itemParent.GetComponentsInChildren<PlanDrawingItem>());
                }
                finally
                {
                    program.Run("click " + Window + "close");
                }
            });
        }

        /// <summary>Runs the action with the tile bar shown: hard decoration entered from the main menu and left through its panel's close.</summary>
        private void TileBar(Action action)
        {
            program.Click("UIRoot/Canvas/UIMain/bg/dingzhi/Pnl/list/YingZhuang");
            program.Run("frames 1");
            try
            {
                action();
            }
            finally
            {
                program.Run("click UIRoot/Canvas/UIHardFitting/close");
                program.Run("frames 1");
            }
        }

        /// <summary>Clicks the row (rows share a name: by its place in the list), then the window's export.</summary>
        private string ExportRow(PlanDrawingItem row, string file)
        {
            Transform list = row.transform.parent;
            program.Run("click " + Window + "list/Viewport/Content/#" + Enumerable.Range(0, list.childCount).First(i => list.GetChild(i) == row.transform));
            return Export(Window + "export", file);
        }

        /// <summary>Clicks an export button, the save dialog answered with a file in the test folder.</summary>
        private string Export(string button, string file)
        {
            string path = Path.Combine(dir, file);
            program.Run("file " + path);
            program.Click(button);
            program.Run("frames 1");
            Assert.True(File.Exists(path), "nothing written to " + path);
            return path;
        }

        /// <summary>The title frame at the origin: outer rectangle (colour 7), inner one and divider at x 17 (colour 5).</summary>
        private static void AssertFrame(List<Entity> lines)
        {
            Assert.Equal(4, lines.Count(e => e.Has(62) && e.D(62) == 7));
            Assert.Contains(lines, e => e.D(10) == -15 && e.D(20) == -20 && e.D(11) == 25 && e.D(21) == -20);
            Assert.Equal(5, lines.Count(e => e.Has(62) && e.D(62) == 5));
            Assert.Contains(lines, e => e.Has(62) && e.D(10) == 17 && e.D(11) == 17);
        }

        /// <summary>A fresh plan (the program's clear, old openings removed), one w x d room drawn as a reopened plan draws it.</summary>
        private void NewRoom(float w, float d)
        {
            DrawHouseUnit.EndDraw();
            Clean.CleanScenes();
            // A catalogue list left open (it is not part of the plan) would cover the plan.
            CommInter.OnCloseWindow(EnumList.PanelName.UISliderPanel, true);
            foreach (DWinfo old in DWManager.dwObjs.ToList())
            {
                old._Destroy();
            }
            program.Run("frames 2");
            program.AddWalls(new Vector2(0, 0), new Vector2(w, 0), new Vector2(w, d), new Vector2(0, d), new Vector2(0, 0));
            Cam.Top(DrawHouseUnit.Instance.Center(10));
            Assert.True(program.RunUntil(() => !Cam.InAnimation && Camera.main.orthographic));
        }

        private void Mouse(Vector3 at)
        {
            Vector3 s = Camera.main.WorldToScreenPoint(at);
            program.Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", s.x, s.y));
        }

        /// <summary>A catalogue good picked (as its list item does) and put down with a click at the floor point.</summary>
        private GameObject PlaceGood(string id, Vector3 at)
        {
            int before = GameObject.FindGameObjectsWithTag("model").Length;
            Mouse(at);
            Singleton<DownAssetController>.Instance.LoadGood(id, true);
            Assert.True(program.RunUntil(() => GameObject.Find("DowningMoveCtr") != null), "the good did not load");
            program.Run("frames 2");
            program.Run("down 0");
            program.Run("up 0");
            program.Run("frames 2");
            Assert.True(GameObject.Find("DowningMoveCtr") == null, "the good was not put down");
            GameObject[] models = GameObject.FindGameObjectsWithTag("model");
            Assert.Equal(before + 1, models.Length);
            return models.Last();
        }

        private sealed class Entity
        {
            public string Type;
            public List<KeyValuePair<int, string>> Pairs = new List<KeyValuePair<int, string>>();

            public bool Has(int code) => Pairs.Any(p => p.Key == code);

            /// <summary>A text, its \\U+XXXX escapes turned back into characters.</summary>
            public string S(int code) => Regex.Replace(Pairs.First(p => p.Key == code).Value, @"\\U\+([0-9A-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());

            public double D(int code) => double.Parse(Pairs.First(p => p.Key == code).Value, CultureInfo.InvariantCulture);
        }

        /// <summary>The entities of an ASCII DXF's ENTITIES section, read from its group codes.</summary>
        private static List<Entity> Entities(string path)
        {
            string[] l = File.ReadAllLines(path).Select(x => x.Trim()).ToArray();
            List<Entity> result = new List<Entity>();
            for (int i = Array.IndexOf(l, "ENTITIES") + 1; l[i + 1] != "ENDSEC"; i += 2)
            {
                if (l[i] == "0")
                {
                    result.Add(new Entity { Type = l[i + 1] });
                }
                else
                {
                    result[^1].Pairs.Add(new KeyValuePair<int, string>(int.Parse(l[i]), l[i + 1]));
                }
            }
            return result;
        }
    }
}
