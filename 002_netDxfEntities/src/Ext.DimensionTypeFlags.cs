/*
 * Reports whether any bit of flag is set in flags; a zero flag gives false.
 */
namespace netDxf.Entities
{
    internal static partial class Ext
    {
        public static bool HasFlag(this DimensionTypeFlags flags, DimensionTypeFlags flag)
        {
            return (flags & flag) != 0;
        }
    }
}
