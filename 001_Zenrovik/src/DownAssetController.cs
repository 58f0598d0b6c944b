using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using script.loginRegister;
using TriLibCore;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Loads goods by id: asks goods_info for the record, then loads its model file through TriLib
/// (furniture, doors and windows), hands cabinets ("wardrobe", "cupboard") to
/// DiyAssetController, or downloads the texture of a finish. Placed furniture lives under Model.
/// </summary>
public class DownAssetController : Singleton<DownAssetController>
{
    /// <summary>
    /// Root of placed furniture ("Model"); made by ShareFunction.CreateModelParent.
    /// </summary>
    public static GameObject Model;
    /// <summary>
    /// Root of furniture groups ("GroupModel"); made by ShareFunction.CreateGroupModelParent.
    /// </summary>
    public static GameObject GroupModel;
    /// <summary>
    /// False while a reopened plan's goods are still loading; undo, redo and plan editing wait.
    /// </summary>
    public static bool isOver = true;

    /// <summary>
    /// Raised by StopDown; a placement started before it is dropped when its model arrives.
    /// </summary>
    private int placeVersion;

    /// <summary>
    /// Loads a model goods. place: the new model follows the mouse until it is put down.
    /// restore: saved data of a reopened plan (DWRegainInfo for a door or window).
    /// </summary>
    public void LoadGood(string id, bool place, BaseStorageGood restore = null)
    {
        StartCoroutine(CountWhenDone(LoadModelGood(id, place, restore), restore is DWRegainInfo));
    }

    /// <summary>
    /// Loads the texture of a finish (tile, floor, wallpaper) laid in the given pattern. done
    /// gets the texture; with place the texture is picked up for painting (MessageDef.IsCommTexture).
    /// The two object arguments are not used.
    /// </summary>
    public void LoadGood(string id, bool place, object arg1, object arg2, EnumList.ProgramMapType type, Action<Texture2D> done = null)
    {
        StartCoroutine(LoadTextureGood(id, tex =>
        {
            done?.Invoke(tex);
            if (place)
            {
                MessageInterface<MessageDef.IsCommTexture>.Dispatch(new MessageDef.IsCommTexture
                {
                    showMouseIcon = true,
                    arg_texture = tex,
                    arg_id = id,
                    programType = type,
                });
            }
        }));
    }

    /// <summary>
    /// Loads the texture of a saved finish and lays it again on info.obj with the saved settings.
    /// </summary>
    public void LoadGood(string id, bool place, TextureInfo info)
    {
        StartCoroutine(CountWhenDone(LoadTextureGood(id, tex => ApplyTexture(info, tex)), true));
    }

    /// <summary>
    /// Rebuilds the furniture of a reopened plan, one model load per goods id; isOver is false
    /// until all are in, and UIWaitFor counts each finished entry.
    /// </summary>
    public void DownGood(List<GoodData> goods)
    {
        StartCoroutine(DownGoods(goods));
    }

    /// <summary>
    /// Cancels the placement in progress: its progress bar goes and its model is dropped.
    /// </summary>
    public void StopDown()
    {
        placeVersion++;
        if (CommonUtils.obj != null)
        {
            Destroy(CommonUtils.obj);
            CommonUtils.obj = null;
        }
    }

    /// <summary>
    /// Runs load and, for an entry of a reopened plan, counts it as done in UIWaitFor, loaded or
    /// not.
    /// </summary>
    private IEnumerator CountWhenDone(IEnumerator load, bool savedEntry)
    {
        yield return load;
        if (savedEntry)
        {
            UIWaitFor.m_currNum++;
        }
    }

    private IEnumerator LoadModelGood(string id, bool place, BaseStorageGood restore)
    {
        int version = placeVersion;
        JsonData[] result = new JsonData[1];
        yield return GetGoodsInfo(id, result);
        JsonData json = result[0];
        if (json == null)
        {
            yield break;
        }
        if (IsCabinet(json))
        {
            yield return new DiyAssetController().LoadBlock(json, restore);
            yield break;
        }
        // A finish (tile, wallpaper) from a catalogue cell: its picture is picked up to paint with.
        if (ReadJSON.Check_Json(json["data"], "type") == "texture")
        {
            LoadGood(id, place, null, null, EnumList.ProgramMapType.ZhiPu);
            yield break;
        }
        BaseInitGood init = restore is DWRegainInfo ? new InitDWModel() : new BaseInitGood();
        init.layerType = ReadJSON.Check_Json(json["data"], "layer") ?? init.layerType;
        // After 替换 the picked goods replaces the selected model instead of following the mouse.
        GameObject replaced = place && restore == null && FunctionInterFace.modelTiHuan == FunctionInterFace.ModelTiHuan.open
            ? OverrideModelToolPlaneController.instance.pTool?.current : null;
        GameObject pBar = place && restore == null && replaced == null ? init.PBarControl(json) : null;

        ModelFile file = new ModelFile();
        if (pBar != null)
        {
            file.progress = p => { if (pBar != null) pBar.transform.GetChild(0).localScale = new Vector3(1, p, 1); };
        }
        yield return file.Load(ReadJSON.Check_Json(json["data"], "file"));
        bool stopped = place && version != placeVersion;
        if (file.root == null || stopped)
        {
            if (file.root != null)
            {
                Destroy(file.root);
            }
            if (pBar != null)
            {
                Destroy(pBar);
                CommonUtils.obj = null;
            }
            yield break;
        }
        if (replaced != null)
        {
            yield return Replace(init, file.root, json, replaced);
        }
        else if (restore != null || !place)
        {
            yield return init.RestoreModel(file.root, json, restore);
        }
        else
        {
            yield return init.InitCreateSuccess(file.root, json);
        }
    }

    /// <summary>
    /// Sets up the loaded model where the replaced one stands, at its angle, counts it for the
    /// goods list, deletes the replaced one and closes the replace state; undo and redo take both
    /// sides as one step.
    /// </summary>
    private static IEnumerator Replace(BaseInitGood init, GameObject root, JsonData json, GameObject replaced)
    {
        FunctionInterFace.modelTiHuan = FunctionInterFace.ModelTiHuan.close;
        yield return init.RestoreModel(root, json, null);
        Transform placed = root.transform.parent;
        placed.position = replaced.transform.position;
        placed.eulerAngles = replaced.transform.eulerAngles;
        FunitureUndoRedo.CountForList(json);
        ModelUndoRedo swap = placed.GetComponent<TuoDongRecord>().AddModelUndoRedo();
        swap.pretran = replaced.transform;
        CollectCommandManager.ForwardCommand(new FunitureUndoRedo(swap, EnumList.FunitureRedoUndo.FunitureRedoUndo_TihuanModel));
        replaced.GetComponent<ModelSelect>().ReDelete(true);
    }

    private IEnumerator DownGoods(List<GoodData> goods)
    {
        isOver = false;
        // Placements of one goods share its id and saved entry (jsonData).
        Dictionary<string, List<GoodData>> byId = new Dictionary<string, List<GoodData>>();
        List<string> order = new List<string>();
        foreach (GoodData good in goods)
        {
            List<GoodData> list;
            if (!byId.TryGetValue(good.goodID, out list))
            {
                list = new List<GoodData>();
                byId.Add(good.goodID, list);
                order.Add(good.goodID);
            }
            list.Add(good);
        }
        foreach (string id in order)
        {
            yield return RestoreGoods(id, byId[id]);
        }
        isOver = true;
    }

    private IEnumerator RestoreGoods(string id, List<GoodData> placements)
    {
        JsonData[] result = new JsonData[1];
        yield return GetGoodsInfo(id, result);
        JsonData json = result[0];
        if (json != null && IsCabinet(json))
        {
            foreach (GoodData good in placements)
            {
                yield return new DiyAssetController().LoadBlock(json, new GoodRestore { data = good });
            }
        }
        else if (json != null)
        {
            ModelFile file = new ModelFile();
            yield return file.Load(ReadJSON.Check_Json(json["data"], "file"));
            if (file.root != null)
            {
                file.root.SetActive(false);
                foreach (GoodData good in placements)
                {
                    GameObject copy = Instantiate(file.root);
                    copy.SetActive(true);
                    BaseInitGood init = new BaseInitGood();
                    init.layerType = ReadJSON.Check_Json(json["data"], "layer") ?? init.layerType;
                    yield return init.RestoreModel(copy, json, new GoodRestore { data = good });
                    Transform placed = copy.transform.parent;
                    placed.position = good.position;
                    placed.eulerAngles = good.angle;
                    placed.localScale = good.scale;
                    FunitureUndoRedo.CountForList(json);
                }
                Destroy(file.root);
            }
        }
        // One saved entry is done, whether or not it could be loaded.
        List<JsonData> counted = new List<JsonData>();
        foreach (GoodData good in placements)
        {
            if (!counted.Contains(good.jsonData))
            {
                counted.Add(good.jsonData);
                UIWaitFor.m_currNum++;
            }
        }
    }

    /// <summary>
    /// GET goods_info for id; result[0] is the record when its code is 200, else null.
    /// </summary>
    private static IEnumerator GetGoodsInfo(string id, JsonData[] result)
    {
        string url = IUrl._instance.goods_info + "&id=" + id + "&token=" + LoginSucces.tokens;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            CommonUtils.SendHead(www);
            yield return www.SendWebRequest();
            if (www.error != null)
            {
                Debug.LogError("goods_info " + id + ": " + www.error);
                yield break;
            }
            JsonData json = JsonMapper.ToObject(www.downloadHandler.text);
            if (json["code"].ToString() == "200")
            {
                result[0] = json;
            }
        }
    }

    private static bool IsCabinet(JsonData json)
    {
        string type = ReadJSON.Check_Json(json["data"], "type");
        return type == "wardrobe" || type == "cupboard";
    }

    /// <summary>
    /// Downloads the picture of a texture goods: its file when that is an image, else its img.
    /// done is not called when the download fails.
    /// </summary>
    private IEnumerator LoadTextureGood(string id, Action<Texture2D> done)
    {
        JsonData[] result = new JsonData[1];
        yield return GetGoodsInfo(id, result);
        if (result[0] == null)
        {
            yield break;
        }
        JsonData data = result[0]["data"];
        string url = ReadJSON.Check_Json(data, "file");
        string lower = url == null ? "" : url.ToLowerInvariant();
        if (!(lower.EndsWith(".png") || lower.EndsWith(".jpg") || lower.EndsWith(".jpeg")))
        {
            url = ReadJSON.Check_Json(data, "img");
        }
        IEnumerator it = DownTextures.GetTextur(url);
        while (it.MoveNext())
        {
            yield return null;
        }
        Texture2D tex = it.Current as Texture2D;
        if (tex != null)
        {
            // The picture is cached by its URL, which several goods may share: each goods gets its
            // own copy named after it, and the cached one keeps its name.
            tex = Instantiate(tex);
            tex.name = id;
            done(tex);
        }
    }

    /// <summary>
    /// propts holds what HouseDeco.SaveMatInfo wrote: alignment, width, height, line width,
    /// offset X, offset Y, angle.
    /// </summary>
    private static void ApplyTexture(TextureInfo info, Texture2D tex)
    {
        if (info.obj == null)
        {
            return;
        }
        float[] p = info.propts;
        MatInfoEx mat = new MatInfoEx(new List<Texture> { tex }, info.obj, EnumList.YZ_type.ProgramTex,
            (EnumList.AlignmentType)(int)p[0], p[4], p[5], p[6], p[3], p[1], p[2]);
        mat.origTex = tex;
        mat.MatID = info.matID;
        mat.matUVInfo.mainTexIds = new List<string> { info.id };
        mat.matUVInfo.programMapType = info.tiledType;
        MeshShaderType shaderType = info.obj.GetComponent<MeshShaderType>();
        if (shaderType != null && shaderType.shaderType != null && shaderType.shaderType.Length > 0)
        {
            shaderType.shaderType[0] = info.shaderT;
        }
        MatsUtil.Instance.SetMat(mat);
    }

    /// <summary>
    /// Saved placement of one model of a reopened plan.
    /// </summary>
    private class GoodRestore : BaseStorageGood
    {
        public GoodData data;
    }

    /// <summary>
    /// One model file through TriLib; root is null when the load failed.
    /// </summary>
    private class ModelFile : ReadAssetBase
    {
        public GameObject root;
        public Action<float> progress;
        private bool done;

        public IEnumerator Load(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                yield break;
            }
            yield return LoadingObj(url);
            // The loader may call back a few frames after its coroutine ends.
            for (int i = 0; i < 600 && !done; i++)
            {
                yield return null;
            }
        }

        protected override void OnLoad(object data)
        {
            AssetLoaderContext context = data as AssetLoaderContext;
            root = context != null ? context.RootGameObject : null;
            done = true;
        }

        protected override void OnProgress(AssetLoaderContext context, float value)
        {
            progress?.Invoke(value);
        }

        protected override void OnError(IContextualizedError error)
        {
            base.OnError(error);
            done = true;
        }
    }
}
