using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Image download meant to be stepped by hand: MoveNext until it returns false, then Current is
/// the Texture2D, or null when the download failed. Images are kept by URL, so a second request
/// for the same URL ends at once.
/// </summary>
public static class DownTextures
{
    private static readonly Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

    public static IEnumerator GetTextur(string url)
    {
        Texture2D tex;
        if (string.IsNullOrEmpty(url))
        {
            yield return null;
            yield break;
        }
        if (cache.TryGetValue(url, out tex) && tex != null)
        {
            yield return tex;
            yield break;
        }
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            CommonUtils.SendHead(www);
            UnityWebRequestAsyncOperation op = www.SendWebRequest();
            while (!op.isDone)
            {
                yield return null;
            }
            tex = null;
            if (www.error == null)
            {
                tex = new Texture2D(2, 2);
                if (tex.LoadImage(www.downloadHandler.data))
                {
                    cache[url] = tex;
                }
                else
                {
                    tex = null;
                }
            }
        }
        yield return tex;
    }
}
