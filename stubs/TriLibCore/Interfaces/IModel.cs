// Stands in for TriLib's model loader (TriLibCore.Interfaces.IModel): plain stand-in, see README.
using System.Collections.Generic;
using UnityEngine;

namespace TriLibCore.Interfaces
{
    /// <summary>A node of the loaded model: its place in the tree, its transform, mesh and materials.</summary>
    public interface IModel : IObject
    {
        IModel Parent { get; set; }
        Vector3 LocalPosition { get; set; }
        Quaternion LocalRotation { get; set; }
        Vector3 LocalScale { get; set; }
        bool Visibility { get; set; }
        IGeometryGroup GeometryGroup { get; set; }
        IList<IMaterial> Materials { get; set; }
        IList<IModel> Children { get; set; }
    }
}
