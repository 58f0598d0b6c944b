/*
 * Holds the properties read for an FBX texture and exposes them through ITexture. The file name
 * and the bytes are resolved partly through the linked Video. A texture whose own file names are
 * empty can still be found through the video, and embedded data comes only from Video.Content.
 */
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Texture: the file it names, its video (embedded content) and its mapping.
    /// </summary>
    public class FBXTexture : FBXObject, ITexture
    {
        public FBXVideo Video;
        public FBXTextureUse6 TextureTypeUse;
        public float TextureAlpha;
        public FBXUnifiedMappingType CurrentMappingType;
        public FBXWrapMode TextureWrapModeU;
        public FBXWrapMode TextureWrapModeV;
        public bool UVSwap;
        public bool PremultiplyAlpha;
        public bool UseMaterial;
        public bool UseMipMap;
        public Vector3 Translation;
        public Vector3 Rotation;
        /// <summary>
        /// Scaling and ModelUVScaling start at one, so an unset scale leaves coordinates unchanged.
        /// </summary>
        public Vector3 Scaling = Vector3.one;
        public Vector3 TextureRotationPivot;
        public Vector3 TextureScalingPivot;
        public FBXBlendMode CurrentTextureBlendMode;
        public string UVSet;
        public string TextureName;
        public string Media;
        public string FullFilename;
        public string RelativeFilename;
        public string Texture_Alpha_Source;
        public string Type;
        public FBXAlphaSource AlphaSource;
        public Vector4 Cropping;
        public Vector2 ModelUVTranslation;
        public Vector2 ModelUVScaling = Vector2.one;

        /// <inheritdoc />
        string ITexture.Filename
        {
            get
            {
                // Takes the first non-empty name in this order; for example, an empty
                // RelativeFilename with FullFilename set returns FullFilename. It gives null when
                // all are empty, and a null Video counts as empty.
                foreach (var name in new[] { RelativeFilename, FullFilename, Video?.RelativeFilename, Video?.Filename })
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        return name;
                    }
                }
                return null;
            }
        }

        /// <inheritdoc />
        byte[] ITexture.Data => Video?.Content;

        public FBXTexture(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            // The base constructor takes the identity, and the object type is fixed here so that
            // code dispatching on ObjectType sees a texture.
            ObjectType = FBXObjectType.Texture;
        }
    }
}
