/*
 * Builds the model tree out of TreeView rows. Init removes the previous root row, creates a root
 * row for the given model and then adds rows for its sub-models recursively. First-level children
 * are skipped only when marked ignore. Deeper levels also skip modelTypeId 3 and 4, together with
 * their whole subtrees.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITree : MonoBehaviour
{
    //加载的物体
    OneSubModels model;
    List<OneSubModels> childModels;
    public GameObject TreeViewStruc;
    GameObject newItem;
    public void Init(OneSubModels zero, GameObject modelObj = null)
    {

        // Only the first child is removed, and Destroy takes effect at the end of the frame.
        if (transform.childCount != 0)
        {
            Destroy(transform.GetChild(0).gameObject);
        }
        // A null model just clears the tree.
        if (zero == null)
            return;
        model = zero;
        newItem = Instantiate(TreeViewStruc);
        // Only the root row is parented to this transform. The other rows attach to their parent
        // TreeView through SetParent.
        newItem.GetComponent<TreeView>().SetBaseParent(this.transform);
        newItem.GetComponent<TreeView>().InitSelfContent(model);

        InitData(model);
    }


    void InitData(OneSubModels model)
    {
        childModels = model.subModels;
        for (int i = 0; i < childModels.Count; i++)
        {
            if (!childModels[i].ignore)
            {
                GameObject temp = Instantiate(TreeViewStruc);
                temp.GetComponent<TreeView>().SetParent(newItem.GetComponent<TreeView>());
                temp.GetComponent<TreeView>().InitSelfContent(childModels[i]);

                LoopSubModels(childModels[i], temp.GetComponent<TreeView>());
            }
        }
    }


    void LoopSubModels(OneSubModels sub, TreeView treeView)
    {
        List<OneSubModels> subSub = new List<OneSubModels>();

        // The new list is replaced at once by the sub-model's own list, which is then walked.
        subSub = sub.subModels;

        for (int i = 0; i < subSub.Count; i++)
        {
            if (!subSub[i].ignore && subSub[i].modelTypeId != 3 && subSub[i].modelTypeId != 4)
            {
                GameObject temp = Instantiate(TreeViewStruc);
                temp.GetComponent<TreeView>().SetParent(treeView);
                temp.GetComponent<TreeView>().InitSelfContent(subSub[i]);

                LoopSubModels(subSub[i], temp.GetComponent<TreeView>());
            }
        }
    }
}
