using System.Collections.Generic;
using TriLibCore.Interfaces;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Blend Shape Geometry Binding element.
    /// </summary>
    public class FBXBlendShapeGeometryBinding : IBlendShapeGeometryBinding
    {
        /// <summary>
        /// The Blend Shape Geometry name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The Blend Shape Geometry Keys list.
        /// </summary>
        public IList<IBlendShapeKey> Keys { get; set; }
    }
}
