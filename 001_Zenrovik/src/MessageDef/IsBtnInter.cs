namespace MessageDef
{
    /// <summary>
    /// The undo/redo history changed, so the undo and redo buttons may need updating.
    /// </summary>
    public struct IsBtnInter
    {
    }
}
