/*
 * Five push-pull direction options; Individual is 0 and thus the default value.
 */
namespace Zenrovik.EditPloy
{
    public enum PushPullType
    {
        Individual,
        AverageNormal,
        X,
        Y,
        Z
    }
}
