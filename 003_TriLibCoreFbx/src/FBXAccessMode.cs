namespace TriLibCore.Fbx
{
    /// <summary>Where a video's content is read from.</summary>
    public enum FBXAccessMode
    {
        eDisk = 0,
        eMemory = 1,
        eDiskAsync = 2
    }
}
