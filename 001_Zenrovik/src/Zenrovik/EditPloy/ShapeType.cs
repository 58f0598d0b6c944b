/*
 * Six shape kinds with values 0 to 5; Rect is the default.
 */
namespace Zenrovik.EditPloy
{
    public enum ShapeType
    {
        Rect,
        Disk,
        Arc,
        Eraser,
        PushPull,
        Inset
    }
}
