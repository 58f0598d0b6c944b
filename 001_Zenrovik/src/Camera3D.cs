/*
 * Orbits the main camera around a target transform for the 3D view. Init puts the target at the
 * house centre, 2 units up, lifts the camera and sets a starting pitch of 70°. CameraControll,
 * called each frame, chooses a culling mask from the camera's height and turns mouse input into
 * desired angles, pan and zoom. It then eases rotation and distance toward those values and places
 * the camera behind the target along the eased rotation.
 */
using UnityEngine;
using DG.Tweening;

public class Camera3D
{
    public static Transform target;
    private static float distance = 1.0f;
    private static float maxDistance = 200.0f;
    private static float minDistance = 0.6f;
    private static int zoomRate = 60;
    private static float panSpeed = 0.3f;
    private static float zoomDampening = 7.0f;
    private static float zoomDampeningRight = 8.0f;
    private static float yDeg = 0.0f;
    private static float xDeg = 0.0f;
    private static float currentDistance;
    private static float desiredDistance;
    private static Quaternion currentRotation;
    private static Quaternion desiredRotation;
    private static Quaternion rotation = new Quaternion();
    private static Vector3 position;

    private static Vector2 moveSpeed;
    private static Vector2 rotateSpeed;
    private static float pinchSpeed;
    private static EnumList.CameraState flag;

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
        Vector3 targetEuler = DrawHouseUnit.Instance.Center(0.0f);
        Cam.SmoothOrthogonal(false);

        // The target is created once and reused; the position set here is replaced on the next
        // statement.
        if (!target)
        {
            target = new GameObject("CamTarget3D").transform;
            target.position = targetEuler + Camera.main.transform.forward * distance;
            target.eulerAngles = Camera.main.transform.eulerAngles;
        }

        target.position = new Vector3(targetEuler.x, 2f, targetEuler.z);

        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, 10.0f, Camera.main.transform.position.z);
        // The starting orbit distance is the camera-to-target gap plus 3.
        distance = Vector3.Distance(Camera.main.transform.position, target.position) + 3;

        currentDistance = distance;
        desiredDistance = distance;

        position = Camera.main.transform.position;
       
        rotation = Camera.main.transform.rotation;
        currentRotation = Camera.main.transform.rotation;
        desiredRotation = Camera.main.transform.rotation;
        xDeg = 70;
        yDeg = 0;
        // Only the desired rotation becomes 70/0. The current rotation stays as it is, so the
        // first frames of CameraControll swing the camera into place.
        desiredRotation = Quaternion.Euler(xDeg, yDeg, 0);
    }
    /// <summary>
    /// 拖动事件
    /// </summary>
    /// <param name="dragInfoData"></param>
    private static void OnDraggingE(DragInfo dragInfoData)
    {
        moveSpeed = dragInfoData.delta;
    }

    /// <summary>
    /// 双指旋转事件
    /// </summary>
    /// <param name="pinchInfo"></param>
    private static void OnPinchingE(PinchInfo pinchInfo)
    {
        pinchSpeed = pinchInfo.magnitude;
    }

    /// <summary>
    /// 右键拖动事件
    /// </summary>
    /// <param name="dragInfoData"></param>
    private static void OnRotateingE(DragInfo dragInfoData)
    {
        rotateSpeed = dragInfoData.delta;
    }


    /// <summary>
    /// 3d页面的移动相机
    /// </summary>
    public static void CameraControll()
    {
        if (Camera.main.transform.position.y > DHConfig.WallHeight)
        {
            // The flag stops the mask from being reassigned every frame. While isCZTH is set,
            // neither the mask nor the flag changes.
            if (flag != EnumList.CameraState.Top && !EnumList.isCZTH)
            {
                flag = EnumList.CameraState.Top;
                Camera.main.cullingMask = LyMgr.Mask_3D;
            }
        }
        else if (Camera.main.transform.position.y > 0)
        {
            if (flag != EnumList.CameraState.Mid && !EnumList.isCZTH)
            {
                flag = EnumList.CameraState.Mid;
                Camera.main.cullingMask = LyMgr.Mask_All;
            }
        }
        else
        {
            if (flag != EnumList.CameraState.Bottom && !EnumList.isCZTH)
            {
                flag = EnumList.CameraState.Bottom;
                Camera.main.cullingMask = LyMgr.Mask_Bottom;
            }
        }

        if (!ShareFunction.CursorOnGUI)
        {
            if (Cam.CanRot)
            {
                // Mouse X turns the camera about the vertical axis, and mouse Y changes its pitch.
                yDeg += Input.GetAxis("Mouse X") * Cam.xRotSpeed;
                xDeg -= Input.GetAxis("Mouse Y") * Cam.yRotSpeed;
                desiredRotation = Quaternion.Euler(xDeg, yDeg, 0);
            }
            else
            {
                if (Input.GetMouseButton(2))
                {
                    // The target is aligned with the camera before panning, so the moves follow
                    // the screen axes.
                    target.rotation = Camera.main.transform.rotation;
                    target.Translate(Vector3.right * -Input.GetAxis("Mouse X") * panSpeed);
                    target.Translate(Camera.main.transform.up * -Input.GetAxis("Mouse Y") * panSpeed, Space.World);
                }
            }

            // Zoom is proportional to the distance, so each scroll step covers more ground when
            // the camera is far away.
            desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
        }

        currentRotation = Camera.main.transform.rotation;
        // Rotation closes 8×deltaTime of the gap to the desired rotation each frame.
        rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampeningRight);
        Camera.main.transform.rotation = rotation;

        //调整相机距离
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);

        // For example, with the target at (0, 2, 0), a pitch of 70° and a distance of 10, forward
        // is (0, −0.94, 0.34), so the camera sits at (0, 11.4, −3.42).
        position = target.position - (rotation * Vector3.forward * currentDistance);

        Camera.main.transform.position = position;
        Singleton<PerspectiveWall>.Instance.OutWallObjPerspe();
    }
}
