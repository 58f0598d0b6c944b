using UnityEngine;

/// <summary>
/// A saved finish of one surface, kept until its texture is loaded again and laid on obj
/// (HouseDeco.RestoreMat to DownAssetController.LoadGood).
/// </summary>
public class TextureInfo
{
    /// <summary>
    /// Surface the finish goes on.
    /// </summary>
    public GameObject obj;
    /// <summary>
    /// Laying pattern.
    /// </summary>
    public EnumList.ProgramMapType tiledType;
    /// <summary>
    /// Goods id of the texture; null when the save had none.
    /// </summary>
    public string id;
    /// <summary>
    /// Alignment, width, height, line width, offset X, offset Y, angle, as SaveMatInfo wrote them.
    /// </summary>
    public float[] propts;
    /// <summary>
    /// Material slot.
    /// </summary>
    public int matID;
    /// <summary>
    /// Render shader tag of the surface.
    /// </summary>
    public BRAMENIA.ShaderType shaderT;
}
