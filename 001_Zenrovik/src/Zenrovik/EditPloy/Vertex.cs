using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// One corner of a polygon: position, texture coordinate and colour. Polygons hand out the
    /// object itself, so writing a field changes the polygon.
    /// </summary>
    public class Vertex
    {
        public Vector3 pos;
        public Vector2 uv;
        public Color color = Color.white;

        public Vertex(Vector3 pos, Vector2 uv)
        {
            this.pos = pos;
            this.uv = uv;
        }

        public Vertex(Vector3 pos, Vector2 uv, Color color)
        {
            this.pos = pos;
            this.uv = uv;
            this.color = color;
        }

        public Vertex Clone()
        {
            return new Vertex(pos, uv, color);
        }
    }
}
