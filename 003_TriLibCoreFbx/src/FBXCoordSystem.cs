namespace TriLibCore.Fbx
{
    /// <summary>The handedness of a document (FBX SDK numbering).</summary>
    public enum FBXCoordSystem
    {
        RightHanded = 0,
        LeftHanded = 1
    }
}
