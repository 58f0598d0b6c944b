using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Base of the drawing tools: keeps a 3D cursor on the surface under the mouse (a polygon of
    /// the edited mesh, a scene object or the ground), snapped to mesh vertices and edges within a
    /// few pixels, and turns finished closed shapes into faces of the mesh.
    /// </summary>
    public abstract class ShapeTool : BaseTool
    {
        /// <summary>
        /// Pixels within which the cursor snaps to a vertex or an edge.
        /// </summary>
        const float kSnapPixels = 10.0f;

        protected SSpot cursor_;
        Color cursorColor_ = Color.white;
        GameObject originIcon_;

        /// <summary>
        /// The marker of a shape's first point on the UI canvas, made on first use and hidden.
        /// </summary>
        public GameObject OriginIcon
        {
            get
            {
                if (originIcon_ == null)
                {
                    originIcon_ = new GameObject("OriginIcon", typeof(RectTransform));
                    originIcon_.transform.SetParent(Singleton<UIManager>.Instance.GetUIcanvasTrans(), false);
                    originIcon_.GetComponent<RectTransform>().sizeDelta = new Vector2(12, 12);
                    originIcon_.AddComponent<Image>().raycastTarget = false;
                    originIcon_.SetActive(false);
                }
                return originIcon_;
            }
        }

        public override void Start()
        {
            cursor_ = new SSpot();
            cursorColor_ = Color.white;
        }

        public override void End()
        {
            if (originIcon_ != null)
                originIcon_.SetActive(false);
        }

        public override void OnMouseMove()
        {
            UpdateCursor(ECursorUpdate.OnPolygon);
        }

        public override bool ShouldUpdatePivot()
        {
            return true;
        }

        /// <summary>
        /// Puts the cursor where the mouse ray meets a surface. OnPolygon takes the nearest of the
        /// mesh's polygons, the scene and the ground and then snaps to a vertex or edge of the
        /// mesh; OnPlane stays on the cursor's current plane.
        /// </summary>
        public void UpdateCursor(ECursorUpdate update)
        {
            EditPolyContext context = EditPolyEx.Context;
            if (context == null)
                return;

            if (update == ECursorUpdate.OnPlane && cursor_.plane != null)
            {
                Ray ray = EditPolyEx.LocalRay;
                float t;
                if (cursor_.plane.RayHit(ray.origin, ray.direction, out t) && t >= 0)
                {
                    cursor_.pos = ray.origin + ray.direction * t;
                    cursor_.snapStatus = ESnapStatus.None;
                }
                return;
            }

            RaycastHit hit;
            SimplePolygon polygon;
            if (!context.Raycast(0, out hit, out polygon))
                return;

            UModelerEditor.PickSurface();
            SSpot spot = new SSpot();
            spot.pos = hit.point;
            spot.Polygon = polygon;
            spot.plane = polygon != null && polygon.Plane != null ? polygon.Plane : new PlaneEx(hit.normal, hit.point);
            spot.uv = polygon != null ? polygon.FindInterpolatedUV(hit.point) : Vector2.zero;
            spot.snapStatus = ESnapStatus.None;
            SnapToMesh(ref spot);
            cursor_ = spot;
        }

        /// <summary>
        /// A small cross at the cursor, along its plane's axes and normal.
        /// </summary>
        public void DrawCursor()
        {
            if (EditPolyEx.Context == null)
                return;
            float size = DrawingUtil.GetAdaptedVertexSize(EditorUtil.GetLocalCameraPos(), cursor_.pos) * 2.0f;
            PlaneEx plane = cursor_.plane ?? new PlaneEx(Vector3.up, cursor_.pos);

            GLUtil.Begin(EnumList.GLType.LINES, false);
            GL.MultMatrix(EditPolyEx.Context.LocalToWorldMatrix);
            GLUtil.Color = cursorColor_;
            GLUtil.DrawLine(cursor_.pos - plane.uAxis * size, cursor_.pos + plane.uAxis * size);
            GLUtil.DrawLine(cursor_.pos - plane.vAxis * size, cursor_.pos + plane.vAxis * size);
            GLUtil.DrawLine(cursor_.pos, cursor_.pos + plane.Normal * size);
            GLUtil.End();
        }

        /// <summary>
        /// Red, green or blue along the X, Y or Z guide, cyan on a shared plane, else white.
        /// </summary>
        public Color GetLineColor(ref SSpot spot)
        {
            if (spot.XAxis)
                return Color.red;
            if (spot.YAxis)
                return Color.green;
            if (spot.ZAxis)
                return Color.blue;
            if (spot.snapStatus == ESnapStatus.Plane)
                return Color.cyan;
            return Color.white;
        }

        public void SetCursorColor(Color color)
        {
            cursorColor_ = color;
        }

        /// <summary>
        /// Moves the closed shapes drawn on the line layer into the mesh, each cutting the faces it
        /// lies on, and rebuilds the model. The caller restores the canvas.
        /// </summary>
        public void Register2DShape()
        {
            EditableMesh mesh = EditPolyEx.Context.EditableMesh;
            mesh.Canvas = (int)EMeshCustomLayer.LINES;
            List<SimplePolygon> shapes = new List<SimplePolygon>();
            for (int i = 0; i < mesh.GetPolygonCount(); ++i)
                shapes.Add(mesh.GetPolygon(i));
            mesh.Clear(-1);

            mesh.Canvas = 0;
            for (int i = 0; i < shapes.Count; ++i)
                mesh.AddSplitPolygon(shapes[i]);
            EditPolyEx.Context.CompileAll();
        }

        /// <summary>
        /// A length as the input bar shows it, in whole thousandths.
        /// </summary>
        protected static string Thousandths(float length)
        {
            return ((int)System.Math.Round(1000 * length)).ToString();
        }

        /// <summary>
        /// Puts a finished shape into the mesh as one undo step, which goes back to the mesh as it
        /// was before the shape cut it.
        /// </summary>
        protected void AddShape(SimplePolygon shape, ShapeType type)
        {
            ShapeUndo<BaseTool> before = new ShapeUndo<BaseTool>(type, this);
            EditableMesh mesh = EditPolyEx.Context.EditableMesh;
            using (new CanvasReconstructor(mesh))
            {
                mesh.Canvas = (int)EMeshCustomLayer.LINES;
                mesh.AddPolygon(shape);
                Register2DShape();
            }
            CollectCommandManager.ForwardCommand(new ShapeUndo<BaseTool>(type, this, before));
        }

        /// <summary>
        /// A plane both spots lie on, tried in the order: a's plane, b's plane, their polygons'
        /// planes; null when none holds both.
        /// </summary>
        public PlaneEx FindBestPlane(SSpot a, SSpot b)
        {
            PlaneEx[] candidates =
            {
                a.plane, b.plane,
                a.Polygon != null ? a.Polygon.Plane : null,
                b.Polygon != null ? b.Polygon.Plane : null
            };
            for (int i = 0; i < candidates.Length; ++i)
            {
                PlaneEx plane = candidates[i];
                if (plane != null && Mathf.Abs(plane.GetDistanceToPoint(a.pos)) < 0.001f && Mathf.Abs(plane.GetDistanceToPoint(b.pos)) < 0.001f)
                    return plane;
            }
            return null;
        }

        /// <summary>
        /// Snaps the spot to the mesh vertex nearest the mouse on screen, or failing that to the
        /// nearest point of an edge (its middle counts as EdgeCenter); the spot takes that
        /// polygon.
        /// </summary>
        void SnapToMesh(ref SSpot spot)
        {
            EditPolyContext context = EditPolyEx.Context;
            Camera cam = EditPolyEx.CurrentCamera;
            Matrix4x4 toWorld = context.LocalToWorldMatrix;
            Vector2 mouse = EditorUtil.GetMousePos();
            Ray ray = EditPolyEx.LocalRay;

            SimplePolygon vertexPolygon = null;
            Vertex vertex = null;
            float vertexBest = kSnapPixels;
            SimplePolygon edgePolygon = null;
            Vector3 edgePos = Vector3.zero;
            bool edgeCenter = false;
            float edgeBest = kSnapPixels;

            for (int i = 0; i < context.EditableMesh.GetPolygonCount(); ++i)
            {
                SimplePolygon polygon = context.EditableMesh.GetPolygon(i);
                if (MirrorHelper.IsMirrored(polygon))
                    continue;
                for (int k = 0; k < polygon.GetVertexCount(); ++k)
                {
                    Vertex v = polygon.GetVertex(k);
                    float d = ScreenDistance(cam, toWorld, v.pos, mouse);
                    if (d < vertexBest)
                    {
                        vertexBest = d;
                        vertex = v;
                        vertexPolygon = polygon;
                    }
                }
                for (int k = 0; k < polygon.GetEdgeCount(); ++k)
                {
                    Edge edge = polygon.GetPureEdge(k);
                    Vector3 onEdge = ClosestPointToRay(edge, ray);
                    float d = ScreenDistance(cam, toWorld, onEdge, mouse);
                    if (d < edgeBest)
                    {
                        edgeBest = d;
                        edgePolygon = polygon;
                        edgeCenter = ScreenDistance(cam, toWorld, edge.GetCenter(), mouse) < kSnapPixels;
                        edgePos = edgeCenter ? edge.GetCenter() : onEdge;
                    }
                }
            }

            if (vertex != null)
            {
                spot.pos = vertex.pos;
                spot.uv = vertex.uv;
                spot.Polygon = vertexPolygon;
                spot.snapStatus = ESnapStatus.Vertex;
                if (vertexPolygon.Plane != null)
                    spot.plane = vertexPolygon.Plane;
            }
            else if (edgePolygon != null)
            {
                spot.pos = edgePos;
                spot.uv = edgePolygon.FindInterpolatedUV(edgePos);
                spot.Polygon = edgePolygon;
                spot.snapStatus = edgeCenter ? ESnapStatus.EdgeCenter : ESnapStatus.Edge;
                if (edgePolygon.Plane != null)
                    spot.plane = edgePolygon.Plane;
            }
            else
                SnapToAuxiliary(ref spot, cam, toWorld, mouse, ray);
        }

        /// <summary>
        /// Snaps the spot to an end of a reference line near the mouse (AuxiliaryPoint), or failing
        /// that to the nearest point of one (AuxiliaryLine).
        /// </summary>
        void SnapToAuxiliary(ref SSpot spot, Camera cam, Matrix4x4 toWorld, Vector2 mouse, Ray ray)
        {
            EditableMesh mesh = EditPolyEx.Context.EditableMesh;
            float pointBest = kSnapPixels;
            float lineBest = kSnapPixels;
            Vector3 point = Vector3.zero;
            Vector3 onLine = Vector3.zero;
            using (new CanvasReconstructor(mesh))
            {
                mesh.Canvas = (int)EMeshCustomLayer.AUXILIARY;
                for (int i = 0; i < mesh.GetPolygonCount(); ++i)
                {
                    Edge edge = mesh.GetPolygon(i).GetPureEdge(0);
                    if (edge == null)
                        continue;
                    foreach (Vector3 end in new[] { edge.p0, edge.p1 })
                    {
                        float d = ScreenDistance(cam, toWorld, end, mouse);
                        if (d < pointBest)
                        {
                            pointBest = d;
                            point = end;
                        }
                    }
                    Vector3 closest = ClosestPointToRay(edge, ray);
                    float dl = ScreenDistance(cam, toWorld, closest, mouse);
                    if (dl < lineBest)
                    {
                        lineBest = dl;
                        onLine = closest;
                    }
                }
            }
            if (pointBest < kSnapPixels)
            {
                spot.pos = point;
                spot.snapStatus = ESnapStatus.AuxiliaryPoint;
            }
            else if (lineBest < kSnapPixels)
            {
                spot.pos = onLine;
                spot.snapStatus = ESnapStatus.AuxiliaryLine;
            }
        }

        static float ScreenDistance(Camera cam, Matrix4x4 toWorld, Vector3 localPos, Vector2 mouse)
        {
            Vector3 screen = cam.WorldToScreenPoint(toWorld.MultiplyPoint(localPos));
            if (screen.z < 0)
                return float.MaxValue;
            return Vector2.Distance(new Vector2(screen.x, screen.y), mouse);
        }

        /// <summary>
        /// The point of the edge closest to the ray's line.
        /// </summary>
        static Vector3 ClosestPointToRay(Edge edge, Ray ray)
        {
            Vector3 e = edge.p1 - edge.p0;
            Vector3 w = edge.p0 - ray.origin;
            float a = Vector3.Dot(e, e);
            float b = Vector3.Dot(e, ray.direction);
            float c = Vector3.Dot(ray.direction, ray.direction);
            float d = Vector3.Dot(e, w);
            float f = Vector3.Dot(ray.direction, w);
            float denom = a * c - b * b;
            float s = denom > 1e-12f ? (b * f - c * d) / denom : 0.0f;
            return edge.p0 + e * Mathf.Clamp01(s);
        }
    }
}
