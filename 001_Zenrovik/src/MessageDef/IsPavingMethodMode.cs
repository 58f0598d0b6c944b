namespace MessageDef
{
    /// <summary>
    /// The paving method was reset.
    /// </summary>
    public struct IsPavingMethodMode
    {
        public EnumList.PavingMethodType arg_type;
    }
}
