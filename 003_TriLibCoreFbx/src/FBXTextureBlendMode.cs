namespace TriLibCore.Fbx
{
    /// <summary>How the layers of a layered texture blend (FBX SDK numbering).</summary>
    public enum FBXTextureBlendMode
    {
        eTranslucent = 0,
        eAdditive = 1,
        eModulate = 2,
        eModulate2 = 3,
        eOver = 4,
        eNormal = 5
    }
}
