namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Records the edited mesh before a tool changes it, as an entry of the application's undo
    /// list (CollectCommandManager).
    /// </summary>
    public static class EditorUndo
    {
        /// <summary>
        /// Only flags that cover the mesh (UndoFlag.UModeler) record. The line tool is left out:
        /// it keeps its own chain of LineUndo entries, which must follow each other directly.
        /// target and name are the recorded object and the label of the step; the whole mesh is
        /// always taken.
        /// </summary>
        public static void RecordScene(UndoFlag flag, object target = null, string name = null)
        {
            if ((flag & UndoFlag.UModeler) == 0 || EditPolyEx.Context == null || EditPolyEx.CurrentTool is LineTool)
                return;

            CollectCommandManager.ForwardCommand(new ShapeUndo<BaseTool>(ShapeType.Rect, EditPolyEx.CurrentTool));
        }
    }
}
