using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;

/// <summary>
/// Identity of a structural part (column, beam, platform): guid ("GUID&amp;name"), goods id, its
/// size and the outline of the room it stands in.
/// </summary>
public class JieGouInfo : MonoBehaviour
{
    public string guid;
    public string goodID;

    /// <summary>
    /// World size of the part: its box collider scaled by the transform.
    /// </summary>
    public Vector3 Size
    {
        get
        {
            BoxCollider box = GetComponent<BoxCollider>();
            return box == null ? transform.localScale : Vector3.Scale(box.size, transform.localScale);
        }
    }

    /// <summary>
    /// Outline of the room that holds the part's position; empty when it stands in no room.
    /// </summary>
    public List<Point> points
    {
        get
        {
            Point p = new Point(transform.position.x, transform.position.z);
            foreach (var item in CreateHouse.roomsInfos)
            {
                if (Polygon.Contains(item.Value.points, p))
                {
                    return item.Value.points;
                }
            }
            return new List<Point>();
        }
    }
}
