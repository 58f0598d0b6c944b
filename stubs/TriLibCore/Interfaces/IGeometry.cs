// Stands in for TriLib's model loader (TriLibCore.Interfaces.IGeometry): plain stand-in, see README.
using System.Collections.Generic;
using TriLibCore.General;

namespace TriLibCore.Interfaces
{
    /// <summary>One material's part of a mesh: its distinct corners and the index list over them.</summary>
    public interface IGeometry
    {
        bool HasQuads { get; set; }
        int MaterialIndex { get; set; }
        IDictionary<VertexData, int> VertexData { get; set; }
        IList<int> Indices { get; set; }
    }
}
