using System.Collections.Generic;
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Sub Deformer (a skin cluster): the control points one bone moves, their
    /// weights, and the bind matrices.
    /// </summary>
    public class FBXSubDeformer : FBXObject
    {
        public IList<int> Indexes;
        public IList<float> Weights;
        public Matrix4x4 Transform;
        public Matrix4x4 TransformLink;

        /// <summary>The bone model.</summary>
        public FBXModel Model;

        public FBXSubDeformer(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            ObjectType = FBXObjectType.SubDeformer;
        }
    }
}
