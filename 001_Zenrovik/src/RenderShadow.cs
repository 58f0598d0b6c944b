/*
 * A singleton whose only method, SetModelsShadow, has an empty body, so calling it does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using BRAMENIA;

/// <summary>
/// 阴影
/// </summary>
public class RenderShadow : Singleton<RenderShadow>
{
    public void SetModelsShadow()
    {
    }
}
