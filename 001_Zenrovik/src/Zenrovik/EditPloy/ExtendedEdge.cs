namespace Zenrovik.EditPloy
{
    /// <summary>
    /// An edge that keeps the two polygon vertices it was made from.
    /// </summary>
    public class ExtendedEdge : Edge
    {
        public Vertex v0;
        public Vertex v1;

        public ExtendedEdge(Vertex v0, Vertex v1) : base(v0.pos, v1.pos)
        {
            this.v0 = v0;
            this.v1 = v1;
            Uv0 = v0.uv;
            Uv1 = v1.uv;
        }
    }
}
