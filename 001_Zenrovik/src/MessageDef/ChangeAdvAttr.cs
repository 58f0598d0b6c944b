namespace MessageDef
{
    /// <summary>
    /// Swaps in a new set of advanced parameters.
    /// </summary>
    public struct ChangeAdvAttr
    {
        public ParaAttr arg_attr;
    }
}
