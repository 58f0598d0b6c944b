using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prepares a model for material replacement. StartInit builds combineObj under the model: one
/// child per material of the model, named after the material, holding every sub-mesh drawn with
/// it joined into one mesh. The children sit on the material-replacement layer, the only layer
/// the camera shows while a material is being replaced; the panel's material buttons (MouseEnter)
/// find their child by name.
/// </summary>
public class ComebinMesheDemo : MonoBehaviour
{
    public GameObject combineObj;

    void Update()
    {
        // The joined copy exists for the replacement mode only; outside it, it is hidden so
        // nothing that walks the model's renderers sees its parts twice.
        if (combineObj != null && combineObj.activeSelf != EnumList.isCZTH)
        {
            combineObj.SetActive(EnumList.isCZTH);
        }
    }

    public void StartInit()
    {
        if (combineObj != null)
        {
            DestroyImmediate(combineObj);
        }
        // Sub-meshes grouped by material name, in the order the materials are first met.
        Dictionary<string, List<CombineInstance>> parts = new Dictionary<string, List<CombineInstance>>();
        Dictionary<string, Material> materials = new Dictionary<string, Material>();
        List<string> order = new List<string>();
        foreach (MeshRenderer renderer in GetComponentsInChildren<MeshRenderer>())
        {
            MeshFilter filter = renderer.GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null || renderer.gameObject.layer == LyMgr.L_Tihuan_material)
            {
                continue;
            }
            Material[] mats = renderer.sharedMaterials;
            Matrix4x4 toModel = transform.worldToLocalMatrix * renderer.transform.localToWorldMatrix;
            for (int i = 0; i < filter.sharedMesh.subMeshCount && i < mats.Length; i++)
            {
                if (mats[i] == null)
                {
                    continue;
                }
                string key = mats[i].name;
                if (!parts.ContainsKey(key))
                {
                    parts.Add(key, new List<CombineInstance>());
                    materials.Add(key, mats[i]);
                    order.Add(key);
                }
                parts[key].Add(new CombineInstance { mesh = filter.sharedMesh, subMeshIndex = i, transform = toModel });
            }
        }

        combineObj = new GameObject("combineObj");
        combineObj.layer = LyMgr.L_Tihuan_material;
        combineObj.transform.SetParent(transform, false);
        foreach (string key in order)
        {
            GameObject part = new GameObject(key);
            part.layer = LyMgr.L_Tihuan_material;
            part.transform.SetParent(combineObj.transform, false);
            Mesh mesh = new Mesh();
            mesh.CombineMeshes(parts[key].ToArray(), true);
            part.AddComponent<MeshFilter>().sharedMesh = mesh;
            part.AddComponent<MeshRenderer>().sharedMaterial = materials[key];
        }
    }
}
