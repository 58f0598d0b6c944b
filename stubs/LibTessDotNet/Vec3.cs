// Stands in for LibTessDotNet (Vec3 and ContourVertex): plain stand-in, see README.
namespace LibTessDotNet
{
    /// <summary>
    /// A 3-D position of a contour vertex.
    /// </summary>
    public struct Vec3
    {
        internal float X;
        internal float Y;
        internal float Z;

        public Vec3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>
    /// A contour vertex: a position and a tag of the caller's that the output vertex carries along.
    /// </summary>
    public struct ContourVertex
    {
        internal Vec3 Position;
        public object Data;

        public ContourVertex(Vec3 position, object data)
        {
            Position = position;
            Data = data;
        }
    }
}
