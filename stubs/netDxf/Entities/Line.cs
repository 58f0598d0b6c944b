// Stands in for netDxf (netDxf.Entities.Line): plain stand-in, see README.
namespace netDxf.Entities
{
    /// <summary>
    /// A straight segment.
    /// </summary>
    public class Line : EntityObject
    {
        /// <summary>
        /// A segment in the plane z = 0.
        /// </summary>
        public Line(Vector2 startPoint, Vector2 endPoint)
            : this(new Vector3d(startPoint.X, startPoint.Y, 0), new Vector3d(endPoint.X, endPoint.Y, 0))
        {
        }

        internal Line(Vector3d startPoint, Vector3d endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public Vector3d StartPoint { get; }

        internal Vector3d EndPoint { get; }

        internal override void Write(DxfWriter writer)
        {
            writer.Line(Color, StartPoint, EndPoint);
        }
    }
}
