using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of everything that can be selected in the scene. selectedObjs holds the current
/// selection; subclasses extend Selecte and UnSelecte and call the base to keep the set.
/// </summary>
public abstract class SelecteUtil : MonoBehaviour
{
    public static HashSet<SelecteUtil> selectedObjs = new HashSet<SelecteUtil>();

    public static int SeleceteCount
    {
        get { return selectedObjs.Count; }
    }

    public bool IsSelected { get; private set; }

    /// <summary>
    /// Unselects every selected object, each through its own UnSelecte.
    /// </summary>
    public static void UnSelecteAll()
    {
        List<SelecteUtil> list = new List<SelecteUtil>(selectedObjs);
        foreach (SelecteUtil item in list)
        {
            if (item != null)
            {
                item.UnSelecte();
                item.IsSelected = false;
            }
        }
        selectedObjs.Clear();
    }

    /// <summary>
    /// On a left click outside the UI and off the gizmo, unselects everything except the object
    /// under the pointer (the Ignore Raycast layer skipped, as the engine's mouse events skip it).
    /// </summary>
    public static void UnSelectCheck()
    {
        if (ShareFunction.CursorOnGUI || OperateTool.mouseOnTool || selectedObjs.Count == 0)
        {
            return;
        }
        SelecteUtil hitObj = null;
        Camera cam = Camera.main;
        if (cam != null)
        {
            RaycastHit hit;
            if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, cam.cullingMask & ~(1 << LyMgr.L_IgnoreRaycast)))
            {
                hitObj = hit.collider.GetComponentInParent<SelecteUtil>();
            }
        }
        List<SelecteUtil> list = new List<SelecteUtil>(selectedObjs);
        foreach (SelecteUtil item in list)
        {
            if (item != hitObj)
            {
                if (item != null)
                {
                    item.UnSelecte();
                    item.IsSelected = false;
                }
                selectedObjs.Remove(item);
            }
        }
    }

    /// <summary>
    /// The Delete key (InputEvt.Key_Delete_Down): each selected object deletes itself.
    /// </summary>
    public static void DeleteSelected()
    {
        List<SelecteUtil> list = new List<SelecteUtil>(selectedObjs);
        foreach (SelecteUtil item in list)
        {
            if (item != null)
            {
                item.Delete();
            }
        }
    }

    public virtual void Selecte()
    {
        selectedObjs.Add(this);
        IsSelected = true;
    }

    public virtual void UnSelecte()
    {
        selectedObjs.Remove(this);
        IsSelected = false;
    }

    /// <summary>
    /// Adds this to the selection without dropping the others.
    /// </summary>
    public virtual void MultipleSelecte()
    {
        selectedObjs.Add(this);
        IsSelected = true;
    }

    public virtual void Delete()
    {
        UnSelecte();
    }

    public virtual void MultipleDelete()
    {
        Delete();
    }

    public virtual void OnDestroy()
    {
        selectedObjs.Remove(this);
        IsSelected = false;
    }
}
