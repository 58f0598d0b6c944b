/*
 * Edge that also carries a scene object, a cached midpoint and normal, a drag flag and a set of
 * DWinfo entries.
 */
using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;

public class RegEdge : Edge
{
    public GameObject instanceObj;
    public float xCenter;
    public float zCenter;
    public Vector2 normal;
    public bool isDrag;

    /// <summary>
    /// Call after p1 or p2 change. For example, p1 (0,0) and p2 (4,2) give xCenter 2 and zCenter 1.
    /// </summary>
    public void Refresh()
    {
        xCenter = (p1.x + p2.x) / 2;
        zCenter = (p1.y + p2.y) / 2;
        normal = Normal();
    }

    public HashSet<DWinfo> dws = new HashSet<DWinfo>();

    public RegEdge()
        : base() { }

    public RegEdge(RegEdge edge)
        : base(edge)
    {
        isDrag = edge.isDrag;
    }

    public RegEdge(Point _p1, Point _p2)
        : base(_p1, _p2) { }

    public RegEdge(Vector2 _p1, Vector2 _p2)
        : base(_p1, _p2) { }
}
