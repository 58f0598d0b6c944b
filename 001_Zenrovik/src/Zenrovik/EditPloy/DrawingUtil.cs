using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Handle drawing for gizmos and brushes: lines, filled rectangles, arrows and spheres in the
    /// current colour. Inside a GLUtil Begin/End the lines join that batch, otherwise each call
    /// draws its own.
    /// </summary>
    public static class DrawingUtil
    {
        /// <summary>
        /// Rotations that turn the forward axis onto X, Y and Z, for DrawArrowCap.
        /// </summary>
        public static Quaternion Xaxis = Quaternion.LookRotation(Vector3.right, Vector3.up);
        public static Quaternion Yaxis = Quaternion.LookRotation(Vector3.up, Vector3.back);
        public static Quaternion Zaxis = Quaternion.identity;

        static Color color_ = Color.white;

        public static void SetColor(Color color)
        {
            color_ = color;
            if (GLUtil.drawing_)
                GLUtil.Color = color;
        }

        public static Color SelectedColor()
        {
            return new Color(1.0f, 0.92f, 0.016f, 1.0f);
        }

        public static void DrawLine(Vector3 p0, Vector3 p1)
        {
            bool own = Open(EnumList.GLType.LINES);
            GLUtil.DrawLine(p0, p1);
            Close(own);
        }

        public static void DrawPolygonEdges(SimplePolygon polygon, float offset)
        {
            bool own = Open(EnumList.GLType.LINES);
            GLUtil.DrawPolygonEdges(polygon, offset);
            Close(own);
        }

        /// <summary>
        /// A quad filled in faceColor and outlined in outlineColor; the corners go in order.
        /// </summary>
        public static void DrawSolidRectangle(Vector3[] vertices, Color faceColor, Color outlineColor)
        {
            if (vertices == null || vertices.Length < 4)
                return;
            Color saved = color_;

            bool inBatch = GLUtil.drawing_;
            if (inBatch)
                GLUtil.End();

            GLUtil.Color = faceColor;
            GLUtil.Begin(EnumList.GLType.QUADS);
            for (int i = 0; i < 4; ++i)
                GL.Vertex(vertices[i]);
            GLUtil.End();

            GLUtil.Color = outlineColor;
            GLUtil.Begin(EnumList.GLType.LINES);
            for (int i = 0; i < 4; ++i)
                GLUtil.DrawLine(vertices[i], vertices[(i + 1) % 4]);
            GLUtil.End();

            color_ = saved;
            if (inBatch)
                GLUtil.Begin(EnumList.GLType.LINES);
        }

        /// <summary>
        /// An arrow of the given length from pos along rotation's forward axis, with a four-line
        /// head a fifth of the length.
        /// </summary>
        public static void DrawArrowCap(Vector3 pos, Quaternion rotation, float size)
        {
            Vector3 forward = rotation * Vector3.forward;
            Vector3 up = rotation * Vector3.up;
            Vector3 right = rotation * Vector3.right;
            Vector3 tip = pos + forward * size;
            Vector3 baseCenter = tip - forward * size * 0.2f;
            float r = size * 0.07f;

            bool own = Open(EnumList.GLType.LINES);
            GLUtil.DrawLine(pos, tip);
            GLUtil.DrawLine(tip, baseCenter + up * r);
            GLUtil.DrawLine(tip, baseCenter - up * r);
            GLUtil.DrawLine(tip, baseCenter + right * r);
            GLUtil.DrawLine(tip, baseCenter - right * r);
            Close(own);
        }

        /// <summary>
        /// A handle size that looks the same on screen at any zoom: one hundredth of the camera
        /// distance.
        /// </summary>
        public static float GetAdaptedVertexSize(Vector3 cameraPos, Vector3 pos)
        {
            return Vector3.Distance(cameraPos, pos) * 0.01f;
        }

        /// <summary>
        /// A wire sphere: three great circles of 32 segments.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius)
        {
            const int segments = 32;
            Vector3[][] axes = { new[] { Vector3.right, Vector3.up }, new[] { Vector3.up, Vector3.forward }, new[] { Vector3.forward, Vector3.right } };

            bool own = Open(EnumList.GLType.LINES);
            for (int a = 0; a < axes.Length; ++a)
            {
                for (int i = 0; i < segments; ++i)
                {
                    float r0 = 2 * Mathf.PI * i / segments;
                    float r1 = 2 * Mathf.PI * (i + 1) / segments;
                    Vector3 p0 = center + (axes[a][0] * Mathf.Cos(r0) + axes[a][1] * Mathf.Sin(r0)) * radius;
                    Vector3 p1 = center + (axes[a][0] * Mathf.Cos(r1) + axes[a][1] * Mathf.Sin(r1)) * radius;
                    GLUtil.DrawLine(p0, p1);
                }
            }
            Close(own);
        }

        /// <summary>
        /// Starts a batch in the current colour unless one is open; true when it started one.
        /// </summary>
        static bool Open(EnumList.GLType type)
        {
            if (GLUtil.drawing_)
                return false;
            GLUtil.Color = color_;
            GLUtil.Begin(type);
            return true;
        }

        static void Close(bool own)
        {
            if (own)
                GLUtil.End();
        }
    }
}
