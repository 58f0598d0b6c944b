using System.Collections.Generic;
using TriLibCore.Interfaces;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Material: its properties by name (string, float, int, Color, Vector3, or a
    /// texture under "&lt;Property&gt;Tex", e.g. "DiffuseColorTex").
    /// </summary>
    public class FBXMaterial : FBXObject, IMaterial
    {
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        public int MultiLayer;

        public string ShadingModel;

        /// <summary>
        /// Creates a new <see cref="FBXMaterial"/> instance. A material with an id starts from the
        /// document's material template.
        /// </summary>
        public FBXMaterial(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            ObjectType = FBXObjectType.Material;
            if (objectId > -1)
            {
                LoadDefinition(document);
            }
        }

        /// <inheritdoc />
        protected sealed override void LoadDefinition(FBXDocument document)
        {
            if (document.MaterialDefinition != null)
            {
                foreach (var pair in document.MaterialDefinition.Properties)
                {
                    Properties[pair.Key] = pair.Value;
                }
            }
        }

        /// <inheritdoc />
        public object GetProperty(string propertyName)
        {
            Properties.TryGetValue(propertyName, out var value);
            return value;
        }

        /// <summary>Sets a property; a later value replaces an earlier one.</summary>
        public void AddProperty(string propertyName, object value)
        {
            Properties[propertyName] = value;
        }
    }
}
