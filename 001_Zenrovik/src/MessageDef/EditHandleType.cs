namespace MessageDef
{
    /// <summary>
    /// Whether a cabinet handle is added or removed.
    /// </summary>
    public enum EditHandleType
    {
        add,
        delete,
    }
}
