namespace MessageDef
{
    /// <summary>
    /// A moulding or splash-guard style was picked.
    /// </summary>
    public struct OnTaimainData
    {
        public string arg_id;
        public AttrType arg_type;
    }
}
