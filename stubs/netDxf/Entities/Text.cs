// Stands in for netDxf (netDxf.Entities.Text): plain stand-in, see README.
namespace netDxf.Entities
{
    /// <summary>
    /// A single line of text, left aligned on its baseline, not rotated.
    /// </summary>
    public class Text : EntityObject
    {
        private readonly string value;
        private readonly Vector2 position;
        private readonly double height;

        public Text(string text, Vector2 position, double height)
        {
            value = text;
            this.position = position;
            this.height = height;
        }

        internal override void Write(DxfWriter writer)
        {
            writer.Text(Color, position, height, value, 0, false);
        }
    }
}
