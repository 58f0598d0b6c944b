namespace TriLibCore.Fbx
{
    /// <summary>Where a texture takes its alpha from.</summary>
    public enum FBXAlphaSource
    {
        eNone = 0,
        eRGBIntensity = 1,
        eBlack = 2
    }
}
