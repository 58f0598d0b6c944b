namespace TriLibCore.Fbx
{
    /// <summary>Which of the two other axes is the front one (FBX SDK numbering).</summary>
    public enum FBXFrontVector
    {
        ParityEven = 1,
        ParityOdd = 2
    }
}
