using System.Collections.Generic;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Layered Texture: textures stacked with a blend mode and weights.
    /// </summary>
    public class FBXLayeredTexture : FBXTexture
    {
        public readonly List<FBXTexture> Textures = new List<FBXTexture>();

        public FBXTextureBlendMode BlendModes;

        public float[] Weights;

        public FBXLayeredTexture(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            ObjectType = FBXObjectType.LayeredTexture;
        }

        public void AddTexture(FBXTexture texture)
        {
            Textures.Add(texture);
        }
    }
}
