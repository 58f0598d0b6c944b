/*
 * Seven message kinds numbered 0 to 6 in order; EnterEditor is the default.
 */
namespace Zenrovik.EditPloy
{
    public enum UModelerMessage
    {
        EnterEditor,
        LeaveEditor,
        UndoRecord,
        UndoRedoPerformed,
        Unwrapped,
        MaterialChanged,
        SelectedElements
    }
}
