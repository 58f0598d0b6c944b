using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// One corner of one polygon: the polygon and the vertex index in its GetVertex numbering.
    /// </summary>
    public class Token
    {
        public SimplePolygon polygon;
        public int vtxIndex;

        public Token()
        {
        }

        public Token(SimplePolygon polygon, int vtxIndex)
        {
            this.polygon = polygon;
            this.vtxIndex = vtxIndex;
        }

        /// <summary>
        /// Setting moves that corner of the polygon.
        /// </summary>
        public Vector3 position
        {
            get { return polygon.GetVertex(vtxIndex).pos; }
            set
            {
                Vertex v = polygon.GetVertex(vtxIndex);
                if (v == null) return;
                v.pos = value;
                polygon.InvalidateCacheData();
            }
        }
    }
}
