/*
 * Bit test for vertex flags; a multi-bit flag matches on any one shared bit.
 */
namespace netDxf.Entities
{
	internal static partial class Ext
	{
		public static bool HasFlag(this VertexTypeFlags flags, VertexTypeFlags flag)
		{
			return (flags & flag) != 0;
		}
	}
}
