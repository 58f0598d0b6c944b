/*
 * Point type whose constructors all forward to RegPoint, adding one check that another point
 * differs in both coordinates.
 */
using AnalyticGeometry2D;
using UnityEngine;


public class EdPoint : RegPoint
{
    public EdPoint(Point point) : base(point)
    {

    }

    public EdPoint(RegPoint point) : base(point)
    {

    }



    public EdPoint(Vector2 v2) : base(v2)
    {
    }

    public EdPoint(float x, float y) : base(x, y)
    {
    }




    /// <summary>
    /// True only if both x and y differ, e.g. (1,2) against (3,2) fails on equal y.
    /// </summary>
    public bool RectLegal(Point point)
    {
        return x != point.x && y != point.y;
    }


}
