namespace netDxf.Entities
{
	internal static class Ext5
	{
		public static bool HasFlag(this SplinetypeFlags flags, SplinetypeFlags flag)
		{
			// Any shared bit counts; a zero flag always yields false.
			return (flags & flag) != 0;
		}
	}
}
