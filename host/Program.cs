// The host: plays the Unity engine's part for the program (builds the two scenes, runs frames,
// delivers typed input). No feature of the program lives here.
using System;
using System.IO;
using System.Linq;
using Loxodon.Framework.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Runs a line-based script of commands against the hosted engine. Run parses each line into a
    /// click, typed text, pointer or key input, a wait or a dump. Each input is followed by at
    /// least one frame so the program reacts before the next line is read.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Reads commands from the file named by the first argument, or from standard input, until
        /// the input ends or the program asks to quit. A failing command prints its exception type
        /// and message after "! ", and the script goes on with the next line. The method always
        /// returns 0.
        /// </summary>
        public static int Main(string[] args)
        {
            Start();
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with "#" are skipped, which also keeps Run from
                // ever seeing an empty command.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                try
                {
                    Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.GetType().Name + ": " + e.Message);
                }
            }
            // The engine is quit once at the end, unless the script or the program already did so.
            if (!EngineHost.QuitRequested)
            {
                EngineHost.Quit();
            }
            return 0;
        }

        /// <summary>
        /// Sets the engine's folders (under WORK, by default a temp folder) and screen, registers the
        /// two scenes and loads the login scene (no frame run yet).
        /// </summary>
        public static void Start(string work = null)
        {
            // Without an argument every folder lives under one fixed folder in the system temp
            // path, so successive runs share the same persistent data.
            work = work ?? Path.Combine(Path.GetTempPath(), "zenrovik-host");
            EngineHost.SetFolders(Path.Combine(work, "Data"), Path.Combine(work, "Persistent"), Path.Combine(work, "StreamingAssets"));
            EngineHost.ResourcesRoot = FindResources();
            // The program starts the renderer from dataPath (design.md section 8).
            Directory.CreateDirectory(Application.dataPath);
            // The copy overwrites any earlier one, so each start uses the executable placed next
            // to the host.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "sj.exe"), Path.Combine(Application.dataPath, "sj.exe"), true);
            // This screen size is the window that OnWindow and Reach test points against.
            EngineHost.SetScreen(1920, 1080);
            EngineHost.RegisterScene("Login", BuildLogin);
            EngineHost.RegisterScene("Main", BuildMain);
            EngineHost.LoadScene("Login");
        }

        /// <summary>The Resources folder of the program, found from the working folder (or the host's own) upwards.</summary>
        public static string FindResources()
        {
            // The working folder is tried first. For each start folder the search walks up through
            // every parent, and the first folder holding 001_Zenrovik/Resources wins.
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "001_Zenrovik", "Resources");
                    if (Directory.Exists(p))
                    {
                        return p;
                    }
                }
            }
            throw new DirectoryNotFoundException("001_Zenrovik/Resources not found above the working folder");
        }

        /// <summary>Scene A: the persistent UI root, the window manager, the start scripts.</summary>
        public static void BuildLogin()
        {
            new GameObject("IUrl", typeof(IUrl));
            // Script paths depend on these names and on the child order: under UIRoot, UI Camera
            // is #0, Canvas is #1 and TopCanvas is #2.
            GameObject root = new GameObject("UIRoot");
            GameObject uiCamera = Child(root, "UI Camera", typeof(Camera));
            GameObject canvas = Child(root, "Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            // The canvas renders through the UI camera, and ScreenPoint uses that camera
            // (rootCanvas.worldCamera) to turn the canvas's rectangles into screen points.
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            canvas.GetComponent<Canvas>().worldCamera = uiCamera.GetComponent<Camera>();
            // The canvas scales with the screen size set in Start.
            canvas.GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvas.AddComponent<GlobalWindowManager>();
            Child(canvas, "m_import", typeof(RectTransform));
            // TopCanvas gets no CanvasScaler and keeps the canvas's default render mode.
            GameObject top = Child(root, "TopCanvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            GameObject tips = Child(top, "tipsPanel", typeof(RectTransform));
            // The tip shows at the screen's middle and takes no clicks.
            Child(tips, "Instruction", typeof(RectTransform), typeof(Text)).GetComponent<Text>().raycastTarget = false;
            tips.SetActive(false);
            // The button that ends an edit sits at the window's top right corner, clear of the plan's middle.
            RectTransform editorBtn = (RectTransform)Child(top, "EditorBtn", typeof(RectTransform), typeof(Image), typeof(Button)).transform;
            // With anchors and pivot at (1, 1), the offsets count from the top right: the 120×40
            // button's right edge sits 10 units left of the canvas edge and its top 60 units below
            // the top.
            editorBtn.anchorMin = editorBtn.anchorMax = editorBtn.pivot = new Vector2(1f, 1f);
            editorBtn.sizeDelta = new Vector2(120f, 40f);
            editorBtn.anchoredPosition = new Vector2(-10f, -60f);
            // The button starts hidden, so a click on it reports "inactive" until something
            // activates it.
            editorBtn.gameObject.SetActive(false);
            new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
            new GameObject("AppInitScript", typeof(AppInitScript));
            new GameObject("SystemEvt", typeof(SystemEvt));
            new GameObject("LogOutAccount", typeof(LogOutAccount));
            // StartInit is added last, after every object above exists.
            root.AddComponent<StartInit>();
        }

        /// <summary>Scene "Main": the editor.</summary>
        public static void BuildMain()
        {
            GameObject cam = new GameObject("Main Camera", typeof(Camera));
            // The tag lets Camera.main find this camera.
            cam.tag = "MainCamera";
            // The plan view looks down on the floor, as Cam.Top leaves it.
            cam.transform.position = new Vector3(0f, 10f, 0f);
            cam.transform.eulerAngles = new Vector3(90f, 0f, 0f);
            cam.GetComponent<Camera>().orthographic = true;
            new GameObject("Directional Light", typeof(Light)).GetComponent<Light>().type = LightType.Directional;
            // The login scene's EventSystem may still be current, so a second one is made only
            // when none is.
            if (EventSystem.current == null)
            {
                new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
            }
            new GameObject("SystemInit", typeof(SystemInit));
            new GameObject("Main", typeof(global::Main));
        }

        /// <summary>
        /// Creates the object with its components and parents it without keeping its world
        /// position, so its local transform is taken relative to the parent.
        /// </summary>
        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static void Run(string line)
        {
            // The command word is w[0]. At most three pieces are made, so for "type" w[2] keeps
            // the rest of the line, spaces included.
            string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            // A path is the rest of the line (it may hold spaces); toggle, slider and wait end with a value.
            string rest = line.Trim().Length > w[0].Length ? line.Trim().Substring(w[0].Length).Trim() : "";
            // head and last split the rest at its last space: "slider A/B 0.5" gives head "A/B"
            // and last "0.5". With no space, head is the whole rest and last is empty.
            int cut = rest.LastIndexOf(' ');
            string head = cut < 0 ? rest : rest.Substring(0, cut);
            string last = cut < 0 ? "" : rest.Substring(cut + 1);
            switch (w[0])
            {
                case "frames":
                    // Runs the given number of frames with no change to the input.
                    EngineHost.RunFrames(int.Parse(w[1]));
                    break;
                case "click":
                    GameObject target = Find(rest);
                    Selectable selectable = target.GetComponent<Selectable>();
                    // Reach moves the pointer over the target before the interactable check, so
                    // hover effects have already run when the check is made.
                    string why = Reach(target);
                    if (why == null && selectable != null && !selectable.IsInteractable())
                    {
                        why = "not interactable";
                    }
                    if (why != null)
                    {
                        Console.WriteLine("can't click " + rest + ": " + why);
                        break;
                    }
                    // UIHost.Click reports whether any click handler received the press, and one
                    // frame runs afterwards so the handler's effects show.
                    Console.WriteLine(UIHost.Click(target) ? "clicked " + rest : "no click handler on " + rest);
                    EngineHost.RunFrames(1);
                    break;
                case "type":
                    // The path is w[1], so a path to type into cannot hold spaces; the text is
                    // everything after it and may be empty.
                    GameObject typed = Find(w[1]);
                    InputField field = typed.GetComponent<InputField>();
                    // A missing InputField is reported before Reach runs, so the pointer moves
                    // only for real fields; a reachable field that is not interactable is reported
                    // as "locked".
                    why = field == null ? "no InputField" : Reach(typed) ?? (field.IsInteractable() ? null : "locked");
                    if (why != null)
                    {
                        Console.WriteLine("can't type into " + w[1] + ": " + why);
                        break;
                    }
                    UIHost.Type(field.gameObject, w.Length > 2 ? w[2] : "");
                    EngineHost.RunFrames(1);
                    break;
                case "toggle":
                case "slider":
                    GameObject control = Find(head);
                    why = Reach(control);
                    if (why != null)
                    {
                        Console.WriteLine("can't set " + head + ": " + why);
                        break;
                    }
                    if (w[0] == "toggle")
                    {
                        // Any value other than "on", including a missing one, turns the toggle
                        // off.
                        control.GetComponent<Toggle>().isOn = last == "on";
                    }
                    else
                    {
                        // The invariant culture makes "0.5" parse the same under every locale.
                        control.GetComponent<Slider>().value = float.Parse(last, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    EngineHost.RunFrames(1);
                    break;
                case "file":
                    // The answer of the next file dialog; with no path the dialog is cancelled.
                    SFB.StandaloneFileBrowser.SetNextPath(rest);
                    break;
                case "wait":
                    // If the last word is a number, it is the timeout and head is the path;
                    // otherwise the whole rest is the path. A missing, zero or negative timeout
                    // becomes 10 seconds, so "wait A/B" waits up to 10 s for A/B. Both "ready" and
                    // "timed out" echo the full rest.
                    Console.WriteLine(Wait(float.TryParse(last, out float seconds) ? head : rest, seconds > 0 ? seconds : 10f) ? "ready " + rest : "timed out: " + rest);
                    break;
                case "mouse":
                    Vector2 point = new Vector2(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture));
                    // A point off the window is refused without moving the mouse or running a
                    // frame.
                    if (!OnWindow(point))
                    {
                        Console.WriteLine("can't move the mouse to " + point + ": off the " + Screen.width + "x" + Screen.height + " window");
                        break;
                    }
                    EngineHost.SetMousePosition(point.x, point.y);
                    EngineHost.RunFrames(1);
                    break;
                case "down":
                case "up":
                    // w[1] is the button index, passed straight to the engine; a button pressed
                    // with "down" stays down until an "up" command.
                    EngineHost.SetMouseButton(int.Parse(w[1]), w[0] == "down");
                    EngineHost.RunFrames(1);
                    break;
                case "key":
                    // The key is pressed and released with a frame after each, so the program sees
                    // both the key going down and the key coming up.
                    EngineHost.SetKey(Key(w[1]), true);
                    EngineHost.RunFrames(1);
                    EngineHost.SetKey(Key(w[1]), false);
                    EngineHost.RunFrames(1);
                    break;
                case "keydown":
                case "keyup":
                    // keydown and keyup split a press, so a key can be held across other commands.
                    EngineHost.SetKey(Key(w[1]), w[0] == "keydown");
                    EngineHost.RunFrames(1);
                    break;
                case "wheel":
                    EngineHost.SetScroll(float.Parse(w[1]));
                    EngineHost.RunFrames(1);
                    break;
                case "dump":
                    if (rest.Length > 0)
                    {
                        // With a path only that subtree is printed; without one, every root of the
                        // active scene is printed.
                        Dump(Find(rest).transform, 0);
                    }
                    else
                    {
                        foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects())
                        {
                            Dump(go.transform, 0);
                        }
                    }
                    break;
                case "quit":
                    EngineHost.Quit();
                    break;
                default:
                    Console.WriteLine("? unknown command: " + w[0]);
                    break;
            }
        }

        /// <summary>
        /// Moves the pointer to the UI object's screen point, as a user points at it, and says why a press
        /// there would not reach the object (inactive, off the window, nothing or something else on top), or null.
        /// </summary>
        private static string Reach(GameObject target)
        {
            // The checks run in the order a press would fail: inactive, off the window, hidden by
            // the hover frame, nothing hit, something else in front. Reach moves the pointer and
            // runs a frame, so it changes the program's state even when it reports a problem.
            if (!target.activeInHierarchy)
            {
                return "inactive";
            }
            Vector2 point = ScreenPoint(target.transform);
            if (!OnWindow(point))
            {
                return "off the " + Screen.width + "x" + Screen.height + " window at " + point;
            }
            EngineHost.SetMousePosition(point.x, point.y);
            // The frame lets the program react to the pointer arriving before the hit test is
            // made.
            EngineHost.RunFrames(1);
            if (!target.activeInHierarchy)
            {
                return "gone when the pointer came over it";
            }
            System.Collections.Generic.List<RaycastResult> hits = new System.Collections.Generic.List<RaycastResult>();
            // RaycastAll sorts its results front to back, so hits[0] is where a press would land.
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = point }, hits);
            if (hits.Count == 0)
            {
                return "nothing takes the pointer at " + point;
            }
            Transform top = hits[0].gameObject.transform;
            // A hit on the target or on any object below it, such as a button's label, counts as
            // reaching the target.
            return top.IsChildOf(target.transform) ? null : "covered by " + PathOf(top) + " at " + point;
        }

        private static bool OnWindow(Vector2 point)
        {
            // The window spans from 0 up to but not including width and height, so (1920, 0) is
            // off a 1920×1080 window.
            return point.x >= 0f && point.y >= 0f && point.x < Screen.width && point.y < Screen.height;
        }

        /// <summary>The middle of a UI object on the screen, where the mouse goes to point at it (the transform's position for other objects).</summary>
        private static Vector2 ScreenPoint(Transform t)
        {
            // Only a RectTransform under a Canvas is measured by its rectangle; anything else
            // returns its world position with z dropped.
            Canvas canvas = t is RectTransform ? t.GetComponentInParent<Canvas>() : null;
            if (canvas == null)
            {
                return t.position;
            }
            Vector3[] corners = new Vector3[4];
            ((RectTransform)t).GetWorldCorners(corners);
            // Corners 0 and 2 are the bottom-left and top-right corners, so their mean is the
            // rectangle's centre, projected through the root canvas's camera.
            return RectTransformUtility.WorldToScreenPoint(canvas.rootCanvas.worldCamera, (corners[0] + corners[2]) / 2f);
        }

        private static string PathOf(Transform t)
        {
            // Joins the names from the root down with "/", in the form Find accepts as long as no
            // name holds "/" and no siblings share a name.
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>Runs frames until the object at PATH exists and is active, or the seconds (wall-clock) run out.</summary>
        private static bool Wait(string path, float seconds)
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            while (true)
            {
                // The object is checked before any frame runs, so one that is already active
                // returns true at once.
                GameObject go = TryFind(path);
                if (go != null && go.activeInHierarchy)
                {
                    return true;
                }
                // Time is measured on the wall clock, so the number of frames run depends on how
                // long each frame takes.
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                EngineHost.RunFrames(1);
            }
        }

        private static KeyCode Key(string name)
        {
            // Key names are matched case-insensitively, so "escape" and "Escape" give the same
            // KeyCode; an unknown name throws, and Main reports it.
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        /// <summary>
        /// The object at a scene path (root name, then the names below it), active or not; a segment
        /// "#N" is the N-th child (from 0), for names holding "/" or siblings of one name.
        /// </summary>
        public static GameObject Find(string path)
        {
            GameObject go = TryFind(path);
            if (go == null)
            {
                // Throws so the command fails with the path named, and Main prints the message.
                throw new ArgumentException("no object at " + path);
            }
            return go;
        }

        private static GameObject TryFind(string path)
        {
            string[] parts = path.Split('/');
            // Only the first root with the given name is followed.
            GameObject root = SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(g => g.name == parts[0]);
            Transform t = root == null ? null : root.transform;
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                string part = parts[i];
                // "#N" picks a child by index: with BuildLogin's objects, "UIRoot/#2/tipsPanel"
                // reaches TopCanvas/tipsPanel. A "#" segment that is not a number is matched as a
                // name.
                if (part.StartsWith("#") && int.TryParse(part.Substring(1), out int n))
                {
                    // An index past the last child ends the walk with null.
                    t = n < t.childCount ? t.GetChild(n) : null;
                    continue;
                }
                Transform next = null;
                // The first child with exactly that name is taken; later siblings of the same name
                // need "#N".
                for (int c = 0; c < t.childCount && next == null; c++)
                {
                    next = t.GetChild(c).name == part ? t.GetChild(c) : null;
                }
                // When no child matches, t becomes null and the loop ends.
                t = next;
            }
            return t == null ? null : t.gameObject;
        }

        private static void Dump(Transform t, int depth)
        {
            GameObject go = t.gameObject;
            // Each level of depth indents two spaces; "(inactive)" reflects the object's own flag,
            // not its parents'.
            string line = new string(' ', depth * 2) + go.name + (go.activeSelf ? "" : " (inactive)")
                + " [" + string.Join(", ", go.GetComponents<Component>().Select(c => c.GetType().Name)) + "]"
                + " pos " + t.position;
            // The screen point is shown only for UI objects, and it is the same point Reach would
            // aim at.
            if (t is RectTransform && go.GetComponentInParent<Canvas>() != null)
            {
                line += " screen " + ScreenPoint(t);
            }
            // Rotation and scale are printed only when they differ from identity.
            if (t.localRotation != Quaternion.identity)
            {
                line += " rot " + t.eulerAngles;
            }
            if (t.localScale != Vector3.one)
            {
                line += " scale " + t.localScale;
            }
            Camera cam = go.GetComponent<Camera>();
            if (cam != null)
            {
                line += cam.orthographic ? " ortho " + cam.orthographicSize : " fov " + cam.fieldOfView;
            }
            MeshFilter mf = go.GetComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null)
            {
                // triangles holds three indices per triangle, so its length divided by 3 is the
                // triangle count.
                line += " mesh " + mf.sharedMesh.vertexCount + "v " + mf.sharedMesh.triangles.Length / 3 + "t size " + mf.sharedMesh.bounds.size;
            }
            InputField field = go.GetComponent<InputField>();
            if (field != null)
            {
                line += " input \"" + field.text + "\"";
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                line += toggle.isOn ? " on" : " off";
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                line += " value " + slider.value;
            }
            Text text = go.GetComponent<Text>();
            // Empty texts are left out of the line.
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                line += " \"" + text.text + "\"";
            }
            Console.WriteLine(line);
            for (int i = 0; i < t.childCount; i++)
            {
                Dump(t.GetChild(i), depth + 1);
            }
        }
    }
}
