namespace MessageDef
{
    /// <summary>
    /// An angle ("jiaodu") or other product value changed outside the product panel.
    /// </summary>
    public struct OnProductAttr
    {
        public string arg_str;
        public float arg_value;
    }
}
