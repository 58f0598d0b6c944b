using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 灯光材质球
/// </summary>
[CreateAssetMenu(menuName = "RendValue/RendValueInstanceLight")]
public class RendLightValue : ScriptableObject
{
    /// <summary>
    /// 发光强度
    /// </summary>
    [Range(0, 20)]
    public float lightIntensity;

    /// <summary>
    /// 灯光范围
    /// </summary>
    [Range(0, 10)]
    public float lightRange;

    /// <summary>
    /// 灯光角度
    /// </summary>
    [Range(0, 180)]
    public float lightAngle;

    /// <summary>
    /// 特殊照射效果
    /// </summary>
    public PhysicsLightShadowType lightShadowType;

    /// <summary>
    /// 特殊照射效果贴图
    /// </summary>
    public Texture cookieTex;

    /// <summary>
    /// 灯光颜色
    /// </summary>
    public Color lightColor = Color.white;
}
