// Stands in for TriLib's model loader (TriLibCore.Interfaces.IAnimation): plain stand-in, see README.
namespace TriLibCore.Interfaces
{
    /// <summary>An animation of the loaded model.</summary>
    public interface IAnimation : IObject
    {
    }
}
