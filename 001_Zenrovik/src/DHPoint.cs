using System.Collections.Generic;
using AnalyticGeometry2D;

/// <summary>
/// Wall corner of the house plan: the walls that meet here and the 2D handle that drags it.
/// </summary>
public class DHPoint : RegPoint
{
    /// <summary>
    /// Walls (DHEdge) that end at this point.
    /// </summary>
    public List<Edge> linkedEdges = new List<Edge>();

    /// <summary>
    /// The handle object shown for this corner in the 2D view.
    /// </summary>
    public PointUnit pInfo;

    public DHPoint(float x, float y) : base(x, y)
    {
    }

    /// <summary>
    /// Snapshot of the point: position, drag state and a copy of the list of linked walls.
    /// </summary>
    public DHPoint(DHPoint point) : base(point)
    {
        linkedEdges = new List<Edge>(point.linkedEdges);
        pInfo = point.pInfo;
    }
}
