namespace netDxf.Entities
{
    internal static class Ext3
    {
        public static bool HasFlag(this DimensionTypeFlags flags, DimensionTypeFlags flag)
        {
            // True if any bit of flag is set; a zero flag always gives false.
            return (flags & flag) != 0;
        }
    }
}
