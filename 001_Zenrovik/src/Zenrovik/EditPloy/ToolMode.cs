/*
 * Three immediate-mode variants, then EditMode, valued 0 to 3; ImmediateMode is the default.
 */
namespace Zenrovik.EditPloy
{
    public enum ToolMode
    {
        ImmediateMode,
        ImmediateModeWithTransformChanges,
        ImmediateModeNoUndoRecord,
        EditMode
    }
}
