/*
 * Drives the main camera in the 2D and top views and hands the Free and ThreeD modes to CameraMY
 * and Camera3D. InitMgr hooks CamUpdate and LateUpdate onto InputEvt. CamUpdate handles zoom,
 * panning and label positions every frame. Projection changes go through a flag: SmoothOrthogonal
 * requests one, CamUpdate starts it, and LateUpdate blends the projection matrix over half a
 * second before switching the orthographic mode. Zoom keeps a desired size and eases the current
 * size toward it.
 */
using UnityEngine;
using DG.Tweening;

public class Cam
{
    public static readonly float xRotSpeed = 4;
    public static readonly float yRotSpeed = 4;
    private static float currentSize = 6;
    private static float desiredSize = 6;
    private static readonly float maxDistance = 30;
    private static readonly float minDistance = 0.5f;
    private static readonly float zoomDampening = 20;
    public static bool freezeCam = false;
    /// <summary>
    /// Pan distance grows with the visible area: at orthographic size 10, a mouse axis value of 1
    /// moves the camera 0.6 units.
    /// </summary>
    private static float panSpeed => 0.06f * Camera.main.orthographicSize;

    private static bool changeProjection = false;

    public static bool CanRot
    {
        get
        {
            // True only while the left button is held, nothing is selected, model_M is NO and no
            // edit tool is active.
            bool result = Input.GetMouseButton(0) && SelecteUtil.SeleceteCount == 0 && EnumList.model_M == EnumList.Model_m.NO && Zenrovik.EditPloy.EditPolyEx.CurrentTool == null;

            return result;
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public static void InitMgr()
    {
        EnumList.viewMode = EnumList.ViewType.TwoD;
        CullingMask = LyMgr.Mask_2D;
        SmoothOrthogonal(true);
        // Assigned only when empty, so repeat calls keep any grid handler already set. The
        // InputEvt subscriptions below, however, are added again on each call.
        if (UFrame.DrawGridEvt == null)
            UFrame.DrawGridEvt = DrawHouseUnit.Instance.DrawGrid;
        InputEvt.updateEvt += CamUpdate;
        InputEvt.lateUpdataEve += LateUpdate;
    }
    public static void Top(Vector3 pos)
    {
        Camera.main.transform.position = pos;
        // Setting desired and current size to the same value skips the zoom easing in CamUpdate. A
        // pitch of 90 looks straight down.
        float y = DrawHouseUnit.Instance.OrthographicSize() + 3f;
        desiredSize = y;
        currentSize = y;
        Camera.main.orthographicSize = y;
        SmoothOrthogonal(true);//统一改为正交
        Camera.main.transform.eulerAngles = new Vector3(90, 0, 0);
    }
    public static void Set2D(Vector3 tagetPos, Vector3 viewDir, float distance)
    {
        SmoothOrthogonal(true);
        SetViewDir(viewDir);
        // Places the camera distance units back from the target along viewDir, looking along that
        // direction.
        Camera.main.transform.position = tagetPos - viewDir * distance;
    }
    public static void SetClipPlane(float nearClipPlane = 0.3f, float farClipPlane = 1000)
    {
        Camera.main.nearClipPlane = nearClipPlane;
        Camera.main.farClipPlane = farClipPlane;
    }

    public static void SmoothOrthogonal(bool b)
    {
        // Only raises a flag; the camera keeps its current mode until LateUpdate finishes the
        // blend. A request that matches the current mode is ignored.
        if (Camera.main.orthographic != b)
        {
            changeProjection = true;
        }
    }

    public static void SetOrthoSize(float size)
    {
        // Has no effect in perspective mode.
        if (Camera.main.orthographic)
            desiredSize = size;
    }

    public static void FPPerspective(Vector3 pos)
    {
        SmoothOrthogonal(false);
        Camera.main.transform.position = pos;
        Camera.main.transform.rotation = Quaternion.Euler(12, 30, 0);
    }
    public static void SetViewDir(Vector3 dir)
    {
        // Only the viewing direction is set; the roll is whatever FromToRotation produces.
        Quaternion rot = Quaternion.FromToRotation(Vector3.forward, dir);
        Camera.main.transform.rotation = rot;
    }
    public static int CullingMask
    {
        get { return Camera.main.cullingMask; }
        set { Camera.main.cullingMask = value; }
    }
    static void CamUpdate()
    {
        // A request that arrives during a blend is cleared here and never runs.
        if (_changing)
        {
            changeProjection = false;
        }
        else if (changeProjection)
        {
            _changing = true;
            _currentT = 0;
        }
        switch (EnumList.viewMode)
        {
            case EnumList.ViewType.TwoD:
            case EnumList.ViewType.Top:
                if (ShareFunction.CursorOnGUI)
                {
                    // Over the GUI, a left press freezes panning until release, because Drag
                    // returns while freezeCam is set.
                    if (Input.GetMouseButton(0))
                    {
                        freezeCam = true;
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        freezeCam = false;
                    }
                }
                else
                {
                    // Off the GUI, panning is frozen once the button is up while
                    // TuoDongFloor.mouseFirstDown is set; otherwise releasing the button unfreezes
                    // it.
                    if (TuoDongFloor.mouseFirstDown)
                    {
                        if (!Input.GetMouseButton(0))
                            freezeCam = true;
                    }
                    else
                    {
                        if (!Input.GetMouseButton(0))
                            freezeCam = false;
                    }
                }

                if (!ShareFunction.CursorOnGUI)
                {
                    // Zoom is proportional to the current size. For example, size 10, scroll 0.1
                    // and deltaTime 0.016 give 10 − 0.1×0.016×60×10 = 9.04.
                    desiredSize -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * 60 * Mathf.Abs(desiredSize);
                }

                desiredSize = Mathf.Clamp(desiredSize, minDistance, maxDistance);
                if (desiredSize != currentSize)
                {
                    // Closes 20×deltaTime of the remaining gap each frame, about a third of it at
                    // 60 fps.
                    currentSize = Mathf.Lerp(currentSize, desiredSize, Time.deltaTime * zoomDampening);
                }
                Camera.main.orthographicSize = currentSize;
                Drag();
               
                UpdateUiPos(Camera.main);
                break;
            case EnumList.ViewType.Free:
                if (ShareFunction.CursorOnGUI)
                    return;
                CameraMY.Control();
                break;
            case EnumList.ViewType.ThreeD:
                Camera3D.CameraControll();
                break;
            default:
                break;
        }
    }

    private static void Drag()
    {
        if (OperateTool.enterTool || freezeCam) return;
        // The middle button always pans. The left button pans only when no draw type is set and no
        // edit tool is active.
        if (Input.GetMouseButton(2) || ((Input.GetMouseButton(0) && DrawHouseUnit.Instance.drawType == EnumList.DrawType.None && Zenrovik.EditPloy.EditPolyEx.CurrentTool == null)))
        {
            Camera.main.transform.Translate(Vector3.right * -Input.GetAxisRaw("Mouse X") * panSpeed);
            // Vertical panning moves along the camera's own up axis in world space, so it follows
            // the screen's vertical whatever the view direction.
            Camera.main.transform.Translate(Camera.main.transform.up * -Input.GetAxisRaw("Mouse Y") * panSpeed, Space.World);
        }
    }
    public static void UpdateUiPos(Camera camera)
    {
        foreach (var item in DrawHouseUnit.sizeLineUi)
        {
            item.Key.transform.localPosition = ShareFunction.TurnToUGUI(camera.WorldToScreenPoint(item.Value));
        }

        foreach (var item in CreateHouse.roomsInfos)
        {
            // Room label anchors are 2D points laid on the y = 0 plane as (x, 0, y) before they
            // are projected.
            item.Value.uiObj.transform.localPosition = ShareFunction.TurnToUGUI(camera.WorldToScreenPoint(new Vector3(CreateHouse.roomsInfos[item.Key].uiPos.x, 0, CreateHouse.roomsInfos[item.Key].uiPos.y)));
        }
    }
    /// <summary>
    /// True from the moment a change is requested until the blend ends.
    /// </summary>
    public static bool InAnimation { get => changeProjection || _changing; }

    static bool _changing = false;
    static readonly float projectionChangeTime = 0.5f;
    static float _currentT = 0;
    static void LateUpdate()
    {
        if (!_changing) return;
        // Both endpoint matrices are produced by switching the orthographic mode and resetting the
        // matrix. The mode is restored straight after, so the camera reports its old mode until
        // the blend ends.
        var curOthto = Camera.main.orthographic;
        Matrix4x4 from, to;
        if (curOthto)
        {
            from = Camera.main.projectionMatrix;
            Camera.main.orthographic = false;
            Camera.main.ResetProjectionMatrix();
            to = Camera.main.projectionMatrix;
        }
        else
        {
            to = Camera.main.projectionMatrix;
            Camera.main.orthographic = true;
            Camera.main.ResetProjectionMatrix();
            from = Camera.main.projectionMatrix;
        }
        Camera.main.orthographic = curOthto;
        // The blend lasts 0.5 s, about 30 frames at 60 fps.
        _currentT += Time.deltaTime / projectionChangeTime;

        if (_currentT < 1)
        {
            if (curOthto)
            {
                // Leaving orthographic mode eases with t², so at t 0.5 the matrix is 25% toward
                // perspective. Leaving perspective uses √t, so at t 0.5 it is about 71% toward
                // orthographic.
                Camera.main.projectionMatrix = MatrixLerp(from, to, _currentT * _currentT);
            }
            else
            {
                Camera.main.projectionMatrix = MatrixLerp(to, from, Mathf.Sqrt(_currentT));
            }
        }
        else
        {
            _changing = false;
            // Only now does the mode actually flip; resetting restores Unity's standard matrix for
            // it.
            Camera.main.orthographic = !curOthto;
            Camera.main.ResetProjectionMatrix();
        }
    }
    static Matrix4x4 MatrixLerp(Matrix4x4 from, Matrix4x4 to, float t)
    {
        // Blends row by row, linearly, with t clamped to the range 0 to 1.
        t = Mathf.Clamp(t, 0, 1.0f);
        Matrix4x4 retVal = new Matrix4x4();
        retVal.SetRow(0, Vector4.Lerp(from.GetRow(0), to.GetRow(0), t));
        retVal.SetRow(1, Vector4.Lerp(from.GetRow(1), to.GetRow(1), t));
        retVal.SetRow(2, Vector4.Lerp(from.GetRow(2), to.GetRow(2), t));
        retVal.SetRow(3, Vector4.Lerp(from.GetRow(3), to.GetRow(3), t));
        return retVal;
    }
}
