namespace MessageDef
{
    /// <summary>
    /// An attribute slider drag started (true) or ended.
    /// </summary>
    public struct OnEditorAttributeDrag
    {
        public bool arg_ison;
    }
}
