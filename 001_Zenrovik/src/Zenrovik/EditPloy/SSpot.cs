using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A point a drawing tool may place: position and UV in the edited object's space, the plane
    /// and polygon it lies on, what it snapped to and which axis guide it follows.
    /// </summary>
    public struct SSpot
    {
        public Vector3 pos;
        public Vector2 uv;
        public PlaneEx plane;
        public SimplePolygon Polygon;
        public ESnapStatus snapStatus;
        public bool XAxis;
        public bool YAxis;
        public bool ZAxis;
        public bool principalAxis;

        /// <summary>
        /// A vertex lies on its two edges, so a vertex snap counts as on an edge too.
        /// </summary>
        public bool IsOnEdge()
        {
            return snapStatus == ESnapStatus.Edge || snapStatus == ESnapStatus.EdgeCenter || snapStatus == ESnapStatus.Vertex;
        }

        public bool IsOnVertex()
        {
            return snapStatus == ESnapStatus.Vertex || snapStatus == ESnapStatus.StartingVertex;
        }

        /// <summary>
        /// A copy; the plane and polygon are shared, not copied.
        /// </summary>
        public SSpot Clone()
        {
            return this;
        }
    }
}
