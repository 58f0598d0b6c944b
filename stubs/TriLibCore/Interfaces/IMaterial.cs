// Stands in for TriLib's model loader (TriLibCore.Interfaces.IMaterial): plain stand-in, see README.
namespace TriLibCore.Interfaces
{
    /// <summary>A material of the loaded model.</summary>
    public interface IMaterial : IObject
    {
    }
}
