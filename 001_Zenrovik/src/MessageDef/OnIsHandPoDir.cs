namespace MessageDef
{
    /// <summary>
    /// The handle direction setting changed.
    /// </summary>
    public struct OnIsHandPoDir
    {
        public bool arg_ison;
    }
}
