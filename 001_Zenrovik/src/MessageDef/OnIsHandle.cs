namespace MessageDef
{
    /// <summary>
    /// The handle lock changed.
    /// </summary>
    public struct OnIsHandle
    {
        public bool arg_ison;
    }
}
