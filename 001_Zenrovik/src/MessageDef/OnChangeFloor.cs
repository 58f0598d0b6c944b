namespace MessageDef
{
    /// <summary>
    /// The storey changed.
    /// </summary>
    public struct OnChangeFloor
    {
        public string arg_str;
        public int arg_index;
    }
}
