using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Picks vertices, edges or polygons (as set by the subclass) under the mouse, Ctrl adding to
    /// the selection; a drag from empty space selects by screen rectangle, and a drag on the gizmo
    /// moves it. Subclasses do the transforming in StartTransform/Transform/FinishTransform.
    /// </summary>
    public class SelectTool : BaseTool
    {
        /// <summary>
        /// Pixels within which the mouse picks a vertex.
        /// </summary>
        const float kVertexPickPixels = 8.0f;

        protected EElementType elementType_;
        protected EDragStatus dragStatus_ = EDragStatus.Finished;

        bool gizmoDragging_;
        bool boxSelecting_;
        Vector2 boxStart_;

        public SelectTool(EElementType elementType)
        {
            elementType_ = elementType;
        }

        public override void Start()
        {
            dragStatus_ = EDragStatus.Finished;
            gizmoDragging_ = boxSelecting_ = false;
        }

        public override void End()
        {
            if (gizmoDragging_ && GizmoHandler.gizmo != null)
                GizmoHandler.gizmo.EndTransform();
            gizmoDragging_ = boxSelecting_ = false;
            GizmoHandler.Destroy();
        }

        /// <summary>
        /// A press on a gizmo handle grabs it. Otherwise the element under the mouse is selected
        /// (added with Ctrl); a press on nothing clears the selection (kept with Ctrl) and starts
        /// a rectangle.
        /// </summary>
        public override void OnLMBDown()
        {
            Gizmo gizmo = GizmoHandler.gizmo;
            if (gizmo != null && gizmo.StartTransform(EditPolyEx.LocalRay))
            {
                gizmoDragging_ = true;
                dragStatus_ = EDragStatus.Started;
                return;
            }

            dragStatus_ = EDragStatus.CouldStart;
            bool add = EditorUtil.IsControlDown();
            if (!add)
                EditPolyEx.SelectedElements.Clear();

            boxSelecting_ = !PickElement();
            boxStart_ = EditorUtil.GetMousePos();
            EditPolyEx.SelectedElements.Compile();
            UpdateGizmo();
        }

        public override void OnLMBUp()
        {
            if (gizmoDragging_ && GizmoHandler.gizmo != null)
                GizmoHandler.gizmo.EndTransform();
            gizmoDragging_ = boxSelecting_ = false;
            dragStatus_ = EDragStatus.Finished;
            UpdateGizmo();
        }

        public override void OnMouseDrag()
        {
            if (gizmoDragging_)
            {
                dragStatus_ = EDragStatus.Transforming;
                if (GizmoHandler.gizmo != null)
                    GizmoHandler.gizmo.Transform(EditPolyEx.LocalRay);
                return;
            }

            Vector2 mouse = EditorUtil.GetMousePos();
            if (boxSelecting_ && MathUtil.IsRectangleSizeOver(boxStart_, mouse, 3.0f))
            {
                dragStatus_ = EDragStatus.Started;
                SelectInRectangle(boxStart_, mouse);
            }
        }

        /// <summary>
        /// Lights the gizmo handle under the mouse.
        /// </summary>
        public override void OnMouseMove()
        {
            Gizmo gizmo = GizmoHandler.gizmo;
            if (gizmo == null || gizmoDragging_)
                return;
            GizmoHitTestResult hit = gizmo.RayHit(EditPolyEx.LocalRay);
            gizmo.selectedAxis = hit != null ? hit.axis : EGizmoAxis.None;
        }

        /// <summary>
        /// The selection in the selected colour, then the gizmo.
        /// </summary>
        public override void Display()
        {
            if (EditPolyEx.Context == null)
                return;

            GLUtil.Begin(EnumList.GLType.LINES, false);
            GL.MultMatrix(EditPolyEx.Context.LocalToWorldMatrix);
            DrawingUtil.SetColor(DrawingUtil.SelectedColor());
            Vector3 camera = EditorUtil.GetLocalCameraPos();
            for (int i = 0; i < EditPolyEx.SelectedElements.Count; ++i)
            {
                Element element = EditPolyEx.SelectedElements.GetElement(i);
                if (element.type == EElementType.Vertex && element.Vertex != null)
                    DrawingUtil.DrawSphere(element.Vertex.pos, DrawingUtil.GetAdaptedVertexSize(camera, element.Vertex.pos) * 0.5f);
                else if (element.type == EElementType.Edge && element.Edge != null)
                    DrawingUtil.DrawLine(element.Edge.p0, element.Edge.p1);
                else if (element.type == EElementType.Polygon && element.Polygon != null)
                    DrawingUtil.DrawPolygonEdges(element.Polygon, 0.0005f);
            }
            GLUtil.End();

            if (GizmoHandler.gizmo != null)
                GizmoHandler.gizmo.Display();
        }

        /// <summary>
        /// An empty list that subclasses add their rulers to.
        /// </summary>
        public override List<RulerEdge> GetRulerEdges()
        {
            return new List<RulerEdge>();
        }

        public override void OnPropertiesChanged()
        {
            UpdateGizmo();
        }

        protected virtual void StartTransform()
        {
        }

        protected virtual void FinishTransform()
        {
        }

        protected virtual void Transform(Vector3 moveOffset, Quaternion rotOffset, Vector3 scaleOffset)
        {
        }

        protected virtual void CreateGizmo(EGizmoType gizmoType)
        {
        }

        public virtual void UpdateGizmo()
        {
            CreateGizmo(UModelerSettings.gizmoType);
        }

        /// <summary>
        /// Ray against an edge with a grab width that grows with the camera distance, so an edge is
        /// equally easy to hit at any zoom; t is the ray parameter of the hit.
        /// </summary>
        public bool ClippedEdgeHitTest(Edge edge, Vector3 cameraPos, Vector3 origin, Vector3 dir, out float t)
        {
            float width = DrawingUtil.GetAdaptedVertexSize(cameraPos, edge.GetCenter()) * 0.5f;
            return edge.RayHit(origin, dir, out t, width);
        }

        /// <summary>
        /// The index of the vertex nearest the mouse on screen within a few pixels, or -1.
        /// Vertices behind the camera are skipped.
        /// </summary>
        public static int VertexHitTest(VertexDict dict)
        {
            Camera cam = EditPolyEx.CurrentCamera;
            if (dict == null || cam == null || EditPolyEx.Context == null)
                return -1;

            Matrix4x4 toWorld = EditPolyEx.Context.LocalToWorldMatrix;
            Vector2 mouse = EditorUtil.GetMousePos();
            int found = -1;
            float best = kVertexPickPixels;
            for (int i = 0; i < dict.GetVertexCount(); ++i)
            {
                Vector3 screen = cam.WorldToScreenPoint(toWorld.MultiplyPoint(dict.GetVertexPos(i)));
                if (screen.z < 0)
                    continue;
                float d = Vector2.Distance(new Vector2(screen.x, screen.y), mouse);
                if (d < best)
                {
                    best = d;
                    found = i;
                }
            }
            return found;
        }

        /// <summary>
        /// Adds the element of this tool's kind under the mouse; false when there is none.
        /// </summary>
        bool PickElement()
        {
            EditPolyContext context = EditPolyEx.Context;
            if (context == null)
                return false;
            Ray ray = EditPolyEx.LocalRay;

            if (elementType_ == EElementType.Vertex)
            {
                int id = VertexHitTest(context.VertexDict);
                if (id == -1)
                    return false;
                VertexInfo info = context.VertexDict.GetVertexInfo(id);
                EditPolyEx.SelectedElements.AddVertex(new Vertex(info.pos, info.uv, info.color));
                return true;
            }

            if (elementType_ == EElementType.Edge)
            {
                Edge found = null;
                float best = float.MaxValue;
                Vector3 camera = EditorUtil.GetLocalCameraPos();
                for (int i = 0; i < context.EditableMesh.GetPolygonCount(); ++i)
                {
                    SimplePolygon polygon = context.EditableMesh.GetPolygon(i);
                    if (MirrorHelper.IsMirrored(polygon))
                        continue;
                    for (int k = 0; k < polygon.GetEdgeCount(); ++k)
                    {
                        Edge edge = polygon.GetPureEdge(k);
                        float t;
                        if (ClippedEdgeHitTest(edge, camera, ray.origin, ray.direction, out t) && t < best)
                        {
                            best = t;
                            found = edge;
                        }
                    }
                }
                if (found == null)
                    return false;
                EditPolyEx.SelectedElements.AddEdge(found.Clone());
                return true;
            }

            float distance;
            SimplePolygon hit = context.EditableMesh.FindPolygon(ray, out distance, context.LocalToWorldMatrix);
            if (hit == null || MirrorHelper.IsMirrored(hit))
                return false;
            if (!EditPolyEx.SelectedElements.ContainsPolygon(hit))
                EditPolyEx.SelectedElements.AddPolygon(hit);
            return true;
        }

        /// <summary>
        /// Selects what lies wholly inside the screen rectangle: vertices, edges with both ends
        /// inside, or polygons with every vertex inside. Ctrl keeps the earlier selection.
        /// </summary>
        void SelectInRectangle(Vector2 a, Vector2 b)
        {
            EditPolyContext context = EditPolyEx.Context;
            if (context == null)
                return;
            Rect rect = Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
            if (!EditorUtil.IsControlDown())
                EditPolyEx.SelectedElements.Clear();

            if (elementType_ == EElementType.Vertex)
            {
                VertexDict dict = context.VertexDict;
                for (int i = 0; i < dict.GetVertexCount(); ++i)
                {
                    VertexInfo info = dict.GetVertexInfo(i);
                    if (InRect(rect, info.pos) && !MirrorHelper.IsMirrored(info.pos))
                        EditPolyEx.SelectedElements.AddVertex(new Vertex(info.pos, info.uv, info.color));
                }
            }
            else
            {
                for (int i = 0; i < context.EditableMesh.GetPolygonCount(); ++i)
                {
                    SimplePolygon polygon = context.EditableMesh.GetPolygon(i);
                    if (MirrorHelper.IsMirrored(polygon))
                        continue;
                    bool all = true;
                    for (int k = 0; k < polygon.GetEdgeCount(); ++k)
                    {
                        Edge edge = polygon.GetPureEdge(k);
                        bool inside = InRect(rect, edge.p0) && InRect(rect, edge.p1);
                        all &= inside;
                        if (inside && elementType_ == EElementType.Edge)
                            EditPolyEx.SelectedElements.AddEdge(edge.Clone());
                    }
                    if (all && elementType_ == EElementType.Polygon && !EditPolyEx.SelectedElements.ContainsPolygon(polygon))
                        EditPolyEx.SelectedElements.AddPolygon(polygon);
                }
            }
            EditPolyEx.SelectedElements.Compile();
            UpdateGizmo();
        }

        static bool InRect(Rect rect, Vector3 localPos)
        {
            Vector3 screen = EditPolyEx.CurrentCamera.WorldToScreenPoint(EditPolyEx.Context.LocalToWorldMatrix.MultiplyPoint(localPos));
            return screen.z >= 0 && rect.Contains(new Vector2(screen.x, screen.y));
        }
    }
}
