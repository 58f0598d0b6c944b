/*
 * Runs the product tool commands on the currently selected scene object: material replacement,
 * copy, model replacement, mirroring, rotation, deletion, grouping and ungrouping. `CommonFun`
 * dispatches each command by its string name. All state is static, so every caller shares it.
 * `_pTool` holds the selection set by `GetSelectObj`, which must run before `CommonFun` because
 * `_pTool` starts out null. `SType` records the last command chosen. `initLayer` and `childCount`
 * carry values between steps. Copy, delete, mirror and rotate record undo/redo entries through
 * `TuoDongRecord` and `CollectCommandManager`. Model replacement fetches a page of goods in a
 * coroutine, then opens the slider panel and refreshes a species list.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using TriLibCore;
using TriLibCore.Extensions;
using UnityEngine;
using UnityEngine.Networking;

#region 产品工具
public partial class OverrideModelToolPlaneController
{
    /// <summary>
    /// Each value except `None` matches one of the command strings `CommonFun` switches on; `None`
    /// is the state before any command.
    /// </summary>
    public enum ToolSelect
    {
        TiHuanMaterial,
        Copy,
        TiHuanModel,
        FanZhuan,
        XuanZhuan,
        ShouCang,
        Del,
        Tip,
        AddGroup,
        RemoveGroup,
        None
    }
}
                                #region 初始化参数
public partial class OverrideModelToolPlaneController
{
    /// <summary>
    /// Only used to reach `pTool`, whose backing field is static and therefore shared by all
    /// instances.
    /// </summary>
    public static readonly OverrideModelToolPlaneController instance = new OverrideModelToolPlaneController();
    private static ProductTool _pTool;
    public ProductTool pTool { get => _pTool; set => _pTool = value; }

    private static ToolSelect sType = ToolSelect.None;
    public static ToolSelect SType { get => sType; set => sType = value; }
    public static GameObject yigui;
    public static Action<string, string> SelectType;
    /// <summary>
    /// Holds the camera culling mask that was active before `SetCameraRenderLayer` switched to the
    /// material-replacement mask.
    /// </summary>
    public static int initLayer = 0;
    /// <summary>
    /// Captured in `CommonFun` before `RemoveGroup` runs, because `RemoveGroup` moves children out
    /// of the group while looping.
    /// </summary>
    public static int childCount = 0;
    public static EnumList.ViewType oriView = EnumList.ViewType.ThreeD;

    public static void GetSelectObj(GameObject obj)
    {
        // Every call replaces the whole tool object, so only `current` carries over from the new
        // selection.
        instance.pTool = new ProductTool { current = obj };
    }

    /// <summary>
    /// 创建一个平面
    /// </summary>
    static void BuildFloor()
    {
        if (_pTool.current != null)
        {
            Vector3 v = _pTool.current.GetComponent<BoxCollider>().bounds.size;
            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.transform.SetParent(_pTool.current.transform);
            // Sits 0.01 above the model's origin and takes half the model's local scale, since
            // both values are in the parent's space.
            go.transform.localPosition = new Vector3(0, 0.01f, 0);
            go.transform.localScale = Vector3.one / 2f;
            go.transform.eulerAngles = Vector3.zero;
            go.layer = LyMgr.L_Tihuan_material;
            GameObject.Destroy(go.GetComponent<MeshCollider>());
            go.GetComponent<MeshRenderer>().material = Resources.Load<Material>("materials/Plane");
            // Handed to the material replacement controller as its plane.
            MaterialTiHuanController.plane = go;
        }
    }
} 
#endregion

public partial class OverrideModelToolPlaneController
{
    #region 公共方法
    private static void Copy()
    {
        if (_pTool.current == null) { return; }
        // The child is deactivated on the original before cloning, so the clone is created with it
        // inactive too.
        if (_pTool.current.transform.Find("rayParent"))
        {
            _pTool.current.transform.Find("rayParent").gameObject.SetActive(false);
        }
        GameObject obj = GameObject.Instantiate(_pTool.current);
        obj.transform.SetParent(_pTool.current.transform.parent);
        obj.transform.position = _pTool.current.transform.position;
        obj.transform.localScale = _pTool.current.transform.localScale;
        obj.tag = _pTool.current.tag;
        obj.layer = _pTool.current.layer;
        CopyFollowMouse copy = obj.AddComponent<CopyFollowMouse>();
        // The clone follows the mouse at the original's world height and keeps a reference to the
        // original.
        copy.ReferenceHight = _pTool.current.transform.position.y;
        copy.ori = _pTool.current;
        // A direct child of `GroupModel` is treated as a group, so each of its children gets the
        // per-model data instead of the clone itself.
        if (DownAssetController.GroupModel != null && _pTool.current.transform.parent == DownAssetController.GroupModel.transform)
        {
            for (int i = 0; i < _pTool.current.transform.childCount; i++)
            {
                // New names are a fresh GUID, "&", the model id and "FZ"; id 12 gives
                // "<guid>&12FZ".
                obj.transform.GetChild(i).name = ShareFunction.GetGUID() + "&" + _pTool.current.transform.GetChild(i).GetComponent<ModelInfo>().info.json["id"] + "FZ";
                obj.transform.GetChild(i).GetComponent<ModelInfo>().info = _pTool.current.transform.GetChild(i).GetComponent<ModelInfo>().info;
                obj.transform.GetChild(i).GetComponent<ModeOriInfo>().modelOriData = _pTool.current.transform.GetChild(i).GetComponent<ModeOriInfo>().modelOriData;
                // `+=` reads the dictionary entry first, so the id must already be a key in
                // `countDic`. Each copy raises that id's count by one.
                BuildAsset.countDic[_pTool.current.transform.GetChild(i).GetComponent<ModelInfo>().info.json["id"] + ""] += 1;
                obj.transform.GetChild(i).GetComponent<ModelSelect>().json = _pTool.current.transform.GetChild(i).GetComponent<ModelSelect>().json;
            }
        }
        else
        {
            obj.name = ShareFunction.GetGUID() + "&" + _pTool.current.GetComponent<ModelInfo>().info.json["id"] + "FZ";
            obj.GetComponent<ModelInfo>().info = _pTool.current.GetComponent<ModelInfo>().info;
            obj.GetComponent<ModeOriInfo>().modelOriData = _pTool.current.GetComponent<ModeOriInfo>().modelOriData;
            BuildAsset.countDic[_pTool.current.GetComponent<ModelInfo>().info.json["id"] + ""] += 1;
            obj.GetComponent<ModelSelect>().json = _pTool.current.GetComponent<ModelSelect>().json;
        }
        DataMgr.AllModelInfoList.Add(obj);
        TuoDongRecord record = obj.GetComponent<TuoDongRecord>();
        if (record)
        {
            // The clone's current transform is stored as its origin before the add command is
            // built, so undo removes it from that state.
            record.SetOriginPositon();
            record.SetOriginAngle();
            record.SetOriginScale();
            FunitureUndoRedo funitureCommand = new FunitureUndoRedo(record.AddModelUndoRedo(), EnumList.FunitureRedoUndo.FunitureRedoUndo_Add);
            // The command takes the next node number after the current one.
            funitureCommand.SetNumIndex(CollectCommandManager.curnodenum + 1);
            CollectCommandManager.ForwardCommand(funitureCommand);
            DataMgr.AddFunitureCommand(funitureCommand);
        }
    }

    private static void FanZhuan()
    {
        // When the model sits two levels deep in a user's group, the group is mirrored instead and no
        // undo entry is recorded; a cabinet under the holders YiGui/ChuGui mirrors itself.
        string holder = _pTool.current.transform.parent.name;
        if (_pTool.current.transform.parent.parent != null && holder != "YiGui" && holder != "ChuGui")
        {
            Vector3 model_scale = _pTool.current.transform.parent.localScale;
            // Negating z mirrors the object; for example scale (1,1,1) becomes (1,1,-1), and a
            // second call restores it.
            _pTool.current.transform.parent.localScale = new Vector3(model_scale.x, model_scale.y, -model_scale.z);
            return;
        }
        else
        {
            Vector3 model_scale = _pTool.current.transform.localScale;
            _pTool.current.transform.localScale = new Vector3(model_scale.x, model_scale.y, -model_scale.z);
        }
        TuoDongRecord record = _pTool.current.GetComponent<TuoDongRecord>();
        // Only objects that are not part of a combination get a move/rotate undo entry.
        if (record != null && !record.IsCommbinary)
        {
            record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_MoveOrRotate);
        }
    }
    public static void Del()
    {
        // A multiple selection takes precedence over the single `current` object.
        if (DataMgr.MultipleSelecteMgr.Count > 0)
        {
            OnMultipleSelectedObjsDelete();
        }
        else
        {
            if (_pTool.current == null) { return; }
            CombinaryCompent combinary = _pTool.current.transform.GetComponent<CombinaryCompent>();
            // The group path runs only when the combination's GUID has more than one member. The
            // `GroupGos` lookup requires that GUID to be present.
            if (combinary && DataMgr.GroupGos[combinary.CommbinaryGuid].Count > 1)
            {
                combinary.EndPreRotate();
                string combinaryGuid = combinary.CommbinaryGuid;
                for (int i = 0; i < DataMgr.GroupGos[combinaryGuid].Count; i++)
                {
                    string modelName = DataMgr.GroupGos[combinaryGuid][i].GetComponent<ModelInfo>().info.json["name"].ToString();

                }
                // Undo snapshots for every member are taken before any member is deleted, so they
                // capture the state before deletion. One combined command then covers the whole
                // group.
                List<ModelUndoRedo> undoList = new List<ModelUndoRedo>();
                for (int i = 0; i < DataMgr.GroupGos[combinaryGuid].Count; i++)
                {
                    TuoDongRecord record = DataMgr.GroupGos[combinaryGuid][i].GetComponent<TuoDongRecord>();
                    if (record)
                    {
                        ModelUndoRedo undo = record.AddModelUndoRedo();
                        undoList.Add(undo);
                    }
                }
                FunitureCombinaryUndoRedo funitureCommand = new FunitureCombinaryUndoRedo(undoList, EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryDelete);
                CollectCommandManager.ForwardCommand(funitureCommand);
                DataMgr.AddFunitureCommand(funitureCommand);
                for (int i = 0; i < DataMgr.GroupGos[combinaryGuid].Count; ++i)
                {
                    DataMgr.GroupGos[combinaryGuid][i].GetComponent<ModelSelect>().ReDelete();
                }
            }
            else
            {
                _pTool.current.GetComponent<ModelSelect>().ReDelete();
            }
        }
    }
    #endregion

    #region 表单入口
    /// <summary>
    /// `m_type` is only used by "TiHuanModel". An unknown name does nothing and leaves `SType`
    /// unchanged; "ShouCang" and "Tip" only set `SType`.
    /// </summary>
    public static void CommonFun(string m_name, string m_type)
    {
        if (_pTool.current == null) { return; }
        switch (m_name)
        {
            case "TiHuanMaterial":
                _pTool.current.name = _pTool.current.name + "th";
                SType = ToolSelect.TiHuanMaterial;
                _pTool.current.GetComponent<ComebinMesheDemo>().StartInit();
                // Keeps the view mode in effect before material replacement starts.
                oriView = EnumList.viewMode;
                Message_Deal.IsTagType(true, EnumList.MainState.ReplacementModel);
                CommInter.OnOpenWindow(EnumList.PanelName.UITihuanMaterial, new UITihuanMaterialData(_pTool.current), true
                    , null, UIManager.UITrasType.DefUI);
                OperateTool.UpdateTool(null);
                EnumList.isCZTH = true;
                // Builds the plane, then saves the camera mask and switches it to the replacement
                // mask.
                BuildFloor();
                SetCameraRenderLayer();
                MaterialTiHuanController.ChildObjMaterialController(_pTool.current);
                break;
            case "Copy":
                SType = ToolSelect.Copy;
                Copy();
                SelecteUtil.UnSelecteAll();
                break;
            case "TiHuanModel":
                SType = ToolSelect.TiHuanModel;
                CommInter.OnCloseWindow(EnumList.PanelName.UIProduct, true);
                FunctionInterFace.modelTiHuan = FunctionInterFace.ModelTiHuan.open;
                // Combined objects switch into replacement mode but load no model list.
                if (_pTool.current.GetComponent<CombinaryCompent>() == false)
                {
                    TiHuanModel(m_type);
                }
                break;
            case "FanZhuan":
                SType = ToolSelect.FanZhuan;
                FanZhuan();
                break;
            case "XuanZhuan":
                SType = ToolSelect.XuanZhuan;
                XuanZhuan();
                break;
            case "ShouCang":
                SType = ToolSelect.ShouCang;
                break;
            case "Del":
                SType = ToolSelect.Del;
                Del();
                break;
            case "Tip":
                SType = ToolSelect.Tip;
                break;
            case "AddGroup":
                SType = ToolSelect.AddGroup;
                AddGroup(DataMgr.MultipleSelecteMgr);
                break;
            case "RemoveGroup":
                SType = ToolSelect.RemoveGroup;
                childCount = _pTool.current.transform.childCount;
                RemoveGroup();
                break;
        }
    }
    public static void RemoveGroup()
    {
        Debug.Log(childCount);
        // Runs from the last child to the first because each `SetParent` removes a child from
        // `current`; going backwards keeps index `i` valid. Every child needs a `BoxCollider`,
        // `MeshCollider` and `TuoDongFloor`, the components `AddGroup` disabled.
        for (int i = childCount - 1; i >= 0; i--)
        {
            _pTool.current.transform.GetChild(i).GetComponent<BoxCollider>().enabled = true;
            _pTool.current.transform.GetChild(i).GetComponent<MeshCollider>().enabled = true;
            _pTool.current.transform.GetChild(i).GetComponent<TuoDongFloor>().enabled = true;

            _pTool.current.transform.GetChild(i).SetParent(ShareFunction.CreateModelParent());
        }
        GameObject.Destroy(_pTool.current);
        // With `current` cleared, `CommonFun` returns early until a new selection is made.
        _pTool.current = null;
    }
    public static void OnMultipleSelectedObjsDelete()
    {
        List<ModelUndoRedo> undoList = new List<ModelUndoRedo>();
        for (int i = 0; i < DataMgr.MultipleSelecteMgr.Count; ++i)
        {
            // Inactive objects are skipped. Each active one is snapshotted before `ReDelete`, so
            // undo restores it.
            if (DataMgr.MultipleSelecteMgr[i].activeSelf)
            {
                if (DataMgr.MultipleSelecteMgr[i].GetComponent<TuoDongRecord>() != null)
                {
                    ModelUndoRedo undo = DataMgr.MultipleSelecteMgr[i].GetComponent<TuoDongRecord>().AddModelUndoRedo();
                    undoList.Add(undo);
                }
                DataMgr.MultipleSelecteMgr[i].GetComponent<ModelSelect>().ReDelete();
            }
        }
        // The command is only pushed if at least one object had a record. `_isDelete` is set
        // either way.
        if (undoList.Count > 0)
        {
            FunitureUndoRedo funitureCommand = new FunitureUndoRedo(undoList, EnumList.FunitureRedoUndo.FunitureRedoUndo_AllDelete);
            CollectCommandManager.ForwardCommand(funitureCommand);
            DataMgr.AddFunitureCommand(funitureCommand);
        }
        TuoDongFloor._isDelete = true;
    }
    private static void SetCameraRenderLayer()
    {
        initLayer = Camera.main.cullingMask;
        Camera.main.cullingMask = LyMgr.Mask_TiHuan;
    }

    private static void XuanZhuan()
    {
        Vector3 model_scale = _pTool.current.transform.eulerAngles;
        // Adds 90 degrees about Y; y 30 becomes 120, and four calls make a full turn.
        _pTool.current.transform.eulerAngles = new Vector3(model_scale.x, model_scale.y + 90, model_scale.z);
        TuoDongRecord record = _pTool.current.GetComponent<TuoDongRecord>();
        if (record != null && !record.IsCommbinary)
        {
            record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_Rotate);
        }
    }
    #endregion

    #region 模型替换以及模型加载
    /// <summary>
    /// 替换的时候出现的是当前模型所在的表单
    /// </summary>
    /// <param name="m_type"></param>
    public static void TiHuanModel(string m_type)
    {
        CommData.curSpecies = m_type;
        // The category and current slider page form the query, e.g. category "41" on page 2 ends
        // in "41&curpage=2".
        string src = IUrl._instance.goods_by_cate + CommData.curSpecies + "&curpage=" + UICommSliderPanel.pageIndex;
        SystemEvt.StartCoroutineAction(LoadModel(src, m_type));
    }
    static IEnumerator LoadModel(string src, string typeID)
    {
        UnityWebRequest www = UnityWebRequest.Get(src);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        // Any network error ends the coroutine silently.
        if (www.isDone && www.error == null)
        {
            string bundles = www.downloadHandler.text;
            JsonData jsonData = JsonMapper.ToObject(bundles);
            // Appending "" compares the value as text, so both a numeric 200 and the string "200"
            // pass.
            if (jsonData["code"] + "" == "200")
            {
                yield return CreateContain(jsonData["data"].Count - 1, jsonData["data"], typeID);
            }
        }
    }
    /// <summary>
    /// 单纯的替换去加载模式就使用这个方法,只加载模型
    /// </summary>
    static IEnumerator CreateContain(int value, JsonData info, string typeID)
    {
        EnumList.m_commType = EnumList.CommIngType.modelLibrary;
        CommInter.OnOpenWindow(EnumList.PanelName.UICommSliderPanel,
            new UICommSliderPanelData(EnumList.CommIngType.none, 0, 1, null), true, UIMain.share_panelTrans, UIManager.UITrasType.DefUI);
        if (typeID == "51" || typeID == "52")//晾衣架需要单独自己去加载
        {
            yield return FunctionInterFace.RefreshSpeciesList("166");
        }
        else if (typeID == "41" || typeID == "42" || typeID == "43")
        {
            yield return FunctionInterFace.RefreshSpeciesList("165");
        }
        else
        {
            yield return FunctionInterFace.RefreshSpeciesList(typeID);
        }
    }
    #endregion

    #region 模型组合
    public static void AddGroup(List<GameObject> objs)
    {
        ShareFunction.CreateGroupModelParent();
        float x = 0;
        float y = 0;
        float z = 0;
        List<Vector3> lists = new List<Vector3>();
        // The new parent starts with no children, so the order children are attached matches the
        // order of `lists`.
        GameObject parent = new GameObject("Parent");
        parent.AddComponent<MeshCollider>();
        for (int i = 0; i < objs.Count; i++)
        {
            // World positions are saved before reparenting so they can be restored after the
            // parent moves.
            lists.Add(objs[i].transform.position);
            objs[i].GetComponent<MeshCollider>().enabled = false;
            objs[i].GetComponent<BoxCollider>().enabled = false;
            objs[i].GetComponent<TuoDongFloor>().enabled = false;
            objs[i].transform.SetParent(parent.transform);
        }
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            x += parent.transform.GetChild(i).transform.position.x;
            y += parent.transform.GetChild(i).transform.position.y;
            z += parent.transform.GetChild(i).transform.position.z;
        }
        // The parent goes to the average child position; children at (0,0,0) and (2,0,4) put it at
        // (1,0,2). Moving it also moves its children, hence the restore loop below.
        parent.transform.position = new Vector3(x / parent.transform.childCount, y / parent.transform.childCount, z / parent.transform.childCount);
        for (int i = 0; i < lists.Count; i++)
        {
            parent.transform.GetChild(i).position = lists[i];
        }
        parent.AddComponent<BoxCollider>();
        parent.AddComponent<MeshFilter>();
        MeshFilter[] meshFilter = parent.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilter.Length];
        for (int i = 0; i < meshFilter.Length; i++)
        {
            combine[i].mesh = meshFilter[i].sharedMesh;
            // Matrices are taken relative to the parent, so the combined mesh is in the parent's
            // local space.
            combine[i].transform = parent.transform.worldToLocalMatrix * meshFilter[i].transform.localToWorldMatrix;
        }
        parent.GetComponent<MeshFilter>().mesh = new Mesh();
        parent.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        parent.AddComponent<TuoDongFloorGroup>();
        parent.AddComponent<OpenGLOutLine>();
        parent.transform.SetParent(ShareFunction.CreateGroupModelParent());
        // `Destroy` takes effect only at the end of the frame, so `childCount` and the indices
        // stay stable during this loop. Only empty group holders are removed, and the new parent
        // has children.
        for (int i = 0; i < ShareFunction.CreateGroupModelParent().childCount; i++)
        {
            if (ShareFunction.CreateGroupModelParent().GetChild(i).childCount == 0)
            {
                GameObject.Destroy(ShareFunction.CreateGroupModelParent().GetChild(i).gameObject);
            }
        }
    }
    #endregion
}
#endregion
