/*
 * Snaps a dragged object against nearby surfaces. AttachCtr lazily gives the object five marker
 * children through InitMgr, casts rays from its collider centre along marker a4's axes, and, when
 * a hit lies within a distance of the matching edge marker, shifts the object horizontally so that
 * marker lands on the hit. A later snap overrides earlier ones, and a previous result can pin one
 * axis. LRBroderRecheck stores the winning corner in the static hitPoint, which CornerAttach then
 * reads, so those two must be called in that order. GetInputDirection classifies a held mouse drag
 * as left or right.
 */
using System.Collections;
using UnityEngine;

namespace script.common
{
    public class AttachMgr
    {
        #region 变量
        private static bool bl0 = false;
        /// <summary>
        /// Shared by all objects. LRBroderRecheck writes the slot of its closest qualifying hit,
        /// and CornerAttach reads it to choose which corner to place.
        /// </summary>
        private static EnumList.HitPoint hitPoint = EnumList.HitPoint.None;
        /// <summary>
        /// Collects every marker child InitMgr creates, growing by five for each newly initialised
        /// object.
        /// </summary>
        private static ArrayList list = new ArrayList();
        /// <summary>
        /// Kept between calls, so GetInputDirection returns the last classified direction while no
        /// button is held.
        /// </summary>
        private static Vector3 mouseMoveDir = Vector3.zero;//鼠标移动方向
        /// <summary>
        /// Screen position recorded on the frame the left button goes down. Drags are measured from
        /// this point.
        /// </summary>
        private static Vector3 mousePos = Vector3.zero;
        private static Vector3 top_scale = Vector3.one;
        private static Vector3 floor_scale = Vector3.one;
        private static Vector3 top_size = Vector3.zero;//顶部碰撞盒的size
        private static Vector3 floor_size = Vector3.zero;//底部碰撞盒的size
        public static Vector3 dragDir = new Vector3();//需要吸附的物体方向
        public static bool isLeft = true;//初始为地面边际吸附
        public static bool isSphereAttach = true;
        #endregion

        /// <summary>
        /// Parameters: layerMask filters every ray, forward is passed to SetAnagle, value is the
        /// snap distance, and a true bl skips axis pinning and rotation alignment. The four probes
        /// run in a fixed order: back edge (a1), left (a2), right (a3), then front (a0). resultPos
        /// carries the latest snapped position so later side snaps can keep one of its coordinates.
        /// </summary>
        public static void AttachCtr(GameObject obj, int layerMask, Vector3 forward, bool bl, float value)//对应从一个物体上拿到另一个物体上，拖动的物体组件
        {
            Vector3 resultPos = Vector3.zero;
            // Bounds are world-space and axis aligned. center and the marker positions v1 to v4
            // are captured once, so every later ray and distance test uses pre-move values even
            // after the object has moved.
            Vector3 center = obj.GetComponent<Collider>().bounds.center;//物体中心
            Vector3 size = obj.GetComponent<Collider>().bounds.size;
            
            InitMgr(obj, center, size);

            // Find(...).gameObject throws if a marker is missing. InitMgr creates the whole set
            // only when a0 is absent.
            GameObject o1 = obj.transform.Find("a0").gameObject;
            GameObject o2 = obj.transform.Find("a1").gameObject;
            GameObject o3 = obj.transform.Find("a2").gameObject;
            GameObject o4 = obj.transform.Find("a3").gameObject;
            GameObject o5 = obj.transform.Find("a4").gameObject;
            Vector3 v1 = o1.transform.position;
            Vector3 v2 = o2.transform.position;
            Vector3 v3 = o3.transform.position;
            Vector3 v4 = o4.transform.position;

            if (!bl)
            {
                float value1 = Distance(v1, v3, center);
            }
            RaycastHit hit0;
            //地吸顶
            if (Physics.Raycast(center, -o5.transform.forward, out hit0, Mathf.Infinity, layerMask))
            {
                // Snaps only when the back marker a1 lies within value of the surface hit behind
                // the centre.
                if (Vector3.Distance(v2, hit0.point) < value)
                {
                    Vector3 pos = hit0.point;
                    Vector3 pos1 = obj.transform.Find("a1").position;
                    // Setting both y values to 0.1 cancels the vertical part of the offset, so
                    // snapping moves the object only in x and z. For example, with the hit at
                    // (2.2, 0, 3.4) and a1 at (2, 0.5, 3), the object shifts by (0.2, 0, 0.4).
                    pos.y = pos1.y = 0.1f;
                    Vector3 position = obj.transform.position + pos - pos1;
                    obj.transform.position = position;
                    resultPos = position;
                }
            }

            //墙吸墙
            RaycastHit hit2;
            if (Physics.Raycast(center, -o5.transform.right, out hit2, Mathf.Infinity, layerMask))
            {
                if (Vector3.Distance(v3, hit2.point) < value)
                {
                    Vector3 pos = hit2.point;
                    // The marker is re-read here rather than taken from v3, so it reflects any
                    // move made by the back-edge snap.
                    Vector3 pos1 = obj.transform.Find("a2").position;
                    pos.y = pos1.y = 0.1f;
                    Vector3 position = obj.transform.position + pos - pos1;
                    // A zero resultPos counts as no earlier snap. If a4's right axis is exactly
                    // perpendicular to world x, the earlier x is kept; if it is exactly parallel,
                    // the earlier z is kept. Any other angle is not pinned, because the
                    // comparisons are exact float equality.
                    if (!bl && resultPos != Vector3.zero)
                    {
                        float anagle = Vector3.Angle(Vector3.right, -o5.transform.right);
                        if (anagle == 90f)   //   Z轴平行
                        {
                            position.x = resultPos.x;
                        }
                        else if (anagle == 180f || anagle == 0)      //  X轴平行
                        {
                            position.z = resultPos.z;
                        }
                    }
                  
                    obj.transform.position = position;

                    resultPos = position;

                    // The side snap can pull the back edge away from its surface, so the back
                    // probe runs again. Only pos3 is read fresh; center and v2 still describe the
                    // object before any move.
                    if (Physics.Raycast(center, -o5.transform.forward, out hit0, Mathf.Infinity, layerMask))
                    {
                        if (Vector3.Distance(v2, hit0.point) < value)
                        {
                            Vector3 pos2 = hit0.point;
                            Vector3 pos3 = obj.transform.Find("a1").position;
                            pos2.y = pos3.y = 0.1f;
                            Vector3 position2 = obj.transform.position + pos2 - pos3;
                            obj.transform.position = position2;
                            resultPos = position2;
                        }
                    }

                    //吸附后法线平行方向
                    if (!bl && hit2.collider.gameObject.layer == LayerMask.NameToLayer("WallLayer"))
                    {
                        SetAnagle(hit2, obj, forward, bl);
                    }
                }
            }

            RaycastHit hit3;
            if (Physics.Raycast(center, o5.transform.right, out hit3, Mathf.Infinity, layerMask))
            {
                if (Vector3.Distance(v4, hit3.point) < value)
                {
                    Vector3 pos = hit3.point;
                    Vector3 pos1 = obj.transform.Find("a3").position;
                    pos.y = pos1.y = 0.1f;
                    Vector3 position = obj.transform.position + pos - pos1;
                    if (!bl && resultPos != Vector3.zero)
                    {
                        float anagle = Vector3.Angle(Vector3.right, -o5.transform.right);
                        if (anagle == 90f)   //   Z轴平行
                        {
                            position.x = resultPos.x;
                        }
                        else if (anagle == 180f || anagle == 0)      //  X轴平行
                        {
                            position.z = resultPos.z;
                        }
                    }
                    
                    obj.transform.position = position;
                    
                    resultPos = position;
                    if (Physics.Raycast(center, -o5.transform.forward, out hit0, Mathf.Infinity, layerMask))
                    {
                        if (Vector3.Distance(v2, hit0.point) < value)
                        {
                            Vector3 pos2 = hit0.point;
                            Vector3 pos3 = obj.transform.Find("a1").position;
                            pos2.y = pos3.y = 0.1f;
                            Vector3 position2 = obj.transform.position + pos2 - pos3;
                            obj.transform.position = position2;
                            resultPos = position2;
                        }
                    }

                    //吸附后法线平行方向
                    if (!bl && hit3.collider.gameObject.layer == LayerMask.NameToLayer("WallLayer") && !bl0)
                    {
                        SetAnagle(hit3, obj, forward, bl);
                    }
                }
            }
            RaycastHit hit1;
            //地吸地
            if (Physics.Raycast(center, o5.transform.forward, out hit1, Mathf.Infinity, layerMask))
            {
                if (Vector3.Distance(v1, hit1.point) < value)
                {
                    Vector3 pos = hit1.point;
                    Vector3 pos1 = obj.transform.Find("a0").position;
                    pos.y = pos1.y = 0.1f;
                    // Uses the same horizontal-offset snap with the front marker a0. Being last,
                    // it overrides earlier snaps on both horizontal axes.
                    Vector3 position = obj.transform.position + pos - pos1;
                    obj.transform.position = position;
                    resultPos = position;

                    if (!bl && hit1.collider.gameObject.layer == LayerMask.NameToLayer("WallLayer"))
                    {
                        SetAnagle(hit1, obj, forward, bl);
                    }
                }

                //左右探测
                AttachLeftR(center, o5, layerMask, obj, v3, v4, resultPos, 0.3f);
            }
        }

        /// <summary>
        /// 左右空格检测 返回水平空间值
        /// </summary>
        /// <returns></returns>
        private static float LRSpaceCheck(GameObject dragObj, int layer)
        {
            RaycastHit hitRightInfo;//拖动物水平向右
            RaycastHit hitLeftInfo;//拖动物水平向左
            // Both rays start at the object's pivot along its own right axis. Only layers in the
            // given mask count.
            bool RayRightRet = Physics.Raycast(dragObj.transform.position,dragObj.transform.right,out hitRightInfo, Mathf.Infinity, layer);
            bool RayLefttRet = Physics.Raycast(dragObj.transform.position, -dragObj.transform.right, out hitLeftInfo, Mathf.Infinity, layer);
            float Fdistance = 0;
            if(RayRightRet && RayLefttRet)
            {
                // Returns the gap between the nearest left and right hits, or 0 if either ray
                // misses. For example, hits at x = -1 and x = 2 give 3.
                Fdistance = Vector3.Distance(hitLeftInfo.point,hitRightInfo.point);
            }
            return Fdistance;
        }
        /// <summary>
        /// 左右顶点碰撞检测
        /// </summary>
        /// <param name="obj">被吸附物体（底）</param>
        /// <param name="objCdr">底的碰撞盒体数据</param>
        public static RaycastHit LRBroderRecheck(GameObject obj,BoxCollider objCdr)
        {
            // The two probe points sit at the box's front and back faces along its local z axis,
            // using the collider's local centre and size scaled by localScale.
            Vector3 center = obj.transform.TransformPoint(objCdr.center);//boxCollider碰撞盒子中心点
            Vector3 localScale = obj.transform.localScale;//缩放scale
            Vector3 hextent = (objCdr.size * 0.5f);//碰撞盒半长宽高
            Vector3 rightForwardPoint = center + obj.transform.forward * hextent.z * localScale.z;//前
            Vector3 leftBackPoint = center - obj.transform.forward * hextent.z * localScale.z;//后
            
            RaycastHit rfhitInfo;//右前射线
            float rfrectRayDist = 0f;//右前点检测距离
            RaycastHit rbhitInfo;
            float rbrectRayDist = 0f;
            RaycastHit lfhitInfo;
            float lfrectRayDist = 0f;
            RaycastHit lbhitInfo;
            float lbrectRayDist = 0f;

            // float.MaxValue marks a slot with no qualifying hit, and the matching hitRay entry
            // stays default.
            float[] rectRayDistArray = new float[4] { float.MaxValue, float.MaxValue, float.MaxValue, float.MaxValue };
            RaycastHit[] hitRay = new RaycastHit[4];//raycastHit数组;
            // Only WallLayer is probed, whatever layers the caller uses elsewhere.
            int layerMask1 = 1 << LayerMask.NameToLayer("WallLayer");
            if (Physics.Raycast(rightForwardPoint, obj.transform.right, out rfhitInfo, float.MaxValue, layerMask1))
            {
                rfrectRayDist = Vector3.Distance(rightForwardPoint, rfhitInfo.point);
                // A hit counts only within half the scaled width plus 0.05. For size.x 2 and
                // scale.x 1, that limit is 1.05.
                if (rfrectRayDist < hextent.x * localScale.x + 0.05f)
                {
                    rectRayDistArray[0] = rfrectRayDist;
                    hitRay[0] = rfhitInfo;
                }
            }
            if (Physics.Raycast(rightForwardPoint, -obj.transform.right, out rbhitInfo, float.MaxValue, layerMask1))
            {
                rbrectRayDist = Vector3.Distance(rightForwardPoint, rbhitInfo.point);
                if (rbrectRayDist < hextent.x * localScale.x + 0.05f)
                {
                    rectRayDistArray[1] = rbrectRayDist;
                    hitRay[1] = rbhitInfo;
                }
            }
            if (Physics.Raycast(leftBackPoint, obj.transform.right, out lfhitInfo, float.MaxValue, layerMask1))
            {
                lfrectRayDist = Vector3.Distance(leftBackPoint, lfhitInfo.point);
                if (lfrectRayDist < hextent.x * localScale.x+ 0.05f)
                {
                    rectRayDistArray[2] = lfrectRayDist;
                    hitRay[2] = lfhitInfo;
                }
            }
            if (Physics.Raycast(leftBackPoint, -obj.transform.right, out lbhitInfo, float.MaxValue, layerMask1))
            {
                lbrectRayDist = Vector3.Distance(leftBackPoint, lbhitInfo.point);
                if (lbrectRayDist < hextent.x * localScale.x + 0.05f)
                {
                    rectRayDistArray[3] = lbrectRayDist;
                    hitRay[3] = lbhitInfo;
                }
            }

            float minDist = float.MaxValue;
            int index = -1;
            for (int i = 0; i < rectRayDistArray.Length; i++)
            {
                // The strict less-than keeps the lowest slot on ties. The slot index is cast
                // directly to EnumList.HitPoint, so the enum's numeric values must follow this
                // slot order.
                if(rectRayDistArray[i] < minDist)
                {
                    minDist = rectRayDistArray[i];
                    index = i;
                    hitPoint = (EnumList.HitPoint)i;
                }
            }

            // With no qualifying hit, a default RaycastHit is returned (point zero), and hitPoint
            // keeps its previous value.
            if(index == -1)
            {
                RaycastHit emptyHit = new RaycastHit();
                return emptyHit;//对应拖动点距离Ray均大于碰撞盒子半长宽高
            }
            else
            {
                
                return hitRay[index];
            }
        }

        /// <summary>
        /// Places dragObj so that the corner chosen by hitPoint sits on the hit point, offsetting
        /// by scaled half extents along its own right and forward axes. For example, hit (5,0,5),
        /// half size (0.5,_,1), scale 1, axes aligned with the world, and RightForward give
        /// (4.5,0,4). The result is 2 or 3 for the two forward corners; otherwise ss is returned
        /// unchanged.
        /// </summary>
        public static int CornerAttach(RaycastHit hitInfo,GameObject dragObj, Vector3 drag_hsize, Vector3 drag_scale, int ss)
        {
            // A zero hit point, which LRBroderRecheck returns when nothing qualifies, leaves the
            // object where it is.
            if(hitInfo.point != Vector3.zero)
            {
                switch (hitPoint)
                {
                    case EnumList.HitPoint.RightForward:
                        dragObj.transform.position = hitInfo.point - dragObj.transform.right * drag_hsize.x * drag_scale.x - dragObj.transform.forward * drag_hsize.z * drag_scale.z;
                        ss = 2;
                        break;
                    case EnumList.HitPoint.LeftForward:
                        dragObj.transform.position = hitInfo.point + dragObj.transform.right * drag_hsize.x * drag_scale.x - dragObj.transform.forward * drag_hsize.z * drag_scale.z;
                        ss = 3;
                        break;
                    case EnumList.HitPoint.RightBack:
                        dragObj.transform.position = hitInfo.point - dragObj.transform.right * drag_hsize.x * drag_scale.x + dragObj.transform.forward * drag_hsize.z * drag_scale.z;
                        break;
                    case EnumList.HitPoint.LeftBack:
                        dragObj.transform.position = hitInfo.point + dragObj.transform.right * drag_hsize.x * drag_scale.x + dragObj.transform.forward * drag_hsize.z * drag_scale.z;
                        break;
                    default:
                        break;
                }
            }
            return ss;
        }
        /// <summary>
        /// boll吸附，穿墙校正bullet位置（被吸附物体）
        /// </summary>
        /// <param name="dragObj">拖动物体</param>
        private static void BLRthroughWallCheck(GameObject dragObj, Vector3 drag_hsize, Vector3 drag_scale)
        {
            int layerMask1 = 1 << LayerMask.NameToLayer("WallLayer");
            RaycastHit hitForwardInfo;//拖动物水平向前

            // The front probe starts at the front face and points backward. A wall hit within half
            // the depth of the pivot pushes the pivot to half the depth in front of it.
            if (Physics.Raycast(dragObj.transform.position + dragObj.transform.forward * drag_hsize.z * drag_scale.z,
                -dragObj.transform.forward, out hitForwardInfo, Mathf.Infinity, layerMask1) && Vector3.Distance(hitForwardInfo.point, dragObj.transform.position) <= drag_hsize.z * drag_scale.z)
            {
                dragObj.transform.position = hitForwardInfo.point + dragObj.transform.forward * drag_hsize.z * drag_scale.z;
            }

            RaycastHit hitLeftInfo;//拖动物水平向左
            RaycastHit hitRightInfo;//拖动物水平向右
            // The right and left checks each read the current position, so the left test sees any
            // correction the right test just made.
            if (Physics.Raycast(dragObj.transform.position, dragObj.transform.right, out hitRightInfo, Mathf.Infinity, layerMask1) && Vector3.Distance(hitRightInfo.point,dragObj.transform.position) < drag_hsize.x * drag_scale.x)
            {
                dragObj.transform.position = hitRightInfo.point - dragObj.transform.right * drag_hsize.x * drag_scale.x;
            }
            if (Physics.Raycast(dragObj.transform.position, -dragObj.transform.right, out hitLeftInfo, Mathf.Infinity, layerMask1) && Vector3.Distance(hitLeftInfo.point, dragObj.transform.position) < drag_hsize.x * drag_scale.x)
            {
                dragObj.transform.position = hitLeftInfo.point + dragObj.transform.right * drag_hsize.x * drag_scale.x;
            }
        }
        //三个点的距离
        private static float Distance(Vector3 v0, Vector3 v2, Vector3 v4)
        {
            // Returns the larger of the distances from v4 to v0 and to v2.
            float d = Vector3.Distance(v4, v0);
            float d1 = Vector3.Distance(v4, v2);
            float m = 0;
            if (d < d1)
            {
                m = d1;
            }
            else if (d >= d1)
            {
                m = d;
            }
            return m;
        }

        /// <summary>
        /// For each side whose marker lies within value of its hit, takes the snapped position but
        /// keeps one coordinate from tpos, based on the hit normal's angle to world x. Near 90
        /// degrees keeps x; 0 or 180 keeps z; any other angle does not move the object. The
        /// right-side check reads the object and a3 fresh, so it builds on a left move made just
        /// before.
        /// </summary>
        private static void AttachLeftR(Vector3 origin, GameObject obj4, int layerMask, GameObject obj, Vector3 v2, Vector3 v3, Vector3 tpos, float value)
        {
            RaycastHit hit2;
            if (Physics.Raycast(origin, -obj4.transform.right, out hit2, Mathf.Infinity, layerMask))
            {
                if (Vector3.Distance(v2, hit2.point) < value)
                {
                    Vector3 pos = hit2.point;
                    Vector3 pos1 = obj.transform.Find("a2").position;
                    pos.y = pos1.y = 0.1f;
                    Vector3 position = obj.transform.position + pos - pos1;
                    float anagle = Vector3.Angle(hit2.normal, Vector3.right);
                    // The left side accepts 89 to 91 degrees for the x case but only exact 0 or
                    // 180 for the z case. The right side below also accepts angles within 1 degree
                    // of those.
                    if (anagle == 90f || (anagle > 89 && anagle < 91))   //   Z轴平行
                    {
                        obj.transform.position = new Vector3(tpos.x, position.y, position.z);
                    }
                    else if (anagle == 0 || anagle == 180)
                    {
                        obj.transform.position = new Vector3(position.x, position.y, tpos.z);
                    }
                }
            }
            RaycastHit hit3;
            if (Physics.Raycast(origin, obj4.transform.right, out hit3, Mathf.Infinity, layerMask))
            {
                if (Vector3.Distance(v3, hit3.point) < value)
                {
                    Vector3 pos = hit3.point;
                    Vector3 pos1 = obj.transform.Find("a3").position;
                    pos.y = pos1.y = 0.1f;
                    Vector3 position = obj.transform.position + pos - pos1;
                    float anagle = Vector3.Angle(hit3.normal, Vector3.right);
                    if (anagle == 90f || (anagle > 89 && anagle < 91))   //   Z轴平行
                    {
                        obj.transform.position = new Vector3(tpos.x, position.y, position.z);
                        return;
                    }
                    else if (anagle == 0 || anagle == 180 || (anagle > -1 && anagle < 1) || (anagle > 179 && anagle < 181))
                    {
                        obj.transform.position = new Vector3(position.x, position.y, tpos.z);
                    }
                }
            }
        }
        private static void InitMgr(GameObject obj, Vector3 origin, Vector3 size)
        {
            // Only a0 is checked, so the markers are created once per object, under the names a0
            // to a4.
            if (obj.transform.Find("a0") == null)
            {
                for (int i = 0; i < 5; i++)
                {
                    GameObject child = new GameObject("a" + i);
                    child.transform.SetParent(obj.transform);
                    list.Add(child);
                }
                GameObject o1 = obj.transform.Find("a0").gameObject;
                GameObject o2 = obj.transform.Find("a1").gameObject;
                GameObject o3 = obj.transform.Find("a2").gameObject;
                GameObject o4 = obj.transform.Find("a3").gameObject;
                GameObject o5 = obj.transform.Find("a4").gameObject;
                // Markers sit on the world-axis bounds at creation. For example, centre (0,1,0)
                // and size (2,2,4) place a0 at (0,1,2) (front), a1 at (0,1,-2), a2 at (-1,1,0)
                // (left), a3 at (1,1,0), and a4 at the centre. After that they move with the
                // parent.
                Vector3 originV1 = new Vector3(origin.x, origin.y, origin.z + size.z / 2);
                Vector3 originV2 = new Vector3(origin.x, origin.y, origin.z - size.z / 2);
                Vector3 originV3 = new Vector3(origin.x - size.x / 2, origin.y, origin.z);
                Vector3 originV4 = new Vector3(origin.x + size.x / 2, origin.y, origin.z);
                o1.transform.position = originV1;
                o2.transform.position = originV2;
                o3.transform.position = originV3;
                o4.transform.position = originV4;
                o5.transform.position = origin;
            }
        }

        public static Vector3 GetInputDirection()
        {
            // Call once per frame. The press frame records the start point, and all later frames
            // measure total displacement from it, not per-frame motion.
            if (Input.GetMouseButtonDown(0))
            {
                mousePos = Input.mousePosition;
            }
            if (Input.GetMouseButton(0))
            {
                Vector3 dir = Input.mousePosition - mousePos;
                // Drags of up to 70 pixels reset the result to zero. Longer drags within 45
                // degrees of screen right give right, and those at 135 degrees or more give left.
                // Mostly vertical drags keep the previous value. For example, (100,30) is about
                // 104 pixels at roughly 17 degrees, which gives right.
                if (dir.magnitude > 70)
                {
                    float value = Mathf.Acos(Vector3.Dot(dir.normalized, Vector2.right)) * Mathf.Rad2Deg;
                    if (value <= 45)
                    {
                        mouseMoveDir = Vector3.right;
                    }
                    else if (value >= 135)
                    {
                        mouseMoveDir = Vector3.left;
                    }
                }
                else
                {
                    mouseMoveDir = Vector3.zero;
                }
            }
            return mouseMoveDir;
        }

        /// <summary>
        /// 根据旋转方向 设置角度
        /// </summary>
        /// <param name="hit"></param>
        public static void SetAnagle(RaycastHit hit, GameObject obj, Vector3 forward, bool bl)
        {
            if (bl) return;

            Vector3 normal = hit.normal;//被吸附目标的法线
            float anagle = Vector3.Angle(normal, forward);//法线和 朝向的夹角
            float value = ShareFunction.AngleDir(normal, forward, Camera.main.transform.up);
            // The yaw grows by the angle between the hit normal and forward, multiplied by the
            // factor ShareFunction.AngleDir returns for the main camera's up axis.
            obj.transform.rotation = Quaternion.Euler(obj.transform.rotation.x, obj.transform.eulerAngles.y + anagle * value, obj.transform.rotation.z);
        }
    }
}
