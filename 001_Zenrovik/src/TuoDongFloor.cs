/*
 * Lets the user hover-highlight, select and drag a floor-standing object with the mouse through
 * Unity's OnMouse callbacks. OnMouseDown records the grab point, moves the object onto the default
 * layer and removes it from DataMgr.floorModel. OnMouseDrag then raycasts the floor each frame and
 * moves the object itself, with wall and stacking attachment, or moves its parent when it is
 * grouped. OnMouseUp handles single or shift multi-selection, records undo after a real move,
 * stores the footprint back into floorModel and restores the L_Jiaju_floor layer. The static flags
 * mouseDown, mouseFirstDown and mouseUp are shared by all instances and gate whether a drag moves
 * anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class TuoDongFloor : ModelSelect
{
    /// <summary>
    /// Group id set by SetCommbinary; stays empty while the object is not grouped.
    /// </summary>
    public string commbinaryguid = "";

    /// <summary>
    /// Static, so shared by all instances; it only turns true in OnMouseUp, so no drag moves
    /// anything until some instance has received a mouse-up.
    /// </summary>
    private static bool mouseDown = false;
    /// <summary>
    /// True from mouse-down until mouse-up; while set, hover enter and exit leave the outline
    /// alone.
    /// </summary>
    public static bool mouseFirstDown = false;
    /// <summary>
    /// Set by Selecte and MultipleSelecte and cleared by UnSelecte; OnMouseDrag moves the object
    /// only while it is true.
    /// </summary>
    public static bool mouseUp = false;
    public static bool _isRender = false;
    public static bool _isDelete = false;

    public bool IsCommbinary = false;
    /// <summary>
    /// Object position minus the floor hit point at mouse-down, so a grouped drag keeps the grab
    /// point under the cursor.
    /// </summary>
    Vector3 offset = Vector3.zero;
    /// <summary>
    /// Parent position minus this object's position, refreshed by SetCommbinary and ResetOffSet.
    /// </summary>
    public Vector3 OffsetToCommbinaryObjTrans = Vector3.zero;
    /// <summary>
    /// Set once a drag frame moved something; OnMouseUp reads it to decide on an undo step, then
    /// clears it.
    /// </summary>
    public bool isdrag = false;

    public TuoDongRecord record;

    //移动的结果
    private float startY;
    /// <summary>
    /// The object's position dropped to y = 0 and the hit on its own collider at mouse-down;
    /// OnMouseDrag turns their screen-space difference into a cursor offset.
    /// </summary>
    private Vector3 startPosi;
    private Vector3 startHitPoint;

    public override void Start()
    {
        MeshCollider mc = this.gameObject.GetComponent<MeshCollider>();
        if (mc)
        {
            mc.convex = true;
        }
        base.Start();
    }
    public void OnMouseEnter()
    {
        // A hover during a press is skipped so it cannot overwrite the outline type chosen by
        // Selecte.
        if (ShareFunction.CursorOnGUI || (int)(EnumList.payProject) != 0) return;

        if(!mouseFirstDown)
        {
            if (!IsShiftDown)
            {
                this.gameObject.GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE;
                this.gameObject.GetComponent<OpenGLOutLine>().enabled = true;

            }
        }
    }
    public void OnMouseDown()
    {
        if (ShareFunction.CursorOnGUI || Input.GetKey(KeyCode.LeftShift)) return;

        mouseFirstDown = true;
        
        
        RaycastHit floorHit;
        // For a grouped object the parent offset is refreshed at the same moment, so both offsets
        // in the drag formula describe the same positions.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out floorHit, float.PositiveInfinity, 1 << LyMgr.L_FloorLayer))
        {
            startY = this.transform.position.y;
            offset = this.transform.position - floorHit.point;

            if (IsCommbinary) ResetOffSet();

        }
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, 1 << LyMgr.L_Jiaju_floor))
        {
            startY = this.transform.position.y;

            startPosi = new Vector3(this.transform.position.x, 0, this.transform.position.z);

            startHitPoint = hit.point;
        }
        // On the default layer the object is not hit by the L_Jiaju_floor raycast in UptoTop, and
        // leaving floorModel keeps its footprint out of the stored set until OnMouseUp adds it
        // again.
        gameObject.layer = LyMgr.L_Default;
        DataMgr.floorModel.Remove(gameObject);
        MergeDrag.targetObject = gameObject;
    }


    public enum CameraMove
    {
        None,
        cameraMoveing,//相机移动


    }
	/// <summary>
	/// While this is cameraMoveing, drag frames that hit the floor return before moving anything.
	/// </summary>
	public static CameraMove  cameraMove;
    public void OnMouseDrag()//拖动地板
    {
		if (ShareFunction.CursorOnGUI || Input.GetKey(KeyCode.LeftShift)||OperateTool.mouseOnTool)
            return;

        // Only a selected object is dragged, and its outline is forced on for the whole drag.
        if (!bSelected())
        {
            return;
        }

        this.gameObject.GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE;
        this.gameObject.GetComponent<OpenGLOutLine>().enabled = true;

        // A grouped object moves its parent, so the whole group follows the cursor.
        if (IsCommbinary)
        {
            if (ShareFunction.CursorOnGUI || Input.GetKey(KeyCode.LeftShift)||OperateTool.mouseOnTool)
                return;
			
            if (mouseDown)
            {
                RaycastHit floorHit;
        
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out floorHit, float.PositiveInfinity, 1 << LyMgr.L_FloorLayer))
                {
                    mouseDown = true;
						 if(cameraMove==CameraMove.cameraMoveing&&mouseDown)
							 return; 
					if (mouseUp)
                    {
                        // The parent moves by the change in floor hit: at mouse-down hit (2,0,3),
                        // object (2.5,0,3), parent (0,0,0) give offset (0.5,0,0) and
                        // OffsetToCommbinaryObjTrans (-2.5,0,0); a hit at (4,0,3) puts the parent
                        // at (2,0,3).
                        this.transform.parent.position = new Vector3(floorHit.point.x, 0, floorHit.point.z) + OffsetToCommbinaryObjTrans + offset;
                        isdrag = true;
                    }
                }
				   // The tool gets no target during the drag; OnMouseUp hands it the transform
				   // again if the object is selected.
				   OperateTool.UpdateTool(null);
            }
            EnumList.model_M = EnumList.Model_m.NO;//当当前物体没有吸附在墙上时，改变为NO，CacheMgr.isMoveModel为false；

            return;
        }

        if (mouseDown)
        {
            // The ray is shifted by where the object's base sits relative to the grab point on
            // screen: base at (400,300) and grab at (420,310) give (-20,-10), so a mouse at
            // (500,350) casts from (480,340).
            Vector3 screenSpacePoint1 = Camera.main.WorldToScreenPoint(startPosi);
            Vector3 screenSpacePoint2 = Camera.main.WorldToScreenPoint(startHitPoint);

            float offset_x = screenSpacePoint1.x - screenSpacePoint2.x;
            float offset_y = screenSpacePoint1.y - screenSpacePoint2.y;

            Vector3 vGameTrace = Input.mousePosition;
            // The sign branches amount to adding offset_x and offset_y to the mouse position; a
            // zero offset leaves it unchanged.
            if (offset_x < 0)
                vGameTrace = new Vector3(vGameTrace.x - Mathf.Abs(offset_x), vGameTrace.y, vGameTrace.z);
            else
            if (offset_x > 0)
                vGameTrace = new Vector3(vGameTrace.x + Mathf.Abs(offset_x), vGameTrace.y, vGameTrace.z);

            if (offset_y < 0)
                vGameTrace = new Vector3(vGameTrace.x, vGameTrace.y - Mathf.Abs(offset_y), vGameTrace.z);
            else
            if (offset_y > 0)
                vGameTrace = new Vector3(vGameTrace.x, vGameTrace.y + Mathf.Abs(offset_y), vGameTrace.z);



            RaycastHit floorHit;


            if (Physics.Raycast(Camera.main.ScreenPointToRay(vGameTrace), out floorHit, float.PositiveInfinity, 1 << LyMgr.L_FloorLayer))
            {
                mouseDown = true;
					 if(cameraMove==CameraMove.cameraMoveing&&mouseDown)
							 return; 
                // mouseStartHitPoint is the mouse position from the previous floor-hitting frame,
                // so a frame without mouse movement moves nothing.
                if (mouseUp&&mouseStartHitPoint!=Input.mousePosition)
                {
                    isdrag = true;

                    // The object follows the floor hit at its mouse-down height unless it is
                    // attached and Bl says to stay put; attachment to wall and structure layers is
                    // then recomputed from the new position.
                    if (modelAttachInfo==null|| !Bl(Input.mousePosition, floorHit.point))
                    {
                        transform.position = floorHit.point;
                        transform.position = new Vector3(transform.position.x, startY, transform.position.z);
                        transform.GetComponent<ModelInfo>().attractObj = floorHit.collider.gameObject;
                    }
                    modelAttachInfo = Singleton<ModelAttachNew>.Instance.ModelAttachJiaju(this.transform, 1 << LyMgr.L_WallLayer | 1 << LyMgr.L_JieGou, 0.1f);
                    EnumList.model_M = EnumList.Model_m.YES;

                    UptoTop();
                }

                if (EnumList.viewMode == EnumList.ViewType.Plane)
                {
                    FivePoints();
                }

                mouseStartHitPoint = Input.mousePosition;
            }
            OperateTool.UpdateTool(null);


        }

        EnumList.model_M = EnumList.Model_m.NO;//当当前物体没有吸附在墙上时，改变为NO，CacheMgr.isMoveModel为false；
    }

    //Approach(测试)：接近  靠近
    //每个地板的五个点坐标都存储在Dictionary<GameObject, List<float>> floorModel字典中
    //对于键值对中的每一个List，都作为靠近值，计算目标方块和列表中5个顶点间的距离的尺寸差，如果这些距离数值差小于0.1或者为0的话，将它们进行拼接
    private void ApproachObj(List<float> floats)
    {
        // floats holds min X, max X, min Z, max Z, centre X, centre Z from FivePoints. Each value
        // within 0.1 of the same value of a stored floor shifts the object to line it up: min X
        // 2.05 against 2.0 with x at 3.05 moves x to 2.0 + 1.0 = 3.0. Later tests still use the
        // passed footprint, not the shifted position.
        foreach (var kv in DataMgr.floorModel)
        {
            if (Mathf.Abs(floats[0] - kv.Value[0]) <= 0.1f)
            {
                transform.position = new Vector3(kv.Value[0] + Mathf.Abs(floats[0] - transform.position.x), transform.position.y, transform.position.z);
            }
            if (Mathf.Abs(floats[1] - kv.Value[1]) <= 0.1f)
            {
                transform.position = new Vector3(kv.Value[1] - Mathf.Abs(floats[1] - transform.position.x), transform.position.y, transform.position.z);
            }
            if (Mathf.Abs(floats[2] - kv.Value[2]) <= 0.1f)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, kv.Value[2] + Mathf.Abs(floats[2] - transform.position.z));
            }
            if (Mathf.Abs(floats[3] - kv.Value[3]) <= 0.1f)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, kv.Value[3] - Mathf.Abs(floats[3] - transform.position.z));
            }
            if (Mathf.Abs(floats[4] - kv.Value[4]) <= 0.1f)
            {
                transform.position = new Vector3(kv.Value[4], transform.position.y, transform.position.z);
            }
            if (Mathf.Abs(floats[5] - kv.Value[5]) <= 0.1f)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, kv.Value[5]);
            }
        }
    }

    /// <summary>
    /// Result of the last wall and structure attachment during a drag; null until the first frame
    /// that moves the object.
    /// </summary>
    ModelAttachInfo modelAttachInfo;
    /// <summary>
    /// Mouse screen position from the previous drag frame that hit the floor.
    /// </summary>
    Vector3 mouseStartHitPoint;

    /// <summary>
    /// Returns true to keep an attached object where attachment put it, false to let it follow the
    /// floor hit. currMouseHitPoint is the mouse screen position, compared with the previous
    /// frame's position.
    /// </summary>
    bool Bl(Vector3 currMouseHitPoint, Vector3 hitP)
    {
        Vector2 p1 = new Vector2(modelAttachInfo.attachPoint.x, modelAttachInfo.attachPoint.z);

        Vector3 dirMousehit = (currMouseHitPoint - mouseStartHitPoint).normalized;

        Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 attachScreenPos = Camera.main.WorldToScreenPoint(new Vector3(modelAttachInfo.attachPoint.x, transform.position.y, modelAttachInfo.attachPoint.z));

        Vector3 dirMousehitAttack = (screenPos - attachScreenPos).normalized;


        // The hit breaks away when it lies over six times farther from the attach point than the
        // object: object 0.1 away gives a limit of 0.6, so a hit 0.7 away frees it. An object
        // exactly on the attach point has limit 0 and is freed by any hit off that point.
        if (Vector2.Distance(new Vector2(hitP.x, hitP.z), p1) > Vector2.Distance(new Vector2(transform.position.x, transform.position.z), p1) * 6)
        {

            return false;
        }


        // Mouse movement pointing the same way on screen as attach point to object means pulling
        // away from the attachment, so the object follows the cursor.
        if (Vector3.Dot(dirMousehit, dirMousehitAttack) > 0)
        {
            return false;
        }


        return true;
    }
    public void OnMouseUp()
    {
        if (ShareFunction.CursorOnGUI) return;
        // Since mouseDown is set just before the check, the block below runs on every release that
        // is not over GUI.
        mouseDown = true;
        mouseFirstDown = false;
        if (mouseDown)
        {

            RaycastHit floorHit;

            // A plain click turns off the outlines of the multi-selection, empties it and selects
            // this object alone; a shift click adds it to the multi-selection instead.
            if (!_isRender&&!IsShiftDown)
            {
                if (DataMgr.MultipleSelecteMgr.Count != 0)
                {

                    for (int i = 0; i < DataMgr.MultipleSelecteMgr.Count; i++)
                    {
                        DataMgr.MultipleSelecteMgr[i].transform.GetComponent<OpenGLOutLine>().enabled = false;
                    }
                }
                DataMgr.MultipleSelecteMgr.Clear();

                Selecte();
            }
            else if (IsShiftDown)
            {
                MultipleSelecte();
            }

            // Undo is recorded only when the release is over the floor, OperateTool.Flag allows
            // it, fllowMouse is false, a drag actually moved the object and a record exists;
            // grouped objects use the group move entry.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out floorHit, float.PositiveInfinity, 1 << LyMgr.L_FloorLayer))
            {
                //是否自动变换UI
                if (OperateTool.Flag()&&!fllowMouse())
                {
					CameraMY.ChangeEumeValue();
                    mouseDown = true;

                 

                    if (isdrag && record != null)
                    {
                        if (IsCommbinary)
                        {
                            record.AddCombiaryUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryMove);
                        }
                        else
                        {
                            record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_Move);
                        }
                    }
                }


            }

            if (!_isRender&&!IsShiftDown&&!EnumList.isCZTH)
            {
                // The tool is given this transform again because OnMouseDrag cleared it.
                if(IsSelected)
                {
                    OperateTool.UpdateTool(this.gameObject.transform);
                }

            }

            // Stores the footprint back into floorModel; an object without a BoxCollider gets no
            // entry.
            List<float> floats = FivePoints();
            CompareTo(floats);
            isdrag = false;

            EnumList.model_M = EnumList.Model_m.NO;//当当前物体没有吸附在墙上时，改变为NO，CacheMgr.isMoveModel为false；
            // Restores the layer that OnMouseDown changed.
            gameObject.layer = LyMgr.L_Jiaju_floor;
        }


    }

    /// <summary>
    /// Returns the world-axis bounds of the BoxCollider's horizontal rectangle plus its centre, or
    /// null without a BoxCollider. Size (2,1,1), zero centre, object at (5,0,5) unrotated gives [4,
    /// 6, 4.5, 5.5, 5, 5]; turned 90 degrees about y it gives [4.5, 5.5, 4, 6, 5, 5].
    /// </summary>
    List<float> FivePoints()
    {
        BoxCollider collider = transform.GetComponent<BoxCollider>();
        if (collider == null) return null;

        List<Vector3> verticles = new List<Vector3>();

        Vector3 halfSize = collider.size / 2f;

        Vector3 pCenter = transform.TransformPoint(collider.center);
        Vector3 p1 = transform.TransformPoint(new Vector3(collider.center.x - halfSize.x, collider.center.y, collider.center.z + halfSize.z));
        Vector3 p2 = transform.TransformPoint(new Vector3(collider.center.x + halfSize.x, collider.center.y, collider.center.z + halfSize.z));
        Vector3 p3 = transform.TransformPoint(new Vector3(collider.center.x - halfSize.x, collider.center.y, collider.center.z - halfSize.z));
        Vector3 p4 = transform.TransformPoint(new Vector3(collider.center.x + halfSize.x, collider.center.y, collider.center.z - halfSize.z));

        verticles.Add(p1);
        verticles.Add(p2);
        verticles.Add(p3);
        verticles.Add(p4);
        verticles.Add(pCenter);
        List<float> resultFloat = new List<float>();
        float[] tmpX = new float[4];
        float[] tmpZ = new float[4];

        // Count - 1 leaves out the centre, so only the four corners feed the min and max.
        for (int i = 0; i < verticles.Count - 1; i++)
        {
            tmpX[i] = verticles[i].x;
            tmpZ[i] = verticles[i].z;
        }

        resultFloat.Add(Mathf.Min(tmpX));
        resultFloat.Add(Mathf.Max(tmpX));
        resultFloat.Add(Mathf.Min(tmpZ));
        resultFloat.Add(Mathf.Max(tmpZ));
        resultFloat.Add(verticles[4].x);
        resultFloat.Add(verticles[4].z);
        return resultFloat;
    }

    //比较和更新DataMgr.floorModel字典里的坐标
    void CompareTo(List<float> points)
    {
        // Copies the first six values into a new list and adds or replaces the entry, keeping one
        // entry per object; a list shorter than six throws from the list indexer.
        if (points == null) return;
        List<float> newPoints = new List<float>();
        newPoints.Add(points[0]);
        newPoints.Add(points[1]);
        newPoints.Add(points[2]);
        newPoints.Add(points[3]);
        newPoints.Add(points[4]);
        newPoints.Add(points[5]);
        if (DataMgr.floorModel.ContainsKey(this.gameObject))
        {
            DataMgr.floorModel[this.gameObject] = newPoints;
        }
        else
        {
            DataMgr.floorModel.Add(this.gameObject, newPoints);
        }

    }

    public void OnMouseExit()
    {
        if (ShareFunction.CursorOnGUI) return;

        if (!mouseFirstDown&&!IsShiftDown)
        {
            this.gameObject.GetComponent<OpenGLOutLine>().enabled = false;
        }
    }

    public void Update()
    {
        // IsShiftDown is refreshed each frame from either Shift key, while OnMouseDown and
        // OnMouseDrag test LeftShift directly.
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            IsShiftDown = true;
        }
        else
        {
            IsShiftDown = false;
        }

    }

    #region 实现接口

    public override void Selecte()
    {
        if (OperateTool.mouseOnTool || EnumList.isCZTH || ShareFunction.CursorOnGUI || (int)(EnumList.payProject) != 0) return;
		// Every other selection is cleared first, and both static flags are set so OnMouseDrag may
		// move this object.
		SelecteUtil.UnSelecteAll();
		base.Selecte();
        mouseFirstDown = true;
        mouseUp = true;
        OpenUI();


        // Plane view uses the STROKE_RAY_INPUT outline, other views the plain stroke.
        if (EnumList.viewMode == EnumList.ViewType.Plane)
        {
            gameObject.GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE_RAY_INPUT;
        }
        else
        {
            gameObject.GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE;
        }

        UIToolplane(gameObject, false);
        OperateTool.UpdateTool(this.gameObject.transform);
        this.gameObject.GetComponent<OpenGLOutLine>().enabled = true;
    }

    public override void UnSelecte()
    {
        // Clearing the shared flags stops drags from moving any object until something is selected
        // again.
        mouseUp = false;
        mouseFirstDown = false;
        base.UnSelecte();
        CloseUI();
        this.gameObject.GetComponent<OpenGLOutLine>().enabled = false;

        OperateTool.UpdateTool(null);
    }
    public override void MultipleSelecte()
    {


        if (fllowMouse() || OperateTool.mouseOnTool) return;
		SelecteUtil.UnSelecteAll();
		base.MultipleSelecte();
        mouseFirstDown = true;
        mouseUp = true;
        gameObject.GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE;
        this.gameObject.GetComponent<OpenGLOutLine>().enabled = true;




        // _isDelete makes the shared list start empty before this object goes in; the Contains
        // check keeps each object in it at most once.
        if (_isDelete) DataMgr.MultipleSelecteMgr.Clear();
        _isDelete = false;





        if (!DataMgr.MultipleSelecteMgr.Contains(gameObject))
        {
            DataMgr.MultipleSelecteMgr.Add(gameObject);
        }


        UIToolplane(gameObject, true);
    }

    void OpenUI()
    {
        PropertyUI(gameObject);
    }

    void CloseUI()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UICommonAttribute, true);
        CommInter.OnCloseWindow(EnumList.PanelName.UIProduct, true);
        UIToolplane(null, false);

    }

    #endregion

    private void UptoTop()
    {
        // Attaches to other L_Jiaju_floor objects, then sets the object on the hit point when the
        // cursor is over one high enough: a hit y of at least 99% of that BoxCollider's local
        // size.y, e.g. 0.792 for size.y 0.8.
        Singleton<ModelAttachNew>.Instance.ModelAttachJiaju(this.transform, 1 << LyMgr.L_Jiaju_floor, 0.1f);
        //检测鼠标点击获得射线
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, 1 << LyMgr.L_Jiaju_floor))
        {
            BoxCollider bc = hit.collider.gameObject.GetComponent<BoxCollider>();
            // A hit object without a BoxCollider leaves the position unchanged.
            if (bc == null) return;
            Vector3 tops = bc.size;
            if (hit.point.y >= tops.y*0.99f)
            {
                transform.position = hit.point;
            }
        }


    }


    public void SetCommbinary(string guid)
    {
        // Needs a parent transform; the stored offset lets OnMouseDrag place the parent from the
        // cursor.
        IsCommbinary = true;
        this.commbinaryguid = guid;

        this.OffsetToCommbinaryObjTrans = this.transform.parent.position - this.transform.position;


    }

    public void ResetOffSet()
    {
        // OnMouseDown calls this so the offset matches the current parent and child positions
        // before the drag starts.
        this.OffsetToCommbinaryObjTrans = this.transform.parent.position - this.transform.position;
    }


}
