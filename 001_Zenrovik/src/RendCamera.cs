/*
 * Singleton that owns the render camera rig. InitialCamera builds the rig once from a prefab over
 * the first room's center, or reactivates it on later calls, and RestoreCamera switches it off.
 * For the VR render type, RdCamera saves the rig's rotation and the BShotRenderManager output
 * size, then applies a 2:1 size and a straight-up pitch. EndRdCamera puts the saved values back,
 * so the two must be called as a pair after InitialCamera.
 */
using UnityEngine;

public class RendCamera : Singleton<RendCamera>
{
    GameObject cameraObj;
    Vector3 cameraPos;
    Vector3 startRot = Vector3.zero;
    int roomIndex;
    public Camera rendCamera;
    public SpriteRenderer cam360;
    int startRendW;
    int startRendH;
    public void InitialCamera()
    { 
		
        // The MVR pay project skips camera setup entirely and leaves any existing rig as it was.
        if (EnumList.payProject == EnumList.PayProjec.MVR)
            return;

        if (rendCamera == null)
        {
            // The room polygon center is 2D, so its y becomes world z, while the height comes from
            // RenderSet.
            cameraPos = new Vector3(Singleton<RenderManager>.Instance.rooms[0].PolygonCenter.x, RenderSet.renderCamHeight,
                Singleton<RenderManager>.Instance.rooms[0].PolygonCenter.y);
            cameraObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Rendering/Camera_Prefab/RendCam"), cameraPos, RenderSet.renderCamRot);
            rendCamera = cameraObj.transform.Find("RendCamera").GetComponent<Camera>();
            rendCamera.gameObject.AddComponent<BRAMENIA.BocsCyclesCamera>().SJReset();
            cam360 = rendCamera.transform.parent.transform.Find("Cam360").GetComponent<SpriteRenderer>();
        }
        else
        {
            // Later calls reuse the rig and switch it and its Camera back on, undoing
            // RestoreCamera.
            cameraObj.SetActive(true);
            rendCamera.gameObject.SetActive(true);
            rendCamera.enabled = true;
        }
    }
    public static Vector3 ResetRenderCameraPos()
    {
        Vector3 camPos = Vector3.zero;
        if (Singleton<RenderManager>.Instance.rooms[0] != null)
        {
            camPos = new Vector3(Singleton<RenderManager>.Instance.rooms[0].PolygonCenter.x, RenderSet.renderCamHeight, Singleton<RenderManager>.Instance.rooms[0].PolygonCenter.y);
        }
        return camPos;
    }
    int CheckWitchRoomIn(Vector3 position)
    {
        // Returns the index of the first room whose polygon holds the point's x and z and stores
        // it in roomIndex; returns -1 if no room does, with roomIndex unchanged.
        int index = -1;
        for (int i = 0; i < Singleton<RenderManager>.Instance.rooms.Count; i++)
        {
            if (Polygon.Contains(Singleton<RenderManager>.Instance.rooms[i].vectors, new Vector2(position.x, position.z)))
            {
                roomIndex = i;
                return i;
            }
        }
        return index;
    }
    public void RestoreCamera()
    {
        if (rendCamera)
        {
            rendCamera.transform.parent.gameObject.SetActive(false);
            rendCamera.enabled = false;
        }
    }
    public void RdCamera()
    {
        if (Singleton<RenderManager>.Instance._renderType == EnumList.RenderType.VR)
        {
            startRot = cameraObj.transform.localEulerAngles;
            startRendW = Singleton<BShotRenderManager>.Instance.renderX;
            startRendH = Singleton<BShotRenderManager>.Instance.renderY;
            Singleton<BShotRenderManager>.Instance.renderX = 4096;
            Singleton<BShotRenderManager>.Instance.renderY = 2048;
            cameraObj.transform.localEulerAngles = new Vector3(-90, 0, 0);
        }
    }
    public void EndRdCamera()
    {
        if (Singleton<RenderManager>.Instance._renderType == EnumList.RenderType.VR)
        {
            Singleton<BShotRenderManager>.Instance.renderX = startRendW;
            Singleton<BShotRenderManager>.Instance.renderY = startRendH;
            cameraObj.transform.localEulerAngles = startRot;
        }
    }
}
