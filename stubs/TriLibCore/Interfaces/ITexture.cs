// Stands in for TriLib's model loader (TriLibCore.Interfaces.ITexture): plain stand-in, see README.
namespace TriLibCore.Interfaces
{
    /// <summary>An image a material uses: the file it names, or its bytes when the model embeds them.</summary>
    public interface ITexture
    {
        string Filename { get; }
        byte[] Data { get; }
    }
}
