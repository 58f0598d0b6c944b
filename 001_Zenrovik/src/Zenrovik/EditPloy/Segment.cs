using System.Collections.Generic;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// One loop of a polygon. A closed loop joins its last vertex back to the first; an open one
    /// is a polyline.
    /// </summary>
    public class Segment
    {
        public List<Vertex> vertices = new List<Vertex>();
        public bool open;
    }
}
