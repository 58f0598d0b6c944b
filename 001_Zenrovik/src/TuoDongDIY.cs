/*
 * Lets the user place and move a cabinet model with the mouse, snapping it to walls or the floor,
 * or fitting it into a closet floor, where it is turned into a board. The ID field drives the
 * flow. While ID is 0, Update makes the model follow the cursor until a click sets it to 1. A
 * later mouse-down raises it to 2, and only then can OnMouseDrag move the model. OnMouseDown
 * stores the grab offset and cursor position that NomalMove reads, and OnMouseUp ends the drag,
 * selects the model and records an undo step if a wall move took place.
 */
using static DataMgr;
using System.Linq;
using script.common;
using UnityEngine;
using UnityEngine.EventSystems;
public class TuoDongDIY : ModelSelect
{
    /// <summary>
    /// Placement stage: 0 while the new model follows the cursor from Update, 1 once a click has
    /// placed it, and 2 after a later mouse-down, which OnMouseDrag requires before it moves
    /// anything.
    /// </summary>
    public int ID;
    /// <summary>
    /// Last snap result from NomalMove, shared by every instance: 0 after a floor hit, otherwise
    /// the value AttachMgr.CornerAttach returned for a wall hit.
    /// </summary>
    public static int state;
    /// <summary>
    /// 0 means a plain wall or floor move; any other value sends moving through the ClosetFloor
    /// raycast and is passed on to Drag and SpaceCalc.Resize as the fit mode.
    /// </summary>
    public int fit;
    /// <summary>
    /// Set by a wall move in NomalMove; OnMouseUp records an undo step when it is true and then
    /// clears it.
    /// </summary>
    public bool isdrag;
    public bool bSetOffset;
    /// <summary>
    /// While true, hover enter and exit leave the outline alone, so a pressed or selected model
    /// keeps its selection stroke.
    /// </summary>
    public bool bFirstMouseDown = false; //鼠标按下

    public TuoDongRecord record;


    /// <summary>
    /// Cursor position at the last mouse-down; NomalMove only snaps to a wall anchor once the
    /// cursor has moved away from it.
    /// </summary>
    Vector3 mousePos;

    /// <summary>
    /// Set when a double click hands selection to a board child.
    /// </summary>
    public bool isChildSelect = false;

    private float time1;
    private float time2;

    public override void Start()
    {
        base.Start();

        // Anchor points are built from the collider's world bounds as they are at start; they
        // follow the model afterwards because they are parented to it.
        InitMgr(gameObject, transform.gameObject.GetComponent<BoxCollider>().bounds.center, transform.gameObject.GetComponent<BoxCollider>().bounds.size);
    }

    public void OnMouseEnter()
    {
        if (ShareFunction.CursorOnGUI)
            return;

        // Hover outlines are shown only in the YiGui project, and not while Shift is down.
        if (EnumList.payProject != EnumList.PayProjec.YiGui)
            return;
        if (!bFirstMouseDown) //此时此刻没有在上面被点击
        {
            if (!IsShiftDown)
            {
                gameObject.GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE;
                gameObject.GetComponent<OpenGLOutLine>().enabled = true;
            }
        }
    }
    public void OnMouseOver()
    {
        // On a double click over a board of a selected model, the model's own collider is turned
        // off so later clicks reach its boards. Define.selectedObj keeps this model so a later
        // Selecte in board mode can turn the collider back on.
        if (transform.GetComponent<TuoDongDIY>().IsSelected)
        {
            int mask = 1 << LayerMask.NameToLayer("Board");
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out hit,1000f,mask))
            {

                if (Input.GetMouseButtonUp(0))
                {

                    // The last two mouse-up times are kept in time1 and time2. A double click is
                    // seen at a mouse-up less than 0.3 seconds after the one before.
                    time2 = time1;
                    time1 = Time.time;
                }
                // The check runs only on frames where the ray hits a board. For example, mouse-ups
                // at 5.00 s and 5.20 s are 0.2 s apart and select the board; mouse-ups at 5.00 s
                // and 5.50 s do nothing.
                if (Input.GetMouseButtonUp(0) && Mathf.Abs(time2 - time1) < 0.3f)  //两次点击时间间隔小于0.3秒
                {
                    transform.GetComponent<BoxCollider>().enabled = false;
                    hit.transform.GetComponent<TuoDongBoard>().Selecte();
                    Define.selectedObj = gameObject;
                    isChildSelect = true;
                }

            }
        }
    }
    public void OnMouseExit()
    {
        if (ShareFunction.CursorOnGUI)
            return;
        if (!bFirstMouseDown) //此时此刻没有在上面被点击
        {
            if (!IsShiftDown)
            {
                gameObject.GetComponent<OpenGLOutLine>().enabled = false;
            }
        }
    }

    void OnMouseDown()
    {
         
        if (ShareFunction.CursorOnGUI)
            return;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            return;
        }
  

        // Marks the press so hover exit keeps the outline.
        bFirstMouseDown = true;

        if (EnumList.tihuan == EnumList.TiHuanMaterial.NO)
        {
            // Shift binds tighter than ^, so for two different layers this is both layer bits
            // together; the ray tests walls and floor only.
            int mask = 1 << LayerMask.NameToLayer("WallLayer") ^ 1 << LayerMask.NameToLayer("FloorLayer");
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, mask))
            {
                mouseEvent = MouseEvent.down;
                // This is the offset from the hit point to the pivot. NomalMove adds it back, so
                // on a wall the grabbed point stays under the cursor.
                offset = transform.position - hit.point;
            }
        }
        // A placed model becomes draggable on its first press after placement; a model still
        // following the cursor (ID 0) is left as it is.
        if (ID == 1)
        {
            ID = 2;
        }
        // Saved so NomalMove can tell whether the cursor has moved since this press.
        mousePos = Input.mousePosition;
    }
    /// <summary>
    /// 橱柜被选中
    /// </summary>
    public override void Selecte()
    {

        if (ModelSelect.fllowMouse() || OperateTool.mouseOnTool || EnumList.isCZTH)
        {
            return;
        }
        if (ShareFunction.CursorOnGUI) return;
        // Closet-tagged models cannot be selected in the default project. In the YiGui or ChuGui
        // projects, only Closet-tagged models can.
        if ((EnumList.payProject == default(EnumList.PayProjec) && gameObject.tag.Contains("Closet")) || ((EnumList.payProject == EnumList.PayProjec.YiGui || EnumList.payProject == EnumList.PayProjec.ChuGui) && (!(gameObject.tag.Contains("Closet")))))
            return;
        // In board mode Define.selectedObj holds the model whose collider a double click may have
        // turned off, so it is turned back on before selection moves here.
        if (Define.selectMode == Define.SelectStatus.Board)
        {
            Define.selectedObj.GetComponent<BoxCollider>().enabled = true;
        }
        OverrideModelToolPlaneController.yigui = gameObject;
        // Other selections are cleared before this model's own selection state, UI and outline are
        // set.
        SelecteUtil.UnSelecteAll();

        base.Selecte();
        UIToolplaneNew(gameObject);
        bFirstMouseDown = true;
        OpenUI();
        gameObject.GetComponent<OpenGLOutLine>().enabled = true;
        gameObject.GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE_RAY_INPUT;
        // Child colliders are enabled so that board children can be hit by the double-click
        // raycast in OnMouseOver.
        foreach (Transform child in this.transform)
        {
            if (child.GetComponent<BoxCollider>()) child.GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// 橱柜取消选中
    /// </summary>
    public override void UnSelecte()
    {
        // Clearing the pressed flag lets hover enter and exit control the outline again.
        bFirstMouseDown = false;
        base.UnSelecte();
        CloseUI();
        gameObject.GetComponent<OpenGLOutLine>().enabled = false;
    }

    private void OpenUI()
    {
        PropertyUI( gameObject );
    }

    void CloseUI()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UICommonAttribute, true);
        // Passing null clears the tool plane that Selecte filled for this model.
        UIToolplaneNew(null);
    }

    void Update()
    {
        // Runs every frame, but FllowMouse only acts while ID is 0.
        FllowMouse();
    }
    /// <summary>
    /// 生成物体四边的定位点
    /// </summary>
    /// <param name="obj">目标物体</param>
    /// <param name="origin">物体中心</param>
    /// <param name="size">物体大小</param>
    void InitMgr(GameObject obj, Vector3 origin, Vector3 size)
    {
        // Anchors are made only once, so a model that already has a0 keeps its existing points.
        if (obj.transform.Find("a0") == null)
        {
            for (var i = 0; i < 4; i++)
            {
                var point = new GameObject($"a{ i.ToString() }");
                point.transform.SetParent(obj.transform);
            }
            GameObject a0 = obj.transform.Find("a0").gameObject;
            GameObject a1 = obj.transform.Find("a1").gameObject;
            GameObject a2 = obj.transform.Find("a2").gameObject;
            GameObject a3 = obj.transform.Find("a3").gameObject;
            // Each point is the middle of one side face at center height: a0 at +z, a1 at -z, a2
            // at -x and a3 at +x. With center (0,1,0) and size (2,2,1), a0 is (0,1,0.5), a1
            // (0,1,-0.5), a2 (-1,1,0) and a3 (1,1,0).
            Vector3 up = new Vector3(origin.x, origin.y, origin.z + size.z / 2f);
            Vector3 down = new Vector3(origin.x, origin.y, origin.z - size.z / 2f);
            Vector3 left = new Vector3(origin.x - size.x / 2f, origin.y, origin.z);
            Vector3 right = new Vector3(origin.x + size.x / 2f, origin.y, origin.z);
            a0.transform.position = up;
            a1.transform.position = down;
            a2.transform.position = left;
            a3.transform.position = right;
        }

    }


    
    /// <summary>
    /// Grab offset from OnMouseDown. It stays zero for a model placed from FllowMouse until the
    /// model is first pressed.
    /// </summary>
    private Vector3 offset = new Vector3(0, 0, 0);
    /// <summary>
    /// Dragging is allowed only between OnMouseDown setting down and OnMouseUp setting up.
    /// </summary>
    private MouseEvent mouseEvent = MouseEvent.up;
    private enum MouseEvent { down, up }

    /// <summary>
    /// 移动Model
    /// </summary>
    public void FllowMouse()
    {
        // Nothing moves while the cursor is over UI or Shift is held.
        if (EventSystem.current.IsPointerOverGameObject() || Input.GetKey(KeyCode.LeftShift))
        {
            return;
        }
        ///是否要跟随鼠标,载入
        if (ID == 0)
        {
            switch (fit)
            {
                case 0:
                    if (EnumList.tihuan == EnumList.TiHuanMaterial.NO)
                    {
                        NomalMove();
                    }


                    // This click ends placement: ID 1 stops Update from moving the model.
                    if (Input.GetMouseButtonDown(0))
                    {
                        ID = 1;
                        bFirstMouseDown = true;
                        EnumList.model_M = EnumList.Model_m.NO;
                        transform.position = transform.position;
                    }
                    break;
                default:  //适配
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    int jiaju_floor = 1 << LayerMask.NameToLayer("Jiaju_floor");
                    if (Physics.Raycast(ray, out hit, Mathf.Infinity, jiaju_floor))
                    {
                        // A ClosetFloor of another object, compared by name, is a valid fitting
                        // target; the model takes its rotation before Drag positions it.
                        if (hit.transform.tag == "ClosetFloor" && hit.transform.name != transform.name)
                        {
                            transform.rotation = hit.transform.rotation;
                            Drag(hit, fit);
                            if (Input.GetMouseButtonDown(0))
                            {

                                // Placing into a closet converts this model into a board (see
                                // ChangeLayer) and parents it to the closet floor that was hit.
                                ChangeLayer("Board", true);
                                ID = 1;
                                bFirstMouseDown = true;
                                EnumList.model_M = EnumList.Model_m.NO;
                                transform.position = transform.position;
                                transform.SetParent(hit.transform);
                            }
                        }
                        else
                        {
                            // For any other target the model is outlined in red and moves freely.
                            // A click here deletes the model and the DowningMoveCtr object instead
                            // of placing it.
                            BoundsLine.DrawLine(gameObject, Color.red);
                            NomalMove();
                            if (Input.GetMouseButtonDown(0))
                            {
                                DowningMoveCtr.isActive = false;
                                Debug.LogError("组件位置不合理");
                                GameObject.Destroy(gameObject);
                                GameObject.Destroy(GameObject.Find("DowningMoveCtr"));
                            }
                        }

                    }
                    else//鼠标在地上
                    {
                        NomalMove();
                        if (Input.GetMouseButtonDown(0))
                        {
                            DowningMoveCtr.isActive = false;
                            Debug.LogError("组件位置不合理");
                            GameObject.Destroy(gameObject);
                            GameObject.Destroy(GameObject.Find("DowningMoveCtr"));
                        }
                    }
                    break;
            }
        }
    }
    private void NomalMove()
    {
        // Scale is reset to 1 first, so the collider size and anchor positions read below match
        // the unscaled model.
        ReturnOrigionScale(gameObject);
        // The camera stays frozen while the model moves; OnMouseUp unfreezes it.
        Cam.freezeCam = true;
        BoxCollider bc = gameObject.GetComponent<BoxCollider>();
        Vector3 halfSize = bc.size * 0.5f;
        Vector3 originScale = gameObject.transform.localScale;
        int wall = 1 << LayerMask.NameToLayer("WallLayer");
        int floor = 1 << LayerMask.NameToLayer("FloorLayer");
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Walls take priority: the floor is tested only when no wall is under the cursor.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, wall))
        {
            // The model turns about its vertical axis so that its forward points into the wall.
            // Vector3.Angle gives 0 to 180 degrees and AngleDir supplies the sign.
            Vector3 direction = -hit.normal;
            Vector3 currentDirection = transform.forward;
            float angle = Vector3.Angle(direction, currentDirection);
            float dir = ShareFunction.AngleDir(direction, currentDirection, Camera.main.transform.up);
            transform.rotation = Quaternion.Euler(transform.rotation.x, transform.eulerAngles.y + angle * dir,
             transform.rotation.z);
            transform.position = hit.point + offset;

            // Until the cursor moves after the press, the model stays at the hit point plus
            // offset.
            if (!Input.mousePosition.Equals(mousePos))
            {
                Vector3 corner = new Vector3();
                corner = transform.localScale.z >= 0 ? transform.Find("a0").position : transform.Find("a1").position;

                // Shifts the model in x and z by the distance from the anchor to the hit point, so
                // the anchor face lands on the wall. Height is set to half the collider height, so
                // the base rests at zero. Example: a model at x,z (0,0) with its anchor at (0,0.5)
                // and a hit at (0,3) ends at (0,2.5).
                Vector3 pos2 = new Vector3(transform.position.x, bc.size.y / 2f, transform.position.z) + new Vector3(hit.point.x, 0, hit.point.z) - new Vector3(corner.x, 0, corner.z);
                if (pos2.y < 0.01f)
                {
                    pos2.y = 0.01f;
                }
                transform.position = pos2;

                // state starts at 1 for a wall and is then replaced by CornerAttach's result after
                // the left and right border check.
                state = 1;
                state = AttachMgr.CornerAttach(AttachMgr.LRBroderRecheck(gameObject, bc), gameObject, halfSize, originScale, state);
                Singleton<ModelAttachNew>.Instance.ModelAttachJiaju(transform, 1 << LyMgr.L_Jiaju_floor, 0.1f);
            }

            EnumList.model_M = EnumList.Model_m.YES;

            // Only a wall move marks a drag, so floor moves record no undo step.
            isdrag = true;
        }
        else if (Physics.Raycast(ray, out hit, Mathf.Infinity, floor))
        {
            // On the floor the model is lifted by half its bounds height, so it stands on the hit
            // point.
            transform.position = hit.point + new Vector3(0, gameObject.GetComponent<BoxCollider>().bounds.size.y / 2f, 0);
            Singleton<ModelAttachNew>.Instance.ModelAttachJiaju(transform, 1 << LyMgr.L_Jiaju_floor, 0.1f);
            state = 0;
        }
    }
    void OnMouseDrag()
    {
        if (ShareFunction.CursorOnGUI)
            return;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            return;
        }
        // Moving needs the model to be selected, pressed after placement (ID 2) and pressed over a
        // wall or floor.
        if (!bSelected())
            return;
        if (EnumList.tihuan == EnumList.TiHuanMaterial.NO)//不更换材质的情况下
        {

            if (ID == 2)
            {
                if (mouseEvent == MouseEvent.down)
                {
                    // The branches repeat FllowMouse: a plain move for fit 0 and closet fitting
                    // otherwise.
                    switch (fit)
                    {
                        case 0:
                            if (EnumList.tihuan == EnumList.TiHuanMaterial.NO)
                            {
                                NomalMove();
                            }

                            if (Input.GetMouseButtonDown(0))
                            {
                                ID = 1;
                                bFirstMouseDown = true;
                                EnumList.model_M = EnumList.Model_m.NO;
                                transform.position = transform.position;
                            }
                            break;
                        default:  //适配
                            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                            RaycastHit hit;
                            int jiaju_floor = 1 << LayerMask.NameToLayer("Jiaju_floor");
                            if (Physics.Raycast(ray, out hit, Mathf.Infinity, jiaju_floor))
                            {
                                if (hit.transform.tag == "ClosetFloor" && hit.transform.name != transform.name)
                                {
                                    transform.rotation = hit.transform.rotation;
                                    Drag(hit, fit);
                                    if (Input.GetMouseButtonDown(0))
                                    {
                                        ChangeLayer("Board", true);
                                        ID = 1;
                                        bFirstMouseDown = true;
                                        EnumList.model_M = EnumList.Model_m.NO;
                                        transform.position = transform.position;
                                        transform.SetParent(hit.transform);
                                    }
                                }
                                else
                                {
                                    BoundsLine.DrawLine(gameObject, Color.red);
                                    NomalMove();
                                    if (Input.GetMouseButtonDown(0))
                                    {
                                        DowningMoveCtr.isActive = false;
                                        Debug.LogError("组件位置不合理");
                                        GameObject.Destroy(gameObject);
                                        GameObject.Destroy(GameObject.Find("DowningMoveCtr"));
                                    }
                                }

                            }
                            else//鼠标在地上
                            {
                                NomalMove();
                                if (Input.GetMouseButtonDown(0))
                                {
                                    DowningMoveCtr.isActive = false;
                                    Debug.LogError("组件位置不合理");
                                    GameObject.Destroy(gameObject);
                                    GameObject.Destroy(GameObject.Find("DowningMoveCtr"));
                                }
                            }
                            break;
                    }
                }
            }
        }
    }

    void OnMouseUp()
    {
        // Ends the drag and unfreezes the camera that NomalMove froze.
        mouseEvent = MouseEvent.up;
        Cam.freezeCam = false;
        bFirstMouseDown = false;


        if (EnumList.tihuan == EnumList.TiHuanMaterial.NO)//不更换材质的情况下
        {
            int mask = 1 << LayerMask.NameToLayer("WallLayer") ^ 1 << LayerMask.NameToLayer("FloorLayer");
            RaycastHit hit;
            // Selection happens only when the release ray hits a wall or floor.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, mask))
            {
                Selecte();                    //点击选中物体
                if (Define.selectMode == Define.SelectStatus.Board)                 //如果选中的物体为板件
                {
                    transform.GetComponent<BoxCollider>().enabled = false;      //禁用选中物体碰撞体
                }
            }
        }
        

        // The undo step is recorded after selection, and only when this press produced a wall
        // move.
        if (isdrag)
        {
            record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_Move_Wall);
        }
        // Outlines of multi-selected objects are hidden, and the list is emptied on every release.
        if (MultipleSelecteMgr.Count != 0)
        {
            for (int i = 0; i < MultipleSelecteMgr.Count; i++)
            {
                MultipleSelecteMgr[i].transform.GetComponent<OpenGLOutLine>().enabled = false;
            }
        }
        MultipleSelecteMgr.Clear();

        isdrag = false;
        EnumList.model_M = EnumList.Model_m.NO;
    }
    private void ReturnOrigionScale(GameObject dragObj)
    {
        dragObj.transform.localScale = new Vector3(1, 1, 1);
    }
    void Drag(RaycastHit hit, int fit)
    {
        ChangeLayer("Default", false);
        // Subtracting Vector3.back moves toward world +z. The model starts half the target
        // collider's local depth past the hit point; a depth of 0.6 puts it 0.3 further along z.
        transform.position = hit.point - Vector3.back * hit.transform.GetComponent<BoxCollider>().size.z / 2;
        int mask = 1 << LayerMask.NameToLayer("Board");
        BoxCollider hitBC = hit.collider as BoxCollider;
        BoxCollider bc = transform.GetComponent<BoxCollider>();
        SpaceCalc.CheckData checkInfo = Singleton<SpaceCalc>.Instance.AxisCheck(transform.position, mask, hitBC.size, transform.localScale, transform);
        SpaceCalc.SpaceAndSize spaceInfo = Singleton<SpaceCalc>.Instance.GetSpace(checkInfo);
        // The fit code decides which axes take the free-space position from GetSpace: 53 takes x,
        // 55 takes y, and 56 and 61 take both, with z set half the target depth past the hit
        // point. 54 and any other code keep the earlier position until Resize.
        switch (fit)
        {
            case 53: //左对齐center
                transform.position = new Vector3(spaceInfo.pos.x, hit.point.y, hit.point.z + hitBC.size.z / 2);
                break;
            case 55: //底对齐center
                transform.position = new Vector3(hit.point.x, spaceInfo.pos.y, hit.point.z + hitBC.size.z / 2);
                break;
            case 56: //中间
            case 61://全填充
                transform.position = new Vector3(spaceInfo.pos.x, spaceInfo.pos.y, hit.point.z + hitBC.size.z / 2);
                break;
            case 54: //右对齐center
                break;
        }
        Singleton<SpaceCalc>.Instance.Resize(fit, checkInfo, gameObject, bc, hit, spaceInfo);
    }

    void ChangeLayer(string layer, bool change)
    {
        // GetComponentsInChildren includes this object, so the whole hierarchy changes layer,
        // which keeps the model's own colliders out of the Board mask used by Drag.
        Transform[] childs = GetComponentsInChildren<Transform>();//改变橱柜以及子模型的Layer
        foreach (Transform t in childs)
        {
            t.gameObject.layer = LayerMask.NameToLayer(layer);
        }
        if (change)
        {
            // The model becomes a board: a TuoDongBoard is added and this component is destroyed.
            // Unity carries out Destroy after the current update, so the rest of this method and
            // the caller's later steps still run.
            gameObject.AddComponent<TuoDongBoard>();
            Destroy(transform.GetComponent<TuoDongDIY>());

            BoxCollider[] bcs = gameObject.GetComponentsInRealChildren<BoxCollider>();           //孙节点
            foreach (BoxCollider bc in bcs)
            {
                Destroy(bc);
            }

            // GetComponentsInChildren includes the object itself, so its own outline is removed as
            // well.
            OpenGLOutLine[] oglines = gameObject.GetComponentsInChildren<OpenGLOutLine>();       //孙节点
            foreach (OpenGLOutLine ogline in oglines)
            {
                Destroy(ogline);
            }

            TuoDongBoard[] tdbs = gameObject.GetComponentsInRealChildren<TuoDongBoard>();      //孙节点
            foreach (TuoDongBoard tdb in tdbs)
            {
                Destroy(tdb);
            }

            // The closet's entry is read from ClosetDic and added to the two maps in both
            // directions before it is removed, so the Remove has to stay last.
            Alchemy.ClosetTools.ClosetDicString.Add(gameObject, Alchemy.ClosetTools.ClosetDic[gameObject]);
            Alchemy.ClosetTools.ClosetStringDic.Add(Alchemy.ClosetTools.ClosetDic[gameObject], gameObject);
            Alchemy.ClosetTools.ClosetDic.Remove(gameObject);
        }
    }





}
