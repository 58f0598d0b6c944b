// Stands in for netDxf (netDxf.AciColor): plain stand-in, see README.
namespace netDxf
{
    /// <summary>
    /// A colour of the AutoCAD colour index; 256 means "by layer".
    /// </summary>
    public class AciColor
    {
        private AciColor(short index)
        {
            Index = index;
        }

        /// <summary>
        /// Index 7: white on a dark sheet, black on a light one.
        /// </summary>
        public static AciColor Default { get; } = new AciColor(7);

        public static AciColor Blue { get; } = new AciColor(5);

        public static AciColor Green { get; } = new AciColor(3);

        public static AciColor Yellow { get; } = new AciColor(2);

        /// <summary>
        /// The colour a new entity starts with.
        /// </summary>
        internal static AciColor ByLayer { get; } = new AciColor(256);

        internal short Index { get; }
    }
}
