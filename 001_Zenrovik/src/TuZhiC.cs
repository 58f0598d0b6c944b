/*
 * Renders cam off-screen at the size given in resolution and saves the image as a PNG at a path
 * the user picks, then shows a success tip.
 */
using SFB;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TuZhiC : Singleton<TuZhiC>
{
    public Camera cam;
    public Vector2 resolution;

    private void Start()
    {

    }

    private void Update()
    {

    }

    public IEnumerator WaitTakeSequenceScreenShot()
    {
        // Fractional sizes are truncated, so 1920.7 becomes 1920.
        int width = (int)resolution.x;
        int height = (int)resolution.y;

        RenderTexture rt = new RenderTexture(width, height, 24);
        cam.targetTexture = rt;
        TextureFormat tFormat = TextureFormat.RGB24;
        Texture2D screenShot = new Texture2D(width, height, tFormat, false);
        cam.Render();
        // ReadPixels copies from the active render target, so rt is made active first. Both
        // targets are reset afterwards so that the camera renders to the screen again.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenShot.Apply();

        cam.targetTexture = null;
        RenderTexture.active = null;
        byte[] bytes = screenShot.EncodeToPNG();

        //保存文件
        var extensions = new[]
{
            new ExtensionFilter("", "png"),
        };
        var path = StandaloneFileBrowser.SaveFilePanel("导出图片", "", "", extensions);
        if (string.IsNullOrEmpty(path)) yield break;
        File.WriteAllBytes(path, bytes);

        if (path.Length > 0)
        {
            CommonUtils.SetTips(true,"导出成功");
        }
        yield return new WaitForEndOfFrame();
    }
}
