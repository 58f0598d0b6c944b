namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Animation Curve object.
    /// </summary>
    public class FBXAnimationCurve : FBXObject
    {
        /// <summary>
        /// The FBX Key Time.
        /// </summary>
        public long[] KeyTime;

        /// <summary>
        /// Specifies the Key Values.
        /// </summary>
        public float[] KeyValueFloat;

        /// <summary>
        /// The FBX Key Attribute Data.
        /// </summary>
        public float[] KeyAttrDataFloat;

        /// <summary>
        /// The FBX Key Attribute Reference Count.
        /// </summary>
        public long[] KeyAttrRefCount;

        /// <summary>
        /// The FBX Key Attribute Flags.
        /// </summary>
        public long[] KeyAttrFlags;

        /// <summary>
        /// The Default value.
        /// </summary>
        public object Default;

        /// <summary>
        /// Has multiple keys with animations.
        /// </summary>
        public bool HasMultiKeys;

        /// <summary>
        /// Creates a new <see cref="FBXAnimationCurve"/> instance.
        /// </summary>
        /// <param name="document">The base <see cref="FBXDocument"/>.</param>
        /// <param name="name">The animation curve name.</param>
        /// <param name="objectId">The animation curve Id</param>
        /// <param name="objectClass">The animation curve class.</param>
        public FBXAnimationCurve(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            // Only ids of zero or more copy the document's curve template; a negative id leaves
            // every field at its C# default, with null arrays and a null Default.
            ObjectType = FBXObjectType.AnimationCurve;
            if (objectId > -1)
            {
                LoadDefinition(document);
            }
        }

        /// <inheritdoc />
        protected sealed override void LoadDefinition(FBXDocument document)
        {
            // With no template in the document, the fields stay null. HasMultiKeys is never set
            // here and starts false.
            if (document.AnimationCurveDefinition != null)
            {
                // Arrays are assigned by reference. Every curve built from the same template
                // shares these arrays until a field is given a new array.
                KeyTime = document.AnimationCurveDefinition.KeyTime;
                KeyValueFloat = document.AnimationCurveDefinition.KeyValueFloat;
                KeyAttrDataFloat = document.AnimationCurveDefinition.KeyAttrDataFloat;
                KeyAttrRefCount = document.AnimationCurveDefinition.KeyAttrRefCount;
                KeyAttrFlags = document.AnimationCurveDefinition.KeyAttrFlags;
                Default = document.AnimationCurveDefinition.Default;
            }
        }
    }
}
