// Stands in for TriLib's model loader (TriLibCore.Interfaces.IMaterial): plain stand-in, see README.
namespace TriLibCore.Interfaces
{
    /// <summary>A material of the loaded model, read by property name.</summary>
    public interface IMaterial : IObject
    {
        /// <summary>The value of a property (a Color, float, string, ITexture, ...), or null.</summary>
        object GetProperty(string propertyName);
    }
}
