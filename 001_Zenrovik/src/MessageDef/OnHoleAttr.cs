namespace MessageDef
{
    /// <summary>
    /// New size of a wall hole, in metres.
    /// </summary>
    public struct OnHoleAttr
    {
        public float arg_width;
        public float arg_hight;
        public float arg_arc;
        public DWinfo dWinfo;
    }
}
