// Stands in for netDxf (netDxf.Entities.MeshEdge): plain stand-in, see README.
namespace netDxf.Entities
{
    /// <summary>
    /// An edge of a mesh, given by the indexes of its two vertexes.
    /// </summary>
    public class MeshEdge
    {
        public MeshEdge(int startVertexIndex, int endVertexIndex)
        {
            StartVertexIndex = startVertexIndex;
            EndVertexIndex = endVertexIndex;
        }

        internal int StartVertexIndex { get; }

        internal int EndVertexIndex { get; }
    }
}
