using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zenrovik.Tests
{
    /// <summary>
    /// The program as a user has it: the server stand-in on a free loopback port, the host's two
    /// scenes, the settings pointed at that server, and the demo user logged in.
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        private readonly Process server;
        public readonly string BaseUrl;
        /// <summary>The server stand-in's working data folder (what clients sent is stored there).</summary>
        public string ServerData { get; private set; }

        public ProgramFixture()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port;
            server = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Server.dll") + "\" --urls " + BaseUrl)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            });
            server.OutputDataReceived += (s, e) =>
            {
                if (e.Data != null && e.Data.StartsWith("Working data: "))
                {
                    ServerData = e.Data.Substring("Working data: ".Length);
                }
            };
            server.BeginOutputReadLine();
            WaitForServer();
            Environment.SetEnvironmentVariable("ZENROVIK_OSS", BaseUrl);

            Directory.SetCurrentDirectory(RepoRoot());
            Host.Program.Start(Directory.CreateTempSubdirectory("zenrovik-test").FullName);
            string settings = Resources.Load<TextAsset>("Settings/IUrl").text;
            IUrl._instance.Fill(settings.Replace("http://127.0.0.1:5080", BaseUrl));
            Run("frames 5");
            Run("type UIRoot/Canvas/MAIN/UILogin/Login/User demo");
            Run("type UIRoot/Canvas/MAIN/UILogin/Login/Pass demo123");
            Run("click UIRoot/Canvas/MAIN/UILogin/Login/Login");
            Assert.True(RunUntil(() => GameObject.Find("Main") != null), "the main scene did not load");
            // The welcome window opens once the catalogue is read; the user closes it to reach the plan.
            Assert.True(RunUntil(() => GameObject.Find("UIRoot/Canvas/UIWelcomePanel") != null), "the welcome window did not open");
            // Shown a frame later, once its Start has bound the close button.
            Run("frames 1");
            Run("click UIRoot/Canvas/UIWelcomePanel/bg/close");
        }

        /// <summary>The repository's root, from this source file's place in it.</summary>
        private static string RepoRoot([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
        }

        private void WaitForServer()
        {
            using (HttpClient client = new HttpClient())
            {
                for (int i = 0; i < 300; i++)
                {
                    try
                    {
                        client.GetAsync(BaseUrl + "/").Wait();
                        return;
                    }
                    catch (AggregateException)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            throw new TimeoutException("the server stand-in did not start");
        }

        /// <summary>A typed host command, as a user gives it.</summary>
        public void Run(string command)
        {
            Host.Program.Run(command);
        }

        /// <summary>Moves the mouse to the middle of the UI object at PATH, coming from the screen's corner, as a user points at what is shown there.</summary>
        public void Hover(string path)
        {
            RectTransform rt = (RectTransform)Host.Program.Find(path).transform;
            Canvas canvas = rt.GetComponentInParent<Canvas>();
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            Run("mouse 0 0");
            Vector2 middle = RectTransformUtility.WorldToScreenPoint(canvas == null ? null : canvas.worldCamera, (corners[0] + corners[2]) / 2f);
            Assert.True(middle.x >= 0 && middle.y >= 0 && middle.x < Screen.width && middle.y < Screen.height, path + " is off the window at " + middle);
            Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", middle.x, middle.y));
        }

        /// <summary>A click on PATH; an item of a menu that shows on hover ("…/Pnl/…") is reached by pointing at its button first.</summary>
        public void Click(string path)
        {
            int pnl = path.IndexOf("/Pnl/");
            if (pnl > 0)
            {
                Hover(path.Substring(0, pnl));
            }
            Run("click " + path);
        }

        /// <summary>
        /// Imports the picture to trace through the welcome window's 导入图片 and its manual choice (the program
        /// opens the welcome window only at start, so it is opened here).
        /// </summary>
        public void ImportTracePicture(string png)
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UIWelcomePanel);
            Run("frames 2");
            Run("file " + png);
            Run("click UIRoot/Canvas/UIWelcomePanel/bg/btns/btn5");
            Assert.True(RunUntil(() => GameObject.Find("UILMTBtnPanel") != null), "the trace dialog did not open");
            Run("frames 1");
            Run("click UIRoot/Canvas/UILMTBtnPanel/bg/manual");
        }

        /// <summary>Brings back the 户型 panel (the drawing tools) as a user does, through its tab.</summary>
        public void ShowHuxing()
        {
            if (!Host.Program.Find("UIRoot/Canvas/UIMain/bg/panel/panel_0").activeInHierarchy)
            {
                Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle1 on");
                Run("toggle UIRoot/Canvas/UIMain/bg/togg/toggle0 on");
            }
        }

        /// <summary>Walls through the corners in turn, added as a reopened plan adds them (DrawHouseUnit.AddEdges, CalcHouse).</summary>
        public void AddWalls(params Vector2[] corners)
        {
            List<AnalyticGeometry2D.Edge> edges = new List<AnalyticGeometry2D.Edge>();
            for (int i = 0; i + 1 < corners.Length; i++)
            {
                edges.Add(new DHEdge(new DHPoint(corners[i].x, corners[i].y), new DHPoint(corners[i + 1].x, corners[i + 1].y), DHConfig.wallWidth, DHConfig.WallHeight, EnumList.IsWall.commWall));
            }
            DrawHouseUnit.Instance.AddEdges(edges, null);
            DrawHouseUnit.Instance.CalcHouse();
            Run("frames 2");
        }

        /// <summary>
        /// Runs frames until the condition holds (true) or 30 seconds are spent (false): on a busy machine a frame
        /// comes later, not a server's answer or a load sooner.
        /// </summary>
        public bool RunUntil(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > 30)
                {
                    return false;
                }
                EngineHost.RunFrames(1);
                Thread.Sleep(1);
            }
            return true;
        }

        public void Dispose()
        {
            if (!server.HasExited)
            {
                server.Kill(true);
            }
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
