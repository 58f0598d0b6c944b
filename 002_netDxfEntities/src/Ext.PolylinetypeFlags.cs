/*
 * Tests whether a polyline flag value shares any bit with another value.
 */
namespace netDxf.Entities
{
	internal static partial class Ext
	{
		public static bool HasFlag(this PolylinetypeFlags flags, PolylinetypeFlags flag)
		{
			// A zero flag always yields false.
			return (flags & flag) != 0;
		}
	}
}
