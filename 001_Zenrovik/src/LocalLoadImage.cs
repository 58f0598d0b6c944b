/*
 * Lets the user pick a local image or a DXF file in a native file dialog and loads it in a
 * coroutine started through SystemEvt. The chosen path becomes a file URI. An image is fetched as
 * a texture and passed to LinMoTuMgr.CreatePlane. For DXF, the path is also kept in the static
 * path1 slot and _isSelectPath is set.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using SFB;

//加载本地的图片,做户型
public class LocalLoadImage
{
    //显示路径
    public static string[] path1 = new string[2];
    public static bool _isSelectPath = false;

    //访问
    public static void OpenImage()
    {
        // Multi-select is allowed, but only the first chosen file is loaded.
        string[] paths = StandaloneFileBrowser.OpenFilePanel("Ixvovik", "", "jpg; *.jpeg; *.png; *.gif; *.webp; *.bmp", true);
        if (paths.Length > 0)
        {
            SystemEvt.StartCoroutineAction(OutputRoutine(new System.Uri(paths[0]).AbsoluteUri));
        }
    }

    //访问CAD
    public static string OpenCad(string[] path)
    {
        // The passed-in array is replaced by the dialog result, so the caller's contents are never
        // read.
        path = StandaloneFileBrowser.OpenFilePanel("CAD", "", "dxf", false);

        if (path.Length > 0)
        {
            SystemEvt.StartCoroutineAction(OutputRoutineCad(new System.Uri(path[0]).AbsoluteUri));
            path1[0] = path[0];
            _isSelectPath = true;
        }
        // On cancel, path1[0] is left as it was, so this returns the previous pick or null.
        return path1[0];
    }

    static IEnumerator OutputRoutine(string url)
    {
        var loader = UnityWebRequestTexture.GetTexture(url);
        yield return loader.SendWebRequest();
        LinMoTuMgr.CreatePlane(DownloadHandlerTexture.GetContent(loader));
    }

    //使用的是异步
    static IEnumerator OutputRoutineCad(string url)
    {
        var loader = UnityWebRequest.Get(url);
        yield return loader.SendWebRequest();
    }
}
