/*
 * Moves and turns this object's parent as the 3D render camera. Start places a target object one
 * unit ahead of DrawHouseUnit's first center, along the parent's facing. While the static
 * moveRendCam3D flag is set, each Update applies mouse look when Cam.CanRot allows it. It then
 * moves the parent with the scroll wheel and WASD keys at a frame-rate independent speed and pins
 * its height.
 */
using UnityEngine;

public class RendCamMove : MonoBehaviour
{

    float panSpeed = 0.3f;
    int zoomRate = 60;
    float zoomDampeningRight = 8f;
    float maxDistance = 200f;
    float minDistance = 0.6f;
    float zoomDampening = 7f;
    float distance = 1f;
    static float yDeg;
    float xDeg;
    Quaternion desiredRotation;
    float desiredDistance;
    float currentDistance;
    Quaternion currentRotation;
    Quaternion rotation;
    Vector3 position;
    float m_movSpeed = 5;
    Transform target;
    public static bool moveRendCam3D;

    private void Start()
    {
        Vector3 _halfCenter = DrawHouseUnit.Instance.Center(0);

        if (target == null)
        {
            target = new GameObject("CamTarget3D").transform;
            target.position = _halfCenter + transform.parent.transform.forward * distance;
            target.eulerAngles = transform.parent.transform.eulerAngles;
        }
    }
    void Rotation()
    {
        Vector3 level = transform.parent.transform.eulerAngles;
        float mouseX = Input.GetAxis("Mouse X") * Cam.xRotSpeed;
        float mouseY = Input.GetAxis("Mouse Y") * Cam.yRotSpeed;
        // Vertical mouse motion is subtracted from pitch, so moving the mouse up tilts the view
        // up; horizontal motion adds to yaw.
        level.x -= mouseY;
        level.y += mouseX;
        transform.parent.transform.eulerAngles = level;
    }
    void Update()
    {
        if (moveRendCam3D)
        {
            float x = 0;
            float y = 0;
            float z = 0;
            if (Cam.CanRot)
                Rotation();
            if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                z -= m_movSpeed * Time.deltaTime;
            }
            else if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                z += m_movSpeed * Time.deltaTime;
            }
            // Only the first held key of W, S, A, D counts each frame, and W or S adds to any
            // scroll step.
            if (Input.GetKey(KeyCode.W))
            {
                z += m_movSpeed * Time.deltaTime;
            }
            else if (Input.GetKey(KeyCode.S))
            {
                z -= m_movSpeed * Time.deltaTime;
            }
            else if (Input.GetKey(KeyCode.A))
            {
                x -= m_movSpeed * Time.deltaTime;
            }
            else if (Input.GetKey(KeyCode.D))
            {
                x += m_movSpeed * Time.deltaTime;
            }
            // Translate works in the parent's local axes, so forward follows its facing; y is then
            // forced back to 1.5 even when the view is pitched.
            transform.parent.transform.Translate(x, y, z);
            transform.parent.transform.position = new Vector3(transform.parent.transform.position.x,1.5f, transform.parent.transform.position.z);
        }
    }
}
