namespace TriLibCore.Fbx
{
    /// <summary>The field order of a video (FBX SDK numbering).</summary>
    public enum FBXInterlaceMode
    {
        eNone = 0,
        eFields = 1,
        eHalfEven = 2,
        eHalfOdd = 3,
        eFullEven = 4,
        eFullOdd = 5,
        eFullEvenOdd = 6,
        eFullOddEven = 7
    }
}
