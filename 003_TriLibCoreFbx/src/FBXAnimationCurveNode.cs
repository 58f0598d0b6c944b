using System.Collections.Generic;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Animation Curve Node: the curves of one animated property (X, Y, Z) and
    /// the models or geometries it drives.
    /// </summary>
    public class FBXAnimationCurveNode : FBXObject
    {
        public float DX;
        public float DY;
        public float DZ;
        public float DeformPercent;
        public IList<FBXAnimationCurveNodeBinding> AnimationCurveNodeBindings = new List<FBXAnimationCurveNodeBinding>();
        public IList<FBXAnimationCurveModelBinding> AnimationCurveModelBindings = new List<FBXAnimationCurveModelBinding>();
        public IList<FBXAnimationCurveGeometryBinding> AnimationCurveGeometryBindings = new List<FBXAnimationCurveGeometryBinding>();

        public FBXAnimationCurveNode(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            ObjectType = FBXObjectType.AnimationCurveNode;
        }
    }
}
