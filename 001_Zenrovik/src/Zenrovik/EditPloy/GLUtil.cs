using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Immediate-mode line drawing for the tools' previews, between Begin and End, in the current
    /// GL matrix.
    /// </summary>
    public static class GLUtil
    {
        static Material material_;
        static Color color_ = Color.white;
        /// <summary>
        /// True between Begin and End, so DrawingUtil can add to the open batch instead of
        /// starting its own.
        /// </summary>
        internal static bool drawing_;

        public static Color Color
        {
            get { return color_; }
            set
            {
                color_ = value;
                GL.Color(value);
            }
        }

        /// <summary>
        /// With depthTest false the lines show through the mesh.
        /// </summary>
        public static void Begin(EnumList.GLType type, bool depthTest = true)
        {
            if (material_ == null)
            {
                material_ = new Material(Shader.Find("Hidden/Internal-Colored"));
                material_.name = "UModelerLines";
            }
            // 4 is LessEqual and 8 Always, as UnityEngine.Rendering.CompareFunction numbers them.
            material_.SetInt("_ZTest", depthTest ? 4 : 8);
            material_.SetPass(0);

            GL.PushMatrix();
            GL.Begin((int)type);
            GL.Color(color_);
            drawing_ = true;
        }

        public static void End()
        {
            GL.End();
            GL.PopMatrix();
            drawing_ = false;
        }

        public static void DrawLine(Vector3 p0, Vector3 p1)
        {
            GL.Vertex(p0);
            GL.Vertex(p1);
        }

        /// <summary>
        /// Every edge of the polygon, lifted by offset along its normal so the surface does not
        /// hide it.
        /// </summary>
        public static void DrawPolygonEdges(SimplePolygon polygon, float offset)
        {
            Vector3 lift = polygon.Plane != null ? polygon.Plane.Normal * offset : Vector3.zero;
            for (int i = 0; i < polygon.GetEdgeCount(); ++i)
            {
                Edge edge = polygon.GetPureEdge(i);
                DrawLine(edge.p0 + lift, edge.p1 + lift);
            }
        }
    }
}
