using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Node of the cabinet part tree: hangs itself under the tree root or under a parent node,
/// one indent step deeper than its parent.
/// </summary>
public abstract class TreeViewBase : MonoBehaviour
{
    /// <summary>
    /// Where child nodes go; the node itself when left empty.
    /// </summary>
    public Transform childRoot;
    public float indent = 20f;

    protected int level;
    protected TreeViewBase parentNode;
    protected List<TreeViewBase> childNodes = new List<TreeViewBase>();

    /// <summary>
    /// Puts the node at the top of the tree under the given root.
    /// </summary>
    public void SetBaseParent(Transform root)
    {
        parentNode = null;
        level = 0;
        transform.SetParent(root, false);
    }

    /// <summary>
    /// Puts the node under a parent node, indented one step from it.
    /// </summary>
    public void SetParent(TreeViewBase parent)
    {
        parentNode = parent;
        level = parent.level + 1;
        parent.childNodes.Add(this);
        transform.SetParent(parent.childRoot != null ? parent.childRoot : parent.transform, false);
        RectTransform rect = transform as RectTransform;
        if (rect != null)
        {
            rect.anchoredPosition = new Vector2(indent, rect.anchoredPosition.y);
        }
    }

    /// <summary>
    /// Fills the node from its sub-model; the base names the node after the model.
    /// </summary>
    public virtual void InitSelfContent(OneSubModels model)
    {
        gameObject.name = model.modelName;
    }
}
