/*
 * Bit test for spline flags: true when any bit of flag is set in flags.
 */
namespace netDxf.Entities
{
	internal static partial class Ext
	{
		public static bool HasFlag(this SplinetypeFlags flags, SplinetypeFlags flag)
		{
			return (flags & flag) != 0;
		}
	}
}
