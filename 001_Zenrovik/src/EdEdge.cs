/*
 * An edge between two points that also stores a normal and sorts that normal into up, down, left,
 * right or tilted. Both constructors compute the normal first and then the direction.
 */
using AnalyticGeometry2D;
using UnityEngine;

public class EdEdge : RegEdge
{
    public EnumList.EdgeType type = EnumList.EdgeType.normal;
    public bool flag = true;
    public Transform uiTrans;
    public Vector2 uiPos;
    public EnumList.EdgeDir dir;
    public Vector2 normal;

    public EdEdge(Edge edge) : base(edge.p1, edge.p2)
    {
        this.type = EnumList.EdgeType.normal;
        // Rotating the edge vector by -90 degrees about z gives the normal on its right side. For
        // example, the edge (0,0) to (1,0) yields (0,-1), which is classified as Down.
        normal = UnityEngine.Quaternion.Euler(0, 0, -90) * new Vector2(p2.x - p1.x, p2.y - p1.y);
        dir = CalcDir(normal);
    }

    //构造函数
    public EdEdge(AnalyticGeometry2D.Point _p1, AnalyticGeometry2D.Point _p2, EnumList.EdgeType type = EnumList.EdgeType.normal) : base(_p1, _p2)
    {
        this.type = type;
        normal = UnityEngine.Quaternion.Euler(0, 0, -90) * new Vector2(p2.x - p1.x, p2.y - p1.y);
        dir = CalcDir(normal);
    }

    /// <summary>
    /// Components below 0.001 after normalizing count as zero, so nearly axis-aligned normals still
    /// get an axis direction. A zero normal, from coincident end points, is Tilted.
    /// </summary>
    EnumList.EdgeDir CalcDir(Vector2 norm)
    {
        EnumList.EdgeDir tempDir;
        if(norm == Vector2.zero)
        {
            tempDir = EnumList.EdgeDir.Tilted;
        }
        else if(Mathf.Abs(norm.normalized.x) < 0.001)
        {
            if (norm.normalized.y > 0)
            {
                tempDir = EnumList.EdgeDir.Up;
            }
            else
            {
                tempDir = EnumList.EdgeDir.Down;
            }
        }
        else if (Mathf.Abs(norm.normalized.y) < 0.001)
        {
            if (norm.normalized.x > 0)
            {
                tempDir = EnumList.EdgeDir.Right;
            }
            else
            {
                tempDir = EnumList.EdgeDir.Left;
            }
        }
        else
        {
            tempDir = EnumList.EdgeDir.Tilted;
        }
        return tempDir;
    }
}
