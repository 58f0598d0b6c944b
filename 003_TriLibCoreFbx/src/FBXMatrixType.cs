/*
 * Names the twelve transform components an FBX model carries: local translation, rotation and
 * scaling, their offsets and pivots, pre- and post-rotation, and the geometric terms.
 */
namespace TriLibCore.Fbx
{
    /// <summary>The transform parts of an FBX model.</summary>
    public enum FBXMatrixType
    {
        LclTranslation,
        RotationOffset,
        RotationPivot,
        PreRotation,
        LclRotation,
        PostRotation,
        ScalingOffset,
        ScalingPivot,
        LclScaling,
        GeometricTranslation,
        GeometricRotation,
        GeometricScaling
    }
}
