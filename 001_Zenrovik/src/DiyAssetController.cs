/*
 * Downloads the description of a wardrobe or cabinet and builds its model in the scene. LoadBlock
 * fetches the file named in data.file, drawing progress on an optional bar, and parses the reply
 * into _json for wardrobe or cupboard items. LoadCloset then passes the parsed data to ReadJson,
 * rebuilds the model through RegainModel and waits until every sub-model is loaded. It parents the
 * result under a group object chosen by EnumList.payProject. Finally it hands the model to
 * InitDiyModel, which either places a new item or restores a stored one.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Alchemy;

public class DiyAssetController : ReadAssetBase
{
    public Transform YiGui;           //物品所属的分类的父物体

    public Transform ChuGui;           //物品所属的分类的父物体

    /// <summary>
    /// This field persists across calls: when a call does not parse a reply, LoadCloset gets the
    /// value left by an earlier call, or null on first use.
    /// </summary>
    private JsonData _json;           //json 

    public IEnumerator LoadBlock(JsonData json, BaseStorageGood baseStorageModel)
    {
        // Without a data.file entry the coroutine ends at once and nothing is loaded.
        if (ReadJSON.ContainsKey(json["data"], "file"))
        {
            GameObject pBar = null;
            // Only new items get a progress bar; when restoring from baseStorageModel, no bar is
            // shown.
            if (baseStorageModel == null)
            {
                pBar = new BaseInitGood().PBarControl(json);
            }
            var url_ = json["data"]["file"].ToString();
            UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(url_);
            CommonUtils.SendHead(www);
            www.SendWebRequest();
            // Each frame sets the bar's first child Y scale to downloadProgress, so a
            // half-finished download shows 0.5.
            while (!www.isDone)
            {
                if (pBar != null)
                {
                    pBar.transform.GetChild(0).localScale = new Vector3(1, www.downloadProgress, 1);
                }
                yield return new WaitForEndOfFrame();
            }
            // On a request error nothing is parsed, but LoadCloset below still runs with the
            // current _json.
            if (www.error == null)
            {
                if (pBar)
                {
                    pBar.transform.GetChild(0).localScale = Vector3.one;
                }
                var type = json["data"]["type"].ToString(); //普通 和DIY 衣柜

                switch (type)
                {
                    case "model":
                       //json文件,此处用不到json，
                        break;
                    case "wardrobe":
                    case "cupboard":
                        // Items whose name contains 拉手 or 把手 skip parsing, so _json keeps its
                        // previous value.
                        if (!json["data"]["name"].ToString().Contains("拉手") && !json["data"]["name"].ToString().Contains("把手"))
                        {
                            _json = JsonMapper.ToObject(www.downloadHandler.text);
                        }
                        break;
                }
            }
            yield return LoadCloset(json, _json, pBar, baseStorageModel);
        }
    }


    /// <summary>
    /// 加载衣柜，设置参数
    /// </summary>
    /// <param name="json"></param>
    /// <param name="jsonObj"></param>
    /// <param name="pBar"></param>
    /// <returns></returns>
    private IEnumerator LoadCloset(JsonData json, JsonData jsonObj, GameObject pBar, BaseStorageGood baseStorageModel)
    {
        string file_or_Url = json["data"]["file"].ToString();
        Debug.Log(file_or_Url);
        // ParseJson is keyed by the file URL; the zeroSubModelsDataDic lookup below uses the same
        // key.
        ReadJson.Instance.ParseJson(file_or_Url, jsonObj);
        var closet = RegainModel.Instance.Regain(file_or_Url);
        // Waits frame by frame until RegainModel's loadEndCout equals allModelCout.
        while (RegainModel.loadEndCout != RegainModel.allModelCout)
        {
            yield return new WaitForEndOfFrame();
        }

        if (pBar)
        {
            Object.Destroy(pBar);
        }
        // The center is reset only after all sub-models are loaded, so their positions are
        // included.
        AxisConversion.ResetCenterPosition(closet, null);
        // With no entry for this URL, the model stays unparented and InitDiyModel is never called.
        if (ReadJson.Instance.zeroSubModelsDataDic.ContainsKey(file_or_Url))
        {
            var v = ReadJson.Instance.zeroSubModelsDataDic[file_or_Url];
            closet.name = v.modelName;
            string type;
            //父物体的初始化
            switch (EnumList.payProject)
            {
                case EnumList.PayProjec.YiGui:  //衣柜取组
                    // The YiGui group is looked up by path on every call, and a new "YiGui" object
                    // is made when none is found. ChuGui, by contrast, is cached in its field.
                    if (GameObject.Find("ROOT/YiGui") == null)
                    {
                        YiGui = new GameObject("YiGui").transform;
                    }
                    else
                    {
                        YiGui = GameObject.Find("ROOT/YiGui").transform;
                    }
                    YiGui.SetParent(CreateHouse.Instance.Root);
                    closet.transform.SetParent(YiGui, false);
                    break;
                case EnumList.PayProjec.ChuGui:  //DIY衣柜取组  不包含advance
                    // Every kitchen cabinet goes under the one ROOT/ChuGui, found or made once per
                    // controller.
                    if (ChuGui == null)
                    {
                        ChuGui = GameObject.Find("ROOT/ChuGui") == null ? new GameObject("ChuGui").transform : GameObject.Find("ROOT/ChuGui").transform;
                        ChuGui.SetParent(CreateHouse.Instance.Root);
                    }
                    closet.transform.SetParent(ChuGui, false);

                    break;
            }
            type = json["data"]["position"].ToString(); //衣柜摆放
            var initDiyModel = new InitDiyModel();
            initDiyModel.layerType = "0"; //DIY  普通模型  都是放在地上的
            // A storage record means restore; without one, the model is placed as a new item.
            if (baseStorageModel != null)
            {
                yield return initDiyModel.RestoreModel(closet, json, baseStorageModel);
            }
            else
            {
                yield return initDiyModel.InitCreateSuccess(closet, json);
            }
        }
    }
}
