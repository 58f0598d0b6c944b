namespace TriLibCore.Fbx
{
    /// <summary>How an animation layer accumulates rotations.</summary>
    public enum FBXRotationAccumulationOrder
    {
        eRotationByLayer = 0,
        eRotationByChannel = 1
    }
}
