namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Animation Curve Model Binding element.
    /// </summary>
    public class FBXAnimationCurveModelBinding
    {
        /// <summary>
        /// The Source binding.
        /// </summary>
        public FBXAnimationCurveNode AnimationCurveNode { get; set; }

        /// <summary>
        /// The Property linked with the Model.
        /// </summary>
        public string Property { get; set; }

        /// <summary>
        /// The Target binding.
        /// </summary>
        public FBXModel Model { get; set; }
    }
}
