/*
 * Rebuilds a model as Unity GameObjects from sub-model data parsed by ReadJson, and turns the same
 * tree back into JSON. Regain creates the root object and calls ReadCout to count the parts that
 * will load. LoopSubModels then walks the tree and starts one RegainOneModel coroutine per
 * drawable part. Each coroutine fetches a material image from the goods-info service, builds and
 * places a mesh, and raises loadEndCout, so callers can compare it with allModelCout to see when
 * loading is done. Positions pass through GetPos, which swaps Y and Z and divides by 1000. Save
 * and ConvertOutPut walk the tree kept in zeroSubModel to build the output document.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Alchemy;
using LitJson;
using static SystemEvt;
using System.Text.RegularExpressions;

/// <summary>
/// Singleton that holds the model being rebuilt and the counters its coroutines update. Regain and
/// Save share zeroSubModel, so a new Regain changes what Save writes.
/// </summary>
internal class RegainModel: Singleton<RegainModel>
{
    /// <summary>
    /// Names that the parameterless Regain cycles through; it must hold at least one entry before
    /// that overload is called.
    /// </summary>
    public List<string> namelist = new List<string>();
    /// <summary>
    /// Read by model id in RefreshPosOrRotate; a missing id makes the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<string, BanJianData> BanJianDic = new Dictionary<string, BanJianData>();

    private string CurrentSelectBanJianId;
    /// <summary>
    /// Root of the tree last passed to Regain(string). Save returns early while it is null.
    /// </summary>
    private OneSubModels zeroSubModel;
    public string CurrentSubModelName;

    public void Init()
    {
        EventManager.Instance.register(EventManager.EventType.ET_AttrPhysicalVariablesData, EditorAttrTypeDataChange);
    }

    public static GameObject Banjian1;
    /// <summary>
    /// Position in namelist for the next parameterless Regain call; it wraps to 0 after the last
    /// name.
    /// </summary>
    public static int index = 0;//板件临时索引
    /// <summary>
    /// Reset to 0 on each Regain, so a model without the matching parameter does not keep the
    /// previous model's value.
    /// </summary>
    public static float offGround = 0;
    public static Vector3 one = new Vector3(-139, 444, 0);
    public static Vector3 two = new Vector3(-139, 408, 0);
    public static Vector3 three = new Vector3(-139, 375, 0);
    /// <summary>
    /// Builds the root object for one entry of ReadJson's sub-model dictionary and starts loading
    /// every part beneath it. It returns at once, while meshes keep arriving through coroutines.
    /// </summary>
    public GameObject Regain(string name)
    {
        Banjian1 = new GameObject(Singleton<ReadJson>.Instance.zeroSubModelsDataDic[name].modelName);
        if(Singleton<ReadJson>.Instance.zeroSubModelsDataDic.ContainsKey(name))
        {
            zeroSubModel = Singleton<ReadJson>.Instance.zeroSubModelsDataDic[name];

            CurrentSubModelName = name;

            offGround = 0;
            foreach (UIEditorAttrPanelDataItem data in zeroSubModel.parameters.Values)
            {
                // If several parameters match, the last one wins. float.Parse throws on value text
                // that is not a number.
                if(data.displayName == "离地")
                {
                    offGround = float.Parse(data.value) / 1000;
                }
            }
            if (Singleton<ReadJson>.Instance.zeroSubModelsDataDic.ContainsKey(name))
            {
                Singleton<ReadJson>.Instance.CalculateAnysisMathModelData(Singleton<ReadJson>.Instance.zeroSubModelsDataDic[name]);
            }

            // loadEndCout stays at -1 while counting is under way, and ReadCout sets it back to 0
            // once allModelCout is known.
            allModelCout = 0;
            loadEndCout = -1;
            ReadCout(zeroSubModel);

            // half is the offset from position to center in scene units, so the root's origin
            // lands on the model center. For example, center (600, 300, 1000) and position (0, 0,
            // 0) give half = (0.6, 1.0, 0.3).
            Vector3 half = GetPos(zeroSubModel.center - zeroSubModel.position);
            Banjian1.transform.localEulerAngles = new Vector3(zeroSubModel.absRotationDegree.x, zeroSubModel.absRotationDegree.z , zeroSubModel.absRotationDegree.y);
            Vector3 ListPos = GetPos(zeroSubModel.absPosition);
            Banjian1.transform.localPosition = ListPos + (half) ;

            LoopSubModels(zeroSubModel, Banjian1);

        }
        // Banjian1 is a new object on each call, so this Add never meets a key that is already
        // present.
        ClosetTools.ClosetDic.Add(Banjian1, zeroSubModel);
        return Banjian1;
    }
    /// <summary>
    /// Walks one level of the tree and recurses into type 1 children, which become empty group
    /// objects under parent. Types 2, 3 and 4 are drawn directly under parent. Every part drawn
    /// here uses the walked model's textureObsBrandGoodId, not the child's own.
    /// </summary>
    public void LoopSubModels(OneSubModels model , GameObject parent)
    {
        if (parent == null)
            return;
        List<OneSubModels> Lists = model.subModels;
        // bOnly is true for zero or one child. It travels down as isOnly, so a lone board is
        // placed by moving its group object instead of the mesh.
        int count = 0;
        bool bOnly = true;
        foreach (OneSubModels sub in Lists)
        {
            count++;
        }
        if (count > 1)
            bOnly = false;

        // A type 1 model with its own edges and profiles is drawn as a single part, and its
        // children are not walked. ReadCout counts this case as exactly one part.
        if(model.modelTypeId == 1 && model.edges.Count > 0 && model.profiles.Count > 0)
        {
            RegainModelBanJian(model, parent , model.textureObsBrandGoodId , bOnly);
            return;
        }

        for (int j = 0; j < Lists.Count; j++)
        {
            // An ignored model skips all of its children. ReadCout applies the same test, so the
            // two walks agree on which parts load.
            if (!model.ignore && !Lists[j].ignore)
            {               
                if (Lists[j].modelTypeId == 1)
                {
                    GameObject children = new GameObject(Lists[j].modelName);
                    children.transform.SetParent(parent.transform);
                    // ClosetDicString maps object to data and ClosetStringDic maps data back to
                    // object. The reverse map keeps only the first object made for a given data
                    // entry.
                    ClosetTools.ClosetDicString.Add(children, Lists[j]);
                    if(!ClosetTools.ClosetStringDic.ContainsKey(Lists[j]))
                        ClosetTools.ClosetStringDic.Add(Lists[j], children);
                    
                    // For a type 1 child, the coroutine only prepares the group object itself: its
                    // layer, drag component and collider. The recursive call then fills the group
                    // with its own parts.
                    RegainModelBanJian(Lists[j] , children , model.textureObsBrandGoodId , bOnly);
                    LoopSubModels(Lists[j], children);
                }
                else if (Lists[j].modelTypeId == 3 || Lists[j].modelTypeId == 2 || Lists[j].modelTypeId == 4)
                {
                    RegainModelBanJian(Lists[j], parent , model.textureObsBrandGoodId , bOnly);

                }
            }
           
        }
    }

    public static int allModelCout = 0;
    public static int loadEndCout = -1;
    /// <summary>
    /// Counts the parts whose coroutines will raise loadEndCout, using the same selection as
    /// LoopSubModels. Non-ignored types 2, 3 and 4 count one each, and type 1 children are
    /// descended into without counting, because their own coroutine never raises loadEndCout.
    /// Example: a root with two type 3 boards and a type 1 group holding one type 2 handle gives
    /// allModelCout 3.
    /// </summary>
    public void ReadCout(OneSubModels model)
    {
        if (model.modelTypeId == 1 && model.edges.Count > 0 && model.profiles.Count > 0)
        {
            // This assigns rather than adds, because the whole model then loads as one part.
            allModelCout = 1;
            loadEndCout = 0;
            return;
        }
        List<OneSubModels> Lists = model.subModels;
        for (int j = 0; j < Lists.Count; j++)
        {
            if (!model.ignore && !Lists[j].ignore && Lists[j].modelTypeId == 1)
            {
                ReadCout(Lists[j]);
            }
            else if (!model.ignore && !Lists[j].ignore && (Lists[j].modelTypeId == 3 || Lists[j].modelTypeId == 2 || Lists[j].modelTypeId == 4))
            {
                allModelCout++;
            }
        }
        loadEndCout = 0;
    }

    public void Regain()
    {
        // Regains namelist[index] and then advances index, so repeated calls step through the
        // names in order and start over after the last one.
        string name = namelist[index];
        Regain(name);
        index++;

        if(index >=namelist.Count)
        {
            index = 0;
        }
    }
    /// <summary>
    /// The index parameter carries the material goods id, not a position. Ignored models start no
    /// coroutine, which matches ReadCout leaving them out of the count.
    /// </summary>
    public void RegainModelBanJian(OneSubModels model , GameObject parent ,string index, bool isOnly)
    {

        if (!model.ignore)
        {
            StartCoroutineAction.Invoke(RegainOneModel(model , model, parent , index, isOnly));
        }
    }
    /// <summary>
    /// Branches on twomodel.modelTypeId. Type 3 builds a board mesh, either by extruding an outline
    /// from points or by lofting a profile along paramLoftPath. Types 2 and 4 create a holder and
    /// hand the model download to AssetDownloadMgr. Type 1 only prepares the group object. Each
    /// yield waits on a web request, so parts can finish in any order, and loadEndCout counts them
    /// as they complete.
    /// </summary>
    public IEnumerator RegainOneModel(OneSubModels model,OneSubModels twomodel, GameObject _parent,string caizhiID, bool isOnly)
    {
        //绘制板件
        if (twomodel.modelTypeId == 3)
        {
            Vector2[] quadv2;
            if (twomodel.points != null && twomodel.points.Count > 0)
            {
                quadv2 = new Vector2[twomodel.points.Count];

                List<Vector2> resultPoints = new List<Vector2>();
                List<Vector2> Points = new List<Vector2>();

                List<List<Vector2>> holes = new List<List<Vector2>>();

                //重新组织外圈点1.1.2_0.Json
                Vector2 lastPoint = twomodel.points[0];
                List<int> lastPointIndex = new List<int>();
                int samePointStart = 0;
                // Splits points into closed loops: a loop ends where a point repeats that loop's
                // first point, and the next loop starts right after it. Example: A B C A D E D
                // gives lastPointIndex [3, 6]. The i != samePointStart test keeps a loop's first
                // point from matching itself. The comparison uses exact float equality.
                for (int i = 0; i < twomodel.points.Count; i++)
                {
                    if (twomodel.points[i].x == lastPoint.x && twomodel.points[i].y == lastPoint.y && i != samePointStart)
                    {
                        lastPointIndex.Add(i);
                        if (i + 1 < twomodel.points.Count)
                        {
                            lastPoint = twomodel.points[i + 1];
                            samePointStart = i + 1;
                        }
                    }
                }

                //重新切分外圈点
                if (lastPointIndex.Count > 0)
                {
                    // The outer ring is points 0 through the first closing index, with the closing
                    // duplicate included. Path line i describes the segment from point i to point
                    // i+1; type 1 marks an arc, and its generated points are inserted right after
                    // point i.
                    int firstLastIndex = lastPointIndex[0];
                    quadv2 = new Vector2[firstLastIndex + 1];
                    for (int i = 0; i <= firstLastIndex; i++)
                    {
                        resultPoints.Add(twomodel.points[i]);
                        if (twomodel.paramPlankPath.path.paramPathLines[i].type == 1)
                        {
                            float radius = float.Parse(twomodel.paramPlankPath.path.paramPathLines[i].radius);
                            if (i + 1 < twomodel.points.Count)
                            {
                                resultPoints.AddRange(AddCirlePoint(twomodel.points[i], twomodel.points[i + 1], radius, twomodel.paramPlankPath.path.paramPathLines[i].clockwise == "true" || twomodel.paramPlankPath.path.paramPathLines[i].clockwise == "True"));
                            }
                        }
                    }
                    // Scaling happens only after the arcs are generated, so AddCirlePoint works in
                    // source units together with the unscaled radius.
                    quadv2 = new Vector2[resultPoints.Count];
                    for (int i = 0; i < resultPoints.Count; i++)
                    {
                        quadv2[i] = resultPoints[i] / 1000;
                    }

                    //洞
                    for (int i = 0; i < lastPointIndex.Count - 1; i++)
                    {
                        // Each later loop becomes a hole. The closing repeat at end stands in for
                        // the loop's first point, so j starts at start+1. With [3, 6], start is 4
                        // and end is 6, so the hole gets E then D.
                        List<Vector2> lastlist = new List<Vector2>();
                        int start = lastPointIndex[i] + 1;
                        int end = i == lastPointIndex.Count - 1 ? twomodel.points.Count - 1 : lastPointIndex[i + 1];
                        for (int j = start + 1; j <= end; j++)
                        {
                            lastlist.Add(new Vector2(twomodel.points[j].x / 1000, twomodel.points[j].y / 1000));

                            //重置反编辑带来的顺序问题
                            if (twomodel.paramPlankPath.path.paramPathLines[j].type == 1)
                            {
                                float radius = float.Parse(twomodel.paramPlankPath.path.paramPathLines[j].radius);
                                if (j + 1 < twomodel.points.Count)
                                {
                                    List<Vector2> PointList = AddCirlePoint(twomodel.points[j], twomodel.points[j + 1], radius, twomodel.paramPlankPath.path.paramPathLines[j].clockwise == "true" || twomodel.paramPlankPath.path.paramPathLines[j].clockwise == "True");
                                    for (int k = 0; k < PointList.Count; k++)
                                    {
                                        lastlist.Add(PointList[k] / 1000);
                                    }
                                }
                            }
                        }
                        holes.Add(lastlist);
                    }
                }
                else
                {
                    // With no repeated point, the whole list is the outer ring. Holes then come
                    // from paramPlankPath.holes, whose string coordinates are parsed and divided
                    // by 1000, and they get no arc insertion.
                    for (int i = 0; i < twomodel.points.Count; i++)
                    {
                        resultPoints.Add(twomodel.points[i]);
                        if (twomodel.paramPlankPath.path.paramPathLines[i].type == 1)
                        {
                            float radius = float.Parse(twomodel.paramPlankPath.path.paramPathLines[i].radius);
                            if (i + 1 < twomodel.points.Count)
                            {
                                resultPoints.AddRange(AddCirlePoint(twomodel.points[i], twomodel.points[i + 1], radius, twomodel.paramPlankPath.path.paramPathLines[i].clockwise == "true" || twomodel.paramPlankPath.path.paramPathLines[i].clockwise == "True"));
                            }
                        }
                    }
                    quadv2 = new Vector2[resultPoints.Count];
                    for (int i = 0; i < resultPoints.Count; i++)
                    {
                        quadv2[i] = resultPoints[i] / 1000;
                    }

                    //洞
                    List<Vector2> list;
                    for (int i = 0; i < twomodel.paramPlankPath.holes.Count; i++)
                    {
                        list = new List<Vector2>();
                        for (int j = 0; j < twomodel.paramPlankPath.holes[i].resultPoints.Count; j++)
                        {
                            list.Add(new Vector2(float.Parse(twomodel.paramPlankPath.holes[i].resultPoints[j].x) / 1000, float.Parse(twomodel.paramPlankPath.holes[i].resultPoints[j].y) / 1000));
                        }
                        holes.Add(list);
                    }
                }

                // Looks up the material image by caizhiID with the login token. A code other than
                // 200, or a body without "code" and "data", falls back to a fixed image. A failed
                // request skips drawing, but loadEndCout is still raised at the end of this
                // branch.
                string urlll = IUrl._instance.goods_info + "&token=" + script.loginRegister.LoginSucces.tokens+ "&id=" + caizhiID;
                UnityWebRequest www = UnityWebRequest.Get(urlll);
                CommonUtils.SendHead(www);
                yield return www.SendWebRequest();
                if (www.isDone && www.error == null)
                {
                    string localImgUrl;
                    if (www.downloadHandler.text.Contains("code") && www.downloadHandler.text.Contains("data"))
                    {
                        JsonData todos = JsonMapper.ToObject(www.downloadHandler.text);
                        if (todos["code"].ToString() == "200")
                        {
                            localImgUrl = todos["data"]["img"].ToString();
                        }
                        else
                        {
                            localImgUrl = "http://images.example/upload/2018/05/29/201805291450348900.jpg";
                        }
                    }
                    else
                    {
                        localImgUrl = "http://images.example/upload/2018/05/29/201805291450348900.jpg";
                    }
                    // The using block disposes the texture request when the block exits, including
                    // after it resumes from the yield.
                    using (UnityWebRequest wt = UnityWebRequestTexture.GetTexture(localImgUrl))
                    {
                        CommonUtils.SendHead(wt);
                        yield return wt.SendWebRequest();
                        if (wt.isDone && wt.error == null)
                        {
                            // StdMat hands out a new copy on each read, so the texture is this
                            // board's own. mat2 is a clone with the fixed board-edge texture.
                            Material mat = DrawBanJian.StdMat;//clone
                            mat.mainTexture = ((DownloadHandlerTexture)wt.downloadHandler).texture;//贴图
                            Material mat2 = UnityEngine.Object.Instantiate(mat);
                            mat2.mainTexture = Resources.Load<Texture>("Textures/banjian2");
                            GameObject banjian;

                            // Thickness is divided by 1000 like the outline. With holes, only mat
                            // reaches the mesh generator.
                            if (holes.Count > 0)
                            {
                                banjian = MeshGenerator.T_Extrude_YiGui(quadv2, holes, twomodel.thickness / 1000, mat, twomodel.modelName);
                            }
                            else
                            {
                                banjian = MeshGenerator.O_Extrude_New_YiGui(quadv2, twomodel.thickness / 1000, mat, mat2, twomodel.modelName);
                            }

                            // With isOnly set, the group object takes the board's pose and the
                            // mesh sits at its origin, so moving the group moves the board.
                            // Otherwise the mesh receives the pose itself and keeps its own
                            // parent-relative placement.
                            if (isOnly)
                            {
                                // Rotation is mapped as (-x, z, -y) to follow the Y/Z swap done by
                                // GetPos.
                                _parent.transform.localEulerAngles = new Vector3(-twomodel.absRotationDegree.x, twomodel.absRotationDegree.z, -twomodel.absRotationDegree.y);
                                _parent.transform.localPosition = GetPos(twomodel.parentModel.position);
                                // FinalPosition reads the world rotation just set, which
                                // eulerAngles reports in the 0 to 360 range.
                                Vector3 finalPos = FinalPosition(_parent.transform.localPosition, _parent.transform.rotation.eulerAngles, twomodel.thickness);
                                _parent.transform.localPosition = new Vector3(finalPos.x, finalPos.y, finalPos.z);
                                banjian.transform.SetParent(_parent.transform);
                                banjian.transform.localPosition = Vector3.zero;
                                banjian.transform.localRotation = Quaternion.identity;
                                banjian.layer = LyMgr.L_Board;
                            }
                            else
                            {
                                banjian.transform.localEulerAngles = new Vector3(-twomodel.absRotationDegree.x, twomodel.absRotationDegree.z, -twomodel.absRotationDegree.y);
                                banjian.transform.localPosition = GetPos(twomodel.absPosition);
                                Vector3 finalPos = FinalPosition(banjian.transform.localPosition, banjian.transform.rotation.eulerAngles, twomodel.thickness);
                                banjian.transform.localPosition = new Vector3(finalPos.x, finalPos.y, finalPos.z);
                                // SetParent without a second argument keeps the current world
                                // pose, so the pose assigned above is not re-expressed relative to
                                // _parent.
                                banjian.transform.SetParent(_parent.transform);
                                banjian.layer = LyMgr.L_Board;
                            }


                        }
                    }

                }
            }
            else if (twomodel.paramLoftPath != null && twomodel.profile != null)
            {

                string urll = IUrl._instance.goods_info + "&token=" + script.loginRegister.LoginSucces.tokens+ "&id=" + caizhiID;
                UnityWebRequest www = UnityWebRequest.Get(urll);
                CommonUtils.SendHead(www);
                yield return www.SendWebRequest();
                if (www.isDone && www.error == null)
                {
                    string localImgUrl;
                    if (www.downloadHandler.text.Contains("code") && www.downloadHandler.text.Contains("data"))
                    {
                        JsonData todos = JsonMapper.ToObject(www.downloadHandler.text);
                        if (todos["code"].ToString() == "200")
                        {
                            localImgUrl = todos["data"]["img"].ToString();
                        }
                        else
                        {
                            localImgUrl = "http://images.example/upload/2018/05/29/201805291450348900.jpg";
                        }
                    }
                    else
                    {
                        localImgUrl = "http://images.example/upload/2018/05/29/201805291450348900.jpg";
                    }
                    using (UnityWebRequest wt = UnityWebRequestTexture.GetTexture(localImgUrl))
                    {
                        CommonUtils.SendHead(wt);
                        yield return wt.SendWebRequest();
                        if (wt.isDone && wt.error == null)
                        {
                            Material mat = DrawBanJian.StdMat;//clone
                            mat.mainTexture = ((DownloadHandlerTexture)wt.downloadHandler).texture;//贴图
                            Material mat2 = UnityEngine.Object.Instantiate(mat);
                            mat2.mainTexture = Resources.Load<Texture>("Textures/banjian2");


                            GameObject b;
                            // A closed path gets one extra slot holding a copy of the first point,
                            // so the sweep returns to its start. For example, 4 points become 5
                            // entries.
                            int pointsCount = twomodel.paramLoftPath.resultPoints.Count;
                            if (twomodel.paramLoftPath.close)
                                pointsCount++;

                            Vector3[] path = new Vector3[pointsCount];
                            for (int i = 0; i < twomodel.paramLoftPath.resultPoints.Count; i++)
                            {
                                path[i] = new Vector3(float.Parse(twomodel.paramLoftPath.resultPoints[i].x) / 1000, 0, float.Parse(twomodel.paramLoftPath.resultPoints[i].y) / 1000);
                            }
                            if (twomodel.paramLoftPath.close)
                                path[pointsCount - 1] = path[0];

                            string profileID = twomodel.profile.obsProfileBrandGoodId;

                            // A second goods-info request uses the profile id. Its data.file
                            // points to a CAD file that SaveAssets turns into vertices, which are
                            // then flattened to (x, z). If any step fails, quad stays null and is
                            // passed to T_LoftingForDJT as it is.
                            UnityWebRequest wwwProfile = UnityWebRequest.Get(IUrl._instance.goods_info + "&id=" + profileID + "&token=" + script.loginRegister.LoginSucces.tokens);
                            Vector2[] quad = null;
                            CommonUtils.SendHead(wwwProfile);
                            yield return wwwProfile.SendWebRequest();
                            if (wwwProfile.isDone && wwwProfile.error == null && wwwProfile.downloadHandler.text.Contains("code") && wwwProfile.downloadHandler.text.Contains("data"))
                            {
                                LitJson.JsonData profilejson = LitJson.JsonMapper.ToObject(wwwProfile.downloadHandler.text);
                                if (profilejson["code"].ToString() == "200")
                                {
                                    List<Vector3> p_path = new List<Vector3>();
                                    WWW www_End = new WWW(profilejson["data"]["file"].ToString());
                                    while (!www_End.isDone) ;
                                    if (www_End.isDone && www_End.error == null)
                                    {
                                        p_path = SaveAssets(www_End.bytes);
                                    }

                                    quad = new Vector2[p_path.Count];
                                    for (int i = 0; i < p_path.Count; i++)
                                    {
                                        quad[i] = new Vector2(p_path[i].x, p_path[i].z);
                                    }
                                }
                            }
                            // path2 exists only for the orientation test. path3 carries the full
                            // points that are reversed when needed.
                            List<Vector2> path2 = new List<Vector2>(path.Length);
                            List<Vector3> path3 = new List<Vector3>(path.Length);
                            for (int i = 0; i < path.Length; i++)
                            {
                                path2.Add(new Vector2(path[i].x, path[i].z));
                                path3.Add(path[i]);
                            }
                            if (Polygon.Area(path2) > 0)//判断方向是为顺时针
                            {
                                path3.Reverse();//顺时针变为逆时针
                            }
                            path = path3.ToArray();
                            b = MeshGenerator.T_LoftingForDJT(path, quad, mat, Vector3.up, twomodel.modelName);


                            // Uses the same two placement modes as the extruded board, but without
                            // the half-thickness shift from FinalPosition.
                            if (isOnly)
                            {
                                _parent.transform.localEulerAngles = new Vector3(-twomodel.absRotationDegree.x, twomodel.absRotationDegree.z, -twomodel.absRotationDegree.y);
                                _parent.transform.localPosition = GetPos(twomodel.parentModel.position);
                                Vector3 finalPos = _parent.transform.localPosition;
                                _parent.transform.localPosition = new Vector3(finalPos.x, finalPos.y, finalPos.z);
                                b.transform.SetParent(_parent.transform);
                                b.transform.localPosition = Vector3.zero;
                                b.transform.localRotation = Quaternion.identity;
                                b.layer = LyMgr.L_Board;
                            }
                            else
                            {
                                b.transform.localPosition = GetPos(twomodel.absPosition);
                                Vector3 finalPos = b.transform.localPosition;
                                b.transform.localPosition = new Vector3(finalPos.x, finalPos.y, finalPos.z);
                                b.transform.localEulerAngles = new Vector3(-twomodel.absRotationDegree.x, twomodel.absRotationDegree.z, -twomodel.absRotationDegree.y);
                                b.transform.SetParent(_parent.transform);
                                b.layer = LyMgr.L_Board;
                            }
                        }
                    }
                }
            }

            // Raised once for every type 3 part that reaches this point, whether or not it was
            // drawn, which matches the count in ReadCout.
            loadEndCout++;
        }
        //电器,五金
        else if (twomodel.modelTypeId == 2 || twomodel.modelTypeId == 4)
        {
            GameObject handle = new GameObject();
            handle.name = twomodel.modelName;
            handle.transform.SetParent(_parent.transform);
            // absRotation is in radians and is converted to degrees; the Y turn gains 180.
            // Example: absRotation (0, 0, π/2) gives ro (0, 0, 90), and the rotation becomes
            // Euler(0, 270, 0).
            Vector3 ro = twomodel.absRotation / 3.141592653579f * 180;
            // Uses the relative position, because the holder is already parented under _parent.
            handle.transform.localPosition = GetPos(twomodel.position);
            handle.transform.localRotation = Quaternion.Euler(new Vector3(-ro.x, ro.z + 180, -ro.y));
            Vector3 finalPos = handle.transform.localPosition;
            handle.transform.localPosition = new Vector3(finalPos.x, finalPos.y, finalPos.z);
            // LoadHandle receives the holder through its data argument and attaches the loaded
            // model to it.
            AssetDownloadMgr.LoadModel(IUrl._instance.goods_info + "&id=" + twomodel.obsBrandGoodId + "&token=" + script.loginRegister.LoginSucces.tokens, LoadHandle, handle);

            ClosetTools.ClosetDicString.Add(handle, twomodel);
            if (!ClosetTools.ClosetStringDic.ContainsKey(twomodel))
                ClosetTools.ClosetStringDic.Add(twomodel, handle);

            // Counted when the download is requested, not when the model arrives.
            loadEndCout++;
        }
        else if (twomodel.modelTypeId == 1)
        {
            // A type 1 group becomes a draggable container on the board layer. Its collider size
            // goes through GetPos, so boxSize (600, 400, 2000) gives (0.6, 2.0, 0.4). The collider
            // is left disabled.
            _parent.layer = LyMgr.L_Board;
            _parent.AddComponent<TuoDongBoard>();

            _parent.transform.localPosition = GetPos(twomodel.position);
            if (twomodel.position == Vector3.zero)
            {
                _parent.transform.InverseTransformPoint(GetPos(twomodel.absPosition));
            }
            _parent.AddComponent<BoxCollider>().size = GetPos(twomodel.boxSize);
            _parent.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Passing false to SetParent keeps the loaded model's local pose, so it sits in the holder's
    /// frame. A data value that is not a GameObject leaves the model where it is.
    /// </summary>
    private void LoadHandle(GameObject handle, object data)
    {
        GameObject _parent = data as GameObject;
        if (_parent)
            handle.transform.SetParent(_parent.transform, false);

        return;
    }

    /// <summary>
    /// Renderer.material returns a per-renderer instance, so a shared material is not recoloured.
    /// An object with children must have at least two, each with a MeshRenderer, and only the first
    /// two are coloured.
    /// </summary>
    public void ChangeColor(GameObject obj , Color color)
    {
        if(obj.transform.childCount == 0 )
        {
            obj.transform.GetComponent<MeshRenderer>().material.color = color;
        }
        else
        {
            obj.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = color;
            obj.transform.GetChild(1).GetComponent<MeshRenderer>().material.color = color;
        }
    }

    /// <summary>
    /// Finds the center of the circle of the given radius through a and b, on the side chosen by
    /// bclockwise. Example: a (0, 0), b (2, 0), radius 2 gives h = √3. Clockwise gives (1, -1.732),
    /// and counterclockwise gives (1, 1.732).
    /// </summary>
    public Vector2 CircleCenter(Vector2 a , Vector2 b , float radius , bool bclockwise)
    {
        Vector2 center = (a + b) / 2;

        Vector2 line = b - a;

        float k = -line.x / line.y;

        // h is the distance from the chord midpoint to the center. If radius is less than half the
        // chord, the root is of a negative number and gives NaN.
        float h = Mathf.Sqrt(radius * radius - line.magnitude / 2 * ( line.magnitude / 2));

        Vector2 _result = Vector2.zero;

        if(bclockwise)
        {
            // For clockwise, the center lies to the right of the direction a→b; otherwise it lies
            // to the left.
            float angle = Mathf.Atan2(line.y, line.x) - Mathf.Deg2Rad * 90;
            float x = center.x + Mathf.Cos(angle) * h;
            float y = center.y + Mathf.Sin(angle) * h;
            _result = new Vector2(x,y);
        }
        else
        {
            float angle = Mathf.Atan2(line.y, line.x) + Mathf.Deg2Rad * 90;
            float x = center.x + Mathf.Cos(angle) * h;
            float y = center.y + Mathf.Sin(angle) * h;
            _result = new Vector2(x,y);
        }


        return _result;

    }
    /// <summary>
    /// Returns points on the arc from a toward b, without a or b, which are already in the caller's
    /// list. Example: a (0, 0), b (2, 0), radius 2, counterclockwise: the center is (1, 1.732), a
    /// sits at -120°, sita is 30°, and the points sweep toward -60°, where b lies.
    /// </summary>
    public List<Vector2> AddCirlePoint(Vector2 a , Vector2 b , float radius, bool bclockwise)
    {
        Vector2 center = (a + b) / 2;

        Vector2 line = b - a;

        float sita = 0;

        // sita is half the central angle. Asin never exceeds 90°, so the arc spans at most 180°. A
        // chord longer than 2 × radius makes it NaN.
        sita = Mathf.Asin(line.magnitude/(2 * radius));

        Vector2 circleCenter = CircleCenter(a, b, radius, bclockwise);

        Vector2 aa = a - circleCenter;
        List<Vector2> result = new List<Vector2>();

        int count = 32;
        if (bclockwise)
        {

            float angle = Mathf.Atan2(aa.y, aa.x);
            // i runs from 1 to 30, which places points at 1/32 through 30/32 of the full sweep of
            // 2 × sita.
            for (int i = 1; i < (count - 1); i++)
            {
                float angle2 = angle - sita * 2 * i / count;
                Vector2 aaa = new Vector2(Mathf.Cos(angle2) * radius, Mathf.Sin(angle2) * radius);
                Vector2 ccc = new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
                // a - ccc is the circle center whenever a lies on the circle, so each result
                // equals center + radius × direction(angle2).
                Vector2 bbb = aaa - ccc + a;
                result.Add(bbb);
            }
        }
        else
        {
            float angle = Mathf.Atan2(aa.y, aa.x);
            for (int i = 1; i < (count - 1); i++)
            {
                float angle2 = angle + sita * 2 * i / count;
                Vector2 aaa = new Vector2(Mathf.Cos(angle2) * radius, Mathf.Sin(angle2) * radius);
                Vector2 ccc = new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
                Vector2 bbb = aaa - ccc + a;
                result.Add(bbb);
            }
        }

        return result;
    }

    /// <summary>
    /// Swaps Y and Z and divides by 1000. Example: (1200, 300, 2400) becomes (1.2, 2.4, 0.3).
    /// </summary>
    public Vector3 GetPos(Vector3 pos)
    {
        Vector3 _b = new Vector3(pos.x, pos.y, pos.z);

        _b.y = pos.z;
        _b.z = pos.y;

        _b = _b / 1000f;

        return _b;
    }

    /// <summary>
    /// Shifts a board by half its thickness (thickness / 2000) according to which of about 90°,
    /// 180° or 270° its X and Z angles fall near, each within a ±10° window. The X and Z checks add
    /// together. Example: thickness 18 with rotation x 270 and z 0 gives +(0, 0.009, 0.009) then
    /// -(0, 0.009, 0), for a net shift of (0, 0, 0.009).
    /// </summary>
    public Vector3 FinalPosition(Vector3 pos,Vector3 rotate,float thickness)
    {
        if (rotate.x >= 260 && rotate.x <= 280)
        {
            pos = pos + new Vector3(0, thickness / 2000f, thickness / 2000f);
        }
        else if (rotate.x <= 100 && rotate.x >= 80)
        {
            pos = pos - new Vector3(0, -thickness / 2000f, thickness / 2000f);
        }

        if (rotate.z >= 260 && rotate.z <= 280)
        {
            pos = pos - new Vector3(thickness / 2000f, 0, 0);

        }
        else if (rotate.z <= 100 && rotate.z >= 80)
        {
            pos = pos + new Vector3(thickness / 2000f, 0, 0);
        }
        else if (rotate.z <= 190 && rotate.z >= 170)
        {
            pos = pos + new Vector3(0, thickness / 2000f, 0);
        }
        else if (rotate.z >= -10 && rotate.z <= 10)
        {
            pos = pos - new Vector3(0, thickness / 2000f, 0);
        }

        return pos;
    }

    /// <summary>
    /// Wraps the downloaded bytes in a stream and returns the vertex list produced by
    /// ImportCAD.Import.
    /// </summary>
    public static List<Vector3> SaveAssets(byte[] bytes)
    {
        List<Vector3> moreVertex = new List<Vector3>();
        
        return ImportCAD.Import(new MemoryStream(bytes));

    }


    /// <summary>
    /// Registered by Init for the physical-variables attribute event.
    /// </summary>
    public void EditorAttrTypeDataChange(params object[] args)
    {
      
    }

    /// <summary>
    /// Re-poses the object stored for modeldata.id. Rotation comes from the first sub-model's
    /// absRotation, converted from radians to degrees, so subModels must not be empty. Scale and
    /// offset swap Y and Z, and the offset is also divided by 1000 before it is added to
    /// realPositon.
    /// </summary>
    public void RefreshPosOrRotate(OneSubModels modeldata)
    {
        GameObject banjian = BanJianDic[modeldata.id].obj;


        Vector3 center = modeldata.absPosition / 1000;
        Vector3 center2 = modeldata.subModels[0].absRotation / 3.141592653579f * 180;
        banjian.transform.localRotation = Quaternion.Euler(new Vector3(center2.x, center2.z, -center2.y));
        float thickness = modeldata.thickness / 2000f;

        banjian.transform.localScale = new Vector3(modeldata.scale.x, modeldata.scale.z, modeldata.scale.y);
        Vector3 offset = new Vector3(modeldata.offSetPos.x, modeldata.offSetPos.z, modeldata.offSetPos.y) / 1000;

        banjian.transform.localPosition = modeldata.realPositon +  offset ;
    }
    /// <summary>
    /// Loads the bundled JSON resource, registers it with ReadJson under the key "outputss", then
    /// rebuilds it through Regain with that same key.
    /// </summary>
    public void RegainLoft()
    {
        TextAsset a = Resources.Load<TextAsset>("JsonData/outputss");
        JsonData todos = JsonMapper.ToObject(a.text);
        Singleton<ReadJson>.Instance.ParseJson("outputss", todos);
        Singleton<RegainModel>.Instance.Regain("outputss");
    }

    /// <summary>
    /// Builds the output document. ConvertOutPut flattens the current tree into a single entry of
    /// the "paramModel" list, and the other top-level sections are copied unchanged from allData.
    /// </summary>
    public void Save()
    {
        if (zeroSubModel == null)
        {
            return;
        }

        OneSubModelsOutput output = new OneSubModelsOutput();

        ConvertOutPut(zeroSubModel, output);

        // Serialising to text and parsing it back turns the typed output tree into JsonData, so it
        // can be nested in the document.
        JsonData jd1 = JsonMapper.ToObject(((JsonData)JsonMapper.ToJson(output)).ToString());

        JsonData changeJson = new JsonData();
        JsonData paramModelList = new JsonData();
        paramModelList.Add(jd1);
        changeJson["paramModel"] = paramModelList;
        changeJson["resource"] = zeroSubModel.allData["resource"];
        changeJson["partnerOrder"] = zeroSubModel.allData["partnerOrder"];
        changeJson["designData"] = zeroSubModel.allData["designData"];
        changeJson["assemblyModels"] = zeroSubModel.allData["assemblyModels"];
        changeJson["auditDesignOrders"] = zeroSubModel.allData["auditDesignOrders"];
        changeJson["auditOrder"] = zeroSubModel.allData["auditOrder"];
        changeJson["toolTypes"] = zeroSubModel.allData["toolTypes"];

        JsonData s = (JsonData)JsonMapper.ToJson(changeJson);
    }
    /// <summary>
    /// Copies one model into an output node and then recurses into its sub-models. Wherever a
    /// formula string exists, it replaces the numeric value, so an edited formula survives a save.
    /// Dictionary parameters become lists in enumeration order.
    /// </summary>
    public void ConvertOutPut(OneSubModels model , OneSubModelsOutput output)
    {
        output.modelName = model.modelName;
        output.textureName = model.textureName;
        output.accessoryModel = model.accessoryModel;

        // The width, depth and height formulas pair with boxSize x, y and z in that order.
        output.boxSize = new STFormula3(model.widthformula == null ? model.boxSize.x.ToString() : model.widthformula, model.depthformula == null ? model.boxSize.y.ToString() : model.depthformula, model.heightformula == null ? model.boxSize.z.ToString() : model.heightformula);
     
        output.modelBrandGoodName = model.modelBrandGoodName;
        output.obsModelAccountId = model.obsModelAccountId;
        output.obsTextureAccountId = model.obsTextureAccountId;
        output.modelAvailable = model.modelAvailable;
        output.textureAvailable = model.textureAvailable;
        output.modelCostInfo = model.modelCostInfo;
        output.parameters = new List<UIEditorAttrPanelDataItem>();
        output.ignoreParameters = new List<UIEditorAttrPanelDataItem>();
        foreach (UIEditorAttrPanelDataItem data in model.parameters.Values)
        {
            output.parameters.Add(data);
        }
        foreach (UIEditorAttrPanelDataItem data in model.ignoreParameters.Values)
        {
            output.ignoreParameters.Add(data);
        }
        output.scale = new STVector3(model.scale.x,  model.scale.y, model.scale.z);
        output.position = new STVector3(model.position.x, model.position.y, model.position.z);
        output.prodCatId = model.prodCatId;
        output.ignore = model.ignore;
        output.deleted = model.deleted;
        output.center = new STVector3(model.center.x, model.center.y, model.center.z);
        output.modelInstanceId = model.modelInstanceId;
        output.obsBrandGoodId = model.obsBrandGoodId;
        output.rotate = new STVector3(model.rotate.x, model.rotate.y, model.rotate.z);
        output.needQuotation = model.needQuotation;
        output.billOutput = model.billOutput;
        output.displayInCostList = model.displayInCostList;
        output.modelTypeId = model.modelTypeId;
        // The saved position folds offSetPos into absPosition, so any offset applied in the editor
        // is written out.
        Vector3 outputpos = model.absPosition + model.offSetPos;
        output.absPosition = new STFormula3(model.posXformula == null ? outputpos.x.ToString() : model.posXformula, model.posYformula == null ? outputpos.y.ToString() : model.posYformula, model.posZformula == null ? outputpos.z.ToString() : model.posZformula);
     
        output.absRotation = new STFormula3("", "", "");
        float rotation;
        // A numeric rotation formula is read as degrees and saved in radians, so "90" becomes
        // about 1.5707964. Non-numeric formula text is copied as it is, and so is null, because
        // TryParse fails on it.
        if (float.TryParse(model.rotateXformula, out rotation))
        {
            output.absRotation.x = (float.Parse(model.rotateXformula) * Mathf.PI / 180).ToString();
        }
        else
        {
            output.absRotation.x = model.rotateXformula;
        }
        if (float.TryParse(model.rotateYformula, out rotation))
        {
            output.absRotation.y = (float.Parse(model.rotateYformula) * Mathf.PI / 180).ToString();
        }
        else
        {
            output.absRotation.y = model.rotateYformula;
        }
        if (float.TryParse(model.rotateZformula, out rotation))
        {
            output.absRotation.z = (float.Parse(model.rotateZformula) * Mathf.PI / 180).ToString();
        }
        else
        {
            output.absRotation.z = model.rotateZformula;
        }
        output.absRotationDegree = new STVector3(model.absRotationDegree.x, model.absRotationDegree.y, model.absRotationDegree.z);
        output.globalInvokedPositionTypeId = model.globalInvokedPositionTypeId;
        output.originalModelName = model.originalModelName;
        output.size = new STVector3(model.size.x, model.size.y, model.size.z);
        output.id = model.id;
        output.points = new List<STVector2>();
        if (model.points != null && model.points.Count > 0)
        {
            for (int i = 0; i < model.points.Count; i++)
            {
                STVector2 st2 = new STVector2(model.points[i].x, model.points[i].y);
                output.points.Add(st2);
            }
        }
        output.thickness = model.thickness.ToString();
        output.paramPlankPath = model.paramPlankPath;
        output.textureAngle = model.textureAngle.ToString();

        output.path = model.path;

        // subModels is only assigned when the model has children; otherwise the output node leaves
        // it at its default.
        if (model.subModels != null && model.subModels.Count > 0)
        {
            List<OneSubModelsOutput> subls = new List<OneSubModelsOutput>();
            for (int i = 0; i < model.subModels.Count; i++)
            {
                OneSubModelsOutput sub = new OneSubModelsOutput();
                ConvertOutPut(model.subModels[i], sub);

                subls.Add(sub);
            }
            output.subModels = subls;
        }
    }

    private string ConvertToUTF8(string str)
    {
        Regex reg = new Regex(@"(?i)\\[uU]([0-9a-f]{4})");
        return reg.Replace(str, delegate (Match m) { return ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString(); });
    }
}
