/*
 * Moves the selected object to a typed distance from the surface a ray hits in one of six
 * directions. InputValue takes the target from MergeDrag and gets a point on each face of its box
 * collider from GetPos. It casts from that point in the chosen direction and passes the hit to
 * KeyCtrPos, which moves the object only when keyModel is enter. dragList holds objects that
 * CleanData destroys.
 */
using System.Collections.Generic;
using UnityEngine;
public class JieGouRayline
{
    public enum KeyModel
    {
        enter,
        canle
    }

    /// <summary>
    /// One enter allows one move: KeyCtrPos sets this back to canle every time it acts, even when
    /// the value is empty.
    /// </summary>
    public static KeyModel keyModel = KeyModel.canle;
    public static List<GameObject> dragList = new List<GameObject>();


    public static void InitMgr(bool bl)
    {
    }

    /// <summary>  /// 外部按钮输入  /// </summary>  
    /// <param name="str">必须是传入的字符串*1000</param>  
    /// <param name="name">方位</param>
    public static void InputValue(string str, string name, StrokeMgr.CabinetType cabinetType, StrokeMgr.DrawLineWay dlWay)
    {
        // The target must carry a BoxCollider.
        GameObject currObj = MergeDrag.targetObject;
        Vector3[] points = GetPos(cabinetType, dlWay, currObj);
        if (points.Length == 0)
        {
            return;
        }
        Vector3 center = currObj.transform.GetComponent<BoxCollider>().bounds.center;
        RaycastHit hit;
        // GetPos's index order, not its variable names, picks the start point: forward uses 0,
        // right 1, back 2, left 3, up 4, down 5. In the HOME_DESIGN layout each side point lies on
        // the face the ray leaves through. Only the forward cast is limited to the wall layer.
        switch (name)
        {
            case "forward"://前视图的话从left开始创建  
                // KeyCtrPos uses only the normalized direction, so the localScale.z factor matters
                // only through its sign.
                if (Physics.Raycast(points[0], currObj.transform.forward * currObj.transform.localScale.z, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
                {
                    KeyCtrPos(str, currObj.transform.forward * currObj.transform.localScale.z, hit.point, center, points[0], 0, cabinetType, dlWay, currObj);
                }
                break;
            case "right":
                if (Physics.Raycast(points[1], currObj.transform.right, out hit))
                {
                    KeyCtrPos(str, currObj.transform.right, hit.point, center, points[1], 1, cabinetType, dlWay, currObj);
                }
                break;
            case "back":
                if (Physics.Raycast(points[2], -currObj.transform.forward * currObj.transform.localScale.z, out hit))
                {
                    KeyCtrPos(str, -currObj.transform.forward * currObj.transform.localScale.z, hit.point, center, points[2], 2, cabinetType, dlWay, currObj);
                }
                break;
            case "left":
                if (Physics.Raycast(points[3], -currObj.transform.right, out hit))
                {
                    KeyCtrPos(str, -currObj.transform.right, hit.point, center, points[3], 3, cabinetType, dlWay, currObj);
                }
                break;
            case "up":
                if (Physics.Raycast(points[4], currObj.transform.up, out hit))
                {
                    KeyCtrPos(str, currObj.transform.up, hit.point, center, points[4], 4, cabinetType, dlWay, currObj);
                }
                int floorLayer = 1 << LayerMask.NameToLayer("FloorLayer");
                if (Physics.Raycast(points[4], -currObj.transform.up, out hit, Mathf.Infinity, floorLayer))
                {
                    if (hit.collider.tag == "FLOOR")
                    {
                        GetPos(cabinetType, dlWay, currObj);
                    }
                }
                break;
            case "down":
                if (Physics.Raycast(points[5], -currObj.transform.up, out hit))
                {
                    KeyCtrPos(str, -currObj.transform.up, hit.point, center, points[5], 5, cabinetType, dlWay, currObj);

                }
                break;
            default:
                break;
        }
    }

    #region 公有方法

    /// <summary>  
    /// 获取点位  
    /// </summary>  
    /// <param name="cbType"></param>  
    /// <param name="dlWay"></param>  
    /// <param name="currObj"></param>  
    /// <returns></returns>  
    private static Vector3[] GetPos(StrokeMgr.CabinetType cbType, StrokeMgr.DrawLineWay dlWay, GameObject currObj)
    {
        // Builds six points in local space from the collider's centre and half size, in the order
        // left, back, right, forward, up, down, then returns them in world space. HOME_DESIGN sets
        // only the four side midpoints, so up and down stay at the object's origin. Vertex mode
        // uses corners and leaves left at the origin.
        GameObject go = currObj;
        Vector3 center = go.GetComponent<BoxCollider>().bounds.center;
        // The collider's own size is in local units, matching the centre after
        // InverseTransformPoint; TransformPoint below applies the scale.
        Vector3 size = go.GetComponent<BoxCollider>().size / 2;
        center = go.transform.InverseTransformPoint(center);
        //下面的六个点是构件的六个面的位置  
        Vector3 left = Vector3.zero;
        Vector3 back = Vector3.zero;
        Vector3 right = Vector3.zero;
        Vector3 forward = Vector3.zero;
        Vector3 up = Vector3.zero;
        Vector3 down = Vector3.zero;
        //创建构件的点位  
        if (cbType == StrokeMgr.CabinetType.HOME_DESIGN)  //  通用  
        {
            left = new Vector3(center.x, center.y, center.z + size.z);
            back = new Vector3(center.x + size.x, center.y, center.z);
            right = new Vector3(center.x, center.y, center.z - size.z);
            forward = new Vector3(center.x - size.x, center.y, center.z);
        }
        else if (cbType == StrokeMgr.CabinetType.HOME_CUSTOMIZATION)  // 定制  
        {
            if (dlWay == StrokeMgr.DrawLineWay.Center)
            {
                left = new Vector3(center.x, center.y, center.z + size.z);
                back = new Vector3(center.x + size.x, center.y, center.z);
                right = new Vector3(center.x, center.y, center.z - size.z);
                forward = new Vector3(center.x - size.x, center.y, center.z);
                up = new Vector3(center.x, center.y + size.y, center.z);
                down = new Vector3(center.x, center.y - size.y, center.z);
            }
            else if (dlWay == StrokeMgr.DrawLineWay.Vertex)
            {
                back = new Vector3(center.x + size.x, center.y + size.y, center.z + size.z);
                right = new Vector3(center.x + size.x, center.y + size.y, center.z - size.z);
                forward = new Vector3(center.x - size.x, center.y + size.y, center.z + size.z);
                up = new Vector3(center.x + size.x, center.y + size.y, center.z + size.z);
                down = new Vector3(center.x + size.x, center.y - size.y, center.z + size.z);
            }
        }
        left = go.transform.TransformPoint(left);
        back = go.transform.TransformPoint(back);
        right = go.transform.TransformPoint(right);
        forward = go.transform.TransformPoint(forward);
        up = go.transform.TransformPoint(up);
        down = go.transform.TransformPoint(down);
        return new Vector3[6] { left, back, right, forward, up, down };
    }

    /// <summary>  
    /// 按键输入创建面板  
    /// </summary>  
    /// <param name="str"></param>  
    /// <param name="noraml"></param>  
    /// <param name="hitP"></param>  
    /// <param name="center"></param>  
    /// <param name="start"></param>  
    /// <param name="id"></param>  
    private static void KeyCtrPos(string str, Vector3 noraml, Vector3 hitP, Vector3 center, Vector3 start, int id, StrokeMgr.CabinetType cabinetType, StrokeMgr.DrawLineWay dlWay,GameObject cuObj)
    {
        // Does nothing unless keyModel is enter; a null or empty str only resets keyModel.
        if (keyModel == KeyModel.enter)//回车键跳转  
        {
            GameObject go = cuObj;
            if (str == null || str.Length == 0) { keyModel = KeyModel.canle; return; }
            keyModel = KeyModel.canle;
            float num = float.Parse(str);
            // str is in thousandths of a unit. For a hit at z 5 along +z, a start 0.5 from the
            // centre and str "300", the point is 5 - (0.3 + 0.5) = 4.2, leaving the face 0.3 from
            // the wall. float.Parse throws on non-numeric text.
            Vector3 point = hitP + (num / 1000 + Vector3.Distance(start, center)) * -noraml.normalized;
            // The four sides keep the height and change x and z; up and down change the height only.
            point = id < 4 ? new Vector3(point.x, go.transform.position.y, point.z) : new Vector3(go.transform.position.x, point.y, go.transform.position.z);
            go.transform.position = point;
            if (EnumList.payProject == EnumList.PayProjec.JIAJU)
            {
                OperateTool.UpdateTool(go.transform);
            }
        }
    }
    #endregion

    /// <summary>  
    /// 清除数据  
    /// </summary>  
    private static void CleanData()
    {
        // Destroys each listed object, empties the list and removes itself from
        // SystemEvt.CleanData, so it runs once per subscription.
        for (int i = 0; i < dragList.Count; i++)
        {
            Object.Destroy(dragList[i]);
        }
        dragList.Clear();
        CommonUtils.SetLog("数据被清空了++" + dragList.Count);
        SystemEvt.CleanData -= CleanData;
    }
}
