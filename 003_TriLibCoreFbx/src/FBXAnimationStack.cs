using System.Collections.Generic;
using TriLibCore.General;
using TriLibCore.Interfaces;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Animation Stack (one animation): its layers, time range and, once
    /// processed, the curves of each animated model.
    /// </summary>
    public class FBXAnimationStack : FBXObject, IAnimation
    {
        public List<FBXAnimationLayer> AnimationLayers = new List<FBXAnimationLayer>();
        public float FrameRate;
        public FBXAnimatedModels AnimatedModels;
        public long LocalStart;
        public long LocalStop;
        public long ReferenceStart;
        public long ReferenceStop;
        public string Description;

        /// <summary>The curves of each animated model, by model id.</summary>
        public Dictionary<long, GenericAnimationCurveBinding> AnimationCurveBindingsDictionary = new Dictionary<long, GenericAnimationCurveBinding>();

        public FBXAnimationStack(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            ObjectType = FBXObjectType.AnimationStack;
        }
    }
}
