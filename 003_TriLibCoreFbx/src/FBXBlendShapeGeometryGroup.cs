using System.Collections.Generic;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Blend Shape Geometry Group element.
    /// </summary>
    public class FBXBlendShapeGeometryGroup : FBXGeometryGroup, IBlendShapeKey
    {
        /// <summary>
        /// The Blend Shape normals list.
        /// </summary>
        public IList<Vector3> Normals { get; set; }

        /// <summary>
        /// The Blend Shape tangents list.
        /// </summary>
        public IList<Vector3> Tangents { get; set; }

        /// <summary>
        /// The Blend Shape indices list.
        /// </summary>
        public IList<int> Indices { get; set; }

        /// <summary>
        /// The Blend Shape frame weight.
        /// </summary>
        public float FrameWeight { get; set; }

        /// <summary>
        /// Creates a new FBX Blend Shape Geometry Group instance.
        /// </summary>
        /// <param name="document">The base <see cref="FBXDocument"/>.</param>
        /// <param name="name">The geometry name.</param>
        /// <param name="objectId">The geometry Id.</param>
        /// <param name="objectClass">The geometry class.</param>
        public FBXBlendShapeGeometryGroup(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            // The base constructor runs first and may already have copied the geometry-group
            // template. This line then replaces its Geometry type, so the group is identified as a
            // blend shape.
            ObjectType = FBXObjectType.BlendShapeGeometry;
        }
    }
}
