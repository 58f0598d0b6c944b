/*
 * Five projection axis choices; Normal is 0, so default(ProjectionAxis) is Normal.
 */
namespace Zenrovik.EditPloy
{
    public enum ProjectionAxis
    {
        Normal,
        View,
        X,
        Y,
        Z
    }
}
