/*
 * Scroll-wheel zoom through the Camera's orthographicSize, which eases toward a clamped target
 * size while the static moveRendCam2D flag is set.
 */
using UnityEngine;

public class RenderTopViewCamera : MonoBehaviour {


    private float currentSize = 6f;
    private float desiredSize = 6f;
    float maxDistance = 30f;
    float minDistance = 0.5f;
    float zoomDampening = 20f;
    public static bool moveRendCam2D = true;
    Camera render2DCarm;


    void OnEnable()
    {

    }
    void Start()
    {
        render2DCarm = GetComponent<Camera>();
        // Zoom from the size RenderSet.PreRenderSet fitted to the plan.
        currentSize = desiredSize = render2DCarm.orthographicSize;
    }

    void Update()
    {
        if (moveRendCam2D)
        {
            // The step scales with the size, so a wheel value of 0.1 at 60 fps takes 0.6 off size
            // 6; the target stays within 0.5 to 30.
            desiredSize -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * 60 * Mathf.Abs(desiredSize);
            desiredSize = Mathf.Clamp(desiredSize, minDistance, maxDistance);
            if (desiredSize != currentSize)
            {
                // Closes deltaTime * 20 of the gap each frame, which is a third at 60 fps.
                currentSize = Mathf.Lerp(currentSize, desiredSize, Time.deltaTime * zoomDampening);
            }
            render2DCarm.orthographicSize = currentSize;
        }
    }
}
