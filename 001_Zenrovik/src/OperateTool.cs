/*
 * Drives a shared transform gizmo for the selected model. Tool parts register through AddDispatch
 * into a map from transform to type and initial color, FirstSort turns mouse input into press,
 * drag and release calls to GameCtr, and GameCtr acts on the part's type. Dragging the rotate part
 * turns the model about y with 45-degree snapping and records an undo step on release, while
 * dragging the Y part moves it vertically within limits. UpdateTool sets selectModel and shows or
 * hides the gizmo; SetAngle and SetPos write to selectModel without a null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class OperateTool
{
    #region controller
    public enum ToolType : int
    {
        None,
        Bar,
        Back,
        Rtool,
        Ytool,
        Target
    }
    public static bool mouseOnTool = false;
    /// <summary>
    /// Keyed by each registered part's transform; GetGame looks parts up by their ToolType in this
    /// map.
    /// </summary>
    private static Dictionary<Transform, LisbaryData> ObjectPool = new Dictionary<Transform, LisbaryData>();
    public static Action<Transform, LisbaryData> AddDispatch = Dispatch;
    public static Action<Transform, int> Exit = OnMouseExit;
    public static Vector3 offset = Vector3.zero;
    public static bool enterTool = false;
    public static float minDis = 0.01f;
    public static Color32 EnterCol = new Color32(9, 255, 0, 200);

    private static JieGouCommandData upCom = null;
    public static Transform selectModel;
    private static GameObject active = null;
    /// <summary>
    /// Built lazily on first access from the GameTool prefab and started hidden; inside the getter
    /// active is already set, so the Active call on the next line returns it without recursing.
    /// </summary>
    public static GameObject Active
    {
        get
        {
            if (active == null)
            {
                active = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Model/Tool/GameTool"));
                active.name = "GameTool";
                mInstanceToolBack = Active.transform.Find("Back");
                YBar = active.transform.Find("target/Y");
                active.SetActive(false);
                Resources.UnloadUnusedAssets();
            }
            return active;
        }

    }
    private static Vector3 target = Vector3.zero;

    public static Transform mInstanceToolBack;
    public static Transform YBar;
    public static Transform toolObj;

    private void Start()
    {
        if (EnumList.viewMode == EnumList.ViewType.Free)
        {
            active.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }
        else
        {
            active.transform.localScale = Vector3.one;
        }
    }
    /// <summary>
    /// A transform already present keeps its first registration; later calls for it are ignored.
    /// </summary>
    private static void Dispatch(Transform obj, LisbaryData arg)
    {
        if (!ObjectPool.ContainsKey(obj))
        {
            ObjectPool.Add(obj, arg);
        }
    }
    /// <summary>
    /// Highlights only when the button is up, the pointer is off the UI and a ray on the Tool layer
    /// hits something; the hit need not be tras itself.
    /// </summary>
    public static void OnMouseEnter(Transform tras)
    {
        if (!Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject() && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Tool")))
        {
            toolObj = tras;
            mouseOnTool = true;
            tras.GetComponent<Renderer>().material.SetColor("_Color", EnterCol);
        }
    }



    /// <summary>
    /// Restores the registered color only when the part is in the map, the button is up and the
    /// pointer is off the UI; otherwise id 1 re-applies the highlight and id 0 leaves the color as
    /// is.
    /// </summary>
    private static void OnMouseExit(Transform tras, int id = 0)
    {
        if (ObjectPool.ContainsKey(tras) && !Input.GetMouseButton(0) && EventSystem.current && !EventSystem.current.IsPointerOverGameObject())
        {
            mouseOnTool = false;
            tras.GetComponent<Renderer>().material.color = ObjectPool[tras].InitColor;
        }
        else if (id == 1)
        {
            tras.GetComponent<Renderer>().material.SetColor("_Color", EnterCol);

        }
    }

    /// <param name="tras"></param>
    /// <param name="state">0.OnMouseDown, 1.OnMouseDrag, 2.OnMouseUP</param>
    public static void GameCtr(Transform tras, int state)
    {
        // The roof's mesh collider is turned off at the start of a Y drag and back on at its
        // release.
        GameObject roof = GameObject.FindWithTag("ROOF");
        if (ObjectPool.ContainsKey(tras))
        {
            LisbaryData arg = ObjectPool[tras];
            if (state == 0)
            {
                switch (arg.toolType)
                {
                    case ToolType.Ytool:
                        if (roof != null)
                        {
                            roof.GetComponent<MeshCollider>().enabled = false;
                        }
                        // Stores the screen depth of the hit point in target and the offset from
                        // the pointer's world point at that depth to the None part, so SetPos can
                        // follow the pointer on that depth plane without a jump at the start.
                        offset = (RayHit(out RaycastHit hit)) ? hit.point : Vector3.zero;
                        tras = GetGame(ToolType.None);
                        target = Camera.main.WorldToScreenPoint(offset);
                        Vector3 pos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, target.z);
                        offset = tras.position - Camera.main.ScreenToWorldPoint(pos);
                        break;
                    case ToolType.Rtool:

                        // Offset from the hit point to the rotate part; SetAngle adds it to each
                        // drag hit.
                        offset = (RayHit(out RaycastHit rHit)) ? tras.position - rHit.point : Vector3.zero;
                        break;
                }
            }

            switch (arg.toolType)
            {
                case ToolType.Rtool:
                    switch (state)
                    {
                        case 0:
                            Color32 col = arg.InitColor;
                            // The rotate part goes fully transparent during the drag while the
                            // other parts swap visibility; state 2 restores both.
                            col.a = 0; tras.GetComponent<Renderer>().material.color = col;
                            GetGame(ToolType.Ytool).gameObject.SetActive(false);
                            GetGame(ToolType.Rtool).gameObject.SetActive(false);
                            GetGame(ToolType.Target).gameObject.SetActive(true);
                            GetGame(ToolType.Back).gameObject.SetActive(true);
                            GetGame(ToolType.Bar).gameObject.SetActive(true);

                            if (selectModel == null)
                                break;
                           

                            if (selectModel.tag == "JieGou")
                            {
                                // guid must contain '&' with the item type after it, or the index
                                // into the split result throws.
                                string guid = selectModel.GetComponent<JieGouInfo>().guid;
                                GoodData m_goodData = new GoodData();
                                m_goodData.goodType = guid.Split('&')[1];
                                m_goodData.position = selectModel.position;
                                m_goodData.angle = selectModel.eulerAngles;
                                m_goodData.scale = selectModel.localScale;

                                // The pre-rotate snapshot is kept in upCom, and this branch
                                // returns before the TuoDongFloor call after the switch.
                                upCom = new JieGouCommandData(guid, m_goodData, selectModel);
                                return;
                            }
                            else
                            {

                                var combinary = selectModel.GetComponent<CombinaryCompent>();

                                // A model in a group of more than one member rotates with its
                                // group; otherwise only its own starting angle is recorded.
                                if (combinary && DataMgr.GroupGos[combinary.CommbinaryGuid].Count > 1)
                                {
                                    combinary.PreRotate();
                                }
                                else if (selectModel.GetComponent<TuoDongRecord>())
                                {
                                    selectModel.GetComponent<TuoDongRecord>().SetOriginAngle();
                                }
                            }
                            break;
                        case 1:
                            RayHit(out RaycastHit hit);
                            SetAngle(GetGame(ToolType.Target), hit);
                            break;
                        case 2:
                            OnMouseExit(tras, 0);
                            toolObj = null;
                            mouseOnTool = false;
                            GetGame(ToolType.Target).gameObject.SetActive(true);
                            GetGame(ToolType.Rtool).gameObject.SetActive(true);
                            GetGame(ToolType.Ytool).gameObject.SetActive(true);
                            GetGame(ToolType.Back).gameObject.SetActive(false);
                            GetGame(ToolType.Bar).gameObject.SetActive(false);

                            if (selectModel == null)
                                break;
                            

                            if (selectModel.tag == "JieGou")
                            {
                                string guid = selectModel.GetComponent<JieGouInfo>().guid;
                                GoodData m_goodData = new GoodData();
                                m_goodData.goodType = guid.Split('&')[1];
                                m_goodData.position = selectModel.position;
                                m_goodData.angle = selectModel.eulerAngles;
                                m_goodData.scale = selectModel.localScale;

                                // An undo command holding the before and after snapshots is pushed
                                // only when a start snapshot exists, firstCreateJieG is false and
                                // the data changed; upCom is cleared either way.
                                if (upCom != null && !Singleton<DWJieGouShareFunc>.Instance.firstCreateJieG)
                                {
                                   if(!Singleton<DWJieGouShareFunc>.Instance.Same(upCom.goodData, m_goodData))
                                    {
                                     
                                        JieGouCommandData nextCom = new JieGouCommandData(guid, m_goodData, selectModel);

                                        CollectCommandManager.ForwardCommand(new JieGouCommand(upCom, nextCom));
                                    }
                                }
                                upCom = null;
                                return;
                            }
                            else
                            {

                                var combinary = selectModel.GetComponent<CombinaryCompent>();

                                // Grouped models end their group preview rotation and record a
                                // group undo step; single models record a plain rotate step, and
                                // either step needs a TuoDongRecord.
                                if (combinary && DataMgr.GroupGos[combinary.CommbinaryGuid].Count > 1)
                                {
                                    combinary.EndPreRotate();
                                    var tdCtrl = selectModel.GetComponent<TuoDongRecord>();
                                    if (tdCtrl)
                                    {
                                        tdCtrl.AddCombiaryUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryRotate);
                                    }
                                }
                                else
                                {
                                    var tdCtrl = selectModel.GetComponent<TuoDongRecord>();
                                    if (tdCtrl)
                                    {
                                        tdCtrl.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_Rotate);
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    // This runs for drag frames too. selectModel is null-checked here, like
                    // the checks above.
                    if (selectModel && selectModel.GetComponent<TuoDongFloor>())
                    {
                        selectModel.GetComponent<TuoDongFloor>().Selecte();
                    }
                    break;
                case ToolType.Ytool:
                    switch (state)
                    {
                        case 0:
                            GetGame(ToolType.Rtool).gameObject.SetActive(false);
                            GetGame(ToolType.Back).gameObject.SetActive(false);
                            break;
                        case 1:
                            SetPos(tras);
                            break;
                        case 2:
                            if (roof)
                            {
                                roof.GetComponent<MeshCollider>().enabled = true;
                            }
                            GetGame(ToolType.Rtool).gameObject.SetActive(true);
                            GetGame(ToolType.Back).gameObject.SetActive(false);
                            if (selectModel && selectModel.GetComponent<TuoDongFloor>())
                            {
                                var combinary = selectModel.GetComponent<CombinaryCompent>();
                                if (combinary && DataMgr.GroupGos[combinary.CommbinaryGuid].Count > 1)
                                {
                                    combinary.EndPreRotate();
                                    // Models with a TuoDongFloor that reach this point must also
                                    // carry a TuoDongRecord, since it is used without a presence
                                    // check.
                                    selectModel.GetComponent<TuoDongRecord>().AddCombiaryUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryUpDown);
                                }
                                else
                                {
                                    selectModel.GetComponent<TuoDongRecord>().AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_UpDown);

                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case ToolType.Bar:
                case ToolType.Back:
                    // Any press, drag or release on the bar or back part hides that part.
                    tras.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// True when the back part is missing or hidden; the code here shows it only at a rotate press
    /// and hides it at release, so false means a rotate drag is under way.
    /// </summary>
    public static bool Flag()
    {
        if (mInstanceToolBack == null)
        {
            return true;
        }
        else
        {
            return !mInstanceToolBack.gameObject.activeSelf;
        }
    }
    private static Transform GetGame(OperateTool.ToolType type)
    {
        // Copies the keys and returns the first part of the given type in the dictionary's
        // enumeration order, which is unspecified if two parts share a type; callers use the
        // result without a null check, so each type they ask for must be registered.
        List<Transform> list = new List<Transform>(ObjectPool.Keys);
        for (int i = 0; i < list.Count; i++)
        {
            if (ObjectPool[list[i]].toolType == type)
            {
                return list[i];
            }
        }
        return null;
    }
    private static bool RayHit(out RaycastHit hit)
    {
        // Casts from the pointer through the main camera with unlimited range, hitting only the
        // Tool layer.
        return Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Tool"));

    }

    private static void SetAngle(Transform tras, RaycastHit hit)
    {
        // The yaw points the part's forward from its position toward the pointer in the xz plane:
        // a vector toward +z gives 0, toward +x gives 90, toward -z gives 180.
        Vector3 p = hit.point + offset;
        Vector2 vector = new Vector2(p.x - tras.position.x, p.z - tras.position.z);

        float angle = 180 - Vector2.SignedAngle(Vector2.down, vector);
        if (angle < 0)
        {
            angle = 360 + angle;
        }
        Vector3 eulerAngleCach = tras.eulerAngles;
        eulerAngleCach.z = eulerAngleCach.x = 0;
        eulerAngleCach.y = angle;
        // Snaps to a multiple of 45 from 0 to 315 when within 5 degrees of it: 47 becomes 45, 52
        // stays 52.
        for (int i = 0; i * 45 < 360; i++)
        {
            if (angle > (i * 45 - 5) && angle < (i * 45 + 5))
            {
                eulerAngleCach.y = i * 45;
                break;
            }
        }

        Transform yTras = GetGame(ToolType.Ytool);
        // The Y handle is turned toward the camera, then only a 90-degree x tilt is kept, with its
        // yaw taken from its z angle after LookAt.
        yTras.LookAt(Camera.main.transform.position);
        yTras.eulerAngles = new Vector3(90f, yTras.eulerAngles.z, 0f);

        tras.eulerAngles = eulerAngleCach;
        selectModel.eulerAngles = eulerAngleCach;
        yTras = null;

        GameObject jiaoduObj = GameObject.Find("jiaodu");
        if (jiaoduObj)
        {
            // The "jiaodu" panel, if present, shows the new yaw on its slider and, rounded, in its
            // input field.
            jiaoduObj.GetComponentInChildren<Slider>().value = tras.eulerAngles.y;
            jiaoduObj.GetComponentInChildren<InputField>().text = Mathf.Round(tras.eulerAngles.y).ToString();
        }

    }
    private static void SetPos(Transform tras)
    {
        Transform trans = GetGame(ToolType.None);
        // Projects the pointer at the depth saved on press and adds the saved offset, then keeps x
        // and z so only height changes.
        Vector3 pos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, target.z);
        Vector3 final = Camera.main.ScreenToWorldPoint(pos) + offset;
        Vector3 trueTarget = new Vector3(trans.position.x, final.y, trans.position.z);
        // Height is clamped to the range from minDis to DHConfig.WallHeight.
        if (trueTarget.y < minDis)
        {
            trueTarget.y = minDis;
        }
        else if (trueTarget.y > DHConfig.WallHeight)
        {
            trueTarget.y = DHConfig.WallHeight;
        }
        trans.position = trueTarget;
        selectModel.position = trans.position;
        GameObject heightObj = GameObject.Find("lidi");
        if (heightObj)
        {
            // The "lidi" panel shows height times 1000, so 1.25 becomes 1250.
            heightObj.GetComponentInChildren<Slider>().value = trans.position.y * 1000;
            heightObj.GetComponentInChildren<InputField>().text = Mathf.Round(trans.position.y * 1000).ToString();
        }

    }

    public static void UpdatePos()
    {
        // Keeps the None part at the selected model's position; selectModel must be set whenever a
        // None part exists.
        Transform trans = GetGame(ToolType.None);
        if (trans)
        {
            trans.position = selectModel.position;
        }
    }
    /// <summary>
    /// 释放标志
    /// </summary>
    public static void UpdateTool(Transform transform = null)
    {
        // A null argument clears the selection, drops the hover highlight and hides the gizmo;
        // otherwise the transform becomes the selection and the gizmo is placed on it.
        if (transform == null)
        {
            selectModel = null;
            enterTool = false;
            if (toolObj)
            {
                OnMouseExit(toolObj);
            }
            Active.SetActive(false);
        }
        else
        {
            selectModel = transform;
            Init(transform);
        }
    }
    private static void Init(Transform trans)
    {
        Active.SetActive(true);
        GetGame(OperateTool.ToolType.Rtool).gameObject.SetActive(true);
        // The selection needs a BoxCollider; the Y bar sits at twice its height plus 0.6, so a
        // height of 1 puts it at 2.6.
        Vector3 m_size = trans.GetComponent<BoxCollider>().size;
        YBar.transform.localPosition = new Vector3(0, m_size.y * 2 + 0.6f, 0);

        Active.transform.position = trans.position;
        // Only the target child copies the model's rotation; the gizmo root keeps its own.
        Active.transform.Find("target").eulerAngles = trans.eulerAngles;
    }
    public static void FirstSort()
    {
        //抬起事件
        if (Input.GetMouseButtonUp(0) && Active && Active.activeSelf && toolObj != null)
        {
            GameCtr(toolObj, 2);
        }
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (Active && Active.activeSelf && !Input.GetMouseButton(0))
        {
            // While the button is up the part under the pointer is re-read each frame; on a miss
            // toolObj keeps the last part so its highlight can be cleared.
            enterTool = RayHit(out RaycastHit hit);
            toolObj = (enterTool) ? hit.collider.transform : toolObj;
            // Hover color changes apply only to parts named R or Y on the Tool layer.
            if (toolObj && (toolObj.name.Equals("R") || toolObj.name.Equals("Y"))
                && toolObj.gameObject.layer == LayerMask.NameToLayer("Tool"))
            {
                if (enterTool)
                {
                    OnMouseEnter(toolObj);
                }
                else if (!enterTool && !Input.GetMouseButton(0))
                {
                    OnMouseExit(toolObj);
                }
            }
        }
        else if (Active && Active.activeSelf && enterTool)
        {
            // With the button held, a part hovered before it went down gets a press call; later
            // frames send drag calls while the pointer differs from the stored press position.
            if (Input.GetMouseButtonDown(0) && toolObj)
            {
                mousePosition = Input.mousePosition;
                GameCtr(toolObj, 0);
            }
            else if (Input.GetMouseButton(0) && toolObj && Input.mousePosition != mousePosition)
            {
                GameCtr(toolObj, 1);
            }
        }
    }
    /// <summary>
    /// Pointer position at the last press, compared against in drag frames rather than the previous
    /// frame's position.
    /// </summary>
    private static Vector3 mousePosition = Vector3.zero;
    #endregion
}
