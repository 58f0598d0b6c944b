using UnityEngine;

/// <summary>
/// State of the material-replacement mode: the preview plane under the model and the style that
/// lets MouseEnter pick a part's material by clicking it.
/// </summary>
public static class MaterialTiHuanController
{
    public enum EditorStyle
    {
        None,
        /// <summary>
        /// Parts of the model can be picked with the mouse.
        /// </summary>
        Free
    }

    public static GameObject plane;
    public static EditorStyle styleModel = EditorStyle.None;

    /// <summary>
    /// Makes each part of the model pickable: every renderer under its combineObj (or under the
    /// model when it has none) gets a mesh collider and a MouseEnter, and picking is switched on.
    /// </summary>
    public static void ChildObjMaterialController(GameObject obj)
    {
        ComebinMesheDemo demo = obj.GetComponent<ComebinMesheDemo>();
        GameObject root = demo != null && demo.combineObj != null ? demo.combineObj : obj;
        foreach (MeshRenderer renderer in root.GetComponentsInChildren<MeshRenderer>())
        {
            MeshFilter filter = renderer.GetComponent<MeshFilter>();
            if (renderer.GetComponent<Collider>() == null && filter != null)
            {
                renderer.gameObject.AddComponent<MeshCollider>().sharedMesh = filter.sharedMesh;
            }
            if (renderer.GetComponent<MouseEnter>() == null)
            {
                renderer.gameObject.AddComponent<MouseEnter>();
            }
        }
        styleModel = EditorStyle.Free;
    }
}
