namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Canvas ids beyond the main (0) and shelf (1) canvases of an EditableMesh.
    /// </summary>
    public enum EMeshCustomLayer
    {
        LINES = 2
    }
}
