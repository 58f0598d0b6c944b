/*
 * True when flags and flag share at least one set bit, rather than needing every bit of flag.
 */
namespace netDxf.Entities
{
    internal static partial class Ext
    {
        public static bool HasFlag(this MLineFlags flags, MLineFlags flag)
        {
            return (flags & flag) != 0;
        }
    }
}
