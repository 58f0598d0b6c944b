// Stands in for netDxf (netDxf.Vector2 and the 3-D point): plain stand-in, see README.
namespace netDxf
{
    /// <summary>
    /// A 2-D point of the drawing plane.
    /// </summary>
    public struct Vector2
    {
        /// <summary>
        /// Makes the point (x, y).
        /// </summary>
        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }

    /// <summary>
    /// A 3-D point. netDxf calls it Vector3; here it has another name so that it never hides
    /// UnityEngine.Vector3 in files that import both namespaces.
    /// </summary>
    public struct Vector3d
    {
        internal Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }
}
