/*
 * Lets a light be picked and dragged in the top-view render camera. Pressing the mouse stops
 * UpdatePos and freezes the main camera. Unless Left Shift is held, it also raycasts from the top
 * camera, keeps the offset to the hit point and selects the light, which opens the light settings
 * window. Dragging raycasts again and moves the light by that offset on X and Z while its height
 * stays fixed.
 */
using DG.Tweening;
using UnityEngine;

public class TuoDongLight : ModelSelect
{
    Vector3 offset;

    public override void Start()
    {
    }

    void OnMouseDown()
    {
        // With UpdatePos disabled, the light no longer follows the cursor every frame, so after
        // this it moves only while being dragged.
        this.gameObject.GetComponent<UpdatePos>().enabled = false;

        Cam.freezeCam = true;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            return;
        }

        if (EnumList.tihuan == EnumList.TiHuanMaterial.NO)
        {
            RaycastHit hit;
            Ray r = RenderSet.renderTopCam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(r, out hit, Mathf.Infinity, Camera.main.cullingMask))
            {
                offset = transform.position - hit.point;
                Selecte();
            }
        }
        MergeDrag.targetObject = gameObject;
    }
    /// <summary>
    /// 选中
    /// </summary>
    public override void Selecte()
    {
        SelecteUtil.UnSelecteAll();
        base.Selecte();
        CommInter.OnOpenWindow(EnumList.PanelName.UILightSetting, new UILightSettingData(this.gameObject));
    }
    /// <summary>
    /// 删除
    /// </summary>
    public void Dele()
    {
        UnSelecte();
        Destroy(this.gameObject);

        CommInter.OnCloseWindow(EnumList.PanelName.UILightSetting, true);
    }
    /// <summary>
    /// 取消选中
    /// </summary>
    public override void UnSelecte()
    {
        base.UnSelecte();
    }

    void OnMouseDrag()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            return;
        }
        Cam.freezeCam = true;

        RaycastHit hit;
        Ray r = RenderSet.renderTopCam.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(r, out hit, Mathf.Infinity, Camera.main.cullingMask))
        {
            Vector3 newPosition = hit.point + offset;
            transform.position = new Vector3(newPosition.x, transform.position.y, newPosition.z);
        }
    }

    void OnMouseUp()
    {

    }
}
