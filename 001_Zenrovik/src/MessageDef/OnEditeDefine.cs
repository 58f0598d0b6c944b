namespace MessageDef
{
    /// <summary>
    /// The cabinet edit mode changed.
    /// </summary>
    public struct OnEditeDefine
    {
        public Define.DefaultType arg_type;
    }
}
