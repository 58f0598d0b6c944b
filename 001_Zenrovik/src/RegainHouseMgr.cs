/*
 * Rebuilds a saved house design from the server for an order id. RegainHouseData clears the static
 * result lists and starts the StartRegain coroutine, which resets the scene, fetches the order
 * detail, picks one saved version and downloads that version's design JSON. The design is then
 * rebuilt in order: for each floor the wall height, walls, area and room display, and room names;
 * next furniture, ground features and finishes through RegainModel; then structural parts through
 * LoadJieGou. The static lists fill during the run and remain readable afterwards until the next
 * RegainHouseData call empties them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using script.loginRegister;

public class RegainHouseMgr
{
    public enum BackMgr { open, close }
    /// <summary>
    /// Every saved version of the order plus its id, kept for a history view; it is set only when
    /// the detail contains a content array.
    /// </summary>
    public static UIHistoryData uIHistoryData;
    /// <summary>
    /// Set to open as soon as a restore starts; nothing in this class sets it back.
    /// </summary>
    public static BackMgr backmgr = BackMgr.close;
    public static void RegainHouseData(string orderID, bool changeID, int itemN = -1)
    {
        // RegainModel appends to Floor_goods_List and walks all of it, so without these clears a
        // second restore would download the previous design's goods again.
        allList.Clear();
        Floor_hpoint_List.Clear();
        Floor_goods_List.Clear();
        dwInfos.Clear();
        SystemEvt.StartCoroutineAction(StartRegain(orderID, changeID, itemN));
    }

    static IEnumerator StartRegain(string orderID, bool changeID, int itemN = -1)
    {
        SystemEvt.CleanData();
        ViewState.OnViewState(EnumList.ViewType.TwoD);
        backmgr = BackMgr.open;
        // The order detail request is the base URL, then the login token, then the order id as the
        // oid parameter.
        string url = IUrl._instance.backHuxingOrderDeatail + LoginSucces.tokens + "&oid=" + orderID;
        using (var www = UnityEngine.Networking.UnityWebRequest.Get(url))
        {
            CommonUtils.SendHead(www);
            yield return www.SendWebRequest();
            // On a network error or a code other than "200" the coroutine ends here, with the
            // scene already cleared and the 2D view already set.
            if (www.isDone && www.error == null)
            {
                var jsonData = LitJson.JsonMapper.ToObject(www.downloadHandler.text);
                if (jsonData["code"].ToString() == "200")
                {
                    int allNumber = 0;
                    // The wait panel's progress counter restarts before any model download is
                    // queued.
                    UIWaitFor.m_currNum = 0;
                    var datas = jsonData["data"];
                    // With changeID the restored order becomes the current one by adopting the
                    // server's guid.
                    if (changeID)
                        LoginSucces.OrderID = datas["guid"].ToString();
                    PlaneUIMgr.BaseInfo.planeName = datas["name"].ToString();
                    if (datas["user"] != null)
                    {
                        PlaneUIMgr.BaseInfo.UserName = datas["user"].ToString();
                    }
                    if (datas["phone"] != null)
                        PlaneUIMgr.BaseInfo.telphone = datas["phone"].ToString();
                    PlaneUIMgr.BaseInfo.fengge = datas["style"].ToString();
                    PlaneUIMgr.BaseInfo.houseType = datas["zone"].ToString();

                    if (ReadJSON.ContainsKey(datas, "content"))
                    {
                        List<LitJson.JsonData> valueList = new List<LitJson.JsonData>(datas["content"].Count);
                        for (int j = 0; j < datas["content"].Count; j++)
                        {
                            valueList.Add(datas["content"][j]);
                        }
                        uIHistoryData = new UIHistoryData
                        {
                            jsonDatas = valueList,
                            orderId = orderID,
                        };
                        // An itemN of -1 means the newest version, which is the last array entry:
                        // with three versions n is 2. Any other value is used directly as the
                        // index.
                        int n = 0;
                        if (itemN == -1)
                        {
                            n = valueList.Count - 1;
                        }
                        else
                        {
                            n = itemN;
                        }

                        // Each version entry's content field holds a URL, so the design itself
                        // needs this second request.
                        using (var Valuewww = UnityEngine.Networking.UnityWebRequest.Get(valueList[n]["content"].ToString()))
                        {
                            CommonUtils.SendHead(Valuewww);
                            yield return Valuewww.SendWebRequest();
                            if (Valuewww.isDone && Valuewww.error == null)
                            {
                                var Value_Todata = LitJson.JsonMapper.ToObject(Valuewww.downloadHandler.text);

                                var Floorlist = Value_Todata["Design"];

                                // Design holds one element per floor; its count becomes the
                                // highest floor id, and the whole array is kept in
                                // Floor_hpoint_List.
                                Message_Deal.floorMaxID = Floorlist.Count;
                                Floor_hpoint_List.Add(Floorlist);
                                for (int i = 0; i < Floorlist.Count; i++)
                                {
                                    // Wall height is set before the walls are built, because
                                    // point-format walls and edges without a stored height both
                                    // take DHConfig.WallHeight.
                                    if (Floorlist[i].ContainsKey("wallheight"))
                                        DHConfig.WallHeight = float.Parse(Floorlist[i]["wallheight"].ToString());
                                    // Saves with a walls key store edges; without it the point
                                    // list is used.
                                    if (Floorlist[i].ContainsKey("walls"))
                                        RegainWallsEdge(Floorlist[i]["walls"]);
                                    else
                                        RegainWalls(Floorlist[i]["point"]);
                                    //区域显示部分恢复
                                    CreateHouse.OnShowArea(UFrame.areaB);
                                    CreateHouse.OnShowRoom(UFrame.nameB);
                                    if (Floorlist[i].ContainsKey("roomInfo"))
                                    {
                                        LitJson.JsonData roomInfos = Floorlist[i]["roomInfo"];
                                        for (int j = 0; j < roomInfos.Count; j++)
                                        {
                                            // Room ids are saved as two integers joined by an
                                            // underscore, e.g. "12_34" gives Point(12, 34), which
                                            // is the key into CreateHouse.roomsInfos.
                                            string[] ids = Regex.Split(roomInfos[j]["roomId"].ToString(), "_", RegexOptions.IgnoreCase);
                                            AnalyticGeometry2D.Point roomId = new AnalyticGeometry2D.Point(int.Parse(ids[0]), int.Parse(ids[1]));
                                            // The room's panel stays open while the name is stored
                                            // and OnRoomName is dispatched, then it is closed
                                            // before the next room.
                                            CreateHouse.Instance.OpenRoomPanel(roomId);
                                            string name = roomInfos[j]["name"].ToString();
                                            CreateHouse.roomsInfos[roomId].roomName = name;
                                            MessageInterface<MessageDef.OnRoomName>.Dispatch(new MessageDef.OnRoomName { arg_name = name });
                                            CreateHouse.Instance.CloseRoomPanel();
                                        }
                                    }
                                }

                                if (Value_Todata.ContainsKey("Model"))
                                {
                                    var allmodelsdata = Value_Todata["Model"];
                                    // Every model entry adds one to the count the wait panel
                                    // shows, whether it ends up as a good, a ground feature or a
                                    // finish.
                                    allNumber += allmodelsdata.Count;
                                    // The array is re-serialised and wrapped as a string JsonData;
                                    // RegainModel turns it back into a structure with ToString and
                                    // JsonMapper.ToObject.
                                    RegainModel((LitJson.JsonData)allmodelsdata.ToJson());
                                }

                                if (Value_Todata.ContainsKey("Bujian"))
                                    LoadJieGou(Value_Todata["Bujian"]);
                            }
                        }

                    }

                    // The wait panel opens only when at least one model entry exists.
                    if (allNumber > 0)
                        CommInter.OnOpenTopPanelData(EnumList.PanelName.UIWaitFor, new UIWaitForData(allNumber), UIManager.UITrasType.TopUI);

                    SelecteUtil.UnSelecteAll();

                    CommonUtils.IsImportObj().gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Sorts each model entry with case-sensitive string compares of typeId and isDW: "false" and
    /// "true" match string fields, while "False" matches a JSON boolean. Plain goods become one
    /// GoodData per MultipleModels copy, ground features become Info records and finishes are kept
    /// raw; entries that match none of these are dropped.
    /// </summary>
    static void RegainModel(LitJson.JsonData data)
    {
        allList.Clear();
        Floor_goods_List.Add(data);
        mats = new List<LitJson.JsonData>();
        for (int k = 0; k < Floor_goods_List.Count; k++)
        {
            var goodsDetail = LitJson.JsonMapper.ToObject(Floor_goods_List[k].ToString());
            for (int l = 0; l < goodsDetail.Count; l++)
            {
                var modelinfo = LitJson.JsonMapper.ToObject(goodsDetail[l].ToJson());
                if (modelinfo["typeId"].ToString() == "1" && modelinfo["isDW"].ToString() == "false")
                {
                    List<GoodData> lists = new List<GoodData>();
                    // A goods entry may place several copies; every copy shares the name, ids and
                    // count and differs only in position, rotation and scale.
                    for (int k1 = 0; k1 < modelinfo["MultipleModels"].Count; k1++)
                    {
                        GoodData datas = new GoodData
                        {
                            name = modelinfo["goodName"].ToString(),
                            goodCount = int.Parse(ReadJSON.Check_Json(modelinfo, "goodNum")),
                            position = new UnityEngine.Vector3(
                                GetJsonValue(modelinfo, "MultipleModels", k1, "Position", "x"),
                                GetJsonValue(modelinfo, "MultipleModels", k1, "Position", "y"),
                                GetJsonValue(modelinfo, "MultipleModels", k1, "Position", "z")),
                            angle = new UnityEngine.Vector3(
                                GetJsonValue(modelinfo, "MultipleModels", k1, "Rotation", "x"),
                                GetJsonValue(modelinfo, "MultipleModels", k1, "Rotation", "y"),
                                GetJsonValue(modelinfo, "MultipleModels", k1, "Rotation", "z")),
                            scale = new UnityEngine.Vector3(
                                GetJsonValue(modelinfo, "MultipleModels", k1, "Scale", "x"),
                                GetJsonValue(modelinfo, "MultipleModels", k1, "Scale", "y"),
                                GetJsonValue(modelinfo, "MultipleModels", k1, "Scale", "z")),
                            groupid = ReadJSON.Check_Json(modelinfo, "groupId") ?? "",
                            goodID = modelinfo["guid"].ToString(),
                            goodType = modelinfo["typeId"].ToString(),
                            floorLayer = modelinfo["floorId"].ToString(),
                            jsonData = modelinfo
                        };
                        lists.Add(datas);
                    }
                    allList.Add(lists);
                }
                else if (modelinfo["typeId"].ToString() == "1" && modelinfo["isDW"].ToString() == "true")//地物
                {
                    dwInfos.Add(new Info((LitJson.JsonData)modelinfo.ToJson()));
                }
                else if (modelinfo["typeId"].ToString() == "6" || modelinfo["isDW"].ToString() == "False")//材质
                {
                    // A finish is saved with a boolean isDW and its laying pattern as typeId.
                    mats.Add(modelinfo);
                }
            }
        }
        RestoreModels(allList);
    }

    /// <summary>
    /// Flattens the per-entry lists so that DownGood receives a single list, then restores ground
    /// features and finishes from the lists RegainModel filled.
    /// </summary>
    private static void RestoreModels(List<List<GoodData>> datas)
    {
        List<GoodData> goods = new List<GoodData>();
        for (int i = 0; i < datas.Count; i++)
        {
            var jsonDatas = datas[i];
            for (int j = 0; j < jsonDatas.Count; j++)
                goods.Add(jsonDatas[j]);
        }
        DownAssetController.Instance.DownGood(goods);

        DWManager.Instance.RestoreDW(dwInfos);

        HouseDeco.RestoreMat(mats);
    }


    /// <summary>
    /// Entries without goodID are skipped. Each remaining entry becomes a part created by
    /// JieGouMgr.CreateBuJian from its jiegouType and is then placed with the saved position, Euler
    /// rotation and scale.
    /// </summary>
    static void LoadJieGou(LitJson.JsonData bujian)
    {
        List<GoodData> goods = new List<GoodData>();
        for (int i = 0; i < bujian.Count; i++)
        {
            if (ReadJSON.ContainsKey(bujian[i], "goodID"))
            {
                var goodData = new GoodData
                {
                    position = new UnityEngine.Vector3(
                        GetJsonValue(bujian, i, "basicInfo", "Position", "x"),
                        GetJsonValue(bujian, i, "basicInfo", "Position", "y"),
                        GetJsonValue(bujian, i, "basicInfo", "Position", "z")),
                    angle = new UnityEngine.Vector3(
                        GetJsonValue(bujian, i, "basicInfo", "Rotation", "x"),
                        GetJsonValue(bujian, i, "basicInfo", "Rotation", "y"),
                        GetJsonValue(bujian, i, "basicInfo", "Rotation", "z")),
                    scale = new UnityEngine.Vector3(
                        GetJsonValue(bujian, i, "basicInfo", "Scale", "x"),
                        GetJsonValue(bujian, i, "basicInfo", "Scale", "y"),
                        GetJsonValue(bujian, i, "basicInfo", "Scale", "z")),
                    goodType = bujian[i]["jiegouType"].ToString(),
                    floorLayer = bujian[i]["floorLayer"].ToString(),

                };
                goods.Add(goodData);
            }
        }
        for (int i = 0; i < goods.Count; i++)
        {
            var goodData = goods[i];
            var obj = JieGouMgr.CreateBuJian(goodData.goodType,true);
            obj.transform.position = goodData.position;
            obj.transform.eulerAngles = goodData.angle;
            obj.transform.localScale = goodData.scale;
        }
    }

    /// <summary>
    /// Reads data[str][k][a][b]: a named array first, then its element.
    /// </summary>
    static float GetJsonValue(LitJson.JsonData goodsDetail, string str, int k, string a, string b)
    {
        return float.Parse(goodsDetail[str][k][a][b].ToString());
    }
    /// <summary>
    /// Reads data[k][str][a][b]: an element of a top-level array first, then its named object.
    /// </summary>
    static float GetJsonValue(LitJson.JsonData goodsDetail, int k, string str, string a, string b)
    {
        return float.Parse(goodsDetail[k][str][a][b].ToString());
    }

    /// <summary>
    /// Points are stored under keys p0, p1, … and taken in pairs, so p0–p1 is the first wall and
    /// p2–p3 the second. Each wall gets the default width, the current wall height and the common
    /// wall type, after which the house is recomputed and the camera is set above its centre.
    /// </summary>
    static void RegainWalls(LitJson.JsonData wallPoints)
    {
        List<UnityEngine.Vector2> wallsInfo = new List<UnityEngine.Vector2>();
        for (int j = 0; j < wallPoints.Count; j++)
        {
            LitJson.JsonData walldata = wallPoints["p" + j];
            float px = float.Parse(walldata["px"].ToString());
            float pz = float.Parse(walldata["pz"].ToString());
            wallsInfo.Add(new UnityEngine.Vector2(px, pz));
        }
        List<AnalyticGeometry2D.Edge> edges = new List<AnalyticGeometry2D.Edge>();
        for (int i = 0; i * 2 < wallsInfo.Count; i++)
        {
            edges.Add(new DHEdge(new DHPoint(wallsInfo[i * 2].x, wallsInfo[i * 2].y),
                new DHPoint(wallsInfo[i * 2 + 1].x, wallsInfo[i * 2 + 1].y), DHConfig.wallWidth, DHConfig.WallHeight, EnumList.IsWall.commWall));
        }
        DrawHouseUnit.Instance.AddEdges(edges, null);
        DrawHouseUnit.Instance.CalcHouse();
        Cam.Top(DrawHouseUnit.Instance.Center(10));
    }

    /// <summary>
    /// Edges are stored under e0, e1, …; width is always read, while type and height are used only
    /// when both are present, otherwise the current wall height and a common wall apply. Edges
    /// carrying all three Bezier fields are grouped by bezierGuid; the first edge in a group
    /// supplies the position and the control edge, which copies that edge's width, height and type.
    /// </summary>
    static void RegainWallsEdge(LitJson.JsonData walledges)
    {
        // Clearing here stops groups from an earlier restore from being instantiated again.
        bezierEdges.Clear();
        var edgesList = new List<DHEdge>();
        for (int j = 0; j < walledges.Count; j++)
        {
            var walldata = walledges["e" + j];
            var p1 = new DHPoint(float.Parse(walldata["p1x"].ToString()), float.Parse(walldata["p1z"].ToString()));
            var p2 = new DHPoint(float.Parse(walldata["p2x"].ToString()), float.Parse(walldata["p2z"].ToString()));
            DHEdge item = null;
            if (ReadJSON.ContainsKey(walldata, "wallType") && ReadJSON.ContainsKey(walldata, "height"))
            {
                EnumList.IsWall wallT = (EnumList.IsWall)int.Parse(walldata["wallType"].ToString());
                item = new DHEdge(p1, p2, float.Parse(walldata["width"].ToString()), float.Parse(walldata["height"].ToString()), wallT);
            }
            else
            {
                item = new DHEdge(p1, p2, float.Parse(walldata["width"].ToString()), DHConfig.WallHeight, EnumList.IsWall.commWall);
            }
            edgesList.Add(item);
            if (ReadJSON.ContainsKey(walldata, "bezierGuid") && ReadJSON.ContainsKey(walldata, "bezierPointPosi") && ReadJSON.ContainsKey(walldata, "bezierP1P2"))
            {
                string guid = walldata["bezierGuid"].ToString();
                float posiX = float.Parse(walldata["bezierPointPosi"]["x"].ToString());
                float posiY = float.Parse(walldata["bezierPointPosi"]["y"].ToString());
                float posiZ = float.Parse(walldata["bezierPointPosi"]["z"].ToString());
                UnityEngine.Vector3 posi = new UnityEngine.Vector3(posiX, posiY, posiZ);

                float bp1X = float.Parse(walldata["bezierP1P2"]["p1x"].ToString());
                float bp1Y = float.Parse(walldata["bezierP1P2"]["p1y"].ToString());
                float bp2X = float.Parse(walldata["bezierP1P2"]["p2x"].ToString());
                float bp2Y = float.Parse(walldata["bezierP1P2"]["p2y"].ToString());
                var bp1 = new DHPoint(bp1X, bp1Y);
                var bp2 = new DHPoint(bp2X, bp2Y);
                var e = new DHEdge(bp1, bp2, item.width, item.height, item.WallType);
                if (bezierEdges.ContainsKey(guid))
                {
                    bezierEdges[guid].dHEdges.Add(item);
                }
                else
                {
                    bezierEdges.Add(guid, new BezierData(posi, e, new List<DHEdge>() { item }));
                }
            }
        }
        // Instantiates one BezierDHEdge prefab per group and links it to its edges in both
        // directions.
        foreach (var item in bezierEdges)
        {
            var obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Model/BezierDHEdge") as UnityEngine.GameObject);
            obj.transform.position = item.Value.posi;
            var edges = item.Value.dHEdges;
            var b = obj.GetComponent<BezierDHEdge>();
            b.e = item.Value.e;
            for (int i = 0; i < edges.Count; i++)
            {
                b.edges.Add(edges[i]);
                edges[i].bezierDHEdge = b;
            }
        }
        // All edges, including those in Bezier groups, are added as one batch before the house is
        // recomputed.
        DrawHouseUnit.Instance.AddNonCrossEdges(edgesList);
        DrawHouseUnit.Instance.CalcHouse();
        Cam.Top(DrawHouseUnit.Instance.Center(10));
    }

    /// <summary>
    /// Holds one list per goods entry, with one GoodData for each placed copy.
    /// </summary>
    public static List<List<GoodData>> allList = new List<List<GoodData>>();
    public static List<LitJson.JsonData> Floor_hpoint_List = new List<LitJson.JsonData>();
    public static List<LitJson.JsonData> Floor_goods_List = new List<LitJson.JsonData>();
    public static List<Info> dwInfos = new List<Info>();
    static List<LitJson.JsonData> mats = new List<LitJson.JsonData>();
    static Dictionary<string, BezierData> bezierEdges = new Dictionary<string, BezierData>();
    /// <summary>
    /// posi is the prefab position, e is the control edge built from bezierP1P2, and dHEdges holds
    /// the walls in the group.
    /// </summary>
    public class BezierData
    {
        public UnityEngine.Vector3 posi;
        public DHEdge e;
        public List<DHEdge> dHEdges;
        public BezierData(UnityEngine.Vector3 _posi, DHEdge _e, List<DHEdge> _dHEdges)
        {
            posi = _posi; e = _e; dHEdges = _dHEdges;
        }
    }
    static string ConvertToUTF8(string str)
    {
        Regex rx = new Regex(@"(?i)\\[uU]([0-9a-f]{4})");
        return rx.Replace(str.Replace("#", "\\"), m =>
        {
            return ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString();
        });
    }

}
