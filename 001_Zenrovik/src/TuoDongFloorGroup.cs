using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drag and selection of a furniture group: the "Parent" object that AddGroup makes over floor
/// models. Selecting it shows the toolbar with RemoveGroup; dragging moves the whole group on the
/// floor and records one undo step for its members. Deleting goes through ModelSelect.ReDelete,
/// which destroys the group with its members (it does not sit under "Model").
/// </summary>
public class TuoDongFloorGroup : ModelSelect
{
    public bool isdrag = false;

    private static bool mouseFirstDown = false;
    private Vector3 offset = Vector3.zero;
    private Vector3 mouseStart;

    public override void Start()
    {
        // OverrideModelToolPlaneController.AddGroup gives the group its outline already.
        if (GetComponent<OpenGLOutLine>() == null)
        {
            base.Start();
        }
    }

    public void OnMouseEnter()
    {
        if (ShareFunction.CursorOnGUI) return;
        if (!mouseFirstDown)
        {
            GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE;
            GetComponent<OpenGLOutLine>().enabled = true;
        }
    }

    public void OnMouseDown()
    {
        if (ShareFunction.CursorOnGUI) return;
        mouseFirstDown = true;
        Vector3 point;
        if (FloorPoint(out point))
        {
            offset = new Vector3(transform.position.x - point.x, 0, transform.position.z - point.z);
        }
        mouseStart = Input.mousePosition;
    }

    public void OnMouseDrag()
    {
        if (ShareFunction.CursorOnGUI || OperateTool.mouseOnTool || !bSelected()) return;
        Vector3 point;
        if (Input.mousePosition != mouseStart && FloorPoint(out point))
        {
            transform.position = new Vector3(point.x + offset.x, transform.position.y, point.z + offset.z);
            isdrag = true;
        }
    }

    public void OnMouseUp()
    {
        if (ShareFunction.CursorOnGUI) return;
        mouseFirstDown = false;
        Selecte();
        if (isdrag)
        {
            RecordMove();
        }
        isdrag = false;
    }

    public void OnMouseExit()
    {
        if (ShareFunction.CursorOnGUI) return;
        if (!mouseFirstDown && !IsSelected)
        {
            GetComponent<OpenGLOutLine>().enabled = false;
        }
    }

    /// <summary>
    /// One combined move step over the members that have an undo recorder.
    /// </summary>
    private void RecordMove()
    {
        List<TuoDongRecord> records = new List<TuoDongRecord>();
        foreach (Transform child in transform)
        {
            TuoDongRecord record = child.GetComponent<TuoDongRecord>();
            if (record != null)
            {
                records.Add(record);
            }
        }
        if (records.Count == 0)
        {
            return;
        }
        List<ModelUndoRedo> infos = records.ConvertAll(r => r.AddModelUndoRedo());
        FunitureCombinaryUndoRedo command = new FunitureCombinaryUndoRedo(infos, EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryMove);
        CollectCommandManager.ForwardCommand(command);
        DataMgr.AddFunitureCommand(command);
        foreach (TuoDongRecord record in records)
        {
            record.RevokeOrRecovery();
        }
    }

    /// <summary>
    /// The point under the cursor on the floor plane (y = 0).
    /// </summary>
    private bool FloorPoint(out Vector3 point)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float enter;
        if (new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter))
        {
            point = ray.GetPoint(enter);
            return true;
        }
        point = Vector3.zero;
        return false;
    }

    public override void Selecte()
    {
        if (OperateTool.mouseOnTool || EnumList.isCZTH || ShareFunction.CursorOnGUI) return;
        SelecteUtil.UnSelecteAll();
        base.Selecte();
        GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE;
        GetComponent<OpenGLOutLine>().enabled = true;
        UIToolplane(gameObject, false);
    }

    public override void UnSelecte()
    {
        mouseFirstDown = false;
        base.UnSelecte();
        GetComponent<OpenGLOutLine>().enabled = false;
        UIToolplane(null, false);
    }
}
