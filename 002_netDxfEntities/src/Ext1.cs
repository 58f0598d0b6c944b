namespace netDxf.Entities
{
    internal static class Ext1
    {
        public static bool HasFlag(this MLineFlags flags, MLineFlags flag)
        {
            // Any shared bit counts as set, so combined flags match partially; zero gives false.
            return (flags & flag) != 0;
        }
    }
}
