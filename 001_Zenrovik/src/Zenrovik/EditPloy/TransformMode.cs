/*
 * Two transform modes; Absolute is 0 and therefore the default value.
 */
namespace Zenrovik.EditPloy
{
    public enum TransformMode
    {
        Absolute,
        Relative
    }
}
