// Stands in for TriLib's model loader (TriLibCore.Interfaces.IBlendShapeGeometryBinding): plain stand-in, see README.
using System.Collections.Generic;

namespace TriLibCore.Interfaces
{
    /// <summary>A named blend shape with its keys.</summary>
    public interface IBlendShapeGeometryBinding
    {
        string Name { get; set; }
        IList<IBlendShapeKey> Keys { get; set; }
    }
}
