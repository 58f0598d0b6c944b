using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A dimension line between two points in the edited object's space, drawn with its length.
    /// </summary>
    public class RulerEdge
    {
        public Vector3 p0;
        public Vector3 p1;
        public Color color;

        public RulerEdge(Vector3 p0, Vector3 p1, Color color)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.color = color;
        }
    }
}
