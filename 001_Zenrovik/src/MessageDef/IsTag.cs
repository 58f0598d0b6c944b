namespace MessageDef
{
    /// <summary>
    /// The catalogue tab changed.
    /// </summary>
    public struct IsTag
    {
        public EnumList.CommIngType m_IngType;
    }
}
