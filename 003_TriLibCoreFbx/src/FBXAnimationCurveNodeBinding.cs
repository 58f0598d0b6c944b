namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Animation Curve Node Binding element.
    /// </summary>
    public class FBXAnimationCurveNodeBinding
    {
        /// <summary>
        /// The FBX Animation Curve binding.
        /// </summary>
        public FBXAnimationCurve AnimationCurve { get; set; }

        /// <summary>
        /// The Property indication where this element should apply the value.
        /// </summary>
        public string Property { get; set; }
    }
}
