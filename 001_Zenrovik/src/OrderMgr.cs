/*
 * Turns the current floor plan and its placed furniture into one JSON order, which an upload
 * coroutine then sends, and renders plan snapshots used as CAD images. SaveOrder clears the shared
 * static buffers, builds wall and room JSON through Detail and goods JSON through Goods, then
 * joins them with the structure JSON. Goods runs Order_Model, which groups active models by guid
 * into DataMgr.OrderModelData and folds each group into one GoodsInfo in DataMgr.sameIDList. The
 * snapshot methods swap UFrame's draw delegates and UI visibility for one capture, then put them
 * back. The small classes after OrderMgr hold values already turned into strings for
 * serialization.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using LitJson;
using UnityEngine.UI;


/// <summary>
/// Static-only manager. The buffers upload, FloorLayerGoodsData, FloorLayerHouseData,
/// DataMgr.OrderModelData and DataMgr.sameIDList are filled in place by the save pipeline, so each
/// build must start from cleared state, as SaveOrder does.
/// </summary>
public class OrderMgr
{
    /// <summary>
    /// Lazily captured top-down CAD image as a base64 JPG. Reading it when the cache is null runs
    /// CreatTopCAD, with all its camera and UI side effects. SaveOrder sets it to null so the next
    /// read captures a fresh image.
    /// </summary>
    public static string CadData { 
        get { 
            if (cadData == null) {
                                cadData = CreatTopCAD(); 
                    }

            return cadData; 
        } 
        set { 
            cadData = value; 
        } 
    }

    /// <summary>
    /// Pixel size of every snapshot capture in CreatTopCAD and CreatTopCADPic: 1200 wide by 900
    /// high.
    /// </summary>
    static Vector2 size = new Vector2(1200, 900);
    static string cadData = null;//全局CAD存储

    /// <summary>
    /// The System.Timers.Timer constructor reads this as milliseconds, so 60000 gives a 60-second
    /// interval.
    /// </summary>
    private static readonly int distanceTime = 60000;
    public static System.Timers.Timer _time = new System.Timers.Timer(distanceTime);

    static bool autoSO = false;

    public static void SaveAutoOrder()
    {
        // This only clears the flag. It does so when the flag is set, the view is not 3D and at
        // least one model is recorded; it saves nothing itself.
        if (autoSO && EnumList.viewMode != EnumList.ViewType.View3D && DataMgr.AllModelInfoList.Count != 0)
        {
            autoSO = false;
        }
    }

    /// <summary>
    /// Written as "FloorLayer" into the design entry and as "floorId" into every goods entry.
    /// mSortGoodsData compares dictionary keys against "FloorLayer" plus this value.
    /// </summary>
    public static string floorID = "1";//处理后生成单层引擎布局数据
    public static Dictionary<string, object> FloorLayerGoodsData = new Dictionary<string, object>();
    public static Dictionary<string, object> FloorLayerHouseData = new Dictionary<string, object>();
    /// <summary>
    /// One dictionary per distinct guid, built by Goods. The list is reused across saves and
    /// emptied at the start of SaveOrder.
    /// </summary>
    public static List<Dictionary<string, object>> upload = new List<Dictionary<string, object>>();

    static bool saving = false;
    public static IEnumerator SaveOrder(bool edit = false)
    {

        // Re-entry guard: a second save started while one is still yielding to the upload returns
        // at once, and the flag is cleared whenever the save below ends or is disposed.
        if (saving)
        {
            yield break;
        }
        saving = true;
        try
        {

        // With no plan points there is nothing to save, so the coroutine ends before clearing or
        // rebuilding anything.
        if (DrawHouseUnit.Instance.allPoints.Count == 0)
        {
            saving = false;
            yield break;
        }

        // Dropping the cache forces the next CadData read to recapture the plan as it is now.
        CadData = null;

        // The buffers must be cleared before building. Detail and Goods only add to them, and
        // AddNewModelData appends to existing guid lists, so leftovers would double the counts.
        upload.Clear();
        FloorLayerGoodsData.Clear();
        FloorLayerHouseData.Clear();
        DataMgr.OrderModelData.Clear();
        DataMgr.sameIDList.Clear();

        string JieGouJsonData = JieGouMgr.JieGouObjOrder();
        //保存户型贴图
        HouseDeco.SaveMatInfo();
        string detail = Detail();
        string goods = Goods();
        // The three JSON objects are spliced into one. Detail's last '}' is cut, Goods loses its
        // outer braces, and the structure JSON loses its leading '{' but keeps its closing one.
        // Example: {"Design":[..]} with {"Model":[..]} and {"W":1} gives
        // {"Design":[..],"Model":[..],"W":1}.
        string totalJson = detail.Substring(0, detail.Length - 1) + "," + goods.TrimStart('{').TrimEnd('}') + "," + JieGouJsonData.TrimStart('{');
        ShareFunction.SaveLog(Application.dataPath,"save_forNow.json", totalJson);


        // The coroutine yields to the upload, so the saving flag stays set until it finishes.
        yield return Singleton<BriefSaveData>.Instance.UpToService(edit, "0");

        }
        finally
        {
            saving = false;
        }
    }

    /// <summary>
    /// snap cad
    /// </summary>
    /// <returns></returns>
    public static string CreatTopCAD()
    {

        // Selection is cleared first so that selection highlights do not appear in the capture.
        SelecteUtil.UnSelecteAll();

        // UFrame moves from the main camera to the temporary camera for the capture. It is added
        // back to the main camera near the end of this method.
        GameObject.DestroyImmediate(Camera.main.GetComponent<UFrame>());
        Camera topCam = new GameObject("TopCamera").AddComponent<Camera>(); //创建新摄像机
        topCam.gameObject.AddComponent<UFrame>();

        //保存直接委托
        Action DrawSizeLineAction = UFrame.DrawSizeLineEvt;

        // Size lines are drawn through the house drawer during capture. The previous delegate is
        // kept in a local and restored after.
        UFrame.DrawSizeLineEvt = DrawHouseUnit.Instance.DrawSizeLine;

        //保存直接委托
        Action DrawGridEvtAction = UFrame.DrawGridEvt;

        //CAD无需显示网格线 所以移除委托
        UFrame.DrawGridEvt = null;

        bool roomUIWasActive = HouseMng.UIactive;

        // Room area labels are forced on for the capture.
        HouseMng.SetRoomUIActive(true);//捕获cad时开启房间面积显示

        topCam.transform.eulerAngles = new Vector3(90, 0, 0);

        topCam.clearFlags = CameraClearFlags.SolidColor;
        topCam.cullingMask = LyMgr.Mask_CAD;
        topCam.backgroundColor = ColorMgr.capColor;
        topCam.orthographic = true;
        Rect itemRect = DrawHouseUnit.Instance.Rect();
        topCam.transform.position = new Vector3(itemRect.center.x, 10, itemRect.center.y);
        // Half the larger side of the plan bounds plus margins makes the whole plan fit. Example:
        // a 10 by 6 rect gives 5 + slOffset + 0.4.
        topCam.orthographicSize = Math.Max(itemRect.height, itemRect.width) / 2 + DHConfig.slOffset + 0.4f;

        // Depth -2 orders this camera before cameras with higher depth.
        topCam.depth = -2;


        Cam.UpdateUiPos(topCam);
        // The UI is hidden while the plan camera renders and shown again after both captures.
        Singleton<UIManager>.Instance.UIState(false);

        Texture2D planTex = ShareFunction.CaptureCamera(topCam, new Rect(0, 0, size.x, size.y)); //调用截图方法
        Texture2D uiTex = null;
        // The UI camera is captured separately, and AlphaBlend lays it over the plan image.
        uiTex = ShareFunction.CaptureCamera(CommonUtils.GetUICamera(), new Rect(0, 0, size.x, size.y));

        Texture2D ntex = ShareFunction.AlphaBlend(planTex, uiTex);

        Singleton<UIManager>.Instance.UIState(true);

        UnityEngine.Object.DestroyImmediate(topCam.gameObject);


        CommonUtils.CADtex = ntex;

        //x如果进入cad图片 房间面积文字未显示 则恢复隐藏状态
        if (EnumList.viewMode == EnumList.ViewType.View3D || EnumList.viewMode == EnumList.ViewType.Top)
        {
            HouseMng.SetRoomUIActive(true);
        }
        else
        {
            HouseMng.SetRoomUIActive(false);
        }

        //还原直接委托
        UFrame.DrawGridEvt = DrawGridEvtAction;

        //还原直接委托
        UFrame.DrawSizeLineEvt = DrawSizeLineAction;
        Camera.main.gameObject.AddComponent<UFrame>();

        // The blended texture is also kept in CommonUtils.CADtex. Only the JPG encoding goes back
        // as base64.
        return Convert.ToBase64String(ntex.EncodeToJPG());


    }



    // 0 top 1:右 2:后 3:左 4:前 5:上
    public static Texture2D CreatTopCADPic(int index, bool showchicun = true, bool showjiaju = true, bool showroomname = true, bool showroomSize = true, bool bquancai = true)
    {

        SelecteUtil.UnSelecteAll();


        Camera topCam = new GameObject("TuZhiCamera").AddComponent<Camera>(); //创建新摄像机
        topCam.gameObject.AddComponent<UFrame>();//画网格的组件
        // Label visibility, room names and room areas are recorded first so they can be restored
        // after the capture.
        bool roomUIWasActive = HouseMng.UIactive;//记录户型UI面积非面积文字状态
        HouseMng.SetRoomUIActive(true);//捕获图纸状态设置为启用状态
        Action DrawSizeLineAction = UFrame.DrawSizeLineEvt;//获取网格的代理并报存
        // When dimensions are off, both the size-line delegate and the room dimension labels are
        // turned off. The previous delegate is restored at the end either way.
        if (showchicun)
        {//如果显示尺寸信息 则添加网格的委托
            UFrame.DrawSizeLineEvt = DrawHouseUnit.Instance.DrawSizeLine;
            HouseMng.SetRoomChiCunActive(true);//显示尺寸信息
        }
        else
        {
            UFrame.DrawSizeLineEvt = null;
            HouseMng.SetRoomChiCunActive(false);//不显示尺寸信息
        }
        Action DrawGridEvtAction = UFrame.DrawGridEvt;//不显示地板上的网格线
        UFrame.DrawGridEvt = null;
        bool roomNamesWereShown = HouseMng.ShowRoom;
        bool roomAreasWereShown = HouseMng.ShouArea;
        CreateHouse.OnShowRoom(showroomname);
        CreateHouse.OnShowArea(showroomSize);

        Rect itemRect = DrawHouseUnit.Instance.Rect();//获得户型边界矩形
        switch (index)
        {
            case 0:
                topCam.transform.eulerAngles = new Vector3(90, 0, 0);
                topCam.transform.position = new Vector3(itemRect.center.x, 10, itemRect.center.y);
                break;
            case 1:
                topCam.transform.eulerAngles = new Vector3(0, 0, 0);
                topCam.transform.position = new Vector3(2, 1, -45);
                break;
            case 2:
                topCam.transform.eulerAngles = new Vector3(0, 90, 0);
                topCam.transform.position = new Vector3(2, 1, -45);
                break;
            case 3:
                topCam.transform.eulerAngles = new Vector3(0, 180, 0);
                topCam.transform.position = new Vector3(2, 1, -45);
                break;
            case 4:
                topCam.transform.eulerAngles = new Vector3(0, 270, 0);
                topCam.transform.position = new Vector3(2, 1, -45);
                break;
            case 5:
                topCam.transform.eulerAngles = new Vector3(0, 360, 0);
                topCam.transform.position = new Vector3(2, 1, -45);
                break;
        }
        //设置相机的Flag
        topCam.clearFlags = CameraClearFlags.SolidColor;
        //设置相机的捕捉遮罩
        topCam.cullingMask = showjiaju ? LyMgr.Mask_Capture | LyMgr.Mask_Furniture : LyMgr.Mask_Capture;
        //相机背景颜色
        topCam.backgroundColor = ColorMgr.capColor;
        //设置为正交相机
        topCam.orthographic = true;

        //设置相机的视觉大小
        topCam.orthographicSize = Math.Max(itemRect.height, itemRect.width) / 2 + DHConfig.slOffset + 0.4f;
        //设置相机的获取顺序 -2为最先获取
        topCam.depth = -2;

        Cam.UpdateUiPos(topCam);
        Singleton<UIManager>.Instance.UIState(false); //隐藏uI

        //拍摄户型的2d图
        Texture2D planTex = ShareFunction.CaptureCamera(topCam, new Rect(0, 0, size.x, size.y)); //调用截图方法
        //拍摄营销UI图 （当别的CAMERA与UI叠加的时候UI会与户型重叠） 单独拍摄相机UI处理
        Texture2D uiTex = null;
        uiTex = ShareFunction.CaptureCamera(CommonUtils.GetUICamera(), new Rect(0, 0, size.x, size.y));

        //户型图和相机UI图叠加
        Texture2D ntex = ShareFunction.AlphaBlend(planTex, uiTex);

        Singleton<UIManager>.Instance.UIState(true);

        UnityEngine.Object.DestroyImmediate(topCam);

        CommonUtils.CADtex = ntex;

        //截图结束后恢复户型的UI状态
        HouseMng.SetRoomUIActive(roomUIWasActive);
        CreateHouse.OnShowRoom(roomNamesWereShown);
        CreateHouse.OnShowArea(roomAreasWereShown);

        // The house floor is set active whatever its state was before.
        HouseMng.SetHouseFLActive(true);

        UFrame.DrawGridEvt = DrawGridEvtAction;
        UFrame.DrawSizeLineEvt = DrawSizeLineAction;

        // Hides the object named "UITitle" in the scene after each picture.
        GameObject.Find("UITitle").SetActive(false);

        return ntex;

    }

    /// <summary>
    /// Only the width and height of tex are used, as the capture size. The result is a render of
    /// the TuZhiBackGround prefab.
    /// </summary>
    public static Texture2D CreatTopCADTuzhi(Texture2D tex)
    {
        //---------------创建一个图纸相机
        Camera topTuzhiCam = CreateTuzhiCamera();
        // The background prefab is placed at the origin, where CreateTuzhiCamera points. It is
        // destroyed right after capture.
        GameObject backGround = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/TuZhiBackGround")) as GameObject;
        backGround.transform.position = new Vector3(0, 0, 0);


        //---------------捕获 
        Texture2D ntex = ShareFunction.CaptureCamera(topTuzhiCam, new Rect(0, 0, tex.width, tex.height));


        //----------------销毁
        UnityEngine.Object.DestroyImmediate(backGround);
        UnityEngine.Object.DestroyImmediate(topTuzhiCam);
        return ntex;
    }

    /// <summary>
    /// Orthographic camera at z = -1 looking along +z, with half-height 3. Its mask holds only the
    /// L_TuzhiBack layer, so it sees just the background prefab.
    /// </summary>
    private static Camera CreateTuzhiCamera()
    {
        Camera cam = new GameObject("tuzhiCamera").AddComponent<Camera>(); //创建新摄像机




        cam.clearFlags = CameraClearFlags.SolidColor;
        cam.cullingMask = 1 << LyMgr.L_TuzhiBack;
        cam.backgroundColor = ColorMgr.capColor;
        cam.orthographic = true;
        cam.transform.position = new Vector3(0, 0, -1);
        cam.orthographicSize = 3;

        return cam;
    }

    /// <summary>
    /// back up,user data save detail
    /// </summary>
    static string Detail()
    {
        // The design is a one-element list holding points, wall height, walls, room data and the
        // floor id.
        List<Dictionary<string, object>> detail = new List<Dictionary<string, object>>();
        Dictionary<string, object> d = new Dictionary<string, object>
        {
            { "point", GetPointData() },
            { "wallheight", DHConfig.WallHeight.ToString() },
            { "walls", GetEdgeData() },

            { "roomInfo", Singleton<CreateHouse>.Instance.SaveData() },
            { "FloorLayer", floorID }
        };
        detail.Add(d);

        // FloorLayerHouseData is cleared by SaveOrder, so here it normally gets a single "Design"
        // entry.
        if (FloorLayerHouseData.ContainsKey("FloorLayer")) {
            FloorLayerHouseData.Remove("Design");
            FloorLayerHouseData.Add("Design", detail);
        } else {
            FloorLayerHouseData.Add("Design", detail);
        }
        // LitJson serializes the dictionary, so the result is one JSON object with an outer '{'
        // and '}'. SaveOrder relies on those outer braces.
        string houseJson = JsonMapper.ToJson(FloorLayerHouseData);
        return houseJson;
    }

    static string Goods()
    {
        // Fills DataMgr.sameIDList with one GoodsInfo per guid, which the loop below turns into
        // upload records.
        Order_Model();
        if (DataMgr.sameIDList.Count != 0) {
            foreach (KeyValuePair<string, GoodsInfo> item in DataMgr.sameIDList) {
                // Entries whose guid key is the empty string are skipped.
                if (item.Key != "") {
                    GoodsInfo itemValue = item.Value;
                    // One record per guid. Per-instance transforms go under MultipleModels, while
                    // room, height and length fields hold fixed placeholders or null.
                    Dictionary<string, object> dd = new Dictionary<string, object>
                    {
                        {  "isDW","false"},//单立面
                        { "goodName",itemValue.good_name},//物品名称
                        { "guid", itemValue.goods_id},//物品guid
                        { "goodNum",itemValue.num},//物品数量
                        { "typeId"/*大类*/,itemValue.typeId},//物品类别
                        { "catgoryId",itemValue.catgoryId},//物品小类
                        { "brandName",itemValue.brandName},//物品品牌
                        { "brandId",itemValue.brandId},//物品品牌ID
                        { "roomName","未命名"},//物品所在房间名称
                        { "roomId","qazxswed"},//物品所在房间ID
                        {"MultipleModels",itemValue.multipleGoods},
                        { "heightFG",null},//物品高
                        { "height",null},//物品高
                        { "halfLentgh",null},//物品长宽
                        { "layer",itemValue.Layer},
                        { "groupId",itemValue.groupid},//组合柜对象guid
                        { "currentFace",itemValue.currentFace},
                        { "size",itemValue.size},
                        {"qiangID",itemValue.qiangID},
                        {"floorTexIndex",itemValue.floorTexIndex},
                        {"floorTexTiledType",itemValue.floorTexTiledType},
                        { "floorId",floorID},
                        { "shaderType",itemValue.shaderType},
                        {"otherInfo","null" }
                    };
                    upload.Add(dd);
                }
            }
        }


        DWManager.SaveData();


        // Replaces any earlier "Model" entry so serialization gives a single {"Model":[...]}
        // object.
        if (FloorLayerGoodsData.ContainsKey("Model")) {
            FloorLayerGoodsData.Remove("Model");
            FloorLayerGoodsData.Add("Model", upload);
        } else {
            FloorLayerGoodsData.Add("Model", upload);
        }
        string goodsJson = JsonMapper.ToJson(FloorLayerGoodsData);
        return goodsJson;
    }

    /// <summary>
    /// 功能:整理物体数据,以便更方便组织
    /// 条件：umm..
    /// 输入：无
    /// 输出：无
    /// </summary>

    static void Order_Model()
    {
        // With no model root there is nothing to group, and DataMgr.OrderModelData and sameIDList
        // stay as cleared.
        if (!DownAssetController.Model) {
            return;
        }
        // Inactive models are dropped first, then the rest are grouped into DataMgr.OrderModelData
        // before being summed.
        ArrangementModel(GetActiveObj(DownAssetController.Model.transform.GetComponentsInChildren<ModelInfo>()));
        AddDataToOrderList();
    }

    /// <summary>
    /// 功能:筛选出当前房间里显示的可以被保存的物品,加入链表中
    /// 条件：umm..
    /// 输入：无
    /// 输出：当前房间下显示的物品的ModelInfo
    /// </summary>
    static List<OrderModelData> GetActiveObj(ModelInfo[] models)
    {
        // Models are kept only when their own GameObject is activeSelf. Each record keeps the
        // object and a reference to its info JSON.
        List<OrderModelData> modelList = new List<OrderModelData>();
        for (int i = 0; i < models.Length; i++) {
            if (models[i].gameObject.activeSelf) {
                var curModel = models[i];
                var t = new OrderModelData { obj = models[i].gameObject, json = curModel.info.json };
                modelList.Add(t);
            }
        }
        return modelList;
    }
    /// <summary>
    /// 功能:遍历并整理物品，将重复的物体归并到同一个节点，将不重复的单独归到一个新节点
    /// 条件：umm..
    /// 输入：模型识别类的链表
    /// 输出：无（通过AddNewModelData()方法影响全局变量） 
    /// </summary>
    static void ArrangementModel(List<OrderModelData> tList)
    {
        if (tList.Count != 0) //确保当前房间有生成的模型
        {
            for (int i = 0; i < tList.Count; i++) {
                var id = tList[i].json["id"].ToString();
                AddNewModelData(tList[i]);
                for (int j = tList.Count - 1; j > i; j--) {
                    if (tList[j].json["id"].ToString() == id) {
                        AddNewModelData(tList[j]);
                        tList.RemoveAt(j);
                    }
                }
            }
        }

    }
    /// <summary>
    /// 功能:将物体数据按id分类放入全局字典 OrderModelData 中
    /// 条件：umm..
    /// 输入：被标记为modelinfo的节点
    /// 输出： 无（通过值传递修改全局变量） 
    /// </summary>
    static void AddNewModelData(OrderModelData info)
    {
        List<OrderModelData> infoList;
        // Groups are keyed by the "guid" field, not by "id". A new key gets a one-element list,
        // and later instances are appended to it.
        if (DataMgr.OrderModelData.TryGetValue(info.json["guid"].ToString(), out infoList))
        {
            infoList.Add(info);
        }
        else
        {
            infoList = new List<OrderModelData> { info };
            DataMgr.OrderModelData.Add(info.json["guid"].ToString(), infoList);
        }
    }
    /// <summary>
    /// 功能:整理后的数据可以汇总了，按接口顺序赋值
    /// 条件：umm..
    /// 输入： 无
    /// 输出： 无（通过值传递修改全局变量） 
    /// </summary>

    static void AddDataToOrderList()
    {
        // One GoodsInfo per guid. num is the instance count and the name comes from the first
        // instance's GameObject. The other fixed fields are empty strings, with a zero size.
        foreach (KeyValuePair<string, List<OrderModelData>> item in DataMgr.OrderModelData)//遍历整场上的物品
        {
            List<GoodsInfo> infoList = new List<GoodsInfo>();
            GoodsInfo info = new GoodsInfo();
            info.good_name = item.Value[0].obj.name;//检测
            info.goods_id = item.Key;
            info.num = item.Value.Count;
            info.typeId = "1"; //在此省略了大类判断
            info.catgoryId = "";
            info.brandId = "";
            info.brandName = "";
            info.Layer = "";
            info.size = GoodsInfo.GetDic(Vector3.zero);
            info.currentFace = "";
            info.qiangID = "";
            info.floorTexIndex = "";
            info.floorTexTiledType = "";
            info.shaderType = "";
            info.otherInfo = null;

            List<SingleModelInfo> multipleList = new List<SingleModelInfo>();
            for (int i = 0; i < item.Value.Count; i++) {
                SingleModelInfo singleModelInfo = new SingleModelInfo();
                GameObject tItemObj = item.Value[i].obj;
                Vector3 tItemObjPosition = tItemObj.transform.position;
                Vector3 tItemObjScale = tItemObj.transform.localScale;
                Vector3 tItemObjEulerAngles = tItemObj.transform.eulerAngles;
                // When several instances carry CombinaryCompent, the last one in the list sets
                // groupid. Instances without it leave groupid untouched.
                CombinaryCompent cbCom = tItemObj.GetComponent<CombinaryCompent>();
                singleModelInfo.Position = GoodsInfo.GetDic(tItemObjPosition);
                singleModelInfo.Rotation = GoodsInfo.GetDic(tItemObjEulerAngles);
                singleModelInfo.Scale = GoodsInfo.GetDic(tItemObjScale);
                if (cbCom != null) {
                    info.groupid = cbCom.CommbinaryGuid;
                }
                multipleList.Add(singleModelInfo);
            }
            info.multipleGoods = multipleList;
            infoList.Add(info);
            // Guid keys are unique in OrderModelData, so this check only skips keys already put in
            // sameIDList by an earlier call without a clear.
            if (!DataMgr.sameIDList.ContainsKey(item.Key.ToString())) {
                DataMgr.sameIDList.Add(item.Key, infoList[0]);
            }
        }
    }

    /// <summary>
    /// Parses records of the form id|num|[detail] separated by ';' and merges in matching records
    /// from every other floor entry in FloorLayerGoodsData. For equal ids the counts are summed and
    /// the details joined by a comma. Example: "a|2|[x]" with another floor's "a|1|[y]" gives
    /// "a|3|[x,y]". Each record needs at least three '|' fields, and num must parse as an int when
    /// merging.
    /// </summary>
    static string mSortGoodsData(string str)
    {
        string[] records = str.Split(';');
        List<GoodsDataInfo> goods = new List<GoodsDataInfo>();
        for (int i = 0; i < records.Length; i++) {
            string[] strmodel = records[i].Split('|');
            string detail = strmodel[2].Replace("[", "");
            detail = detail.Replace("]", "");
            GoodsDataInfo goodsRecord = new GoodsDataInfo();
            goodsRecord.goodID = strmodel[0];
            goodsRecord.num = strmodel[1];
            goodsRecord.detail = detail;
            goods.Add(goodsRecord);
        }


        // An empty FloorLayerGoodsData returns the input unchanged.
        if (FloorLayerGoodsData.Count != 0) {
            foreach (KeyValuePair<string, object> item in FloorLayerGoodsData) {
                // The current floor's own entry is skipped so its goods are not counted twice.
                // Other entries' values are cast to string.
                if ("FloorLayer" + floorID != item.Key) {
                    string[] floorRecords = ((string)item.Value).Split(';');
                    for (int i = 0; i < floorRecords.Length; i++) {
                        string[] strmodel = floorRecords[i].Split('|');
                        string detail = strmodel[2].Replace("[", "");
                        detail = detail.Replace("]", "");
                        bool isAdd = false;
                        for (int j = 0; j < goods.Count; j++) {
                            if (goods[j].goodID == strmodel[0]) {
                                goods[j].num = ((int.Parse(goods[j].num)) + (int.Parse(strmodel[1]))).ToString();
                                goods[j].detail += "," + detail;
                                isAdd = true;
                            }
                        }
                        if (!isAdd) {
                            GoodsDataInfo newRecord = new GoodsDataInfo();
                            newRecord.goodID = strmodel[0];
                            newRecord.num = strmodel[1];
                            newRecord.detail = detail;
                            goods.Add(newRecord);
                        }
                    }
                }
            }
            // Rebuilds the string with ';' between records and square brackets restored around
            // each detail.
            string goodsStr = "";
            for (int j = 0; j < goods.Count; j++) {
                if (j == goods.Count - 1) {
                    goodsStr += goods[j].goodID + "|" + goods[j].num + "|" + "[" + goods[j].detail + "]";
                } else {
                    goodsStr += goods[j].goodID + "|" + goods[j].num + "|" + "[" + goods[j].detail + "];";
                }
                str = goodsStr;
            }


            return str;
        }
        return str;
    }

    static Dictionary<string, PointInfo> GetPointData()
    {
        Dictionary<string, PointInfo> KeyValues = new Dictionary<string, PointInfo>();
        // Each edge gives two points in enumeration order, so p(2k) and p(2k+1) are the ends of
        // edge ek from GetEdgeData. Corners shared by walls are stored once per wall.
        Dictionary<AnalyticGeometry2D.Edge, AnalyticGeometry2D.Edge>.Enumerator iter = DrawHouseUnit.Instance.allEdges.GetEnumerator();
        int index = 0;
        while (iter.MoveNext()) {
            KeyValues.Add("p" + index++, new PointInfo(iter.Current.Value.p1));
            KeyValues.Add("p" + index++, new PointInfo(iter.Current.Value.p2));
        }
        return KeyValues;
    }

    static Dictionary<string, EdgeInfo> GetEdgeData()
    {
        Dictionary<string, EdgeInfo> KeyValues = new Dictionary<string, EdgeInfo>();
        Dictionary<AnalyticGeometry2D.Edge, AnalyticGeometry2D.Edge>.Enumerator iter = DrawHouseUnit.Instance.allEdges.GetEnumerator();
        int index = 0;
        while (iter.MoveNext()) {
            // Same enumeration of allEdges as GetPointData. Both run within one Detail call, so
            // the e and p numbering matches.
            KeyValues.Add("e" + index++, new EdgeInfo((DHEdge)iter.Current.Value));
        }
        return KeyValues;
    }


    /// <summary>
    /// Maps each room, keyed by "x_y" of its key point, to the guids of models whose world x and z
    /// fall inside the room polygon. A guid appears once per instance inside, so duplicates are
    /// possible. It reads DataMgr.OrderModelData, which is empty until a save has grouped the
    /// models.
    /// </summary>
    public static Dictionary<string, List<string>> GetAllModelGuidOnRoom()
    {
        Dictionary<string, List<string>> tDictionary = new Dictionary<string, List<string>>();
        foreach (KeyValuePair<AnalyticGeometry2D.Point, CreateHouse.RoomInfo> item in CreateHouse.roomsInfos) {
            string pointStr = item.Key.x + "_" + item.Key.y;
            List<AnalyticGeometry2D.Point> PointList = item.Value.points;
            Dictionary<string, List<OrderModelData>>.Enumerator orderModelData = DataMgr.OrderModelData.GetEnumerator();
            while (orderModelData.MoveNext()) {
                var itemGuid = orderModelData.Current.Key;
                var itemValues = orderModelData.Current.Value;
                for (int i = 0; i < itemValues.Count; i++) {
                    var itemModel = itemValues[i].obj;
                    // World z is used as the 2D y, the same mapping PointInfo and EdgeInfo use
                    // when they write y out as z.
                    AnalyticGeometry2D.Point p = new AnalyticGeometry2D.Point(itemModel.transform.position.x, itemModel.transform.position.z);
                    if (Polygon.Contains(PointList, p)) {
                        if (tDictionary.ContainsKey(pointStr))
                            tDictionary[pointStr].Add(itemGuid);
                        else
                            tDictionary.Add(pointStr, new List<string>() { itemGuid });
                    }
                }
            }
        }
        return tDictionary;
    }

}

/// <summary>
/// Pairs a material id string with an edge description string. Both are set by the constructor,
/// which replaces the default "0".
/// </summary>
public class Polygondata//多边形数据
{
    public string edges;
    public string matID = "0";

    public Polygondata(string matID, string edges)
    {
        this.matID = matID;
        this.edges = edges;
    }
}

/// <summary>
/// One placed model instance for grouping: its scene object and the info JSON whose "id" and "guid"
/// fields ArrangementModel and AddNewModelData read.
/// </summary>
public class OrderModelData
{
    public GameObject obj = null;
    public JsonData json;
}

/// <summary>
/// A 2D plan point as strings. Plan y is stored as pz because the plan lies in the world x-z plane.
/// </summary>
public class PointInfo
{
    public string px;
    public string pz;
    public PointInfo(AnalyticGeometry2D.Point p)
    {
        px = p.x.ToString();
        pz = p.y.ToString();
    }
}

/// <summary>
/// One wall in string form: its ends, width, height and wall type as an integer. The bezier fields
/// are filled only when the edge has a bezierDHEdge. Otherwise bezierGuid is null and both
/// dictionaries stay empty.
/// </summary>
public class EdgeInfo
{
    public string p1x;
    public string p1z;
    public string p2x;
    public string p2z;
    public string width;
    public string height;
    public string wallType;
    public string bezierGuid;
    public Dictionary<string, string> bezierPointPosi = new Dictionary<string, string>();
    public Dictionary<string, string> bezierP1P2 = new Dictionary<string, string>();
    public EdgeInfo(DHEdge e)
    {
        p1x = e.p1.x.ToString();
        p1z = e.p1.y.ToString();
        p2x = e.p2.x.ToString();
        p2z = e.p2.y.ToString();
        width = e.width.ToString();
        height = e.height.ToString();
        // The wall type enum is written as its integer value, not its name.
        wallType = Convert.ToInt32(e.WallType).ToString();
        bezierGuid = e.bezierDHEdge?.guid;
        if (e.bezierDHEdge != null) {
            bezierPointPosi.Add("x", e.bezierDHEdge.bezierPointPosition.x.ToString());
            bezierPointPosi.Add("y", e.bezierDHEdge.bezierPointPosition.y.ToString());
            bezierPointPosi.Add("z", e.bezierDHEdge.bezierPointPosition.z.ToString());
            bezierP1P2.Add("p1x", e.bezierDHEdge.e.p1.x.ToString());
            bezierP1P2.Add("p1y", e.bezierDHEdge.e.p1.y.ToString());
            bezierP1P2.Add("p2x", e.bezierDHEdge.e.p2.x.ToString());
            bezierP1P2.Add("p2y", e.bezierDHEdge.e.p2.y.ToString());
        }
    }
}

public class CubeInfo
{
    public string cubeID; //货品ID
    public string cubeHeight; //柜体高度
    public string cubeHouDu; //柜体厚度
}

/// <summary>
/// A merge record for mSortGoodsData. num stays a string and is parsed to int only when two records
/// are summed.
/// </summary>
public class GoodsDataInfo
{
    public string goodID;
    public string num;
    public string detail;
}

/// <summary>
/// The nested structs hold only static fields, so they act as global string stores, and struct
/// instances carry no data.
/// </summary>
public class PlaneUIMgr
{
    public struct BaseInfo
    {
        public static string planeName;
        public static string UserName;
        public static string telphone;
        public static string fengge;
        public static string houseType;
    }

    public struct PlaneInfo
    {
        public static string text_build;
        public static string text_taonei;
        public static string buildType;
        public static string shi;
        public static string ting;
        public static string wei;
        public static string chu;
        public static string cityType;
        public static string propertiesType;
    }

}
