/*
 * Fetches a model record from a server and loads the 3D model it points to. LoadModel starts a
 * coroutine on a new DIYDownLoadObj. LoadM_P1 requests the record and, if the JSON reply has code
 * "200" and a data.file URL, passes that URL to LoadingObj, which hands it to TriLib. When TriLib
 * finishes, OnLoad passes the root GameObject and the caller's data to the stored callback. The
 * callback and data sit in instance fields between these steps, so each load needs its own object.
 */
using System.Collections;
using Alchemy;
using LitJson;
using UnityEngine;

public class AssetDownloadMgr : Singleton<AssetDownloadMgr>
{
    /// <summary>
    /// A new DIYDownLoadObj per call keeps each request's callback and data separate from other
    /// loads running at the same time.
    /// </summary>
    public static void LoadModel(string url, LoadModelCpl func, object data)
    {
        SystemEvt.StartCoroutineAction(new DIYDownLoadObj().LoadM_P1(url, func, data));
    }
    
}

public class DIYDownLoadObj : ReadAssetBase
{
    /// <summary>
    /// Handed unchanged to TriLib's LoadModelFromUri to control how the model is imported.
    /// </summary>
    [SerializeField] protected TriLibCore.AssetLoaderOptions _assetLoaderOptions;
    private LoadModelCpl func;
    private object _data;

    protected override IEnumerator LoadingObj(string url)
    {
        // The URL's file extension goes to TriLib as the format hint for reading the downloaded
        // bytes.
        var formatCode =
            TriLibCore.Utils.FileUtils.GetFileExtension(url);
       var webRequest =
            TriLibCore.AssetDownloader.CreateWebRequest(url, _downloadWithGet ? TriLibCore.AssetDownloader.HttpRequestMethod.GET : TriLibCore.AssetDownloader.HttpRequestMethod.HEAD, null, 2000);
        yield return TriLibCore.AssetDownloader.LoadModelFromUri(webRequest, OnLoad, OnTexturesLoad,
            OnProgress, OnError, null, _assetLoaderOptions, null, formatCode);
    }

    protected override void OnLoad(object data)
    {
        var assetLoaderContext = data as TriLibCore.AssetLoaderContext;
        // The base handler runs first; the callback fires only when TriLib produced a root object,
        // so a load without one never reaches the caller.
        base.OnLoad(assetLoaderContext);
        if (assetLoaderContext.RootGameObject != null)
        {
            GameObject chair = assetLoaderContext.RootGameObject;
            func?.Invoke(chair, _data);
        }
    }

    public IEnumerator LoadM_P1(string url, LoadModelCpl _func,object data_)
    {
        // These must be set before LoadingObj starts, because OnLoad reads them when TriLib
        // reports completion.
        this.func = _func;
        this._data = data_;
        var www = UnityEngine.Networking.UnityWebRequest.Get(url);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        while (!www.isDone) { }

        if (www.isDone)
        {
            if (www.error == null)
            {
                System.Text.RegularExpressions.Regex.Split(url, "&goods_id=", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // A plain substring test runs before parsing, so replies without both words are
                // dropped without calling JsonMapper.
                if (www.downloadHandler.text.Contains("code") && www.downloadHandler.text.Contains("data"))
                {
                    JsonData jsonInfo = JsonMapper.ToObject(www.downloadHandler.text);

                    // Any code other than "200" ends the coroutine quietly, and the callback is
                    // never invoked.
                    if (ReadJson.Instance.Check_Json(jsonInfo, "code") != "200")
                    {
                        yield break;
                    }
                    if (ReadJson.Instance.ContainsKey(jsonInfo["data"], "file"))
                    {
                        string file_url = jsonInfo["data"]["file"].ToString();
                        UnityEngine.Networking.UnityWebRequest www2 = UnityEngine.Networking.UnityWebRequest.Get(file_url);
                        CommonUtils.SendHead(www2);
                        www2.SendWebRequest();
                        // The TriLib load runs in its own coroutine, so LoadM_P1 finishes without
                        // waiting for the model.
                        SystemEvt.StartCoroutineAction(LoadingObj(file_url));
                    }
                }
            }
        }
    }
}
