using System.Collections.Generic;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Deformer element.
    /// </summary>
    public class FBXDeformer : FBXObject
    {
        /// <summary>
        /// Deformer link deform accuracy.
        /// </summary>
        public float Link_DeformAcuracy;

        /// <summary>
        /// Starts empty rather than null, so sub deformers can be appended as they are linked.
        /// </summary>
        public IList<FBXSubDeformer> SubDeformers = new List<FBXSubDeformer>();

        /// <summary>
        /// Creates a new <see cref="FBXDeformer"/> instance.
        /// </summary>
        /// <param name="document">The base <see cref="FBXDocument"/>.</param>
        /// <param name="name">The deformer name.</param>
        /// <param name="objectId">The deformer Id.</param>
        /// <param name="objectClass">The deformer class.</param>
        public FBXDeformer(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            ObjectType = FBXObjectType.Deformer;
            // A negative id skips the deformer template, leaving Link_DeformAcuracy at 0.
            if (objectId > -1)
            {
                LoadDefinition(document);
            }
        }

        /// <inheritdoc />
        protected sealed override void LoadDefinition(FBXDocument document)
        {
            if (document.DeformerDefinition != null)
            {
                Link_DeformAcuracy = document.DeformerDefinition.Link_DeformAcuracy;
            }
        }
    }
}
