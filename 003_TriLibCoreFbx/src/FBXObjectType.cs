/*
 * Lists the kinds of FBX object; the model, material, layered texture and sub deformer
 * constructors tag their instances with one through ObjectType.
 */
namespace TriLibCore.Fbx
{
    /// <summary>The kinds of object in an FBX file.</summary>
    public enum FBXObjectType
    {
        /// <summary>
        /// Values count up from zero in declaration order, so Model is also this enum's default
        /// value.
        /// </summary>
        Model,
        Geometry,
        BlendShapeGeometry,
        Deformer,
        SubDeformer,
        BlendShapeSubDeformer,
        AnimationStack,
        AnimationLayer,
        AnimationCurveNode,
        AnimationCurve,
        Material,
        Texture,
        LayeredTexture,
        Video,
        Pose
    }
}
