// Stands in for netDxf (netDxf.Entities.Face3d): plain stand-in, see README.
namespace netDxf.Entities
{
    /// <summary>
    /// A flat face with four corners in the plane z = 0.
    /// </summary>
    public class Face3d : EntityObject
    {
        private readonly Vector2[] corners;

        public Face3d(Vector2 firstVertex, Vector2 secondVertex, Vector2 thirdVertex, Vector2 fourthVertex)
        {
            corners = new[] { firstVertex, secondVertex, thirdVertex, fourthVertex };
        }

        internal override void Write(DxfWriter writer)
        {
            writer.Face(Color, corners);
        }
    }
}
