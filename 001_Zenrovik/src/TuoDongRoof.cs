using UnityEngine;

/// <summary>
/// Drag and selection of a ceiling model (layer codes "2", "10", "11"). A drag keeps the model at
/// its height and moves it on X and Z under the cursor; a drag that moved it records a roof move
/// for undo.
/// </summary>
public class TuoDongRoof : ModelSelect
{
    public TuoDongRecord record;
    public bool isdrag = false;

    private static bool mouseFirstDown = false;
    /// <summary>
    /// Offset on X and Z from the point under the cursor to the pivot, kept from the press so the
    /// model does not jump its pivot onto the cursor.
    /// </summary>
    private Vector3 offset = Vector3.zero;
    private Vector3 mouseStart;

    public void OnMouseEnter()
    {
        if (ShareFunction.CursorOnGUI || (int)(EnumList.payProject) != 0) return;
        if (!mouseFirstDown && !IsShiftDown)
        {
            GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE;
            GetComponent<OpenGLOutLine>().enabled = true;
        }
    }

    public void OnMouseDown()
    {
        if (ShareFunction.CursorOnGUI || Input.GetKey(KeyCode.LeftShift)) return;
        mouseFirstDown = true;
        Vector3 point;
        if (PointAtHeight(Input.mousePosition, out point))
        {
            offset = new Vector3(transform.position.x - point.x, 0, transform.position.z - point.z);
        }
        mouseStart = Input.mousePosition;
    }

    public void OnMouseDrag()
    {
        if (ShareFunction.CursorOnGUI || Input.GetKey(KeyCode.LeftShift) || OperateTool.mouseOnTool) return;
        // Only a selected model moves, as with floor models.
        if (!bSelected()) return;
        Vector3 point;
        if (Input.mousePosition != mouseStart && PointAtHeight(Input.mousePosition, out point))
        {
            transform.position = new Vector3(point.x + offset.x, transform.position.y, point.z + offset.z);
            isdrag = true;
            OperateTool.UpdateTool(null);
        }
    }

    public void OnMouseUp()
    {
        if (ShareFunction.CursorOnGUI) return;
        mouseFirstDown = false;
        if (!IsShiftDown)
        {
            foreach (GameObject go in DataMgr.MultipleSelecteMgr)
            {
                go.GetComponent<OpenGLOutLine>().enabled = false;
            }
            DataMgr.MultipleSelecteMgr.Clear();
            Selecte();
        }
        else
        {
            MultipleSelecte();
        }
        if (isdrag && record != null)
        {
            record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_Move_Roof);
        }
        isdrag = false;
        if (IsSelected && !IsShiftDown && !EnumList.isCZTH)
        {
            OperateTool.UpdateTool(transform);
        }
    }

    public void OnMouseExit()
    {
        if (ShareFunction.CursorOnGUI) return;
        if (!mouseFirstDown && !IsShiftDown)
        {
            GetComponent<OpenGLOutLine>().enabled = false;
        }
    }

    void Update()
    {
        IsShiftDown = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
    }

    /// <summary>
    /// The point under the screen position on the horizontal plane at the model's height.
    /// </summary>
    private bool PointAtHeight(Vector3 screen, out Vector3 point)
    {
        Ray ray = Camera.main.ScreenPointToRay(screen);
        Plane plane = new Plane(Vector3.up, new Vector3(0, transform.position.y, 0));
        float enter;
        if (plane.Raycast(ray, out enter))
        {
            point = ray.GetPoint(enter);
            return true;
        }
        point = Vector3.zero;
        return false;
    }

    public override void Selecte()
    {
        if (OperateTool.mouseOnTool || EnumList.isCZTH || ShareFunction.CursorOnGUI || (int)(EnumList.payProject) != 0) return;
        SelecteUtil.UnSelecteAll();
        base.Selecte();
        PropertyUI(gameObject);
        GetComponent<OpenGLOutLine>().MGLType = EnumList.viewMode == EnumList.ViewType.Plane ? StrokeMgr.GLType.STROKE_RAY_INPUT : StrokeMgr.GLType.STROKE;
        UIToolplane(gameObject, false);
        OperateTool.UpdateTool(transform);
        GetComponent<OpenGLOutLine>().enabled = true;
    }

    public override void UnSelecte()
    {
        mouseFirstDown = false;
        base.UnSelecte();
        CommInter.OnCloseWindow(EnumList.PanelName.UIProduct, true);
        UIToolplane(null, false);
        GetComponent<OpenGLOutLine>().enabled = false;
        OperateTool.UpdateTool(null);
    }

    public override void MultipleSelecte()
    {
        if (fllowMouse() || OperateTool.mouseOnTool) return;
        base.MultipleSelecte();
        GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE;
        GetComponent<OpenGLOutLine>().enabled = true;
        if (!DataMgr.MultipleSelecteMgr.Contains(gameObject))
        {
            DataMgr.MultipleSelecteMgr.Add(gameObject);
        }
        UIToolplane(gameObject, true);
    }
}
