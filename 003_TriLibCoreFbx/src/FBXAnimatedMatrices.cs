using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Animated Matrices object.
    /// </summary>
    [Serializable]
    public class FBXAnimatedMatrices : Dictionary<long, FBXMatrices>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FBXAnimatedMatrices"/>.
        /// </summary>
        public FBXAnimatedMatrices()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FBXAnimatedMatrices"/> with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected FBXAnimatedMatrices(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
