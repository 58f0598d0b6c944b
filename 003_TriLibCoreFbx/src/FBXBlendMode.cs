namespace TriLibCore.Fbx
{
    /// <summary>How a texture blends with what is under it (FBX SDK numbering).</summary>
    public enum FBXBlendMode
    {
        eTranslucent = 0,
        eAdditive = 1,
        eModulate = 2,
        eModulate2 = 3,
        eOver = 4
    }
}
