using UnityEngine;

/// <summary>
/// Keeps the 3D view open: outer wall faces that turn toward the camera are hidden, so the
/// camera looks into the rooms from outside the house.
/// </summary>
public class PerspectiveWall : Singleton<PerspectiveWall>
{
    /// <summary>
    /// Run after each camera move: shows or hides every house's outer wall faces.
    /// </summary>
    public void OutWallObjPerspe()
    {
        if (Camera.main == null)
        {
            return;
        }
        Vector3 camPos = Camera.main.transform.position;
        foreach (var house in CreateHouse.houses.Values)
        {
            Transform outWalls = house == null ? null : house.Find("OutWalls");
            if (outWalls == null)
            {
                continue;
            }
            for (int i = 0; i < outWalls.childCount; i++)
            {
                Transform wall = outWalls.GetChild(i);
                PolygonInfo info = wall.GetComponent<PolygonInfo>();
                MeshRenderer renderer = wall.GetComponent<MeshRenderer>();
                if (info == null || renderer == null)
                {
                    continue;
                }
                // A face looks along polyNormal; it is hidden when the camera is on that side.
                Vector3 toCam = camPos - wall.position;
                toCam.y = 0;
                renderer.enabled = Vector3.Dot(toCam, info.polyNormal) <= 0;
            }
        }
    }
}
