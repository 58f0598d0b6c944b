using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The edge found nearest to a ray or point, the point on it, and the polygon it belongs to.
    /// </summary>
    public class ClosestEdge
    {
        public Edge edge;
        public Vector3 posOnEdge;
        public SimplePolygon polygon;
    }
}
