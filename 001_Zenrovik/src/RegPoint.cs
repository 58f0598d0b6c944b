/*
 * Extends Point with an attached edge and a drag flag.
 */
using UnityEngine;
using AnalyticGeometry2D;
public class RegPoint: Point
{
    //依附
    public RegEdge attachEdge;
    //是否拖拽
    public bool isDrag;
    public RegPoint(Vector2 v2) : base(v2)
    {
    }
    public RegPoint(Point point) : base(point)
    {
    }
    /// <summary>
    /// Copies the attached edge reference and drag flag too; the Point overload leaves them null
    /// and false.
    /// </summary>
    public RegPoint(RegPoint point) : base(point)
    {
        attachEdge = point.attachEdge;
        isDrag = point.isDrag;
    }
    public RegPoint(float x, float y) : base(x, y)
    {
    }
}
