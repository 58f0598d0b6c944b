namespace TriLibCore.Fbx
{
    /// <summary>The up axis of a document; the value indexes MathUtils.Axis.</summary>
    public enum FBXUpVector
    {
        XAxis = 0,
        YAxis = 1,
        ZAxis = 2
    }
}
