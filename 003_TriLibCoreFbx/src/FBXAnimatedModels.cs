using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Animated Models object.
    /// </summary>
    [Serializable]
    public class FBXAnimatedModels : Dictionary<FBXModel, FBXAnimatedMatrices>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FBXAnimatedModels"/>.
        /// </summary>
        public FBXAnimatedModels()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FBXAnimatedModels"/> with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected FBXAnimatedModels(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
