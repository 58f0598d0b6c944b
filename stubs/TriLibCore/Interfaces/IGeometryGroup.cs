// Stands in for TriLib's model loader (TriLibCore.Interfaces.IGeometryGroup): plain stand-in, see README.
using System.Collections.Generic;
using UnityEngine;

namespace TriLibCore.Interfaces
{
    /// <summary>A mesh: shared attribute lists and one geometry per material.</summary>
    public interface IGeometryGroup : IObject
    {
        IList<IGeometry> Geometries { get; set; }
        IList<Vector3> Vertices { get; set; }
        IList<Vector3> NormalsList { get; set; }
        IList<Vector2> UVsList { get; set; }
        IList<Vector2> UVsList2 { get; set; }
        IList<Vector2> UVsList3 { get; set; }
        IList<Vector2> UVsList4 { get; set; }
        IList<Color> ColorsList { get; set; }
        IList<BoneWeight> BoneWeights { get; set; }
        IDictionary<int, IList<TriLibCore.General.BoneWeight1>> BoneWeightsDictionary { get; set; }
        IList<IBlendShapeGeometryBinding> BlendShapeGeometryBindings { get; set; }
    }
}
