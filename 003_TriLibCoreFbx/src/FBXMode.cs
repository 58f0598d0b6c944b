/*
 * Lists a document's time modes with explicit values, so an integer taken from a file maps to a
 * member by its value rather than by declaration order; 0 is the default mode.
 */
namespace TriLibCore.Fbx
{
    /// <summary>The time mode of a document (FBX SDK numbering).</summary>
    public enum FBXMode
    {
        eDefaultMode = 0,
        Frames120 = 1,
        Frames100 = 2,
        Frames60 = 3,
        Frames50 = 4,
        Frames48 = 5,
        Frames30 = 6,
        Frames30Drop = 7,
        eNTSCDropFrame = 8,
        eNTSCFullFrame = 9,
        ePAL = 10,
        eFrames24 = 11,
        eFrames1000 = 12,
        eFilmFullFrame = 13,
        eCustom = 14,
        eFrames96 = 15,
        eFrames72 = 16,
        eFrames59dot94 = 17
    }
}
