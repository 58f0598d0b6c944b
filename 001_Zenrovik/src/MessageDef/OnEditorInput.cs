namespace MessageDef
{
    /// <summary>
    /// An editor input field changed.
    /// </summary>
    public struct OnEditorInput
    {
    }
}
