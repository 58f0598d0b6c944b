namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The lookup tables of an EditableMesh, as EditableMesh.Dict hands them out.
    /// </summary>
    public class MeshDict
    {
        public VertexDict vertexDict;
    }
}
