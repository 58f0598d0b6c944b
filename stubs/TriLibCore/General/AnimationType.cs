// Stands in for TriLib's model loader (TriLibCore.General.AnimationType): plain stand-in, see README.
namespace TriLibCore.General
{
    /// <summary>How a model's animations are set up; None skips skinning.</summary>
    public enum AnimationType
    {
        None,
        Legacy,
        Generic,
        Humanoid
    }
}
