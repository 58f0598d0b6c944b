// Stands in for TriLib's model loader (TriLibCore.Interfaces.IObject): plain stand-in, see README.
namespace TriLibCore.Interfaces
{
    /// <summary>Anything in a loaded model that has a name.</summary>
    public interface IObject
    {
        string Name { get; set; }
    }
}
