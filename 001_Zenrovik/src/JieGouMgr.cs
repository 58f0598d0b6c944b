/*
 * Builds structural parts as unit boxes made of six textured planes, lets a new part follow the
 * mouse over the floor, and serializes all placed parts to JSON. CreateJieGou checks the view and
 * the canC gate. CreateBuJian then builds the box under JieGouParent and, for a new part, starts
 * UpdatePosition and subscribes TemUpdate to input updates. These three share the static obj,
 * coro, moveing and canC: TemUpdate either cancels, or ends the move once obj is the selected
 * part, after which UpdatePosition finishes the placement. ScaleMgr stretches a beam between
 * walls, and mRoation drives the on-screen rotation handle.
 */
using DG.Tweening;
using LitJson;
using script.common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class JieGouMgr
{

    /// <summary>
    /// 构件的父物体
    /// </summary>
    private static GameObject jieGouParent;
    //枚举构建类型  
    #region 构件

    private static Coroutine coro;
    /// <summary>
    /// The part being built or placed. CreateBuJian overwrites it, UpdatePosition moves it every
    /// frame, and TemUpdate destroys it on cancel after stopping coro, the running UpdatePosition,
    /// so the loop never touches a destroyed object.
    /// </summary>
    private static GameObject obj;
    /// <summary>  
    /// 构建类型  
    /// </summary>  
    public enum JieGouType
    {
        zhuzi,//柱子
        hengliang,//横梁
        ditai,//地台
        hole,//开窗开洞  
        none,
    }
    #endregion
    /// <summary>  
    /// 拖拽类型  
    /// </summary>  
    public enum DragType
    {
        DRAG_POINT = 0,
        NONE = 1,
    };

    public static DragType dragType = DragType.NONE;

    /// <summary>
    /// Blocks a second placement. CreateBuJian sets it false; it becomes true again when
    /// UpdatePosition ends, on a cancel in TemUpdate, or at once for a regain rebuild. CreateJieGou
    /// checks it, but CreateBuJian does not.
    /// </summary>
    public static bool canC = true;

    public static GameObject JieGouParent
    {
        get
        {
            // Unity's == null is also true for a destroyed object, so the first read after
            // CleanData builds a fresh empty parent under CreateHouse's Root.
            if (jieGouParent == null)
            {
                jieGouParent = new GameObject("JieGouParent");
                jieGouParent.transform.SetParent(Singleton<CreateHouse>.Instance.Root);
            }
            return jieGouParent;
        }

        set
        {
            jieGouParent = value;
        }
    }

    public static bool tianjia;

    /// <summary>
    /// 构件列表
    /// </summary>
    public static Dictionary<string, JieGouOrderInfo> JieGouList = new Dictionary<string, JieGouOrderInfo>();
    /// <summary>  
    /// 横梁和柱子枚举  
    /// </summary>  
    public enum PingXingAxis   //平行轴  
    {
        x,
        z,
        none
    }
    public static PingXingAxis _pingXingAxis = PingXingAxis.none;

    /// <summary>  
    /// 清除数据  
    /// </summary>  
    public static void CleanData()
    {
        // Clears JieGouRayline's list without destroying its objects, then destroys the parent
        // together with every placed part under it.
        if (JieGouParent)
        {
            JieGouRayline.dragList.Clear();
            Object.Destroy(JieGouParent);
        }
    }

    /// <summary>
    /// Rebuilds JieGouList from the current children and returns JSON shaped as {"Bujian": {"0":
    /// {...}}}. Keys are child indices, so non-part children leave gaps: with parts at 0 and 2 and
    /// something else at 1, the keys are "0" and "2".
    /// </summary>
    public static string JieGouObjOrder()
    {
        if (!JieGouParent)
        {
            return null;
        }
        JieGouList.Clear();
        int count = JieGouParent.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            var TranChild = JieGouParent.transform.GetChild(i);
            if (TranChild.GetComponent<JieGouInfo>())
            {
                //构件基本信息类
                JieGouOrderInfo jieGouOrderInfo = new JieGouOrderInfo();
                ////构件的位置旋转大小信息
                SingleModelInfo jieGouBasicInfo = new SingleModelInfo();
                jieGouBasicInfo.Position = GoodsInfo.GetDic(TranChild.position);
                jieGouBasicInfo.Rotation = GoodsInfo.GetDic(TranChild.eulerAngles);
                jieGouBasicInfo.Scale = GoodsInfo.GetDic(TranChild.localScale);
                jieGouOrderInfo.basicInfo = jieGouBasicInfo;
                //构建所在的楼层
                jieGouOrderInfo.floorLayer = "1";
                if (TranChild.GetComponent<JieGouInfo>())
                {
                    jieGouOrderInfo.goodID = TranChild.GetComponent<JieGouInfo>().goodID;
                }
                ////构件类型，横梁地台或者柱子
                if (TranChild.name.Contains("zhuzi"))
                {
                    jieGouOrderInfo.jiegouType = JieGouType.zhuzi.ToString();
                }
                else if (TranChild.name.Contains("hengliang"))
                {
                    jieGouOrderInfo.jiegouType = JieGouType.hengliang.ToString();
                }
                else if (TranChild.name.Contains("ditai"))
                {
                    jieGouOrderInfo.jiegouType = JieGouType.ditai.ToString();
                }
                ////将构建加入List
                if (!JieGouList.ContainsKey(i.ToString()))
                {
                    JieGouList.Add(i.ToString(), jieGouOrderInfo);
                }
            }
        }
        Dictionary<string, object> jieGouOrderDic = new Dictionary<string, object>();
        jieGouOrderDic.Add("Bujian", JieGouList);
        return JsonMapper.ToJson(jieGouOrderDic);
    }

    /// <summary>  
    /// 创建构件  
    /// </summary>  
    /// <param name="type"></param>  
    /// 
    public static void CreateJieGou(JieGouType type)
    {
        if (EnumList.viewMode != EnumList.ViewType.Plan) return;
        DrawHouseUnit.EndDraw();
        MEventType.gLType = MEventType.GLType.RAY_DIS;
        // Hides the JIEGOU visuals during placement; the end of UpdatePosition, or a cancel in
        // TemUpdate, shows them again.
        MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.JIEGOU, false);
        if (type != JieGouType.hole)
        {
            if (canC)
            {
                tianjia = true;
                CreateBuJian(type.ToString());
            }
        }
        else
        {
            //开窗开洞的情况  
            Singleton<DWManager>.Instance.WallHole();            
        }
    }

    #region 创建构件

    /// <summary>  
    /// 创建构件  
    /// </summary>  
    /// <param name="name"></param>  
    public static GameObject CreateBuJian(string name, bool regain = false)
    {
        // Builds a 1x1x1 box with its pivot at the bottom centre: the collider spans y from 0 to 1
        // and x and z from -0.5 to 0.5, matching the six faces below. With regain false the part
        // then follows the mouse; with regain true it is returned in place with canC reset.
        canC = false;
        // Subscribed only for a new part; parts restored with regain get no Escape or
        // right-click handling.
        if (!regain) InputEvt.updateEvt += TemUpdate;
        obj = new GameObject(name);
        obj.AddComponent<MeshFilter>();
        JieGouInfo info = obj.AddComponent<JieGouInfo>();
        info.guid = ShareFunction.GetGUID() + "&" + name;
        info.goodID = name;
        obj.AddComponent<OpenGLOutLine>().enabled = false;
        BoxCollider bc = obj.AddComponent<BoxCollider>();
        // The faces are put on the JieGou layer, so raycasts against that layer hit the faces and
        // not this root.
        obj.layer = LyMgr.L_IgnoreRaycast;//设置射线无法射到构建  
        bc.size = Vector3.one;
        bc.center = new Vector3(0, 0.5f, 0);
        List<Vector2> points = new List<Vector2> { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        // Top face at height 1 and bottom face at 0. The four sides are built at 0.5, then rotated
        // upright and moved to ±0.5 on x or z. This happens while obj is still at the origin with
        // unit scale, so world and local coordinates agree.
        GameObject go1 = MeshGenerator.T_Plane(points, 1, false, "1", Singleton<MatsUtil>.Instance.StdMat);
        // Renderer.material gives each face its own material instance, so this colour and the
        // tiling below change only that face and leave StdMat untouched.
        go1.GetComponent<MeshRenderer>().material.color = ColorMgr.cubeColor;
        go1.transform.SetParent(obj.transform);
        go1.name = name + obj.transform.childCount;
        go1.layer = LyMgr.L_JieGou;
        go1.AddComponent<ObjectDrag>();
        jieGouDrag = go1.AddComponent<JieGouDrag>();
        Object.Destroy(go1.GetComponent<PolygonInfo>());

        GameObject go2 = MeshGenerator.T_Plane(points, 0, true, "1", Singleton<MatsUtil>.Instance.StdMat);
        go2.GetComponent<MeshRenderer>().material.color = ColorMgr.cubeColor;
        go2.transform.SetParent(obj.transform);
        go2.name = name + obj.transform.childCount;
        go2.layer = LyMgr.L_JieGou;
        go2.AddComponent<ObjectDrag>();
        jieGouDrag = go2.AddComponent<JieGouDrag>();
        Object.Destroy(go2.GetComponent<PolygonInfo>());

        GameObject go3 = MeshGenerator.T_Plane(points, 0.5f, true, "1", Singleton<MatsUtil>.Instance.StdMat);
        go3.GetComponent<MeshRenderer>().material.color = ColorMgr.cubeColor;
        go3.transform.SetParent(obj.transform);
        go3.name = name + obj.transform.childCount;
        go3.layer = LyMgr.L_JieGou;
        go3.transform.rotation = Quaternion.AngleAxis(90, Vector3.right);//转换角度  
        go3.transform.position = new Vector3(0, 0.5f, -0.5f);
        go3.AddComponent<ObjectDrag>();
        jieGouDrag = go3.AddComponent<JieGouDrag>();
        Object.Destroy(go3.GetComponent<PolygonInfo>());

        GameObject go4 = MeshGenerator.T_Plane(points, 0.5f, true, "1", Singleton<MatsUtil>.Instance.StdMat);
        go4.GetComponent<MeshRenderer>().material.color = ColorMgr.cubeColor;
        go4.transform.SetParent(obj.transform);
        go4.name = name + obj.transform.childCount;
        go4.layer = LyMgr.L_JieGou;
        go4.transform.rotation = Quaternion.AngleAxis(-90, Vector3.right);//转换角度  
        go4.transform.position = new Vector3(0, 0.5f, 0.5f);
        go4.AddComponent<ObjectDrag>();
        jieGouDrag = go4.AddComponent<JieGouDrag>();
        Object.Destroy(go4.GetComponent<PolygonInfo>());

        GameObject go5 = MeshGenerator.T_Plane(points, 0.5f, true, "1", Singleton<MatsUtil>.Instance.StdMat);
        go5.GetComponent<MeshRenderer>().material.color = ColorMgr.cubeColor;
        go5.transform.SetParent(obj.transform);
        go5.name = name + obj.transform.childCount;
        go5.layer = LyMgr.L_JieGou;
        go5.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);//转换角度  
        go5.transform.position = new Vector3(0.5f, 0.5f, 0);
        go5.AddComponent<ObjectDrag>();
        jieGouDrag = go5.AddComponent<JieGouDrag>();
        Object.Destroy(go5.GetComponent<PolygonInfo>());

        GameObject go6 = MeshGenerator.T_Plane(points, 0.5f, true, "1", Singleton<MatsUtil>.Instance.StdMat);
        go6.GetComponent<MeshRenderer>().material.color = ColorMgr.cubeColor;
        go6.transform.SetParent(obj.transform);
        go6.name = name + obj.transform.childCount;
        go6.layer = LyMgr.L_JieGou;
        go6.transform.rotation = Quaternion.AngleAxis(-90, Vector3.forward);//转换角度  
        go6.transform.position = new Vector3(-0.5f, 0.5f, 0);
        // Every face gets a JieGouDrag, and the field keeps the last one, on go6, which
        // UpdatePosition uses to select the part.
        jieGouDrag = go6.AddComponent<JieGouDrag>();
        go6.AddComponent<ObjectDrag>();
        Object.Destroy(go6.GetComponent<PolygonInfo>());

        // Sizes the part by scaling the root, which scales all six faces, and sets per-face
        // tiling. zhuzi becomes 1 by WallHeight by 1, ditai 1 by 0.1 by 1.4, and hengliang 0.25 by
        // 0.25 with length 1 along z, which ScaleMgr later stretches. Any other name keeps the
        // unit cube.
        switch (name)
        {
            case "zhuzi":
                go3.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, 3);
                go4.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, 3);
                go5.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, 3);
                go6.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, 3);
                go5.transform.rotation = Quaternion.Euler(90, 0, 90);
                go6.transform.rotation = Quaternion.Euler(90, 0, -90);
                obj.transform.localScale = new Vector3(1, DHConfig.WallHeight, 1);
                break;
            case "ditai":
                go1.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, 2);
                go2.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, 2);
                go3.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, 0.14f);
                go4.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, 0.14f);
                go5.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(0.1f, 1.5f);
                go6.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(0.1f, 1.5f);
                obj.transform.localScale = new Vector3(1f, 0.1f, 1.4f);
                break;
            case "hengliang":
                go1.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(0.2f, 3);
                go2.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(0.2f, 3);
                go3.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(0.2f, 0.2f);
                go4.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(0.2f, 0.2f);
                go5.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(0.2f, 3f);
                go6.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(0.2f, 3f);
                obj.transform.localScale = new Vector3(0.25f, 0.25f, 1);
                break;
            default:
                break;
        }

        // The name is set before parenting, so the index is the count of children already present:
        // with two there, a new part is "zhuzi&2".
        obj.name = name + "&" + JieGouParent.transform.childCount;
        obj.transform.SetParent(JieGouParent.transform);
        obj.tag = "JieGou";
        if (!regain)
        {
            // A provisional value from screen coordinates; UpdatePosition moves the part to the
            // floor point after the end of the frame.
            obj.transform.position = Input.mousePosition;
            obj.GetComponent<OpenGLOutLine>().m_type = true;
            obj.GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE_RAY_INPUT_DRAGPOINT;
            obj.GetComponent<OpenGLOutLine>().CabinetType = StrokeMgr.CabinetType.HOME_DESIGN;
            moveing = true;
            coro = SystemEvt.StartCoroutineCorouDelgate(UpdatePosition());
        }
        else
        {
            canC = true;
            moveing = false;
        }

        if (regain)
        {
            Singleton<DWJieGouShareFunc>.Instance.firstCreateJieG = false;
        }
        else
        {
            Singleton<DWJieGouShareFunc>.Instance.firstCreateJieG = true;
        }
        return obj;
    }

    /// <summary>
    /// Runs every update while a new part is placed. Right-click or Escape cancels unless the
    /// pointer is over UI. DestroyImmediate makes obj equal null at once, so the selection check
    /// below cannot fire after a cancel in the same call. When the selected JieGouDrag object is
    /// obj, it only clears moveing and unsubscribes, which lets UpdatePosition complete the
    /// placement.
    /// </summary>
    public static void TemUpdate()
    {
        if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape))
        {
            // This return also skips the selection check below for that call.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            moveing = false;
            InputEvt.updateEvt -= TemUpdate;
            SystemEvt.StopCoroutineCorouDelgate(coro);
            MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.JIEGOU, true);
            Object.DestroyImmediate(obj);
            canC = true;
        }
        if (JieGouDrag.lastEelecObj == obj && obj != null)
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            moveing = false;
            InputEvt.updateEvt -= TemUpdate;
        }
    }

    private static JieGouDrag jieGouDrag = null;
    private static bool moveing = false;
    /// <summary>
    /// Moves obj under the mouse once per frame, after the frame ends. The loop test comes before
    /// the wait, so the frame in which moveing is cleared still gets one last SetPosition. On exit
    /// it frees canC, selects the part, builds the merge parent, and one frame later shows JIEGOU
    /// again. A cancel stops the coroutine inside the loop, so none of these exit steps run.
    /// </summary>
    private static IEnumerator UpdatePosition()
    {
        while (moveing)
        {
            yield return Message_Deal.IEwaitForEndOfFrame;
            SetPosition(obj, Vector3.zero);
        }
        canC = true;
        jieGouDrag.Selecte();
        MergeDrag.CreateParentTran(EnumList.ClickModeType.JieGou);
        yield return null;
        MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.JIEGOU, true);
        SystemEvt.StopCorouttineAction(UpdatePosition());
    }

    /// <summary>
    /// Casts from the mouse onto the floor layer only; if nothing is hit, the object stays put. The
    /// point is shifted by offset and set to y 0, which puts the part's bottom on the ground plane.
    /// It is then passed to AttachMgr.AttachCtr with a mask of the wall and JieGou layers.
    /// </summary>
    public static void SetPosition(GameObject obj, Vector3 offset)
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << LyMgr.L_FloorLayer))
        {
            var wh = obj.GetComponent<JieGouInfo>().Size;
            var point = hit.point + offset;
            point.y = 0;
            obj.transform.position = point;
            AttachMgr.AttachCtr(obj, 1 << LyMgr.L_WallLayer | 1 << LyMgr.L_JieGou, obj.transform.forward ,true,0.3f);
        }
    }


    /// <summary>  
    /// 伸缩横梁  
    /// </summary>  
    /// <param name="trans"></param>  
    /// <param name="hit"></param>  
    public static void ScaleMgr(Transform trans, RaycastHit hit)
    {
        // Acts only on names containing hengliang, and only while mState is 0. The passed hit is
        // reused as the out value of each cast, so its incoming contents are ignored.
        if (trans.name.Contains("hengliang") &&  mState == 0)//拖拽选中的物体
        {
            Vector3 InitP = Vector3.zero;
            Vector3 EndP = Vector3.zero;
            // Set to z on every call, so the beam is measured along its own forward axis.
            _pingXingAxis = PingXingAxis.z;
            if (_pingXingAxis == PingXingAxis.z)
            {
                // Casts both ways from the pivot to the nearest walls; a miss leaves that end at
                // Vector3.zero, and the beam is then left unchanged.
                if (Physics.Raycast(trans.position, trans.forward, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))//射线检测横梁到墙的距离  
                {
                    InitP = hit.point;
                }
                if (Physics.Raycast(trans.position, -trans.forward, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
                {
                    EndP = hit.point;
                }
            }
            else if (_pingXingAxis == PingXingAxis.x)
            {
                if (Physics.Raycast(trans.position, trans.right, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))//射线检测横梁到墙的距离  
                {
                    InitP = hit.point;
                }
                if (Physics.Raycast(trans.position, -trans.right, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
                {
                    EndP = hit.point;
                }
            }
            if (InitP != Vector3.zero && EndP != Vector3.zero && !OperateTool.mouseOnTool)
            {
                Vector3 fCuboidSize = trans.localScale;//缩放  
                // The beam spans the distance between the two walls and sits halfway: walls hit at
                // z 2 and z -3 give a length of 5 and a centre z of -0.5.
                float url = Vector3.Distance(InitP, EndP);//射线距离  
                Vector3 point = (InitP + EndP) / 2;
                // Lifts the pivot so the top meets the wall height: at a y scale of 0.25 the
                // collider is 0.25 tall, so a wall height of 2.8 puts the pivot at 2.55.
                point.y = DHConfig.WallHeight - trans.GetComponent<BoxCollider>().bounds.size.y;
                trans.localScale = new Vector3(fCuboidSize.x, fCuboidSize.y, url);//缩放  
                trans.position = point;
                OperateTool.UpdateTool(trans);

                if (JieGouDrag.lastEelecObj != null
                    && JieGouDrag.lastEelecObj.name.Contains("hengliang") &&
                    EnumList.viewMode == EnumList.ViewType.Plan
                    && !ShareFunction.CursorOnGUI
                    && ModelAttribute_Struc.runingEnd == ModelAttribute_Struc.RuningEnd.End)//带有横梁的属性  
                {
                    // GetModelSize runs in Scale mode; the mode then returns to Slider for later
                    // calls.
                    ModelAttribute_Struc.useFunc = ModelAttribute_Struc.UseFunc.Scale;
                    ModelAttribute_Struc.GetModelSize(EnumList.AttrNameType.struct_hengliang);
                    ModelAttribute_Struc.useFunc = ModelAttribute_Struc.UseFunc.Slider;
                }
            }
        }
    }

    public static int mState = 0;//1表示鼠标按下 图片方向改变 0表示抬起后图片恢复 默认是0  
    public static Transform mTrans;
    /// <summary>  
    /// 角度操作柄控制方向  
    /// </summary>  
    /// <param name="terrian"></param>  
    public static void mRoation(Transform terrian)
    {
        // Acts only while mTrans is the handle named "rotation". GL.Vertex at the end draws only
        // between a GL.Begin and GL.End, and this method calls neither.
        if (mTrans != null && mTrans.name == "rotation")
        {
            if ((EnumList.viewMode == EnumList.ViewType.Plan || EnumList.viewMode == EnumList.ViewType.Top) && mTrans.parent.gameObject.activeSelf)
            {
                Vector3 _sp = Vector3.zero;
                Vector3 _ep = Vector3.zero;
                if (JieGouDrag.lastEelecObj)
                {
                    var trans = JieGouDrag.lastEelecObj;
                    if (mState == 1)
                    {
                        _sp = mTrans.position;
                        // The handle lives in UI space, so its position goes to screen through the
                        // UI camera, back to world through the main camera at depth 100, and is
                        // then set to the part's height.
                        _sp = RectTransformUtility.WorldToScreenPoint(GameObject.Find("UIRoot").transform.Find("UI Camera").GetComponent<Camera>(), _sp);
                        _sp = Camera.main.ScreenToWorldPoint(new Vector3(_sp.x, _sp.y, 100));
                        _sp.y = trans.transform.position.y;
                        trans.transform.LookAt(_sp);
                        var eaular = trans.transform.eulerAngles;
                        // LookAt points the part's +z at the handle; taking 90 off the yaw points
                        // +x there instead and drops any pitch or roll. A handle due east gives
                        // yaw 90 after LookAt and 0 here.
                        trans.transform.eulerAngles = new Vector3(0, eaular.y - 90, 0);
                        _sp = terrian.InverseTransformPoint(_sp);
                    }
                    else
                    {
                        // When the handle is not held, it is parked at the collider's top, five
                        // half-widths out along local x, and mapped to screen and then to UI
                        // coordinates.
                        var _scale = trans.GetComponent<BoxCollider>().center;
                        var boxSize = trans.GetComponent<BoxCollider>().size / 2;
                        _sp = new Vector3(_scale.x + 5 * boxSize.x, _scale.y + boxSize.y, _scale.z);
                        _ep = new Vector3(_scale.x + boxSize.z, _scale.y + boxSize.y, _scale.z);
                        mTrans.localPosition = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(trans.transform.TransformPoint(_sp)));
                    }
                    GL.Color(Color.blue);
                    GL.Vertex(_sp);
                    GL.Vertex(_ep);//直线  
                }
            }
        }
    }
    #endregion
}
