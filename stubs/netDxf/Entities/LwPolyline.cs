// Stands in for netDxf (netDxf.Entities.LwPolyline and LwPolylineVertex): plain stand-in, see README.
using System.Collections.Generic;

namespace netDxf.Entities
{
    /// <summary>
    /// A flat polyline as read from a DXF file.
    /// </summary>
    public class LwPolyline : EntityObject
    {
        internal LwPolyline(List<LwPolylineVertex> vertexes, bool closed)
        {
            Vertexes = vertexes;
            Closed = closed;
        }

        public List<LwPolylineVertex> Vertexes { get; }

        internal bool Closed { get; }

        internal override void Write(DxfWriter writer)
        {
            writer.Polyline(Color, Vertexes, Closed);
        }
    }

    /// <summary>
    /// One corner of a lightweight polyline.
    /// </summary>
    public class LwPolylineVertex
    {
        internal LwPolylineVertex(Vector2 position)
        {
            Position = position;
        }

        public Vector2 Position { get; internal set; }
    }
}
