namespace TriLibCore.Fbx
{
    /// <summary>What a texture is used for (FBX SDK numbering).</summary>
    public enum FBXTextureUse6
    {
        eStandard = 0,
        eShadowMap = 1,
        eLightMap = 2,
        eSphericalReflectionMap = 3,
        eSphereReflectionMap = 4,
        eBumpNormalMap = 5
    }
}
