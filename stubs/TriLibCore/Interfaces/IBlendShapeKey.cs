// Stands in for TriLib's model loader (TriLibCore.Interfaces.IBlendShapeKey): plain stand-in, see README.
using System.Collections.Generic;
using UnityEngine;

namespace TriLibCore.Interfaces
{
    /// <summary>One frame of a blend shape: moved vertices by index and its weight.</summary>
    public interface IBlendShapeKey
    {
        IList<Vector3> Vertices { get; set; }
        IList<Vector3> Normals { get; set; }
        IList<Vector3> Tangents { get; set; }
        IList<int> Indices { get; set; }
        float FrameWeight { get; set; }
    }
}
