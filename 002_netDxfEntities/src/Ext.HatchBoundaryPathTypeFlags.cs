/*
 * True when two HatchBoundaryPathTypeFlags values share any set bit; a zero flag gives false.
 */
namespace netDxf.Entities
{
    internal static partial class Ext
    {
        public static bool HasFlag(this HatchBoundaryPathTypeFlags flags, HatchBoundaryPathTypeFlags flag)
        {
            return (flags & flag) != 0;
        }
    }
}
