using System.Collections.Generic;
using TriLibCore.General;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Geometry Group element.
    /// </summary>
    public class FBXGeometryGroup : FBXObject, IGeometryGroup
    {
        /// <summary>
        /// The FBX Geometry color.
        /// </summary>
        public Color Color;

        /// <summary>
        /// The Geometry bounding box minimum value.
        /// </summary>
        public Vector3 BBoxMin;

        /// <summary>
        /// The Geometry bounding box maximum value.
        /// </summary>
        public Vector3 BBoxMax;

        /// <summary>
        /// Should the FBX Geometry be rendered? 
        /// </summary>
        public bool PrimaryVisibility;

        /// <summary>
        /// Should the FBX Geometry cast shadows?
        /// </summary>
        public bool CastShadows;

        /// <summary>
        /// Should the FBX Geometry receive shadows?
        /// </summary>
        public bool ReceiveShadows;

        /// <inheritdoc />
        public IList<IGeometry> Geometries
        {
            // Each read builds a new list from GeometriesDictionary. Changes to the returned list
            // never reach the group, and the order follows the dictionary's enumeration.
            get => new List<IGeometry>(GeometriesDictionary.Values);
            // Assignments are discarded; geometries enter the group only through
            // GeometriesDictionary.
            set { }
        }

        /// <inheritdoc />
        public IList<Vector3> Vertices { get; set; }

        /// <inheritdoc />
        public IList<Vector3> NormalsList { get; set; }

        /// <inheritdoc />
        public IList<Vector2> UVsList { get; set; }

        /// <inheritdoc />
        public IList<Vector2> UVsList2 { get; set; }

        /// <inheritdoc />
        public IList<Vector2> UVsList3 { get; set; }

        /// <inheritdoc />
        public IList<Vector2> UVsList4 { get; set; }

        /// <inheritdoc />
        public IList<Color> ColorsList { get; set; }

        /// <inheritdoc />
        public IList<BoneWeight> BoneWeights { get; set; }
        
        /// <inheritdoc />
        public IDictionary<int, IList<TriLibCore.General.BoneWeight1>> BoneWeightsDictionary { get; set; } = new Dictionary<int, IList<TriLibCore.General.BoneWeight1>>();
        
        /// <inheritdoc />
        public IList<IBlendShapeGeometryBinding> BlendShapeGeometryBindings { get; set; } = new List<IBlendShapeGeometryBinding>();

        /// <summary>
        /// Readonly holds only the reference: entries can be added or removed, but the dictionary
        /// itself cannot be replaced.
        /// </summary>
        public readonly Dictionary<int, IGeometry> GeometriesDictionary = new Dictionary<int, IGeometry>();

        public readonly IList<FBXDeformer> Deformers = new List<FBXDeformer>();

        /// <summary>
        /// Unlike the other collections, this has no initializer and stays null until assigned.
        /// </summary>
        public List<FBXPolygon> Polygons;

        /// <summary>
        /// Creates a new <see cref="FBXGeometryGroup"/> instance.
        /// </summary>
        public FBXGeometryGroup(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            ObjectType = FBXObjectType.Geometry;
            // Zero or greater ids copy the geometry-group template; a negative id keeps default
            // colour, zero bounds and false visibility and shadow flags.
            if (objectId > -1)
            {
                LoadDefinition(document);
            }
        }

        protected sealed override void LoadDefinition(FBXDocument document)
        {
            // Color and the bounds are structs, so each group gets its own copy of the template
            // values.
            if (document.GeometryGroupDefinition != null)
            {
                Color = document.GeometryGroupDefinition.Color;
                BBoxMin = document.GeometryGroupDefinition.BBoxMin;
                BBoxMax = document.GeometryGroupDefinition.BBoxMax;
                PrimaryVisibility = document.GeometryGroupDefinition.PrimaryVisibility;
                CastShadows = document.GeometryGroupDefinition.CastShadows;
                ReceiveShadows = document.GeometryGroupDefinition.ReceiveShadows;
            }
        }
    }
}
