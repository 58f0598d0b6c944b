/*
 * Lets the user resize a selected structural part of the three struct_ kinds through a three-value
 * panel, and keeps the part inside the walls. GetAttributevalue picks the object, records its
 * scale and its collider size in millimetres as a baseline, raycasts to the surrounding walls to
 * set each value's limits, opens the UIAttrParts panel and subscribes OnAttr_Mess. OnAttr_Mess
 * turns each incoming value into a scale relative to that baseline, lifts beams, then calls
 * BoundPoints to slide the part back wherever a side face has left its outline. All of this state
 * is static, so one part is edited at a time.
 */
using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;
using UnityEngine.EventSystems;

public class ModelAttribute_Struc
{
    public enum RuningEnd
    {
        Runing,
        End
    }
    public enum UseFunc {
        Slider,
        Scale,
    }
    public static GameObject curObj = null;
    /// <summary>
    /// Local scale captured when the panel opened; OnAttr_Mess scales from this value and not from
    /// the live scale, so repeated messages don't compound.
    /// </summary>
    static Vector3 curreScale = Vector3.one;
    public static RuningEnd runingEnd = RuningEnd.End;
    /// <summary>
    /// Slider lets OnAttr_Mess apply incoming values; Scale makes OnAttr_Mess ignore them and lets
    /// GetModelSize dispatch instead.
    /// </summary>
    public static UseFunc useFunc = UseFunc.Slider;

    /// <summary>
    /// Reused value list, filled in the order X, Z, Y; OnAttr_Mess reads indices 0, 1 and 2 in that
    /// same order.
    /// </summary>
    static List<MessageDef.OnAttrData> m_onAttrData = new List<MessageDef.OnAttrData>(3);
 
    static BoxCollider boxCollider;
    static MessageDef.OnAttr onAttrParts= null;
    static MessageDef.OnAttrData onAttrDataX = null;
    static MessageDef.OnAttrData onAttrDataZ = null;
    static MessageDef.OnAttrData onAttrDataY = null;

    public static Vector3 colliderSize = Vector3.zero;
    public static void GetModelSize(EnumList.AttrNameType attrName)
    {
        // In Scale mode only, this re-sends the values last built by GetAttributevalue, with
        // arg_ison set, for the given part type.
        if (useFunc == UseFunc.Scale)
            MessageInterface<MessageDef.OnAttr>.Dispatch(new MessageDef.OnAttr { arg_ison = true, arg_AttrData = m_onAttrData , arg_type = attrName });
    }
    
    public static void OnAttr_Mess(MessageDef.OnAttr arg)
    {
        if (curObj == null || useFunc != UseFunc.Slider)
            return;
        var value0 = arg.arg_AttrData[0].arg_value;
        var value1 = arg.arg_AttrData[1].arg_value;
        var value2 = arg.arg_AttrData[2].arg_value;
        // New scale = requested mm / baseline mm × baseline scale. For example, box size 1 at
        // baseline scale 2 gives 2000 mm, and a request of 3000 yields scale 3, which is 3000 mm.
        var x1 = ((float)value0 / colliderSize.x) * curreScale.x;
        var z1 = ((float)value1 / colliderSize.z) * curreScale.z;
        var y1 = ((float)value2 / colliderSize.y) * curreScale.y;
        
        curObj.transform.localScale = new Vector3(x1, y1, z1);

        if (arg.arg_type == EnumList.AttrNameType.struct_hengliang)
        {
            // Places a beam's transform Y at the wall height minus the collider's world height,
            // e.g. 2.8 − 0.4 = 2.4.
            var beamY = DHConfig.WallHeight - curObj.transform.GetComponent<BoxCollider>().bounds.size.y;
            curObj.transform.position = new Vector3(curObj.transform.position.x, beamY, curObj.transform.position.z);
        }
        // Resizing can push a face through a wall, so the part is shifted back inward after every
        // change.
        BoundPoints(curObj.transform);

    }
    public static void GetAttributevalue(EnumList.AttrNameType attrName, GameObject obj_)
    {
        if (obj_ == null || obj_.transform.localScale == Vector3.zero)
        {
            return;
        }
        if (obj_.GetComponent<BoxCollider>() == null || EventSystem.current.IsPointerOverGameObject()) {
            return;
        }
        
        if (attrName == EnumList.AttrNameType.struct_ditai || attrName == EnumList.AttrNameType.struct_hengliang
            || attrName == EnumList.AttrNameType.struct_zhuzi)
        {
            // Switching to another part drops the cached message objects so that new ones are
            // made; selecting the same part again reuses them.
            if (curObj != obj_)
            {
                boxCollider = obj_.GetComponent<BoxCollider>();
                curObj = obj_;
                onAttrParts = null;
                onAttrDataX = null;
                onAttrDataZ = null;
                onAttrDataY = null;

            }

            curreScale = obj_.transform.localScale;
            // Collider size × scale × 1000 gives millimetres, e.g. size 0.24 at scale 1 gives 240;
            // the panel shows the rounded copy.
            colliderSize = new Vector3(boxCollider.size.x * obj_.transform.localScale.x * 1000f, boxCollider.size.y * obj_.transform.localScale.y * 1000f, boxCollider.size.z * obj_.transform.localScale.z * 1000f);
            var size = new Vector3(Mathf.Round(colliderSize.x), Mathf.Round(colliderSize.y), Mathf.Round(colliderSize.z));

            m_onAttrData.Clear();

            if (onAttrParts == null)
                onAttrParts = new MessageDef.OnAttr();
            if (onAttrDataX == null)
                onAttrDataX = new MessageDef.OnAttrData();
            if (onAttrDataZ == null)
                onAttrDataZ = new MessageDef.OnAttrData();
            if (onAttrDataY == null)
                onAttrDataY  = new MessageDef.OnAttrData();
            onAttrDataX.arg_onLock = true;
            onAttrDataX.arg_value = size.x;
            onAttrDataZ.arg_onLock = true;
            onAttrDataZ.arg_value = size.z;
            onAttrDataY.arg_onLock = true;
            onAttrDataY.arg_value = size.y;
            // If any of the four wall rays misses, no panel opens.
            List<Vector3> lists = XZDistance(obj_.transform);
            if (lists != null)
            {
                // dist_X spans the forward/back hits (local Z) and dist_Z the right/left hits
                // (local X), so each is used as the other axis's limit. The X maximum is the
                // left–right gap and the Z maximum the front–back gap, every minimum is 100 mm,
                // and the Y maximum is the wall height in mm.
                float dist_X = Vector3.Distance(lists[0], lists[1]) * 1000;
                float dist_Z = Vector3.Distance(lists[2], lists[3]) * 1000;
                float dist_y = DHConfig.WallHeight * 1000f;
                onAttrDataX.arg_minValue = 100;
                onAttrDataX.arg_maxValue = dist_Z;
                onAttrDataZ.arg_minValue = 100;
                onAttrDataZ.arg_maxValue = dist_X;
                onAttrDataY.arg_minValue = 100;
                onAttrDataY.arg_maxValue = dist_y;

                m_onAttrData.Add(onAttrDataX);
                m_onAttrData.Add(onAttrDataZ);
                m_onAttrData.Add(onAttrDataY);

                onAttrParts.arg_AttrData = m_onAttrData;
                CommInter.OnOpenWindow(EnumList.PanelName.UIAttrParts, new UIAttrPartsData(onAttrParts, attrName), true, null, UIManager.UITrasType.DefUI);

                // Removing before adding keeps a single subscription however often the panel is
                // reopened.
                MessageInterface<MessageDef.OnAttr>.msgHandler -= OnAttr_Mess;
                MessageInterface<MessageDef.OnAttr>.msgHandler += OnAttr_Mess;
            }
        }

    }

    /// <summary>
    /// Casts from the collider's bounds centre along the part's forward, back, right and left axes,
    /// against WallLayer only. It returns the four hit points in that order, or null when there is
    /// no BoxCollider or any ray hits nothing.
    /// </summary>
    static List<Vector3> XZDistance(Transform trans)
    {
        if (!trans.GetComponent<BoxCollider>())
        {
            return null;
        }
        var worldPos = trans.GetComponent<BoxCollider>().bounds.center;

        var dir = new List<Vector3>(4) { trans.forward, -trans.forward, trans.right, -trans.right };
        var points = new List<Vector3>();
        RaycastHit hit = new RaycastHit();
        int mask = 1 << LayerMask.NameToLayer("WallLayer");
        for (int i = 0; i < dir.Count; i++)
        {

            if (Physics.Raycast(worldPos, dir[i], out hit, Mathf.Infinity, mask)) {
                points.Add(hit.point);

            }
            else
            {
                return null;
            }
        }
        if (points.Count <= 0) return null;
        return points;
    }
    
    /// <summary>
    /// Finds the midpoints of the part's four side faces. For each midpoint lying outside
    /// JieGouInfo.points in the XZ plane, it translates the part toward its centre by that
    /// midpoint's distance to the wall hit in the same direction.
    /// </summary>
    static void  BoundPoints(Transform trans) {

        if (!trans.GetComponent<BoxCollider>())
        {
            return;
        }

        List<Vector3> points = new List<Vector3>();

        var worldPos = trans.GetComponent<BoxCollider>().bounds.center;
        var boxSize = trans.GetComponent<BoxCollider>().size / 2;
        var localScale = trans.localScale;

        // BoxCollider.size is in local units, so the half-extents are added in local space and the
        // points transformed back, giving face midpoints on the rotated, scaled box.
        worldPos = trans.InverseTransformPoint(worldPos);

        // Front, back, right, left, the same order as XZDistance's rays, so index i pairs with
        // wallposs[i].
        points.Add(new Vector3(worldPos.x ,worldPos.y,  worldPos.z + boxSize.z));
        points.Add(new Vector3(worldPos.x , worldPos.y, worldPos.z - boxSize.z ));
        points.Add(new Vector3(worldPos.x + boxSize.x , worldPos.y, worldPos.z));
        points.Add(new Vector3(worldPos.x - boxSize.x , worldPos.y, worldPos.z));



        List<Vector3> points1 = new List<Vector3>();
        points1.Add(trans.TransformPoint(points[0]));
        points1.Add(trans.TransformPoint(points[1]));
        points1.Add(trans.TransformPoint(points[2]));
        points1.Add(trans.TransformPoint(points[3]));

        worldPos = trans.TransformPoint(worldPos);

        List<Vector3> wallposs = XZDistance(trans);

        for (int i = 0; i < points1.Count; i++)
        {
            if (Polygon.Contains(trans.GetComponent<JieGouInfo>().points, new Point(points1[i].x, points1[i].z)))
            {

            }else
            {
                // This is the overshoot past the wall: a front midpoint 0.05 beyond the forward
                // hit moves the part 0.05 back along -forward.
                float dist = Vector3.Distance(wallposs[i], points1[i]);


                switch (i)
                {
                    case 0:
                        {
                            trans.Translate(-trans.forward * dist, Space.World); 
                            Debug.Log(trans.forward);
                            break;
                        }
                    case 1:
                        {
                            trans.Translate(trans.forward * dist, Space.World);
                            break;
                        }
                    case 2:
                        {
                            trans.Translate(-trans.right * dist, Space.World);
                            Debug.LogError(trans.right);
                            break;
                        }
                    case 3:
                        {
                            trans.Translate(trans.right * dist, Space.World); break;
                        }
                }


            }
        }
    }
}
