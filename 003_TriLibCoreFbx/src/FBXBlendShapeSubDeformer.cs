using System.Collections.Generic;
using TriLibCore.Interfaces;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Blend Shape Sub Deformer element.
    /// </summary>
    public class FBXBlendShapeSubDeformer : FBXSubDeformer, IBlendShapeGeometryBinding
    {
        /// <summary>
        /// The Blend Shape Keys.
        /// </summary>
        public IList<IBlendShapeKey> Keys { get; set; } = new List<IBlendShapeKey>();

        /// <summary>
        /// The Blend Shape deform percent.
        /// </summary>
        public float DeformPercent;

        /// <summary>
        /// The Blend Shape full weights.
        /// </summary>
        public float[] FullWeights;

        /// <summary>
        /// Creates a new FBX Blend Shape SubDeformer instance.
        /// </summary>
        /// <param name="document">The base <see cref="FBXDocument"/>.</param>
        /// <param name="name">The FBX Blend Shape SubDeformer name.</param>
        /// <param name="objectId">The FBX Blend Shape SubDeformer Id.</param>
        /// <param name="objectClass">The FBX Blend Shape SubDeformer class.</param>
        public FBXBlendShapeSubDeformer(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            // Assigned after the base constructor has run, so this type replaces any type the base
            // sets. Keys starts as an empty list, so keys can be added without a null check.
            ObjectType = FBXObjectType.BlendShapeSubDeformer;
        }
    }
}
