// Stands in for the Unity engine (enums the scripts name): plain stand-in, see README.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror,
        MirrorOnce
    }

    public enum TextureFormat
    {
        /// <summary>
        /// Only these four of Unity's texture formats exist in this stub, each with Unity's numeric
        /// value.
        /// </summary>
        ARGB32 = 5,
        RGB24 = 3,
        RGBA32 = 4,
        RGBAHalf = 17
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        ARGBHalf = 2
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum LightType
    {
        Spot,
        Directional,
        Point,
        Area
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }
}
