namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Canvas ids beyond the main (0) and shelf (1) canvases of an EditableMesh.
    /// </summary>
    public enum EMeshCustomLayer
    {
        LINES = 2,
        /// <summary>
        /// The reference lines (two-point open polygons) the drawing tools snap to.
        /// </summary>
        AUXILIARY = 3
    }
}
