namespace TriLibCore.Fbx
{
    /// <summary>How a texture repeats outside 0..1.</summary>
    public enum FBXWrapMode
    {
        eRepeat = 0,
        eClamp = 1
    }
}
