using System.Collections;
using TriLibCore;
using UnityEngine;

/// <summary>
/// Model download through TriLib: LoadingObj requests the file and hands it to the loader,
/// which calls back OnLoad (hierarchy built), OnTexturesLoad (materials done), OnProgress and
/// OnError. Subclasses override the callbacks they need.
/// </summary>
public abstract class ReadAssetBase
{
    /// <summary>
    /// GET the model file; false sends HEAD, which brings no body.
    /// </summary>
    protected bool _downloadWithGet = true;

    protected virtual IEnumerator LoadingObj(string url)
    {
        var webRequest = AssetDownloader.CreateWebRequest(url,
            _downloadWithGet ? AssetDownloader.HttpRequestMethod.GET : AssetDownloader.HttpRequestMethod.HEAD, null, 2000);
        yield return AssetDownloader.LoadModelFromUri(webRequest, OnLoad, OnTexturesLoad, OnProgress, OnError,
            null, null, null, TriLibCore.Utils.FileUtils.GetFileExtension(url));
    }

    /// <summary>
    /// data is the AssetLoaderContext of the load.
    /// </summary>
    protected virtual void OnLoad(object data)
    {
    }

    protected virtual void OnTexturesLoad(AssetLoaderContext context)
    {
    }

    protected virtual void OnProgress(AssetLoaderContext context, float progress)
    {
    }

    protected virtual void OnError(IContextualizedError error)
    {
        Debug.LogError("Model load failed: " + error);
    }
}
