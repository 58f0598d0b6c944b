/*
 * Snaps an object against nearby colliders. It can first turn the object to face the surface under
 * the mouse. It then casts four rays diagonally outward from the corners of its BoxCollider's
 * horizontal rectangle and slides it in x and z to rest a small gap from a surface those rays hit.
 * The result is an AttachInfo wrapping a hit normal. GoodsInfo and SingleModelInfo are plain
 * string-typed data holders, and GetDic turns a vector into one of their x/y/z dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

//放模型的最外层脚本
public class ModelAttach
{
    private static readonly float gap = 0.01f;//防止z压线


    //如果改变了放置目标需要重新挂载
    public static ModelAttach.AttachInfo ATC(
        Transform trans,//摆放体
        int layerMask,//预摆放碰撞检测的图层
        float attachDistanse,//预摆放碰撞检测的距离
        bool isChangeDirection = true//是否需要改变方向
    )
    {
        RaycastHit hit;
        // Mask 256 is 1 << 8, so only layer 8 is tested, and the facing changes only when the hit
        // lies within 1.2 units of the object's pivot.
        if (isChangeDirection == true)
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, 256))
                if (Vector3.Distance(hit.point, trans.position) < 1.2f)
                {
                    // FromToRotation between opposite vectors has no unique axis, so a normal
                    // along -forward is set directly to a 180 degree turn about Y.
                    if (hit.normal == -Vector3.forward)
                    {
                        trans.rotation = new Quaternion(0, 1, 0, 0);
                    }
                    else
                    {
                        // Turns the object's local forward to point along the surface normal.
                        trans.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
                    }
                }



        BoxCollider boxCollider = trans.GetComponent<BoxCollider>();
        // Without a BoxCollider nothing is moved and null is returned, though any rotation above
        // has already been applied.
        if (boxCollider == null)
            return null;

        Vector3 halfSize = boxCollider.size / 2f;
        // Corners keep the collider centre's local height, so together they form the box's
        // horizontal mid-section in world space.
        Vector3 oldPos = trans.TransformPoint(boxCollider.center);
        Vector3 pointLU = trans.TransformPoint(new Vector3(boxCollider.center.x - halfSize.x, boxCollider.center.y, boxCollider.center.z + halfSize.z));
        Vector3 pointRU = trans.TransformPoint(new Vector3(boxCollider.center.x + halfSize.x, boxCollider.center.y, boxCollider.center.z + halfSize.z));
        Vector3 pointLD = trans.TransformPoint(new Vector3(boxCollider.center.x - halfSize.x, boxCollider.center.y, boxCollider.center.z - halfSize.z));
        Vector3 pointRD = trans.TransformPoint(new Vector3(boxCollider.center.x + halfSize.x, boxCollider.center.y, boxCollider.center.z - halfSize.z));

        //上下左右
        Vector3 pointUp = (pointLU - pointRU).normalized + (pointLU - pointLD).normalized;
        // Each direction adds the two unit edges meeting at a corner, so it points diagonally away
        // from the box; for a square, pointRight from RU lies 45 degrees between local +x and +z.
        Vector3 pointRight = (pointRU - pointLU).normalized + (pointRU - pointRD).normalized;
        Vector3 pointDown = -pointRight;
        Vector3 pointLeft = -pointUp;

        bool u_r = false, d_r = false, l_r = false, r_r = false;
        RaycastHit r_h, d_h, l_h, u_h;
        // Raycast normalises the direction, so each hit distance is measured along the diagonal.
        u_r = Physics.Raycast(pointLU, pointUp, out r_h, attachDistanse, layerMask);
        r_r = Physics.Raycast(pointRU, pointRight, out d_h, attachDistanse, layerMask);
        l_r = Physics.Raycast(pointLD, pointDown, out l_h, attachDistanse, layerMask);
        d_r = Physics.Raycast(pointRD, pointLeft, out u_h, attachDistanse, layerMask);


        // Corners are tried in the fixed order LD, RD, LU, RU, and only the first hit moves the
        // object.
        if (l_r)
        {
            // The diagonal distance times the cosine between the normal and the reversed ray gives
            // the perpendicular distance to the surface. For example, 0.2 at 45 degrees gives
            // 0.141, and less the 0.01 gap the object moves 0.131 toward the wall. Only x and z
            // change, so the height stays.
            Vector3 newPos = oldPos - l_h.normal * (l_h.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(l_h.normal, pointRight)) - ModelAttach.gap);
            trans.position = new Vector3(newPos.x, trans.position.y, newPos.z);
            return new AttachInfo(l_h.normal);
        }
        if (d_r)
        {
            Vector3 newPos = oldPos - u_h.normal * (u_h.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(u_h.normal, pointUp)) - ModelAttach.gap);
            trans.position = new Vector3(newPos.x, trans.position.y, newPos.z);
            return new AttachInfo(u_h.normal);
        }
        if (u_r)
        {
            Vector3 newPos = oldPos - r_h.normal * (r_h.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(r_h.normal, pointLeft)) - ModelAttach.gap);
            trans.position = new Vector3(newPos.x, trans.position.y, newPos.z);
            return new AttachInfo(r_h.normal);
        }
        if (r_r)
        {
            Vector3 newPos = oldPos - d_h.normal * (d_h.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(d_h.normal, pointDown)) - ModelAttach.gap);
            trans.position = new Vector3(newPos.x, trans.position.y, newPos.z);
        }
        return new AttachInfo(d_h.normal);
    }


    /// <summary>
    /// Holds the normal of the surface the object was snapped to.
    /// </summary>
    public class AttachInfo
    {
        private Vector3 normal;

        public AttachInfo(Vector3 normal)
        {
            this.normal = normal;
        }
    }
}

/// <summary>
/// String-typed record of one placed item's attributes, with size kept as a string dictionary.
/// </summary>
public class GoodsInfo
{
    //tools
    public string isDW;
    public string heightFG;
    public string height;
    public string halfLentgh;
    //attributes
    public string good_name;
    public string goods_id;
    public int num;
    public string typeId;
    public string catgoryId;
    public string brandName;
    public string brandId;
    public List<SingleModelInfo> multipleGoods;
    public string roomName;
    public string roomId;
    public string Layer;
    public string currentFace;
    public Dictionary<string, string> size;
    public string qiangID;
    public string groupid;
    public string floorTexIndex;
    public string floorTexTiledType;
    public string shaderType;
    public List<string> otherInfo;
    /// <summary>
    /// Builds an "x", "y", "z" dictionary, and float.ToString follows the current culture, so 1.5
    /// may be written with a comma.
    /// </summary>
    public static Dictionary<string,string> GetDic(Vector3 input)
    {
        Dictionary<string,string> dics=new Dictionary<string,string>();
        dics.Add("x",input.x.ToString());
        dics.Add("y", input.y.ToString());
        dics.Add("z", input.z.ToString());
        return dics;
    }
}

/// <summary>
/// Per-piece transform stored as three string dictionaries, the same shape GetDic returns.
/// </summary>
public class SingleModelInfo
{
    public Dictionary<string, string> Position;
    public Dictionary<string, string> Rotation;
    public Dictionary<string, string> Scale;
}
