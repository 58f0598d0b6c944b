namespace TriLibCore.Fbx
{
    /// <summary>The order in which Euler angles apply (FBX SDK numbering).</summary>
    public enum FBXRotationOrder
    {
        OrderXYZ = 0,
        OrderXZY = 1,
        OrderYZX = 2,
        OrderYXZ = 3,
        OrderZXY = 4,
        OrderZYX = 5,
        OrderSphericXYZ = 6
    }
}
