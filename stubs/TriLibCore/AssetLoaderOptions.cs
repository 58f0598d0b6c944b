// Stands in for TriLib's model loader (TriLibCore.AssetLoaderOptions): plain stand-in, see README.
using System;
using TriLibCore.General;

namespace TriLibCore
{
    /// <summary>
    /// What a load imports. The defaults load meshes, normals, materials and textures at
    /// the file's scale, with triangles only and no animation, skinning or blend shapes.
    /// </summary>
    [Serializable]
    public class AssetLoaderOptions
    {
        public bool ImportMeshes = true;
        public bool ImportNormals = true;
        public bool ImportColors;
        public bool ImportMaterials = true;
        public bool ImportTextures = true;
        public bool ImportAnimations;
        public bool ImportBlendShapes;
        public bool ImportBlendShapeNormals;
        public bool ResampleAnimations;
        public AnimationType AnimationType = AnimationType.None;

        /// <summary>Keep quads as quads instead of splitting them into two triangles.</summary>
        public bool KeepQuads;

        /// <summary>Apply the file's unit (centimetres become 0.01 metres).</summary>
        public bool UseFileScale = true;

        /// <summary>An extra scale applied to every position.</summary>
        public float ScaleFactor = 1f;
    }
}
