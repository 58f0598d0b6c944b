using UnityEngine;

/// <summary>
/// Placing, dragging and selecting a wall model (layer code "3"). The model stands with its back
/// flush on the wall under the cursor, turned so its forward axis points into the wall, as cabinets
/// do. ID 0: a new model follows the mouse until the click that places it (DowningMoveCtr leaves
/// wall models to this script); ID 1: placed (set at once for a reopened plan).
/// </summary>
public class TuoDongQiangMian : ModelSelect
{
    public int ID;
    public TuoDongRecord record;
    public bool isdrag = false;

    private static bool mouseFirstDown = false;
    /// <summary>
    /// Height from the wall point under the cursor to the pivot, kept from the press.
    /// </summary>
    private float offsetY;
    private Vector3 mouseStart;

    void Update()
    {
        IsShiftDown = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        if (ID != 0 || ShareFunction.CursorOnGUI)
        {
            return;
        }
        RaycastHit hit;
        if (WallHit(out hit))
        {
            // Centred on the cursor in height, its base never below the floor.
            float y = Mathf.Max(0, hit.point.y - GetComponent<BoxCollider>().center.y * transform.localScale.y);
            StickTo(hit, y);
            EnumList.model_M = EnumList.Model_m.YES;
            if (Input.GetMouseButtonDown(0))
            {
                ID = 1;
                EnumList.model_M = EnumList.Model_m.NO;
            }
        }
    }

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
        if (ShareFunction.CursorOnGUI || Input.GetKey(KeyCode.LeftShift) || ID == 0) return;
        mouseFirstDown = true;
        RaycastHit hit;
        if (WallHit(out hit))
        {
            offsetY = transform.position.y - hit.point.y;
        }
        mouseStart = Input.mousePosition;
    }

    public void OnMouseDrag()
    {
        if (ShareFunction.CursorOnGUI || Input.GetKey(KeyCode.LeftShift) || OperateTool.mouseOnTool || ID == 0) return;
        if (!bSelected()) return;
        RaycastHit hit;
        if (Input.mousePosition != mouseStart && WallHit(out hit))
        {
            // The camera stays still while a wall model is dragged, as with cabinets.
            Cam.freezeCam = true;
            StickTo(hit, Mathf.Max(0, hit.point.y + offsetY));
            isdrag = true;
            EnumList.model_M = EnumList.Model_m.YES;
            OperateTool.UpdateTool(null);
        }
    }

    public void OnMouseUp()
    {
        if (ShareFunction.CursorOnGUI || ID == 0) return;
        mouseFirstDown = false;
        Cam.freezeCam = false;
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
            record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_Move_Wall);
        }
        isdrag = false;
        EnumList.model_M = EnumList.Model_m.NO;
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

    /// <summary>
    /// The wall under the cursor. In the plan view the ray meets a wall's top (its 2D object,
    /// EdgeUnit): the hit is moved to the face on the cursor's side of the wall, half the wall
    /// high, with that face's normal.
    /// </summary>
    private bool WallHit(out RaycastHit hit)
    {
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, 1 << LyMgr.L_WallLayer))
        {
            return false;
        }
        EdgeUnit unit = hit.collider.GetComponent<EdgeUnit>();
        if (unit != null && unit.e != null)
        {
            Vector2 p1 = new Vector2(unit.e.p1.x, unit.e.p1.y);
            Vector2 n = unit.e.normal.normalized;
            Vector2 p = new Vector2(hit.point.x, hit.point.z);
            // Distance of the cursor from the wall's middle line, signed by the side it is on.
            float d = Vector2.Dot(p - p1, n);
            Vector2 face = p + n * ((d < 0 ? -1 : 1) * unit.e.width / 2f - d);
            n *= d < 0 ? -1 : 1;
            hit.point = new Vector3(face.x, unit.e.height / 2f, face.y);
            hit.normal = new Vector3(n.x, 0, n.y);
        }
        return true;
    }

    /// <summary>
    /// Turns the model so its forward axis points into the wall and puts its back face (the +Z
    /// side of its box collider) on the wall at the hit, with the pivot at height y. For example a
    /// box 0.1 deep centred on the pivot stands 0.05 out from the wall.
    /// </summary>
    private void StickTo(RaycastHit hit, float y)
    {
        Vector3 normal = new Vector3(hit.normal.x, 0, hit.normal.z).normalized;
        if (normal == Vector3.zero)
        {
            return;
        }
        transform.rotation = Quaternion.LookRotation(-normal, Vector3.up);
        BoxCollider box = GetComponent<BoxCollider>();
        float back = (box.center.z + box.size.z / 2f) * Mathf.Abs(transform.localScale.z);
        Vector3 pos = hit.point + normal * back;
        transform.position = new Vector3(pos.x, y, pos.z);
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
