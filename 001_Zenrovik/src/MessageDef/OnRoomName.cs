namespace MessageDef
{
    /// <summary>
    /// Renames the open room's label.
    /// </summary>
    public struct OnRoomName
    {
        public string arg_name;
    }
}
