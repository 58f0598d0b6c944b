/*
 * Each frame, moves the object to the cursor's world position as seen by the top render camera, at
 * half the wall height.
 */
using UnityEngine;

public class UpdatePos : MonoBehaviour
{
    void Update()
    {
        Vector3 mouseScren = Input.mousePosition;
        Vector3 mousePos = RenderSet.renderTopCam.ScreenToWorldPoint(mouseScren);
        this.transform.position = new Vector3(mousePos.x, DHConfig.WallHeight / 2, mousePos.z);

    }
}
