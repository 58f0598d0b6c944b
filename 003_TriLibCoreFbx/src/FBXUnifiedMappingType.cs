namespace TriLibCore.Fbx
{
    /// <summary>How a texture is mapped onto a surface (FBX SDK numbering).</summary>
    public enum FBXUnifiedMappingType
    {
        eNull = 0,
        ePlanar = 1,
        eSpherical = 2,
        eCylindrical = 3,
        eBox = 4,
        eFace = 5,
        eUV = 6,
        eEnvironment = 7
    }
}
