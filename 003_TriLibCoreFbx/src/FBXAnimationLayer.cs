using System.Collections.Generic;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Animation Layer: curve nodes mixed into the stack by blend mode and weight.
    /// </summary>
    public class FBXAnimationLayer : FBXObject
    {
        public IList<FBXAnimationCurveNode> AnimationCurveNodes = new List<FBXAnimationCurveNode>();
        public FBXAnimationLayerBlendMode BlendMode;
        public FBXRotationAccumulationOrder RotationAccumulationMode;
        public FBXScaleAccumulationMode ScaleAccumulationMode;

        /// <summary>The layer weight in percent (100: full).</summary>
        public float Weight = 100f;
        public bool Mute;
        public bool Solo;
        public bool Lock;
        public int LayerId;

        public FBXAnimationLayer(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            ObjectType = FBXObjectType.AnimationLayer;
        }
    }
}
