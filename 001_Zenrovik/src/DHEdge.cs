using UnityEngine;

/// <summary>
/// Wall centre line of the house plan with its thickness, height and type, the two wall faces
/// built from it, the cut objects of the 3D view and the curved wall it belongs to, if any.
/// </summary>
public class DHEdge : RegEdge
{
    public float width;
    public float height;

    /// <summary>
    /// Faces of the wall: [0] inner, [1] outer. Set when the house is calculated.
    /// </summary>
    public InOutDHEdge[] wallEdges = new InOutDHEdge[2];

    /// <summary>
    /// Top cut face shown in the 3D view.
    /// </summary>
    public GameObject topCutObj;

    /// <summary>
    /// Side cut faces at the two ends of the wall.
    /// </summary>
    public GameObject[] sideCutObjs = new GameObject[0];

    /// <summary>
    /// The curved wall this segment was cut from; null for a straight wall.
    /// </summary>
    public BezierDHEdge bezierDHEdge;

    private EnumList.IsWall wallType;

    /// <summary>
    /// Setting the type (even to the same value) puts the type's 2D material back on the wall
    /// object, which also ends a selection highlight.
    /// </summary>
    public EnumList.IsWall WallType
    {
        get
        {
            return wallType;
        }
        set
        {
            wallType = value;
            if (instanceObj != null)
            {
                MeshRenderer renderer = instanceObj.GetComponent<MeshRenderer>();
                if (renderer != null)
                {
                    renderer.material = DHConfig.Get2DWallMat(value);
                }
            }
        }
    }

    public DHEdge(DHPoint _p1, DHPoint _p2, float _width, float _height, EnumList.IsWall type)
        : base(_p1, _p2)
    {
        width = _width;
        height = _height;
        wallType = type;
        Refresh();
    }

    /// <summary>
    /// Copy with new corner points at the same places; size, type, drag state and curved wall are
    /// kept, the built objects are not.
    /// </summary>
    public DHEdge(DHEdge edge)
        : base(new DHPoint(edge.p1.x, edge.p1.y), new DHPoint(edge.p2.x, edge.p2.y))
    {
        isDrag = edge.isDrag;
        width = edge.width;
        height = edge.height;
        wallType = edge.wallType;
        bezierDHEdge = edge.bezierDHEdge;
        Refresh();
    }
}
