namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Which kind of element of a polygon is selected.
    /// </summary>
    public enum CompElement
    {
        NONE,
        VERTEX,
        EDGE,
        POLYGON
    }
}
