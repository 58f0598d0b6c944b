namespace MessageDef
{
    /// <summary>
    /// The main state is entered (arg_flag true) or left.
    /// </summary>
    public struct IsTagType
    {
        public bool arg_flag;
        public EnumList.MainState m_State;
    }
}
