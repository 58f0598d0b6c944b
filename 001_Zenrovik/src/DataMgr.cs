/*
 * Static registries shared across the app hold placed objects, goods by ID, order data, groups,
 * the current multiple selection and a command list, all living for the whole session. AddGroup
 * merges several placed objects into one movable unit. It reparents them under a new "Parent"
 * object and centres that object on their mean position without moving the pieces. It then
 * combines their meshes into one mesh on the parent, gives it a TuoDongFloorGroup and a
 * MeshCollider, and turns off each piece's own colliders and TuoDongFloor.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataMgr {
    public static Dictionary<GameObject,List<float> > floorModel = new Dictionary<GameObject, List<float>>();
    public static List<GameObject> AllModelInfoList=new List<GameObject>();
    public static Dictionary<string,GoodsInfo> sameIDList=new Dictionary<string,GoodsInfo>();
    public static Dictionary<string, List<OrderModelData>> OrderModelData = new Dictionary<string, List<OrderModelData>>();
    public static Dictionary<string, GameObject> GroupParentGO = new Dictionary<string, GameObject> ();
    public static Dictionary<string, List<Transform>> GroupGos = new Dictionary<string, List<Transform>>();
    public static List<GameObject> MultipleSelecteMgr = new List<GameObject>();
    public static List<BaseCommand> FunitureCommandList=new List<BaseCommand>();
    /// <summary>
    /// Appends in call order, and the list is never cleared here.
    /// </summary>
    public static void AddFunitureCommand(BaseCommand command)
    {
        FunitureCommandList.Add(command);
    }



    /// <summary>
    /// Each object must carry a MeshCollider, a BoxCollider and a TuoDongFloor, or GetComponent
    /// returns null and the call throws. An empty list gives 0/0 averages, which is NaN.
    /// </summary>
    public static void AddGroup(List<GameObject> objs)
    {
        Debug.Log(objs.Count);
        float nums_x = 0;
        float nums_y = 0;
        float nums_z = 0;
        List<Vector3> poss = new List<Vector3>();
        GameObject parent = new GameObject("Parent");
        foreach (var item in objs)
        {
            // World positions are saved before reparenting, so they can be put back once the
            // parent moves.
            poss.Add(item.transform.position);
            item.transform.SetParent(parent.transform);
            item.GetComponent<MeshCollider> ().enabled = false;
            item.GetComponent<BoxCollider> ().enabled = false;
            item.GetComponent<TuoDongFloor> ().enabled = false;
        }

        for (int k=0;k<parent.transform.childCount;k++)
        {
            nums_x += parent.transform.GetChild(k).transform.position.x;
            nums_y += parent.transform.GetChild(k).transform.position.y;
            nums_z += parent.transform.GetChild(k).transform.position.z;
        }
        // The parent goes to the mean of the child positions; for example, children at x = 0 and x
        // = 4 put it at x = 2.
        parent.transform.position= new Vector3(nums_x/ parent.transform.childCount, nums_y/ parent.transform.childCount,nums_z/ parent.transform.childCount);

        // Moving the parent carried the children along, so their saved world positions are
        // restored. Index k matches because each SetParent on the fresh parent appends the object
        // as its last child.
        for (int k=0;k<poss.Count;k++)
        {
            parent.transform.GetChild(k).position = poss[k];
        }
        parent.AddComponent<MeshFilter>();
        MeshFilter[] MFs = parent.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[MFs.Length];
        for (int j=0;j<MFs.Length;j++)
        {
            combine[j].mesh = MFs[j].sharedMesh;
            // Each world matrix is made relative to the parent, so the combined mesh sits on the
            // pieces wherever the parent is placed.
            combine[j].transform = parent.transform.worldToLocalMatrix * MFs[j].transform.localToWorldMatrix;
        }
        parent.GetComponent<MeshFilter>().mesh = new Mesh();
        parent.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        parent.AddComponent<TuoDongFloorGroup>();
        // The collider is added after CombineMeshes so that it picks up the combined mesh from the
        // MeshFilter.
        parent.AddComponent<MeshCollider>();
        for (int l = 0; l < parent.transform.childCount; l++)
        {
            parent.transform.GetChild(l).GetComponent<MeshCollider>().enabled = false;
            parent.transform.GetChild(l).GetComponent<BoxCollider>().enabled = false;
            parent.transform.GetChild(l).GetComponent<TuoDongFloor>().enabled = false;
        }
    }
}
