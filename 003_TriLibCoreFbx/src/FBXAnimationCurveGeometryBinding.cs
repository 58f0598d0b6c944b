namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Animation Curve Geometry Binding element.
    /// </summary>
    public class FBXAnimationCurveGeometryBinding
    {
        /// <summary>
        /// The Source binding.
        /// </summary>
        public FBXAnimationCurveNode AnimationCurveNode { get; set; }

        /// <summary>
        /// The Property Name.
        /// </summary>
        public string Property { get; set; }

        /// <summary>
        /// The Target binding.
        /// </summary>
        public FBXGeometryGroup Geometry { get; set; }
    }
}
