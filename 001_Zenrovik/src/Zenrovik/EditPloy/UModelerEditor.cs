using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Hosts the modelling tools in the hard-decoration view. Start makes the drawing object
    /// (an EditablePoly at the world origin) active, hooks the mouse and keys to the current tool
    /// and its drawing to the camera's post-render; the toolbar buttons and the tools' shortcut keys
    /// switch tools. UnInitial ends the tool and unhooks everything, leaving what was drawn.
    /// </summary>
    public class UModelerEditor : MonoBehaviour
    {
        static UModelerEditor instance_;

        /// <summary>
        /// True while the camera looks straight at one surface (SwichView); ObjectMeta ignores
        /// clicks then.
        /// </summary>
        public static bool twoD;

        /// <summary>
        /// The surface (a scene object with PolygonInfo) last found under the mouse while drawing.
        /// </summary>
        public static PolygonInfo GetLastPolygonInfo { get; private set; }

        static Dictionary<KeyCode, Type> shortcuts_;

        EditablePoly editablePoly_;
        bool initialized_;
        bool mouseDown_;

        /// <summary>
        /// Made on first use on its own GameObject. The component is left disabled so the engine
        /// never calls Start by itself: the application enters and leaves modelling (HouseDeco,
        /// EditRegion), and input arrives through InputEvt.
        /// </summary>
        public static UModelerEditor Instance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = new GameObject("UModelerEditor").AddComponent<UModelerEditor>();
                    instance_.enabled = false;
                }
                return instance_;
            }
        }

        void Awake()
        {
            if (instance_ == null)
                instance_ = this;
        }

        /// <summary>
        /// Enters modelling with the default (no) tool; does nothing when already in it.
        /// </summary>
        public void Start()
        {
            if (initialized_)
                return;
            initialized_ = true;

            EnsureObject();

            InputEvt.LeftMouseBtnDown += OnLMBDown;
            InputEvt.LeftMouseBtnUp += OnLMBUp;
            InputEvt.OnMouseMove += OnMouseMove;
            InputEvt.OnMouseDrag += OnMouseDrag;
            InputEvt.Key_ESC_Down += OnEscape;
            InputEvt.ReturnDown += OnEnter;
            InputEvt.KeypadEnterDown += OnEnter;
            InputEvt.anyKeyDown += OnAnyKey;
            InputEvt.updateEvt += OnUpdate;
            UFrame.OnPostREvt += Display;

            EditPolyEx.SwitchToolToDefault();
        }

        /// <summary>
        /// Leaves modelling: the current tool ends (committing its work) and input is unhooked.
        /// </summary>
        public void UnInitial()
        {
            if (!initialized_)
                return;
            EditPolyEx.SwitchTool(null, ESwitchOptions.None);
            EditPolyEx.SelectedElements.Clear();
            Unhook();
        }

        /// <summary>
        /// On teardown the objects the tool works on may be gone already, so the tool is dropped
        /// without ending it.
        /// </summary>
        void OnDestroy()
        {
            if (initialized_)
            {
                EditPolyEx.SwitchTool(null, ESwitchOptions.Skip_Finish_Current_Tool);
                Unhook();
            }
            if (instance_ == this)
                instance_ = null;
        }

        void Unhook()
        {
            initialized_ = false;
            mouseDown_ = false;
            InputEvt.LeftMouseBtnDown -= OnLMBDown;
            InputEvt.LeftMouseBtnUp -= OnLMBUp;
            InputEvt.OnMouseMove -= OnMouseMove;
            InputEvt.OnMouseDrag -= OnMouseDrag;
            InputEvt.Key_ESC_Down -= OnEscape;
            InputEvt.ReturnDown -= OnEnter;
            InputEvt.KeypadEnterDown -= OnEnter;
            InputEvt.anyKeyDown -= OnAnyKey;
            InputEvt.updateEvt -= OnUpdate;
            UFrame.OnPostREvt -= Display;
        }

        /// <summary>
        /// The line tool; while a region of a surface is being edited, its free drawing instead.
        /// </summary>
        public void OnToggFreeDraw()
        {
            if (EditRegion.curEditRg != null)
            {
                EditRegion.ToggFreeDraw();
                return;
            }
            SetActive(typeof(LineTool));
        }

        /// <summary>
        /// The rectangle tool; while a region of a surface is being edited, its rectangle instead.
        /// </summary>
        public void OnBtnRect()
        {
            if (EditRegion.curEditRg != null)
                EditRegion.ToggRect();
            else
                SetActive(typeof(RectTool));
        }

        public void OnDisk()
        {
            SetActive(typeof(DiskTool));
        }

        public void OnArc()
        {
            SetActive(typeof(ArcTool));
        }

        public void OnBtnExtrude()
        {
            SetActive(typeof(PushPullTool));
        }

        /// <summary>
        /// The inset tool, which offsets a face's outline.
        /// </summary>
        public void OnOffset()
        {
            SetActive(typeof(InsetTool));
        }

        public void OnRuler()
        {
            SetActive(typeof(RulerTool));
        }

        public void OnAuxiliary()
        {
            SetActive(typeof(AuxiliaryTool));
        }

        /// <summary>
        /// The vertex colour tool with the colour picked in the bar: selected vertices take it at
        /// once, and SHIFT + LMB paints it.
        /// </summary>
        public void OnVertexColor(Color color)
        {
            SetActive(typeof(VertexColorTool));
            BaseTool tool = EditPolyEx.CurrentTool;
            tool.Properties<VertexColorToolProperties>().color = color;
            tool.OnPropertiesChanged();
        }

        /// <summary>
        /// Makes the tool of that type current, entering modelling first if needed.
        /// </summary>
        public void SetActive(Type toolType)
        {
            if (!initialized_)
                Start();
            EnsureObject();
            EditPolyEx.SwitchTool(ToolFactory.FindTool(toolType), ESwitchOptions.None);
        }

        /// <summary>
        /// Makes the drawing object active again, or a new one when it was deleted (a wiped
        /// canvas) or another object was made active.
        /// </summary>
        void EnsureObject()
        {
            if (editablePoly_ == null || EditablePoly.ActiveObj != editablePoly_)
            {
                GameObject go = new GameObject("UModelerObject");
                editablePoly_ = go.AddComponent<EditablePoly>();
                go.AddComponent<MeshCollider>();
            }
            EditablePoly.ActiveObj = editablePoly_;
        }

        /// <summary>
        /// After the mesh was rebuilt: the collider of the active object is pointed at the new
        /// mesh again, so clicks and snapping see the change even when only a canvas was compiled.
        /// </summary>
        public static void OnChanged()
        {
            EditablePoly active = EditablePoly.ActiveObj;
            if (active == null)
                return;
            MeshCollider collider = active.GetComponent<MeshCollider>();
            MeshFilter filter = active.GetComponent<MeshFilter>();
            if (collider != null && filter != null)
            {
                collider.sharedMesh = null;
                collider.sharedMesh = filter.sharedMesh;
            }
        }

        /// <summary>
        /// Back from a surface view to the given view.
        /// </summary>
        public static void Switch3D(EnumList.ViewType viewType)
        {
            twoD = false;
            ViewState.OnViewState(viewType);
        }

        /// <summary>
        /// Looks straight at one surface in orthographic projection, framed to its outline: from
        /// below or above for floors and ceilings (the vertical view), from the front for walls.
        /// </summary>
        public static void SwichView(PolygonInfo info)
        {
            if (info == null || info.polygon == null || info.polygon.Count == 0)
                return;
            twoD = true;
            GetLastPolygonInfo = info;

            Vector3 center = Vector3.zero;
            for (int i = 0; i < info.polygon.Count; ++i)
                center += info.polygon[i];
            center /= info.polygon.Count;

            float extent = 0.0f;
            for (int i = 0; i < info.polygon.Count; ++i)
                extent = Mathf.Max(extent, Vector3.Distance(center, info.polygon[i]));

            Vector3 normal = info.polyNormal.sqrMagnitude > 1e-12f ? info.polyNormal.normalized : Vector3.up;
            Cam.Set2D(center, -normal, 1.0f);
            Camera.main.orthographicSize = Mathf.Max(extent * 1.2f, 0.5f);
            Cam.SetOrthoSize(Camera.main.orthographicSize);
            EnumList.viewMode = Mathf.Abs(normal.y) > 0.9f ? ViewMode.Vertical : EnumList.ViewType.TwoD;
        }

        /// <summary>
        /// Notes the surface under the mouse for the drawing tools.
        /// </summary>
        internal static void PickSurface()
        {
            Camera cam = EditPolyEx.CurrentCamera;
            if (cam == null)
                return;
            RaycastHit hit;
            if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, EditPolyContext.HitMask))
            {
                PolygonInfo info = hit.collider.GetComponent<PolygonInfo>();
                if (info != null)
                    GetLastPolygonInfo = info;
            }
        }

        /// <summary>
        /// The mouse wheel goes to the tool each frame it turns.
        /// </summary>
        void OnUpdate()
        {
            BaseTool tool = EditPolyEx.CurrentTool;
            float wheel = Input.mouseScrollDelta.y;
            if (tool != null && wheel != 0 && !ShareFunction.CursorOnGUI)
                tool.OnMouseScrollWheel(wheel);
        }

        void OnLMBDown()
        {
            if (ShareFunction.CursorOnGUI || EditPolyEx.CurrentTool == null)
                return;
            EnsureObject();
            mouseDown_ = true;
            EditPolyEx.CurrentTool.OnLMBDown();
        }

        void OnLMBUp()
        {
            if (!mouseDown_)
                return;
            mouseDown_ = false;
            if (EditPolyEx.CurrentTool != null)
                EditPolyEx.CurrentTool.OnLMBUp();
        }

        /// <summary>
        /// Moves with the button held go to OnMouseDrag only.
        /// </summary>
        void OnMouseMove()
        {
            if (mouseDown_ || ShareFunction.CursorOnGUI || EditPolyEx.CurrentTool == null || EditPolyEx.Context == null)
                return;
            EditPolyEx.CurrentTool.OnMouseMove();
        }

        void OnMouseDrag()
        {
            if (mouseDown_ && EditPolyEx.CurrentTool != null)
                EditPolyEx.CurrentTool.OnMouseDrag();
        }

        void OnEscape()
        {
            if (EditPolyEx.CurrentTool != null)
                EditPolyEx.CurrentTool.OnKeyDown(KeyCode.Escape);
        }

        /// <summary>
        /// Enter sends the input bar's values to the tool.
        /// </summary>
        void OnEnter()
        {
            if (EditPolyEx.CurrentTool != null)
                UInput.OnEnter();
        }

        /// <summary>
        /// SPACE goes to the tool; a tool's shortcut key makes that tool current, unless CTRL is
        /// held or a shown text field (such as the input bar while a tool measures) is selected,
        /// where the key is typed.
        /// </summary>
        void OnAnyKey()
        {
            if (Input.GetKeyDown(KeyCode.Space) && EditPolyEx.CurrentTool != null)
                EditPolyEx.CurrentTool.OnKeyDown(KeyCode.Space);

            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            if (EditorUtil.IsControlDown() || (selected != null && selected.activeInHierarchy && selected.GetComponent<InputField>() != null))
                return;
            foreach (KeyValuePair<KeyCode, Type> pair in Shortcuts)
            {
                if (Input.GetKeyDown(pair.Key))
                {
                    SetActive(pair.Value);
                    return;
                }
            }
        }

        /// <summary>
        /// The tools by the shortcut key of their ToolAttribute, gathered once.
        /// </summary>
        static Dictionary<KeyCode, Type> Shortcuts
        {
            get
            {
                if (shortcuts_ == null)
                {
                    shortcuts_ = new Dictionary<KeyCode, Type>();
                    foreach (Type type in typeof(BaseTool).Assembly.GetTypes())
                    {
                        ToolAttribute attribute = (ToolAttribute)Attribute.GetCustomAttribute(type, typeof(ToolAttribute));
                        if (attribute != null && attribute.shortcutKeycode != KeyCode.None && typeof(BaseTool).IsAssignableFrom(type) && !type.IsAbstract)
                            shortcuts_[attribute.shortcutKeycode] = type;
                    }
                }
                return shortcuts_;
            }
        }

        /// <summary>
        /// The tool's preview, then its rulers, after the camera has rendered.
        /// </summary>
        void Display()
        {
            BaseTool tool = EditPolyEx.CurrentTool;
            if (tool == null || EditPolyEx.Context == null)
                return;
            DrawAuxiliaryLines();
            tool.Display();

            List<RulerEdge> rulers = tool.GetRulerEdges();
            if (rulers == null || rulers.Count == 0)
                return;
            GLUtil.Begin(EnumList.GLType.LINES, false);
            GL.MultMatrix(EditPolyEx.Context.LocalToWorldMatrix);
            for (int i = 0; i < rulers.Count; ++i)
            {
                GLUtil.Color = rulers[i].color;
                GLUtil.DrawLine(rulers[i].p0, rulers[i].p1);
            }
            GLUtil.End();
        }

        /// <summary>
        /// The reference lines, while a tool is current.
        /// </summary>
        static void DrawAuxiliaryLines()
        {
            EditableMesh mesh = EditPolyEx.Context.EditableMesh;
            GLUtil.Begin(EnumList.GLType.LINES, false);
            GL.MultMatrix(EditPolyEx.Context.LocalToWorldMatrix);
            GLUtil.Color = ColorSet.lightBlue;
            using (new CanvasReconstructor(mesh))
            {
                mesh.Canvas = (int)EMeshCustomLayer.AUXILIARY;
                for (int i = 0; i < mesh.GetPolygonCount(); ++i)
                {
                    Edge edge = mesh.GetPolygon(i).GetPureEdge(0);
                    if (edge != null)
                        GLUtil.DrawLine(edge.p0, edge.p1);
                }
            }
            GLUtil.End();
        }
    }
}
