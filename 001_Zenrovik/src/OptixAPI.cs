/*
 * Wraps a native denoiser library. It first appends the project's Plugins folder to the process
 * PATH so the library can be found when its first extern function is called. It then copies the
 * texture through a cached half-float render texture into a readable Texture2D, passes the raw
 * bytes to the native Denoise, and loads the result into a cached output texture. Both entry
 * points share the three cached textures, which are rebuilt when the input size changes. Callers
 * get the shared _denoised instance, so the next call overwrites what an earlier caller holds.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class OptixAPI
{
    
    [DllImport("OptixDenoiser", EntryPoint = "ShowConsole")]
    public static extern void ShowConsole();
    [DllImport("OptixDenoiser", EntryPoint = "SetBlend")]
    public static extern void SetBlend(float blend);

    [DllImport("OptixDenoiser")]
    private static extern void Denoise(byte[] pInput, byte[] pOutput, int width, int height);

    /// <summary>
    /// Set after the first PATH check, so later calls skip the environment lookup.
    /// </summary>
    private static bool pathUpdated;
    public static void InitOptix()
    {
        if (pathUpdated)
            return;

        var path = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);
        var pluginPath = Application.dataPath + "/Plugins";
        // Appends only when the folder is missing, so repeated calls never grow PATH.
        if (!path.Contains(pluginPath))
            Environment.SetEnvironmentVariable("PATH", path + Path.PathSeparator + pluginPath, EnvironmentVariableTarget.Process);

        pathUpdated = true;


    }
    private static Texture2D _input;
    public static Texture2D _denoised;
    private static RenderTexture _renderTexture;


    /// <summary>
    /// Drops the references without destroying the textures; the next denoise call then creates new
    /// ones.
    /// </summary>
    public static void Reset()
    {
        _input = null; _denoised = null; _renderTexture = null;
    }
    private static void DestroyTexture(Texture t)
    {
        if (t)
            UnityEngine.Object.Destroy(t);
    }
    private static void CreateTextures(int w, int h)
    {
        DestroyTexture(_input);
        DestroyTexture(_denoised);
        // Frees the GPU memory before the object is destroyed.
        if (_renderTexture)
            _renderTexture.Release();
        DestroyTexture(_renderTexture);
        _input = new Texture2D(w, h, TextureFormat.RGBAHalf, false);
        _denoised = new Texture2D(w, h, TextureFormat.RGBAHalf, false);
        _renderTexture = new RenderTexture(w, h, 0, RenderTextureFormat.ARGBHalf);
    }

    public static Texture2D Denoise(Texture2D tex)
    {

        InitOptix();

        var width = tex.width;
        var height = tex.height;

        if (!_denoised || !_input || !_renderTexture)
            CreateTextures(width, height);
        // Example: a cached 512x512 set with a 1024x512 input triggers a rebuild.
        if (_input.width != width || _input.height != height)
                CreateTextures(width, height);

        Graphics.Blit(tex, _renderTexture);

        // ReadPixels copies from the active render target, so it is set here and cleared
        // afterwards.
        RenderTexture.active = _renderTexture;
        _input.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        _input.Apply();
        RenderTexture.active = null;

        var rawInput = _input.GetRawTextureData();
        // The output buffer matches the input byte count, since both textures use the same size
        // and format.
        var rawOutput = new byte[rawInput.Length];

        Denoise(rawInput, rawOutput, width, height);
        _denoised.LoadRawTextureData(rawOutput);
        _denoised.Apply();

        return _denoised;
    }

    /// <summary>
    /// Runs the same steps as Denoise as a coroutine. All the work happens before its single yield,
    /// which hands back the denoised texture.
    /// </summary>
    public static IEnumerator DenoiseIe(Texture2D tex)
    {
        InitOptix();
        
        var width = tex.width;
        var height = tex.height;

        if (!_denoised || !_input || !_renderTexture)
            CreateTextures(width, height);
        if (_input.width != width || _input.height != height)
                CreateTextures(width, height);

        Graphics.Blit(tex, _renderTexture);

        RenderTexture.active = _renderTexture;
        _input.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        _input.Apply();
        RenderTexture.active = null;
        var rawInput = _input.GetRawTextureData();
        var rawOutput = new byte[rawInput.Length];

        Denoise(rawInput, rawOutput, width, height);
        _denoised.LoadRawTextureData(rawOutput);
        _denoised.Apply();

        yield return _denoised;
    }




}
