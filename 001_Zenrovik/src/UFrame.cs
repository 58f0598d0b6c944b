using System;
using UnityEngine;

/// <summary>
/// Sits on the camera that draws the plan and runs the GL drawing callbacks after the camera
/// renders. Instance is the last one created; OrderMgr moves it between cameras.
/// </summary>
public class UFrame : MonoBehaviour
{
    public static UFrame Instance;

    public static Action DrawGridEvt;
    public static Action DrawSizeLineEvt;
    public static Action EdgeQuadsEvt;
    public static Action OnPostREvt;
    public static Action OnLineHighLightEvt;
    /// <summary>
    /// Raised by the model-select panel with whether a model is being picked.
    /// </summary>
    public static Action<bool> SelectModelEvt;
    /// <summary>
    /// Whether room areas and room names are shown.
    /// </summary>
    public static bool areaB = true;
    public static bool nameB = true;

    public Action DrawBezierWallLineEvt;
    public Action AttachHltEvt;

    private void Awake()
    {
        Instance = this;
    }

    private void OnPostRender()
    {
        DrawGridEvt?.Invoke();
        DrawSizeLineEvt?.Invoke();
        EdgeQuadsEvt?.Invoke();
        OnPostREvt?.Invoke();
        OnLineHighLightEvt?.Invoke();
        DrawBezierWallLineEvt?.Invoke();
        AttachHltEvt?.Invoke();
    }
}
