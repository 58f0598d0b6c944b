using System.Collections;
using LitJson;
using script.common;
using UnityEngine;

/// <summary>
/// Sets up a goods model once it has loaded. This base handles ordinary furniture: the model goes
/// under the "Model" root with its drag components, and InitCreateSuccess then lets it follow the
/// mouse until it is placed. Doors, windows and cabinets override the two steps.
/// </summary>
public class BaseInitGood
{
    /// <summary>
    /// Placement layer code: "0" cabinet, "1" floor, "2"/"10"/"11" ceiling, "3" wall.
    /// </summary>
    public string layerType = "1";

    /// <summary>
    /// The object carrying the DowningMoveCtr that moves the new model with the mouse.
    /// </summary>
    public GameObject downingMoveCtrObj;

    /// <summary>
    /// Shows a progress bar on the floor under the pointer while the model downloads; its first
    /// child is scaled on Y by the progress. Null when the goods record has no numeric id.
    /// </summary>
    public GameObject PBarControl(JsonData json)
    {
        int id;
        int.TryParse(ReadJSON.Check_Json(json["data"], "id"), out id);
        GameObject pBar = CommonUtils.LoadProgressbar(id, json["data"]["name"].ToString(), layerType);
        if (pBar == null)
        {
            return null;
        }
        pBar.tag = "pBar";
        pBar.SetActive(true);
        pBar.transform.GetChild(0).localScale = new Vector3(1, 0, 1);
        Camera cam = Camera.main;
        RaycastHit hit;
        if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << LyMgr.L_FloorLayer))
        {
            pBar.transform.position = new Vector3(hit.point.x, 0.5f, hit.point.z);
        }
        return pBar;
    }

    /// <summary>
    /// A new model from the catalogue: set it up and let it follow the mouse, starting where
    /// the progress bar was.
    /// </summary>
    public virtual IEnumerator InitCreateSuccess(object _obj, JsonData json)
    {
        GameObject obj = SetUp(_obj as GameObject, json, false);
        if (obj == null)
        {
            yield break;
        }
        CurrentGoodInfo info = NewInfo(obj, json);
        yield return LoadProfileImage(json["data"]["img"].ToString(), info, obj);

        HitInfo hitinfo = new HitInfo();
        DowningMoveCtr.obj = hitinfo.model = obj;
        downingMoveCtrObj = new GameObject("DowningMoveCtr");
        DowningMoveCtr ctr = downingMoveCtrObj.AddComponent<DowningMoveCtr>();
        ctr.layer = layerType;
        ctr.json = json;
        ctr.hitInfo = hitinfo;
        if (CommonUtils.obj != null)
        {
            Vector3 barPos = CommonUtils.obj.transform.position;
            obj.transform.position = new Vector3(barPos.x, obj.transform.position.y, barPos.z);
            Object.Destroy(CommonUtils.obj);
            CommonUtils.obj = null;
        }
    }

    /// <summary>
    /// A model of a reopened plan: set up in place; the caller puts it where it was saved.
    /// </summary>
    public virtual IEnumerator RestoreModel(object _obj, JsonData json, BaseStorageGood data)
    {
        GameObject obj = SetUp(_obj as GameObject, json, true);
        if (obj == null)
        {
            yield break;
        }
        yield return LoadProfileImage(json["data"]["img"].ToString(), NewInfo(obj, json), obj);
    }

    /// <summary>
    /// Downloads the goods picture into info and attaches info to obj as its ModelInfo.
    /// </summary>
    protected IEnumerator LoadProfileImage(string url, CurrentGoodInfo info, GameObject obj)
    {
        IEnumerator it = DownTextures.GetTextur(url);
        while (it.MoveNext())
        {
            yield return null;
        }
        info.m_texture = it.Current as Texture2D;
        if (obj == null)
        {
            yield break;
        }
        ModelInfo modelInfo = obj.GetComponent<ModelInfo>();
        if (modelInfo == null)
        {
            modelInfo = obj.AddComponent<ModelInfo>();
        }
        modelInfo.info = info;
    }

    /// <summary>
    /// Keeps the model's size (mm), height above the floor (mm), turn and scale as it came in.
    /// </summary>
    protected void SaveObjOriginData(GameObject obj)
    {
        ModeOriInfo ori = obj.GetComponent<ModeOriInfo>();
        if (ori == null)
        {
            ori = obj.AddComponent<ModeOriInfo>();
        }
        BoxCollider box = obj.GetComponent<BoxCollider>();
        Vector3 size = box != null ? Vector3.Scale(box.size, obj.transform.localScale) : obj.transform.localScale;
        ori.modelOriData = new ModelOriData
        {
            width = Mathf.Round(size.x * 1000),
            depth = Mathf.Round(size.z * 1000),
            hight = Mathf.Round(size.y * 1000),
            degree = obj.transform.eulerAngles.y,
            distence = Mathf.Round(obj.transform.localPosition.y * 1000),
            scale = obj.transform.localScale,
        };
    }

    /// <summary>
    /// Re-pivots the loaded model, puts it under "Model" on its layer and adds its components.
    /// </summary>
    private GameObject SetUp(GameObject obj, JsonData json, bool isRegain)
    {
        if (obj == null)
        {
            return null;
        }
        obj = AxisConversion.ResetCenterPosition(obj, layerType);
        obj.transform.SetParent(ShareFunction.CreateModelParent(), true);
        obj.name = ShareFunction.GetGUID() + "&" + json["data"]["id"];
        obj.tag = "model";
        int fit;
        int.TryParse(ReadJSON.Check_Json(json["data"], "fitrule"), out fit);
        ReceiveMessage.SetCompont(obj, layerType, fit, isRegain);
        // ModelSelect counts the goods list down through the goods' json when the model is deleted.
        ModelSelect select = obj.GetComponent<ModelSelect>();
        if (select != null)
        {
            select.json = json;
        }
        // A lamp's type code (EnumList.RendLightType, 61 to 64) makes its glowing part a render light.
        string lightType = ReadJSON.Check_Json(json["data"], "model_type");
        if (lightType == "61" || lightType == "62" || lightType == "63" || lightType == "64")
        {
            Singleton<AddPhysicsLight>.Instance.AddLightData(obj, lightType);
        }
        SaveObjOriginData(obj);
        return obj;
    }

    private CurrentGoodInfo NewInfo(GameObject obj, JsonData json)
    {
        CurrentGoodInfo info = new CurrentGoodInfo();
        BoxCollider box = obj.GetComponent<BoxCollider>();
        info.size = box != null ? box.size : Vector3.zero;
        info.json = json["data"];
        info.type = layerType;
        return info;
    }
}
