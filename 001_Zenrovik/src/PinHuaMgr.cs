/*
 * Static helpers for the pinhua objects: SetLayer moves each direct child of pinHuaObjParent to a
 * layer and sets canPinHua to Yes only for the edit-region layer, and SetPlaneTexture sets a
 * renderer's main texture.
 */
using UnityEngine;


public class PinHuaMgr
{
    public static GameObject pinHuaObjParent;
    public enum CanPinHua
    {
        Yes,
        No
    }
    public static CanPinHua canPinHua;
    /// <summary>
    /// 设置层级
    /// </summary>
    /// <param name="Layer"></param>
    public static void SetLayer(LayerMask Layer)
    {
        // With no parent, the layer and canPinHua stay unchanged.
        if (pinHuaObjParent==null)
        {
            return;
        }
        if (pinHuaObjParent.transform.childCount > 0)
        {
            for (int i = 0; i < pinHuaObjParent.transform.childCount; i++)
            {
                pinHuaObjParent.transform.GetChild(i).gameObject.layer = Layer;
            }
        }
        if (Layer == LyMgr.L_EditRegion)
        {
            canPinHua = CanPinHua.Yes;
        }
        else
        {
            canPinHua = CanPinHua.No;
        }
    }

    /// <summary>
    /// 更换贴图
    /// </summary>
    /// <param name="go"></param>
    /// <param name="tex"></param>
    public static void SetPlaneTexture(GameObject go,Texture2D tex)
    {
        // Renderer.material gives this renderer its own material instance, so other objects
        // sharing the material keep their texture.
        go.GetComponent<Renderer>().material.SetTexture("_MainTex",tex);
    }
}
