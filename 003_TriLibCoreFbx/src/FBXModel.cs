using System.Collections.Generic;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Model (a node of the scene): its transform parts, mesh and materials.
    /// </summary>
    public class FBXModel : FBXObject, IModel
    {
        /// <inheritdoc />
        public IModel Parent { get; set; }

        /// <inheritdoc />
        public Vector3 LocalPosition { get; set; }

        /// <inheritdoc />
        public Quaternion LocalRotation { get; set; } = Quaternion.identity;

        /// <inheritdoc />
        public Vector3 LocalScale { get; set; } = Vector3.one;

        /// <inheritdoc />
        public bool Visibility { get; set; } = true;

        /// <inheritdoc />
        public IGeometryGroup GeometryGroup { get; set; }

        /// <inheritdoc />
        public IList<IMaterial> Materials { get; set; }

        /// <inheritdoc />
        public IList<IModel> Children { get; set; } = new List<IModel>();

        public FBXRotationOrder RotationOrder;

        public FBXInheritType InheritType;

        /// <summary>The transform parts as read from the file (translation, pivots, rotations, scaling).</summary>
        public FBXMatrices Matrices;

        /// <summary>The bones that skin this model's mesh, with their bone index.</summary>
        public Dictionary<FBXModel, int> BonesDictionary = new Dictionary<FBXModel, int>();

        /// <summary>The bind pose of each bone index.</summary>
        public Dictionary<int, Matrix4x4> BindPosesDictionary = new Dictionary<int, Matrix4x4>();

        protected FBXModel()
        {
            ObjectType = FBXObjectType.Model;
            Matrices = new FBXMatrices(this);
        }

        /// <summary>
        /// Creates a new <see cref="FBXModel"/> instance.
        /// </summary>
        public FBXModel(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            ObjectType = FBXObjectType.Model;
            Matrices = new FBXMatrices(this);
            if (objectId > -1)
            {
                LoadDefinition(document);
            }
        }

        /// <inheritdoc />
        protected sealed override void LoadDefinition(FBXDocument document)
        {
            var definition = document.ModelDefinition;
            if (definition != null)
            {
                Visibility = definition.Visibility;
                RotationOrder = definition.RotationOrder;
                InheritType = definition.InheritType;
                foreach (var pair in definition.Matrices.Values)
                {
                    Matrices.AddOrUpdate(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>Sets LocalPosition, LocalRotation and LocalScale from the transform parts.</summary>
        public void TransformMatrices()
        {
            Matrices.TransformMatrices(out var position, out var rotation, out var scale);
            LocalPosition = position;
            LocalRotation = rotation;
            LocalScale = scale;
        }
    }
}
