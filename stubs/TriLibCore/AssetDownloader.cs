// Stands in for TriLib's model loader (TriLibCore.AssetDownloader): plain stand-in, see README.
using System;
using System.Collections;
using System.IO;
using TriLibCore.Utils;
using UnityEngine;
using UnityEngine.Networking;

namespace TriLibCore
{
    /// <summary>Downloads a model file and loads it (see <see cref="AssetLoader"/>).</summary>
    public static class AssetDownloader
    {
        public enum HttpRequestMethod
        {
            GET,
            HEAD
        }

        /// <summary>A request for uri; data, if any, goes on the query string. Timeout in seconds.</summary>
        public static UnityWebRequest CreateWebRequest(string uri, HttpRequestMethod method = HttpRequestMethod.GET, string data = null, int timeout = 2000)
        {
            if (!string.IsNullOrEmpty(data))
            {
                uri += (uri.Contains("?") ? "&" : "?") + data;
            }
            return new UnityWebRequest(uri, method.ToString()) { timeout = timeout };
        }

        /// <summary>
        /// A coroutine: sends the request, waits for it, then loads what came back as a model of
        /// fileExtension (or the URL's extension). A failed request ends in onError.
        /// </summary>
        public static IEnumerator LoadModelFromUri(UnityWebRequest unityWebRequest, Action<AssetLoaderContext> onLoad,
            Action<AssetLoaderContext> onMaterialsLoad, Action<AssetLoaderContext, float> onProgress, Action<IContextualizedError> onError = null,
            GameObject wrapperGameObject = null, AssetLoaderOptions assetLoaderOptions = null, object customContextData = null, string fileExtension = null)
        {
            unityWebRequest.SendWebRequest();
            while (!unityWebRequest.isDone)
            {
                yield return null;
            }
            if (unityWebRequest.error != null)
            {
                var error = new ContextualizedError(new Exception("Download of " + unityWebRequest.url + " failed: " + unityWebRequest.error),
                    new AssetLoaderContext { Filename = unityWebRequest.url, CustomData = customContextData });
                if (onError != null)
                {
                    onError(error);
                }
                else
                {
                    Debug.LogError(error);
                }
                yield break;
            }
            AssetLoader.LoadModelFromStream(new MemoryStream(unityWebRequest.downloadHandler.data), unityWebRequest.url,
                fileExtension ?? FileUtils.GetFileExtension(unityWebRequest.url), onLoad, onMaterialsLoad, onProgress, onError,
                wrapperGameObject, assetLoaderOptions, customContextData);
        }
    }
}
