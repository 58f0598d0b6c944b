namespace MessageDef
{
    /// <summary>
    /// The render size was chosen.
    /// </summary>
    public struct IsRenderPoto
    {
        public EnumList.IsJiSuSize arg_jisuSize;
    }
}
