using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Runtime helpers the tools use in place of editor utilities: rays and keys from Input,
    /// helper child objects of an editable object, materials, layers, tooltips and TRS matrices.
    /// </summary>
    public static class EditorUtil
    {
        const string kSystemObjectName = "__modeler_specific_object__";

        public static Material CreateDefaultMaterial()
        {
            Material material = new Material(Shader.Find("Standard"));
            material.name = "UModelerDefault";
            material.color = Color.white;
            return material;
        }

        /// <summary>
        /// The world ray under the mouse from the current camera.
        /// </summary>
        public static Ray WorldRay()
        {
            return EditPolyEx.CurrentCamera.ScreenPointToRay(Input.mousePosition);
        }

        /// <summary>
        /// The hidden child that holds an editable object's helper objects; made on request when
        /// create is set, otherwise null if absent.
        /// </summary>
        public static GameObject GetModelerSpecificObject(EditablePoly editablePoly, bool create)
        {
            if (editablePoly == null)
                return null;

            Transform child = editablePoly.transform.Find(kSystemObjectName);
            if (child != null)
                return child.gameObject;
            if (!create)
                return null;

            GameObject go = new GameObject(kSystemObjectName);
            go.hideFlags = HideFlags.HideAndDontSave;
            go.layer = editablePoly.gameObject.layer;
            go.transform.SetParent(editablePoly.transform, false);
            return go;
        }

        /// <summary>
        /// Shows or hides the outline of the active editable object.
        /// </summary>
        public static void EnableHighlight(bool enable)
        {
            if (EditablePoly.ActiveObj == null)
                return;
            OpenGLOutLine outline = EditablePoly.ActiveObj.GetComponent<OpenGLOutLine>();
            if (outline != null)
                outline.enabled = enable;
        }

        /// <summary>
        /// A named helper object under the editable object, made with an empty mesh and a renderer
        /// using the object's materials the first time; order is its renderer's sorting order.
        /// </summary>
        public static GameObject FindChildObject(EditablePoly editablePoly, string name, int order)
        {
            GameObject holder = GetModelerSpecificObject(editablePoly, true);
            if (holder == null)
                return null;

            Transform child = holder.transform.Find(name);
            if (child != null)
                return child.gameObject;

            GameObject go = new GameObject(name);
            go.layer = holder.layer;
            go.transform.SetParent(holder.transform, false);
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.sortingOrder = order;
            if (editablePoly.materials != null)
                renderer.sharedMaterials = editablePoly.materials.ToArray();
            return go;
        }

        /// <summary>
        /// Wireframe overlay of a renderer's materials, as the "_Wireframe" material switch.
        /// </summary>
        public static void EnableWireFrame(Renderer renderer, bool enable)
        {
            if (renderer == null || renderer.sharedMaterials == null)
                return;
            foreach (Material material in renderer.sharedMaterials)
            {
                if (material != null)
                    material.SetFloat("_Wireframe", enable ? 1.0f : 0.0f);
            }
        }

        public static int CountTriangle(MeshFilter meshFilter)
        {
            if (meshFilter == null || meshFilter.sharedMesh == null)
                return 0;
            return meshFilter.sharedMesh.triangles.Length / 3;
        }

        /// <summary>
        /// The nearest closed polygon of the canvas (-1: canvas 0 and 1) hit by the local ray in
        /// front of its origin, or null; distance is along the ray.
        /// </summary>
        public static SimplePolygon FindPolygonInEdMesh(int canvas, EditableMesh editableMesh, Ray ray, out float distance)
        {
            distance = 0.0f;
            SimplePolygon found = null;
            float best = float.MaxValue;
            using (new CanvasReconstructor(editableMesh))
            {
                for (int ci = 0; ci < 2; ++ci)
                {
                    if (canvas != -1 && canvas != ci)
                        continue;
                    editableMesh.Canvas = ci;
                    for (int i = 0; i < editableMesh.GetPolygonCount(); ++i)
                    {
                        SimplePolygon polygon = editableMesh.GetPolygon(i);
                        float t;
                        if (polygon.IsOpen() || !polygon.RayHit(ray.origin, ray.direction, out t))
                            continue;
                        if (t >= 0 && t < best)
                        {
                            best = t;
                            found = polygon;
                        }
                    }
                }
            }
            if (found != null)
                distance = best;
            return found;
        }

        public static bool IsShiftDown()
        {
            return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        }

        public static bool IsControlDown()
        {
            return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
        }

        public static Vector2 GetMousePos()
        {
            return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        /// <summary>
        /// The camera position in the edited object's space.
        /// </summary>
        public static Vector3 GetLocalCameraPos()
        {
            Vector3 pos = EditPolyEx.CurrentCamera.transform.position;
            return EditPolyEx.Context != null ? EditPolyEx.Context.WorldToLocalTM.MultiplyPoint(pos) : pos;
        }

        /// <summary>
        /// "Title (shortcut)" on the first line and the description below.
        /// </summary>
        public static string MakeTooltip(string title, string shortcut, string desc)
        {
            string head = string.IsNullOrEmpty(shortcut) ? title : title + " (" + shortcut + ")";
            return string.IsNullOrEmpty(desc) ? head : head + "\n" + desc;
        }

        public static GUIContent MakeTooltipGUIContent(string title, string shortcut, string desc)
        {
            return new GUIContent(title, MakeTooltip(title, shortcut, desc));
        }

        /// <summary>
        /// Rotation and scale about pivot in a frame whose up axis is normal, then the move.
        /// </summary>
        public static Matrix4x4 ConvertTRS2Matrix(Vector3 pivot, Vector3 normal, Vector3 move, Quaternion rot, Vector3 scale)
        {
            Quaternion frame = normal.sqrMagnitude > 1e-12f ? Quaternion.FromToRotation(Vector3.up, normal) : Quaternion.identity;
            Matrix4x4 toPivot = Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
            Matrix4x4 intoFrame = Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(frame), Vector3.one);
            Matrix4x4 scaled = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
            Matrix4x4 back = Matrix4x4.TRS(pivot + move, frame * rot, Vector3.one);
            return back * scaled * intoFrame * toPivot;
        }

        /// <summary>
        /// A point inside the polygon (seen along its normal) stays; one outside goes to the
        /// nearest point of its nearest edge.
        /// </summary>
        public static Vector3 ProjectPosToClosestEdge(SimplePolygon polygon, Vector3 pos)
        {
            float t;
            Vector3 normal = polygon.Plane.Normal;
            if (polygon.RayHit(pos + normal, -normal, out t))
                return pos;

            Edge edge;
            Vector3 onEdge;
            return polygon.FindClosestEdge(pos, out edge, out onEdge) ? onEdge : pos;
        }

        /// <summary>
        /// Shows changed tool values: the current tool refreshes its input bar.
        /// </summary>
        public static void RepaintEditor()
        {
            if (EditPolyEx.CurrentTool != null)
                EditPolyEx.CurrentTool.OnInputRefresh();
        }

        /// <summary>
        /// The index of a named layer, or else layer 31, which the project leaves unnamed.
        /// </summary>
        public static int CreateLayer(string name)
        {
            int layer = LayerMask.NameToLayer(name);
            return layer >= 0 ? layer : 31;
        }
    }
}
