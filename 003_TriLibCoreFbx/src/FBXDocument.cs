using System.Collections.Generic;
using TriLibCore.Interfaces;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a whole FBX file. It is also the root model: models linked to id 0 get the
    /// document as their parent.
    /// </summary>
    public class FBXDocument : FBXModel
    {
        /// <summary>Was the file binary (true) or ASCII (false)?</summary>
        public bool IsBinary;

        /// <summary>The FBXVersion of the header, e.g. 7400.</summary>
        public int Version;

        public FBXGlobalSettings GlobalSettings;

        /// <summary>Every model of the file, in file order.</summary>
        public List<FBXModel> Models = new List<FBXModel>();

        public IList<IAnimation> Animations;

        /// <summary>The property templates of the Definitions section, one per object type.</summary>
        public FBXModel ModelDefinition;
        public FBXMaterial MaterialDefinition;
        public FBXVideo VideoDefinition;
        public FBXTexture TextureDefinition;
        public FBXGeometryGroup GeometryGroupDefinition;
        public FBXAnimationStack AnimationStackDefinition;
        public FBXAnimationLayer AnimationLayerDefinition;
        public FBXAnimationCurve AnimationCurveDefinition;
        public FBXAnimationCurveNode AnimationCurveNodeDefinition;
        public FBXDeformer DeformerDefinition;
        public FBXSubDeformer SubDeformerDefinition;
        public FBXPose PoseDefinition;

        public FBXDocument()
        {
            Objects = new Dictionary<long, FBXObject>();
        }

        /// <summary>
        /// The object with that id, or null. Textures are kept under the hash of their id, so
        /// that key is tried when the full id is not found.
        /// </summary>
        public FBXObject GetObjectById(long id)
        {
            FBXObject found;
            if (Objects.TryGetValue(id, out found) || Objects.TryGetValue(id.GetHashCode(), out found))
            {
                return found;
            }
            return null;
        }
    }
}
