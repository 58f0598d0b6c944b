using System.Collections.Generic;
using TriLibCore.General;
using TriLibCore.Interfaces;
namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Geometry element.
    /// </summary>
    public class FBXGeometry : FBXObject, IGeometry
    {
        /// <inheritdoc />
        public bool HasQuads { get; set; }

        /// <inheritdoc />
        public int MaterialIndex { get; set; }

        /// <inheritdoc />
        public IDictionary<VertexData, int> VertexData { get; set; }

        /// <inheritdoc />
        public IList<int> Indices { get; set; }

        /// <summary>
        /// Creates a new <see cref="FBXGeometry"/> instance.
        /// </summary>
        /// <param name="geometryGroup">The parent geometry group.</param>
        /// <param name="hasQuads">Has quad faces.</param>
        /// <param name="materialIndex">The geometry material index.</param>
        public FBXGeometry(FBXGeometryGroup geometryGroup, bool hasQuads, int materialIndex)
        {
            // Both collections are presized to the group's vertex count to limit regrowth. The
            // group's Vertices must already be set, or this line throws.
            var capacity = geometryGroup.Vertices.Count;
            VertexData = new Dictionary<VertexData, int>(capacity);
            Indices = new List<int>(capacity);
            HasQuads = hasQuads;
            MaterialIndex = materialIndex;
        }
    }
}
