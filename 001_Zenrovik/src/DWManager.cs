/*
 * Places door, window and wall-hole items on the walls of a 2D floor plan and restores them from
 * saved data. CreateDW builds an empty parent object, puts a placeholder prefab under it and adds
 * a DWinfo component. A new item then follows the cursor through the FixDW coroutine, which calls
 * Attath every frame to snap it onto a nearby wall edge. A restored item is instead placed and
 * snapped once at its saved point. The textured model arrives later through DownAssetController;
 * InitDWModel puts it under the same parent and reapplies the saved size, rotation and height. The
 * static dwObjs set is what SaveData, UI_Visible, NewAttch and SureAttch iterate, and Info carries
 * saved values as strings between storage and restore.
 */
using AnalyticGeometry2D;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Plain pair of plan endpoints; Attath stores one in DWinfo.segment2D from the two points
/// ChangeRange returns around the foot point, or stores null when it returns none.
/// </summary>
public class Segment2D
{
    public Vector2 startP;
    public Vector2 endP;
    public Segment2D(Vector2 v1, Vector2 v2)
    {
        startP = v1;
        endP = v2;
    }
}

/// <summary>
/// 门窗组件 添加到对应2d模具上（门窗洞）
/// </summary>
public class DWManager : Singleton<DWManager>
{
    /// <summary>
    /// 门窗父物体
    /// </summary>
    private Transform dwParent;
    /// <summary>
    /// Static, so it is shared by every DWManager; CreateDW also uses its Count as the numeric
    /// suffix of each new parent's name.
    /// </summary>
    public static HashSet<DWinfo> dwObjs = new HashSet<DWinfo>();
    /// <summary>
    /// Parent object of the item most recently created; TemUpdate destroys the DWinfo on its first
    /// child when placement is cancelled, and ClearAllEdgesDw sets it to null.
    /// </summary>
    public GameObject currDwObj;
    /// <summary>
    /// Set by FixDW each frame: false while the hit point stays within 0.01 of where the button was
    /// first pressed, true otherwise; only a true value lets the end of FixDW commit or discard the
    /// item.
    /// </summary>
    public bool drag;
    /// <summary>
    /// Edge the item touched on the previous FixDW frame, so CalcHole can be given both the old and
    /// the new edge.
    /// </summary>
    private DHEdge lastEdge;
    /// <summary>
    /// Command holding the item's state before a move; FixDW passes it as the prior state of the
    /// command it pushes when the move ends.
    /// </summary>
    public DWCommand upState;
    private Point footP;
    /// <summary>
    /// True while a newly created item follows the cursor without the button held; StopMoveDwUi
    /// clears it.
    /// </summary>
    private bool moveing = false;
    //门窗出墙距离
    private float dwDisWall = 1.1f;
    //门窗吸附距离
    private float attachDis = 0.4f;
    /// <summary>
    /// Built on first use under CreateHouse's root; Unity's null check also rebuilds it if the
    /// object was destroyed.
    /// </summary>
    public Transform DwParent
    {
        get
        {
            if (dwParent == null)
            {
                dwParent = new GameObject("Door&Window").transform;
                dwParent.SetParent(CreateHouse.Instance.Root);
            }
            return dwParent;
        }
    }
    /// <summary>
    /// 设定当前点击的是"单开门"
    /// </summary>
    /// <param name="data">BaseEventData</param>
    public void DanKdoor(BaseEventData data)
    {
        // Every palette handler ignores its event data and passes a prefab name under
        // Resources/DoorWindow plus a goods ID; DefaultHeight maps the same prefab name to the
        // starting height.
        CreateDW("dkm", "10I1Q9F79SDW");
    }
    /// <summary>
    /// 设定当前点击的是"双开门"
    /// </summary>
    /// <param name="data">BaseEventData</param>
    public void ShuangKdoor(BaseEventData data)
    {
        CreateDW("skm", "HJJ7CCGTGGZ6");
    }
    /// <summary>
    /// 设定当前点击的是"推拉门"
    /// </summary>
    /// <param name="data">BaseEventData</param>
    public void TuiLadoor(BaseEventData data)
    {
        CreateDW("ym", "GVPYHC0XB33P");
    }

    /// <summary>
    /// 设定当前点击的是"矩形窗"
    /// </summary>
    /// <param name="data">BaseEventData</param>
    public void RectWindow(BaseEventData data)
    {
        CreateDW("nw", "F1WDL5UQUC1A");
    }
    /// <summary>
    /// 设定当前点击的是"落地窗"
    /// </summary>
    /// <param name="data">BaseEventData</param>
    public void LuoDiWindow(BaseEventData data)
    {
        CreateDW("ld", "JF17LANETDBD");
    }
    /// <summary>
    /// 设定当前点击的是"飘窗"
    /// </summary>
    /// <param name="data">BaseEventData</param>
    public void PiaoWindow(BaseEventData data)
    {
        CreateDW("pw", "QZB91HKIU8I7");
    }
    /// <summary>
    /// 设定当前点击的是"墙面洞"
    /// </summary>
    public void WallHole()
    {
        // In restore mode, a name containing wallHole goes to RegainWallHole instead of
        // DownLoadObj.
        CreateDW("wallHole", "0");
    }
    public void CreateDW(string name0, string goodID, Info regainDW = null, bool regain = false)
    {
        // Stops any wall drawing and switches to the 2D view before the item is built, because
        // placement relies on mouse hits against the plan.
        DrawHouseUnit.EndDraw();
        if (EnumList.viewMode != EnumList.ViewType.TwoD)
        {
            ViewState.OnViewState(EnumList.ViewType.TwoD);
        }
        // The name joins the goods ID and the current dwObjs count with '-', for example "X-3"
        // when three items are in the set.
        currDwObj = new GameObject(goodID + "-" + dwObjs.Count);
        currDwObj.transform.SetParent(DwParent);
        // Moves the new parent far from the plan so nothing shows at the origin before Attath or
        // the restore path positions it.
        currDwObj.transform.Translate(-1000, 0, 1000);
        Transform model = Object.Instantiate(Resources.Load<GameObject>("DoorWindow/" + name0)).transform;
        model.SetParent(currDwObj.transform, false);
        // Lifts the placeholder by wall height plus dwDisWall, 1.1, inside its parent.
        model.Translate(0, DHConfig.WallHeight + dwDisWall, 0);
        DWinfo dwInfo = model.gameObject.AddComponent<DWinfo>().Init(name0, goodID, DefaultHeight(name0), currDwObj.name);
        // guid is a fresh GUID and the goods ID joined by '&'.
        dwInfo.guid = ShareFunction.GetGUID() + "&" + goodID;
        dwInfo.gameObject.AddComponent<DWUiSelecteDrag>().Init(dwInfo);
        if (!regain)
        {
            // FixDW tests moveing in its loop condition, so it is set before the coroutine starts;
            // the model download runs alongside the drag, and TemUpdate handles cancel or the
            // placing click.
            moveing = true;
            SystemEvt.StartCoroutineAction(FixDW(dwInfo, true));
            DownLoadObj(goodID, currDwObj.transform, dwInfo);
            InputEvt.updateEvt += TemUpdate;
        }
        else
        {
            // Saved x and z strings become a plan point; the parent is put there at floor level
            // and Attath tries to snap it to a wall within attachDis.
            Point p = new Point(float.Parse(regainDW.x), float.Parse(regainDW.z));
            currDwObj.transform.position = new Vector3(p.x, 0, p.y);
            DHEdge tmpDHEdge = Attath(dwInfo, p);
            if (tmpDHEdge != null)
            {
                dwInfo.curAttach = tmpDHEdge;
                // Wall holes have no downloaded model, so their size and saved state are applied
                // right away.
                if (name0.Contains("wallHole"))
                {
                    UIWaitFor.m_currNum++;
                    RegainWallHole(dwInfo, regainDW);
                }
                else
                {
                    DownLoadObj(goodID, currDwObj.transform, dwInfo, regainDW);
                }
            }
            else
            {
                // No wall lies near the saved point, so the restored item is destroyed rather than
                // left loose on the floor.
                dwInfo._Destroy();
            }
        }
    }

    /// <summary>
    /// 下载门窗
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="parTrans"></param>
    /// <param name="dwinfo"></param>
    void DownLoadObj(string ID, Transform parTrans, DWinfo dwinfo, Info regainDW = null)
    {
        // Packs the parent, the DWinfo and the saved Info into the same DWRegainInfo type that
        // InitDWModel.RestoreModel casts back.
        DWRegainInfo dwRegainInfo = new DWRegainInfo(parTrans, dwinfo, regainDW);
        DownAssetController.Instance.LoadGood(ID, false, dwRegainInfo);
    }

    /// <summary>
    ///  修正门窗位置跟随鼠标
    /// </summary>
    /// <param name="dwinfo">门窗信息</param>
    /// <param name="firstDrg">是否第一次点击</param>
    /// <param name="offset">相对于鼠标偏移</param>
    /// <returns></returns>
    public IEnumerator FixDW(DWinfo dwInfo, bool firstDrg, Point offset = null)
    {
        // Coroutine that moves the item with the cursor once per frame. After the loop, it either
        // keeps the item on its wall and pushes an undo command, or destroys it.
        if (dwInfo == null)
        {
            yield break;
        }
        // Records where the left button was pressed; if it is not held when the coroutine starts,
        // firstHitPos stays null and every later hit counts as a drag.
        Point firstHitPos = null;
        RaycastHit hit;
        if (Input.GetMouseButton(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
        {
            firstHitPos = new Point(hit.point.x, hit.point.z);
        }
        DWCommandData dataCurr = null;
        // For an item already placed, the before-move snapshot is taken now; for a new item it is
        // taken on the dragged frames inside the loop.
        if (!firstDrg)
        {
            dataCurr = new DWCommandData(dwInfo, false, EnumList.ViewType.TwoD);
            upState = new DWCommand(dataCurr, null);
        }
        bool holeSucsess = true;//凿洞成功
        // Runs while a new item follows the cursor, then, once StopMoveDwUi clears moveing, for as
        // long as the left button stays held. A new item therefore stays under the cursor until
        // the placing click is released.
        while (moveing || (!moveing && Input.GetMouseButton(0)))
        {
            // Waits out camera animation; freezeCam is set on every pass and is not cleared here.
            while (Cam.InAnimation)
            {
                yield return new WaitForEndOfFrame();
            }
            Cam.freezeCam = true;
            yield return new WaitForEndOfFrame();
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
            {
                // The 0.01 threshold is measured in world x and z, so tiny jitter after a click is
                // not treated as a drag.
                if (firstHitPos != null && firstHitPos.Distance(hit.point.x, hit.point.z) < 0.01f)
                {
                    drag = false;
                }
                else
                {
                    drag = true;
                }
                if (drag && dwInfo)
                {
                    // With firstDrg true, a new snapshot replaces upState on each dragged frame.
                    if (firstDrg)
                    {
                        dataCurr = new DWCommandData(dwInfo, true, EnumList.ViewType.TwoD);
                        upState = new DWCommand(dataCurr, null);
                    }
                    Point p1;
                    // The offset keeps the gap between the cursor and the item's anchor that
                    // existed when an existing item was grabbed.
                    if (offset == null)
                    {
                        p1 = new Point(hit.point.x, hit.point.z);
                    }
                    else
                    {
                        p1 = new Point(hit.point.x + offset.x, hit.point.z + offset.y);
                    }
                    DHEdge tmpDHEdge = Attath(dwInfo, p1);
                    // Already on a wall last frame: CalcHole gets the previous edge and the
                    // current one, which may be null when the item leaves the wall.
                    if (lastEdge != null)//贴墙成功
                    {
                        holeSucsess = false;
                        holeSucsess = dwInfo.CalcHole(lastEdge, tmpDHEdge);//凿洞 成功为true
                    }
                    else
                    {
                        // Newly reaching a wall: the item first takes that wall's width, then
                        // CalcHole gets the same edge twice.
                        if (tmpDHEdge != null)
                        {
                            dwInfo.SetWidth(tmpDHEdge);
                            lastEdge = tmpDHEdge;
                            holeSucsess = dwInfo.CalcHole(lastEdge, tmpDHEdge);
                        }
                        else
                        {
                            // Not on any wall: rotation resets to zero so the item lies unrotated
                            // while it floats.
                            if (dwInfo.transform.parent.localRotation != Quaternion.Euler(Vector3.zero))
                            {
                                dwInfo.transform.parent.localRotation = Quaternion.Euler(Vector3.zero);
                            }
                        }
                    }
                    lastEdge = tmpDHEdge;
                }
            }
        }
        // Nothing is committed for a plain click without movement. After a drag that ends off a
        // wall or with a failed hole, a placed item gets a command with upState as prior state and
        // is then destroyed; a new item is just destroyed.
        if (drag)
        {
            if (lastEdge == null || !holeSucsess)
            {
                if (!firstDrg)
                {
                    CollectCommandManager.ForwardCommand(new DWCommand(new DWCommandData(dwInfo, true, EnumList.ViewType.TwoD), upState));
                }
                if (dwInfo)
                {
                    dwInfo._Destroy();
                }
            }
            else if (lastEdge != null)
            {
                CollectCommandManager.ForwardCommand(new DWCommand(new DWCommandData(dwInfo, false, EnumList.ViewType.TwoD), upState));
            }
        }
        // Reset so the next FixDW or click does not see a stale drag flag.
        drag = false;
    }
    /// <summary>
    /// 判断是否可以贴墙 1、距离 2、方向
    /// </summary>
    /// <param name="dw"></param>
    /// <param name="dwPos"></param>
    /// <returns></returns>
    public DHEdge Attath(DWinfo dwInfo, Point p)
    {
        // Returns the first edge in allEdges order that passes both tests, or null. On a match it
        // moves the item onto the wall; with no match it puts the item on the floor at p.
        if (dwInfo == null)
        {
            return null;
        }
        // Abs allows a signed distance on either side of the edge; the range is attachDis, 0.4.
        foreach (var hqEdgesValue in DrawHouseUnit.Instance.allEdges)
        {
            //1、选择最近的边
            if (Mathf.Abs(hqEdgesValue.Value.DisToPoint(p)) < attachDis)
            {
                //2、获取垂足
                Point footPoint = hqEdgesValue.Value.FootPoint(p);
                //3、获取方向是否正相反
                if (hqEdgesValue.Value.CrossProductDot(footPoint) < -0.99f)
                {
                    // Rotation changes only when the edge differs from curAttach, so sliding along
                    // the same wall keeps any extra rotation.
                    if (dwInfo.curAttach == null || (dwInfo.curAttach != null && (!dwInfo.curAttach.Equals(hqEdgesValue.Value))))
                    {
                        //只在吸附时更改方向
                        if (dwInfo.name.Contains("pw"))//飘窗旋转角度不一样
                        {
                            // The angle is measured from the edge direction to the x axis. For an
                            // edge from (0,0) to (0,2), SignedAngle((0,2), right) is -90, so the y
                            // rotation is -90; a bay window gets -270.
                            dwInfo.transform.parent.localRotation = Quaternion.Euler(0f, Vector2.SignedAngle(new Vector2(hqEdgesValue.Value.p2.x - hqEdgesValue.Value.p1.x, hqEdgesValue.Value.p2.y - hqEdgesValue.Value.p1.y), Vector2.right) - 180f, 0f);
                        }
                        else
                        {
                            dwInfo.transform.parent.localRotation = Quaternion.Euler(0f, Vector2.SignedAngle(new Vector2(hqEdgesValue.Value.p2.x - hqEdgesValue.Value.p1.x, hqEdgesValue.Value.p2.y - hqEdgesValue.Value.p1.y), Vector2.right), 0f);
                        }
                        // DWinfo's own rotY is added on top of the edge angle.
                        dwInfo.transform.parent.eulerAngles = new Vector3(0, dwInfo.transform.parent.eulerAngles.y + dwInfo.rotY, 0);
                    }
                    // The parent sits on the foot point at the item's heightFromGround, while
                    // attachPoint keeps the foot point at wall height for NewAttch.
                    dwInfo.transform.parent.position = new Vector3(footPoint.x, dwInfo.heightFromGround, footPoint.y);
                    DHEdge dhEdge = hqEdgesValue.Value as DHEdge;
                    dwInfo.curAttach = dhEdge;
                    dwInfo.attachPoint = new Vector3(footPoint.x, DHConfig.WallHeight, footPoint.y);
                    // dwinfo 2d地板线段计算
                    Vector2[] finalPos = dwInfo.ChangeRange(footPoint);
                    // A null range clears segment2D so a stale segment is not kept.
                    if (finalPos != null)
                    {
                        dwInfo.segment2D = new Segment2D(finalPos[0], finalPos[1]);
                    }
                    else
                    {
                        dwInfo.segment2D = null;
                    }
                    return dwInfo.curAttach;
                }
            }
        }
        // Detaching clears the attachment and attachPoint and restores the original colour of the
        // second material, which requires at least two materials on the renderer.
        dwInfo.curAttach = null;
        dwInfo.attachPoint = Vector3.zero;
        dwInfo.meshRenderer.materials[1].color = dwInfo.oriCol;
        dwInfo.transform.parent.position = new Vector3(p.x, 0, p.y);
        return null;
    }
    /// <summary>
    /// 停止拖动门窗
    /// </summary>
    public void StopMoveDwUi()
    {
        // Ends following mode and unsubscribes TemUpdate; FixDW then continues only while the left
        // button is held.
        moveing = false;
        InputEvt.updateEvt -= TemUpdate;
    }
    /// <summary>
    /// 按下ESC或鼠标右键，销毁点击创建的DWUI及正在创建的门窗
    /// </summary>
    private void TemUpdate()
    {
        // Right click or Escape cancels placement: following stops, the download stops, and the
        // DWinfo on the current parent's first child is destroyed.
        if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape))
        {
            // Presses over UI are ignored so palette clicks neither cancel nor place the item.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            StopMoveDwUi();
            DownAssetController.Instance.StopDown();
            DWinfo dwInfo = currDwObj.transform.GetChild(0).GetComponent<DWinfo>();
            if (dwInfo)
            {
                dwInfo._Destroy();
            }
        }
        // Any left press or release outside UI ends following mode; FixDW then keeps moving the
        // item until the button is up.
        if (WaitMouseDwon())
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            StopMoveDwUi();
        }
    }
    /// <summary>
    /// 等待鼠标点击
    /// </summary>
    private bool WaitMouseDwon()
    {
        // True only on the frame the left button goes down or up, not while it is held.
        return Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0);
    }
    /// <summary>
    /// 获取门窗的默认高度
    /// </summary>
    public float DefaultHeight(string name0)
    {
        // Height above the floor passed to DWinfo.Init: 0.4 for nw, 0.5 for pw, 0.01 for the doors
        // and wall hole, and 0 for any other name.
        switch (name0)
        {
            case "nw":
                return 0.4f;
            case "pw":
                return 0.5f;
            case "skm":
                return 0.01f;
            case "dkm":
                return 0.01f;
            case "ld":
                return 0.01f;
            case "ym":
                return 0.01f;
            case "wallHole":
                return 0.01f;
        }
        return 0;
    }
    public void UI_Visible(bool b)
    {
        // For each item, parent children tagged DH_UI are shown when b is true and every other
        // child is hidden; false does the reverse.
        foreach (var dwObj in dwObjs)
        {
            for (int i = 0; i < dwObj.transform.parent.childCount; i++)
            {
                GameObject obj = dwObj.transform.parent.GetChild(i).gameObject;
                if (obj.CompareTag("DH_UI"))
                {
                    obj.SetActive(b);
                }
                else
                {
                    obj.SetActive(!b);
                }
            }
        }
    }

    /// <summary>
    /// 保存门窗数据至服务器
    /// </summary>
    public static void SaveData()
    {
        // 保存门窗
        if (dwObjs.Count == 0)
        {
            // With no items, nothing is added to the upload list.
            return;
        }
        foreach (var item in dwObjs)
        {
            // Each item gets its own one-entry multipleModels list holding position with y zeroed,
            // y rotation only, and scale with y zeroed.
            List<SingleModelInfo> mModels = new List<SingleModelInfo>();
        SingleModelInfo singleInfoData = new SingleModelInfo
        {
            Position = GoodsInfo.GetDic(new Vector3(item.transform.parent.position.x, 0, item.transform.parent.position.z)),
            Rotation = GoodsInfo.GetDic(new Vector3(0, item.transform.parent.eulerAngles.y, 0)),
            Scale = GoodsInfo.GetDic(new Vector3(item.transform.parent.localScale.x, 0, item.transform.parent.localScale.z))
        };
        mModels.Add(singleInfoData);
        // Info(JsonData) reads back Layer, goods_id, height, halfLentgh, heightFG and the first
        // multipleModels entry; the other keys are fixed values or null.
        Dictionary<string, object> tmpOneDic = new Dictionary<string, object>
        {
            { "isDW", "true" },
            { "good_name", item.name.ToString() },
            { "goods_id", item.goodID.ToString() },
            { "num", null },
            { "typeId", "1" },
            { "categoryId", null },
            { "brandName", null },
            { "brandId", null },
            { "Layer", item.name0.ToString() },
            { "roomName", "未命名" },
            { "roomId", "qazxswed" },
            { "multipleModels", mModels },
            {
                "heightFG",item.heightFromGround.ToString()
            },
            {
                "height",item.Height.ToString()
            },
            {
                "halfLentgh", item.HalfLentgh.ToString()
            },
            { "currentFace", null },
            { "size", null },
            { "qiangID", null },
            { "groupid", null },
            { "floorTexIndex", null },
            { "floorTexTiledType", null },
            { "shaderType", null },
            { "otherInfo", null }
        };
        // Appends to OrderMgr.upload; nothing is cleared here, so repeated calls add the items
        // again.
        OrderMgr.upload.Add(tmpOneDic);
        }
    }
    public void RestoreDW(List<Info> infos)
    {
        // Each entry restores on its own: it snaps to a wall or is destroyed.
        for (int i = 0; i < infos.Count; i++)
        {
            CreateDW(infos[i].name0, infos[i].goodID, infos[i], true);
        }
    }
    #region 还原门窗的宽高、角度等
    /// <summary>
    /// 还原门窗的宽高、角度等
    /// </summary>
    /// <param name="dwinfo"></param>
    /// <param name="regainDW"></param>
    public void RegainWallHole(DWinfo dwinfo, Info regainDW)
    {
        // A wall hole has no downloaded model, so its size comes from the holeFrame's BoxCollider;
        // the steps mirror InitCreateSuccess except for SetHeightDoor.
        Vector3 size = dwinfo.holeFrame.GetComponent<BoxCollider>().size;
        //设置门的高度
        dwinfo.SetHeight(size.y);
        dwinfo.InitLength(size.x);
        if (regainDW != null)
        {
            //吸附墙体
            if (dwinfo.curAttach != null)
            {
                dwinfo.SetWidth(dwinfo.curAttach);
            }
            else
            {
                // When called from CreateDW, curAttach is already set, so this retry is used only
                // by callers that pass an unattached item.
                DHEdge tmpDHEdge = DWManager.Instance.Attath(dwinfo, new Point(dwinfo.transform.parent.position.x, dwinfo.transform.parent.position.z));
                dwinfo.curAttach = tmpDHEdge;
                if (dwinfo.curAttach != null)
                {
                    dwinfo.SetWidth(dwinfo.curAttach);
                }
            }
            // Saved rotation and scale override what Attath set from the edge.
            if (regainDW.rotY != null)
            {
                //计算角度
                dwinfo.transform.parent.eulerAngles = new Vector3(0, float.Parse(regainDW.rotY), 0);
            }
            if (regainDW.scaleX != null && regainDW.scaleZ != null)
            {
                dwinfo.transform.parent.localScale = new Vector3(float.Parse(regainDW.scaleX), 1, float.Parse(regainDW.scaleZ));
            }
            // The stored value is half the length, so "1.2" gives SetLength(2.4).
            dwinfo.SetLength(float.Parse(regainDW.halfLentgh) * 2f);
            if (float.Parse(regainDW.heightFG) - 0.02f < 0)
            {
                dwinfo.SetPos(float.Parse(regainDW.heightFG), regainDW.name0);
            }
            else
            {
                dwinfo.SetPos(float.Parse(regainDW.heightFG), regainDW.name0);
            }
        }
        // The hole is cut against the same edge twice, as for a newly attached item.
        if (dwinfo.curAttach != null)
        {
            dwinfo.CalcHole(dwinfo.curAttach, dwinfo.curAttach);
        }
    }
    #endregion

    public void NewAttch()
    {
        // Reattaches items after walls change, keeping each one's absolute attach point; edge
        // lists are cleared first so CalcHole starts from empty lists.
        ClearAllEdgesDw();
        // Destruction waits until the foreach over dwObjs ends, so no item is destroyed during
        // enumeration.
        List<DWinfo> deleteList = new List<DWinfo>();
        foreach (var dwinfo in dwObjs)
        {
            // Items that were never attached are skipped and kept as they are.
            if (dwinfo.curAttach != null)
            {
                DHPoint p1 = new DHPoint(dwinfo.attachPoint.x, dwinfo.attachPoint.z);
                DHEdge tmpDHEdge = DWManager.Instance.Attath(dwinfo, p1);
                if (tmpDHEdge != null)
                {
                    dwinfo.curAttach = tmpDHEdge;
                    dwinfo.attachPoint = new Vector3(p1.x, DHConfig.WallHeight, p1.y);
                }
                else
                {
                    // The wall at the old point is gone or moved beyond 0.4, so the item is marked
                    // for removal.
                    deleteList.Add(dwinfo);
                    continue;
                }
                dwinfo.SetWidth(dwinfo.curAttach);
                dwinfo.CalcHole(dwinfo.curAttach, dwinfo.curAttach);
            }
        }
        for (int i = 0; i < deleteList.Count; i++)
        {
            deleteList[i]._Destroy();
        }
    }
    private void ClearAllEdgesDw()
    {
        // Empties every edge's dws list and forgets currDwObj, so the current parent is dropped
        // before items are reattached.
        foreach (var item in DrawHouseUnit.Instance.allEdges)
        {
            DHEdge dh = (DHEdge)item.Value;
            dh.dws.Clear();
        }
        currDwObj = null;
    }

    public void SureAttch()
    {
        // Reattaches items keeping their relative place along the wall rather than their absolute
        // point, as NewAttch does.
        ClearAllEdgesDw();
        List<DWinfo> deleteList = new List<DWinfo>();
        foreach (var dwinfo in dwObjs)
        {
            DHEdge dh = null;
            if (dwinfo.curAttach != null)
            {
                foreach (var item in DrawHouseUnit.Instance.allEdges)
                {
                    DHEdge dh1 = (DHEdge)item.Value;
                    if (dh1.Equals(dwinfo.curAttach))
                    {
                        dh = dh1;
                        break;
                    }
                }
            }
            // If no edge equals curAttach, the item falls back to the edge whose second wall
            // object is named attchDHEdgeName.
            if (dh == null)
            {
                foreach (var item in DrawHouseUnit.Instance.allEdges)
                {
                    DHEdge dh1 = (DHEdge)item.Value;
                    if (dh1.wallEdges[1].instanceObj.name == dwinfo.attchDHEdgeName)
                    {
                        dh = dh1;
                        break;
                    }
                }
            }

            // With no matching edge by either test, the item is removed.
            if (dh == null)
            {
                deleteList.Add(dwinfo);
                continue;
            }

            // Target point is p1 plus the edge direction times the edge length times ratio; an
            // edge from (0,0) to (4,0) with ratio 0.25 gives (1,0).
            Vector2 tmpOriVec = new Vector2(dh.p2.x, dh.p2.y) - new Vector2(dh.p1.x, dh.p1.y);
            tmpOriVec.Normalize();
            Vector2 NeedVec = tmpOriVec * Point.Distance(dh.p1, dh.p2) * dwinfo.ratio;
            Vector2 FinalVec = new Vector2(dh.p1.x, dh.p1.y) + NeedVec;
            DHPoint p1 = new DHPoint(FinalVec.x, FinalVec.y);
            DHEdge tmpDHEdge = DWManager.Instance.Attath(dwinfo, p1);
            if (tmpDHEdge != null)
            {
                dwinfo.curAttach = tmpDHEdge;
                dwinfo.attachPoint = new Vector3(p1.x, DHConfig.WallHeight, p1.y);
            }
            else
            {
                deleteList.Add(dwinfo);
                continue;
            }
            dwinfo.SetWidth(dwinfo.curAttach);
            dwinfo.CalcHole(dwinfo.curAttach, dwinfo.curAttach);
        }
        for (int i = 0; i < deleteList.Count; i++)
        {
            deleteList[i]._Destroy();
        }
    }
}


/// <summary>
/// 下载门窗的回调
/// </summary>
public class InitDWModel : BaseInitGood
{
    /// <summary>
    /// Set only by RestoreModel; if InitCreateSuccess runs without it, dwinfo is null and the
    /// downloaded object is destroyed.
    /// </summary>
    Transform parTrans;
    DWinfo dwinfo;
    Info regainDW;
    /// <summary>
    /// 初始化 成功
    /// </summary>
    /// <param name="_obj"></param>
    /// <param name="json"></param>
    /// <returns></returns>
    public override IEnumerator InitCreateSuccess(object _obj, LitJson.JsonData json)
    {
        GameObject obj = _obj as GameObject;
        // Steps the texture iterator by hand, one step per frame, and takes its last Current as
        // the texture.
        IEnumerator Iter = DownTextures.GetTextur(((json["data"]["img"]) as LitJson.JsonData).ToString());
        while (Iter.MoveNext())
        {
            yield return new WaitForEndOfFrame();
        }
        Texture2D tex = Iter.Current as Texture2D;
        SystemEvt.StopCorouttineAction(Iter);
        // Checked after the texture wait; Unity's null check also covers a DWinfo destroyed during
        // the download, such as a cancelled placement.
        if (dwinfo == null)
        {
            Object.Destroy(obj);
            yield break;
        }
        dwinfo.tex = tex;
        dwinfo.json = json["data"];
        //所得到的obj为预制体克隆的 不需要在实例化对象
        if (obj)
        {
            if (parTrans != null)
            {
                ShareFunction.SetLayer(obj, LyMgr.L_Jiaju_wall);
                obj = AxisConversion.ResetCenterPosition(obj, layerType);
                // The MeshCollider is removed but the BoxCollider stays, since its size is read
                // below.
                MeshCollider meshc = obj.GetComponent<MeshCollider>();
                if (meshc)
                {
                    Object.Destroy(meshc);
                }
                obj.transform.SetParent(parTrans, false);
                obj.transform.localPosition = Vector3.zero;
                // Zero local position plus the parent's world rotation lines the model up with the
                // snapped parent.
                obj.transform.eulerAngles = parTrans.eulerAngles;
                obj.name = ShareFunction.GetGUID() + "&" + parTrans.name;
                obj.tag = "model";
                obj.layer = LyMgr.L_Jiaju_wall;
                dwinfo.dwOBJ = obj;
                // Height is scaled by the model's local y scale; length is passed unscaled to
                // InitLength.
                Vector3 size = obj.GetComponent<BoxCollider>().size;
                //设置门的高度
                dwinfo.SetHeight(size.y * obj.transform.localScale.y);
                dwinfo.InitLength(size.x);
                if (regainDW != null)
                {
                    //吸附墙体
                    if (dwinfo.curAttach != null)
                    {
                        dwinfo.SetWidth(dwinfo.curAttach);
                    }
                    else
                    {
                        DHEdge tmpDHEdge = DWManager.Instance.Attath(dwinfo, new Point(parTrans.position.x, parTrans.position.z));
                        dwinfo.curAttach = tmpDHEdge;
                        if (dwinfo.curAttach != null)
                        {
                            dwinfo.SetWidth(dwinfo.curAttach);
                        }
                    }
                    if (regainDW.rotY != null)
                    {
                        //计算角度
                        parTrans.eulerAngles = new Vector3(0, float.Parse(regainDW.rotY), 0);
                    }
                    if (regainDW.scaleX != null && regainDW.scaleZ != null)
                    {
                        parTrans.localScale = new Vector3(float.Parse(regainDW.scaleX), 1, float.Parse(regainDW.scaleZ));
                    }
                    dwinfo.SetLength(float.Parse(regainDW.halfLentgh) * 2f);
                    // Instantiated objects carry Unity's "(Clone)" suffix, so the name matches the
                    // placeholder CreateDW created.
                    dwinfo.SetHeightDoor(float.Parse(regainDW.height), regainDW.name0 + "(Clone)");
                    if (float.Parse(regainDW.heightFG) - 0.02f < 0)
                    {
                        dwinfo.SetPos(float.Parse(regainDW.heightFG), regainDW.name0);
                    }
                    else
                    {
                        dwinfo.SetPos(float.Parse(regainDW.heightFG), regainDW.name0);
                    }
                }
                if (dwinfo.curAttach != null)
                {
                    dwinfo.CalcHole(dwinfo.curAttach, dwinfo.curAttach);
                }

                OpenGLOutLine outline = obj.AddComponent<OpenGLOutLine>();
                outline.enabled = false;
                DWModelOnClick clickOnObj = obj.AddComponent<DWModelOnClick>();
                clickOnObj.dwinfo = dwinfo;
                clickOnObj.openGLOutLine = outline;
                // The model is hidden in the TwoD and ThreeD view modes and shown in any other.
                if (EnumList.viewMode == EnumList.ViewType.TwoD || EnumList.viewMode == EnumList.ViewType.ThreeD)
                {
                    obj.SetActive(false);
                }
                else
                {
                    obj.SetActive(true);
                }
                SaveObjOriginData(obj);
            }
            else
            {
                // Without a parent, the item is destroyed.
                dwinfo._Destroy();
            }
        }
        yield return null;
    }

    public override IEnumerator RestoreModel(object _obj, LitJson.JsonData json, BaseStorageGood storageModelData)
    {
        // Unpacks the bundle from DownLoadObj; these fields must be set before InitCreateSuccess
        // reads them.
        DWRegainInfo dwRegainInfo = storageModelData as DWRegainInfo;
        parTrans = dwRegainInfo.parTrans;
        dwinfo = dwRegainInfo.dwinfo;
        regainDW = dwRegainInfo.info;
        yield return InitCreateSuccess(_obj, json);
    }
}
/// <summary>
/// Saved state of one item, all kept as strings: one constructor reads a live DWinfo's parent
/// transform, and the other reads the keys SaveData writes.
/// </summary>
public class Info
{
    /// <summary>
    ///中心高度
    /// </summary>
    public string x, heightFG, z, rotY, scaleX, scaleZ, name0, goodID, height, halfLentgh;
    public Info(DWinfo info)
    {
        x = info.transform.parent.position.x.ToString();
        heightFG = info.heightFromGround.ToString();
        z = info.transform.parent.position.z.ToString();
        rotY = info.transform.parent.eulerAngles.y.ToString();
        scaleX = info.transform.parent.localScale.x.ToString();
        scaleZ = info.transform.parent.localScale.z.ToString();
        name0 = info.name0;
        goodID = info.goodID.ToString();
        height = info.Height.ToString();
        halfLentgh = info.HalfLentgh.ToString();
    }
    public Info(LitJson.JsonData _json)
    {
        // Re-parses the JSON text into a separate JsonData before reading keys; x and z come from
        // the first multipleModels entry.
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(_json.ToString());
        name0 = jd["Layer"].ToString();
        goodID = jd["goods_id"].ToString();
        height = jd["height"].ToString();
        halfLentgh = jd["halfLentgh"].ToString();
        heightFG = jd["heightFG"].ToString();
        x = jd["multipleModels"][0]["Position"]["x"].ToString();
        z = jd["multipleModels"][0]["Position"]["z"].ToString();
        rotY = jd["multipleModels"][0]["Rotation"]["y"].ToString();
        scaleX = jd["multipleModels"][0]["Scale"]["x"].ToString();
        scaleZ = jd["multipleModels"][0]["Scale"]["z"].ToString();
    }
}
/// <summary>
/// Bundle passed through the asset loader so RestoreModel can reach the parent, the DWinfo and the
/// saved Info.
/// </summary>
public class DWRegainInfo : BaseStorageGood
{
    public Info info;
    public Transform parTrans;
    public DWinfo dwinfo;
    public DWRegainInfo(Transform _parTrans, DWinfo _dwinfo, Info _info)
    {
        info = _info;
        parTrans = _parTrans;
        dwinfo = _dwinfo;
    }
}
