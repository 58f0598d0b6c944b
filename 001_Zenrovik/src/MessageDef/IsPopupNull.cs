namespace MessageDef
{
    /// <summary>
    /// Shows (true) or hides the "no goods" panel.
    /// </summary>
    public struct IsPopupNull
    {
        public bool arg_ison;
    }
}
