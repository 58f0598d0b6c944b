/*
 * Walk camera for the Free view: the mouse turns it, the scroll wheel and W/S move it forward and
 * back, and A/D move it sideways at 5 units per second, with the height held at 1.5.
 */
using UnityEngine;

public class CameraMY
{
    private static readonly float m_movSpeed = 5f;//移动速度

    private static void Rotation()
    {
        Vector3 angle = Camera.main.transform.eulerAngles;
        float v = Input.GetAxis("Mouse X") * Cam.xRotSpeed;
        float Hor = Input.GetAxis("Mouse Y") * Cam.yRotSpeed;

        // Moving the mouse up lowers the x angle, which tilts the view upward.
        angle.x -= Hor;
        angle.y += v;
        Camera.main.transform.eulerAngles = angle;
    }

    public static void ChangeEumeValue()
    {
        // Clears the moving state that Control sets whenever a W, S, A or D key is held.
        TuoDongFloor.cameraMove = TuoDongFloor.CameraMove.None;
    }

    /// <summary>
    /// 相机移动
    /// </summary>
    public static void Control()
    {
        float dx = 0, dy = 0, dz = 0;

        if (Cam.CanRot)
            Rotation();

        if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            dz -= m_movSpeed * Time.deltaTime;
        }
        else if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            dz += m_movSpeed * Time.deltaTime;
        }
        // Only one of W, S, A and D counts per frame, checked in that order. The scroll wheel adds
        // to any forward or back movement.
        if (Input.GetKey(KeyCode.W))
        {
            dz += m_movSpeed * Time.deltaTime;
            TuoDongFloor.cameraMove = TuoDongFloor.CameraMove.cameraMoveing;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            dz -= m_movSpeed * Time.deltaTime;
            TuoDongFloor.cameraMove = TuoDongFloor.CameraMove.cameraMoveing;
        }
        else if (Input.GetKey(KeyCode.A))
        {
            dx -= m_movSpeed * Time.deltaTime;
            TuoDongFloor.cameraMove = TuoDongFloor.CameraMove.cameraMoveing;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            dx += m_movSpeed * Time.deltaTime;
            TuoDongFloor.cameraMove = TuoDongFloor.CameraMove.cameraMoveing;
        }
        Camera.main.transform.Translate(dx, dy, dz);
        // Translate works in camera space, so a pitched camera would change height; this line puts
        // y back to 1.5.
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, 1.5f, Camera.main.transform.position.z);

    }
}
