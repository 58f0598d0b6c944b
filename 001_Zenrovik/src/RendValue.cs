using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 材质球
/// </summary>
[CreateAssetMenu(menuName = "RendValue/RendValueInstance")]
public class RendValue : ScriptableObject
{
    /// <summary>
    /// 金属度
    /// </summary>
    [Range(0, 1)]
    public float _Metallic;
    /// <summary>
    /// 光滑度
    /// </summary>
    [Range(0, 1)]
    public float _Glossiness;

    /// <summary>
    /// 自发光强度
    /// </summary>
    [Range(0, 30)]
    public float _Emission;

    /// <summary>
    /// 自发光颜色
    /// </summary>
    public Color _EmiColor = Color.black;
}
