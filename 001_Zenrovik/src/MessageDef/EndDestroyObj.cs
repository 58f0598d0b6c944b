namespace MessageDef
{
    /// <summary>
    /// Removes the handle row at arg_index.
    /// </summary>
    public struct EndDestroyObj
    {
        public int arg_index;
    }
}
