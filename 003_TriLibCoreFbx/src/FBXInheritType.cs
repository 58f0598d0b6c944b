namespace TriLibCore.Fbx
{
    /// <summary>How a model inherits its parent's rotation and scale (FBX SDK numbering).</summary>
    public enum FBXInheritType
    {
        eInheritRrSs = 0,
        eInheritRSrs = 1,
        eInheritRrs = 2
    }
}
