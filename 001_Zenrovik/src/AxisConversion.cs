/*
 * Wraps a model in a new pivot object that keeps the model's original position, shifts the model
 * so its horizontal bounds center sits over the pivot, and gives the pivot a box collider plus a
 * mesh collider built from all child meshes merged. Child colliders are destroyed, and the
 * combined mesh is built once in the model's space and rebuilt in the pivot's space after the
 * final pose is set. The optional layer string picks one of two alternate collider layouts.
 */
using UnityEngine;
public class AxisConversion
{
    public static GameObject ResetCenterPosition(GameObject obj, string layer = null)
    {
        GameObject centerPiovt = new GameObject();

        obj.transform.SetParent(centerPiovt.transform);
        centerPiovt.transform.position = obj.transform.position;
        centerPiovt.tag = obj.tag;

        Transform trans = centerPiovt.transform;
        // originalPos holds the model's start position P: after SetParent the model's local
        // position is P, moving the pivot to P puts the model at 2P, and zeroing the pivot below
        // brings it back to P.
        Vector3 originalPos = trans.position;
        Quaternion originalRot = trans.rotation;
        Vector3 originalScale = trans.localScale;

        //  设置中心点的位置，旋转为0，缩放为1
        trans.position = Vector3.zero;
        trans.rotation = Quaternion.Euler(Vector3.zero);
        trans.localScale = Vector3.one;

        MeshFilter[] meshFilters = obj.GetComponentsInChildren<MeshFilter>();
        foreach (Collider col in obj.transform.GetComponentsInChildren<Collider>())
        {
            Object.Destroy(col);
        }
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
        for (int i = 0; i < meshFilters.Length; i++)
        {
            combine[i].mesh = meshFilters[i].mesh;
            combine[i].transform = obj.transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
        }
        Mesh finalMesh = new Mesh();
        //合并mesh网格
        finalMesh.CombineMeshes(combine);
        //将合并后的mesh赋值给主mesh
        trans.gameObject.AddComponent<MeshFilter>().mesh = finalMesh;

        // 遍历所有渲染器并找到它们的中心
        Vector3 centroid = Vector3.zero;
        var originalRenderers = trans.GetComponentsInChildren<Renderer>();
        foreach (var renderer in originalRenderers)
        {
            centroid += renderer.bounds.center;
        }
        if (originalRenderers.Length > 0)
            centroid /= (float)originalRenderers.Length;

        // 使用中心点计算模型的总包围盒
        Bounds originalBound = new Bounds(centroid, Vector3.zero);
        foreach (var renderer in originalRenderers)
        {
            //bashou不计入包围盒
            if (renderer.name.Contains("bashou"))
            {
               continue;
            }
            originalBound.Encapsulate(renderer.bounds);
        }
        centerPiovt.AddComponent<MeshCollider>();

        Vector3 center = originalBound.center - trans.position;
        BoxCollider collsiter = centerPiovt.AddComponent<BoxCollider>();
        // Example: a model at P=(2,0,3) with bounds center (2.5,1,3) gives a box center of
        // (0.5,1,0); the pivot then goes to (2,0,3) and the model to local (-0.5,0,0), so the
        // bounds center lands at (2,1,3), directly over the pivot.
        collsiter.center = new Vector3(center.x - originalPos.x, center.y, center.z - originalPos.z);
        collsiter.size = originalBound.size;
        centerPiovt.transform.position = new Vector3(center.x - collsiter.center.x, obj.transform.position.y, center.z - collsiter.center.z);
        obj.transform.localPosition = -new Vector3(collsiter.center.x, 0, collsiter.center.z);

        // The box is re-centred so it rests on the pivot's height and extends size.y upward; layer
        // "2" flips it to hang below.
        collsiter.center = new Vector3(0, collsiter.size.y / 2, 0);
        if (layer != null)
        {
            switch (layer)
            {
                case "2":
                    collsiter.center = new Vector3(0f, -collsiter.size.y / 2, 0);
                    break;
                case "9":
                    obj.transform.localScale = Vector3.one;
                    // Translate moves along the model's own z axis before the 180-degree turn is
                    // applied.
                    obj.transform.Translate(0f, 0f, collsiter.size.z / 2 - DHConfig.wallWidth / 2);
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                    collsiter.center = new Vector3(0, collsiter.size.y / 2, collsiter.size.z / 2 - DHConfig.wallWidth / 2);
                    break;
            }
        }
        // The model now has its final pose under the pivot, so the combined mesh is rebuilt in
        // the pivot's space and the mesh collider is refreshed to match the visible model.
        for (int i = 0; i < meshFilters.Length; i++)
        {
            combine[i].transform = trans.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
        }
        finalMesh.CombineMeshes(combine);
        MeshCollider meshCollider = centerPiovt.GetComponent<MeshCollider>();
        meshCollider.sharedMesh = null;
        meshCollider.sharedMesh = finalMesh;
        return centerPiovt;
    }

}
