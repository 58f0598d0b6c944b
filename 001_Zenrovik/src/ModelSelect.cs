/*
 * Handles selection of placed models and closet parts. It opens the matching attribute panel,
 * writes edited values back onto the object, drives the slide-in product toolbars and performs
 * deletion. PropertyUI snapshots a model's size and scale and subscribes OnYZAttributeArg to
 * attribute messages. OnYZAttributeArg uses that snapshot to convert the panel's rounded
 * thousandth-unit values back into scale, height and yaw. UIToolplane and UIToolplaneNew show the
 * toolbars or tween them away; hiding runs RemoveUI, which drops that subscription. Delete goes
 * through ReDelete, which records undo and hides objects under known parents and destroys the
 * rest.
 */
using LitJson;
using MessageDef;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using static CommonUtils;
using Alchemy;
using static EnumList;

public class ModelSelect : SelecteUtil
{
    public OneSubModels modelData;
    /// <summary>
    /// ReDelete reads json["data"]["id"] and ["name"] from it to adjust the shared model reference
    /// counts.
    /// </summary>
    public JsonData json;
    /// <summary>
    /// 判断是否多选
    /// </summary>
    public bool _isMultipleSelecte = false;
    public string type;
    /// <summary>
    /// Snapshots taken by PropertyUI on selection: initSize is the mesh size in thousandths of a
    /// world unit, scaleSize the local scale; OnYZAttributeArg divides by them, so they must
    /// describe the object the panel edits.
    /// </summary>
    protected UnityEngine.Vector3 initSize = UnityEngine.Vector3.one;
    private UnityEngine.Vector3 scaleSize = UnityEngine.Vector3.one;
    /// <summary>
    /// Static, so one delegate is shared by every ModelSelect.
    /// </summary>
    public static DelegateFunc.FllowMouse fllowMouse = DowningMoveCtr.mGetBool;
    /// <summary>
    /// Seconds used by every toolbar tween and by the wait in RemoveUI.
    /// </summary>
    public static readonly float delayTime = 0.3f;
    public virtual void Start()
    {
        gameObject.AddComponent<OpenGLOutLine>().enabled = false;
    }

    protected virtual void PropertyUI(GameObject selectObj)
    {
        if (selectObj.CompareTag("model"))
        {
            if (!selectObj.GetComponent<ComebinMesheDemo>())
                selectObj.AddComponent<ComebinMesheDemo>();
            // GetSize multiplies by 1000 and each panel value is rounded to an integer, so the
            // panel works in whole thousandths of a world unit; offground applies the same factor
            // to the y position.
            initSize = GetSize(selectObj.transform);
            scaleSize = selectObj.transform.localScale;
            // Ranges allow half to double the width and half to one and a half times depth and
            // height, divided by the current scale. Example: initSize.x 800 with scale.x 2 gives
            // (400, 1600) / 2 = (200, 800).
            OnYZAttribute onYZAttribute = new OnYZAttribute()
            {
                curObj_ = selectObj,position=selectObj.transform.position,
                width = (int)Mathf.Round(initSize.x), depth = (int)Mathf.Round(initSize.z),
                hight = (int)Mathf.Round(initSize.y), angle = (int)Mathf.Round(selectObj.transform.eulerAngles.y),
                offground = (int)Mathf.Round(selectObj.transform.position.y*1000),
                arg_width = new Vector2(initSize.x*0.5f, initSize.x * 2f)/scaleSize.x,
                arg_depth = new Vector2(initSize.z * 0.5f, initSize.z * 1.5f)/scaleSize.z,
                arg_hight = new Vector2(initSize.y * 0.5f, initSize.y * 1.5f)/scaleSize.y,
                arg_offground = new Vector2(0, DHConfig.WallHeight*1000),
                modelType = AttributeModelType.Model,
            };
            CommInter.OnOpenWindow(PanelName.UIProduct, new UIProductData(selectObj, onYZAttribute), true);
            // Removing before adding keeps repeated selections from subscribing this instance's
            // handler twice.
            MessageInterface<OnYZAttribute>.msgHandler -= OnYZAttributeArg;
            MessageInterface<OnYZAttribute>.msgHandler += OnYZAttributeArg;
            MessageInterface<IsModel>.Dispatch(new IsModel() { arg_obj = selectObj });
            return;
        }
        else if (selectObj.CompareTag("ClosetFloor")|| selectObj.layer==LayerMask.NameToLayer("Board"))
        {
            // Closet parts without a parent open no panel.
            if (selectObj.transform.parent != null)
            {
                if (selectObj.transform.parent.name == "ChuGui" || selectObj.transform.parent.name == "YiGui" || selectObj.transform.parent.name == "Model")
                {
                    // modelData is looked up only while null, so the first lookup stays cached on
                    // this component; parts under ChuGui, YiGui or Model are keyed in ClosetDic,
                    // others in ClosetDicString.
                    if (modelData == null)
                    {
                        modelData = ClosetTools.ClosetDic[selectObj];
                    }
                }
                else
                {
                    if (modelData == null)
                    {
                        modelData = ClosetTools.ClosetDicString[selectObj];
                    }
                    

                }
                // Parts whose tag contains "ClosetDingXian" resolve their data but open no
                // attribute window.
                if (!selectObj.tag.Contains("ClosetDingXian"))
                {
                    CommInter.OnOpenWindow(PanelName.UICommonAttribute, modelData);
                    GameObject.Find("UICommonAttribute/Attribute/attribg/attriScroll/Viewport/Content")
                    .GetComponent<UITree>().Init(modelData, null);
                }
            }
        }
    }

    /// <summary>
    /// Inverts the conversion in PropertyUI. Example: initSize.x 800 and scaleSize.x 1 with width
    /// 1200 give localScale.x 1.5; offground 250 puts the object at y 0.25. Only yaw is replaced; x
    /// and z rotation stay.
    /// </summary>
    public void OnYZAttributeArg(OnYZAttribute arg)
    {

        Vector3 posi = arg.curObj_.transform.position;
        Vector3 ro= arg.curObj_.transform.eulerAngles;
        arg.curObj_.transform.localScale = new Vector3(arg.width / initSize.x*scaleSize.x, arg.hight / initSize.y*scaleSize.y, arg.depth / initSize.z*scaleSize.z);
        arg.curObj_.transform.position = new Vector3(posi.x, arg.offground / 1000.0f, posi.z);
        arg.curObj_.transform.eulerAngles = new Vector3(ro.x, arg.angle, ro.z);
        // The operate tool is refreshed only while it is shown.
        if (OperateTool.Active.activeInHierarchy)
            OperateTool.UpdatePos();
        // Only typed edits are recorded for undo; grouped objects get a combined move-or-rotate
        // entry, others a single one.
        if(arg.editType == AttributeEditType.AttributeEditType_InputEdit)
        {
            if (arg.curObj_&&arg.curObj_.GetComponent<TuoDongRecord>())
            {
                var tuoDongScript = arg.curObj_.GetComponent<TuoDongRecord>();
                if (tuoDongScript.IsCommbinary)
                {
                    tuoDongScript.AddCombiaryUndoRedo(FunitureRedoUndo.FunitureRedoUndo_CombinaryMoveOrRotate);
                }
                else
                {
                    tuoDongScript.AddUndoRedo(FunitureRedoUndo.FunitureRedoUndo_MoveOrRotate_Roof);
                }
            }
        }
    }
    
    /// <summary>
    /// Mesh bounds are in mesh-local space, so each axis is multiplied by the matching lossyScale
    /// axis, then by 1000. Example: bounds x 0.8 with lossyScale x 1.5 gives 1200.
    /// </summary>
    protected virtual UnityEngine.Vector3 GetSize(UnityEngine.Transform trans) 
    {
        return new UnityEngine.Vector3(trans.GetComponent<MeshFilter>().mesh.bounds.size.x * trans.lossyScale.x * 1000,
        trans.GetComponent<MeshFilter>().mesh.bounds.size.y * trans.lossyScale.y * 1000,
        trans.GetComponent<MeshFilter>().mesh.bounds.size.z * trans.lossyScale.z * 1000);
    } 
    /// <summary>
    /// A null object, or EnumList.isCZTH being set, hides the toolbar; a floor group shows only
    /// RemoveGroup and skips the button setup.
    /// </summary>
    public void UIToolplane(GameObject m_SetleObj = null, bool isGroup = false)
    {
        var tool = CommonUtils.SetProductTool();
        if (tool == null) return;
        var tool_rect = tool.GetComponent<RectTransform>();
        // The toolbar commands work on the object last shown here.
        if (m_SetleObj != null) OverrideModelToolPlaneController.GetSelectObj(m_SetleObj);
        if (m_SetleObj != null && m_SetleObj.GetComponent<TuoDongFloorGroup>())
        {
            tool.gameObject.SetActive(true);
            // Shown means 40% of the parent height below the anchor, hidden a full parent height.
            // Example: a parent 1000 high gives y −400 shown and −1000 hidden.
            tool_rect.DOLocalMoveY(-tool.transform.parent.GetComponent<RectTransform>().rect.height / 2.5f, delayTime);
            tool.transform.Find("AddGroup").gameObject.SetActive(false);
            tool.transform.Find("RemoveGroup").gameObject.SetActive(true);
            return;
        }
        if (m_SetleObj
            && !EnumList.isCZTH
            )
        {
            
            tool.gameObject.SetActive(true);
            tool_rect.DOLocalMoveY(-tool.transform.parent.GetComponent<RectTransform>().rect.height / 2.5f, delayTime);
            //判断是否嵌入户型,户型的模型不做禁止操作
            MessageInterface<IsModel>.Dispatch(new IsModel() { arg_obj = m_SetleObj });
            // The model's json position code sets button state: 41 to 44 and 51 to 53 disable
            // Copy, XuanZhuan and Del and leave the rest as they were; any other code re-enables
            // the Button on every child, clearing an earlier disabling.
            switch (m_SetleObj.GetComponent<ModelInfo>().info.json["position"].ToString())
            {
                case "41":
                case "42":
                case "43":
                case "44":
                case "51":
                case "52":
                case "53":
                    tool.transform.Find("Copy").GetComponent<Button>().interactable = false;
                    tool.transform.Find("XuanZhuan").GetComponent<Button>().interactable = false;
                    tool.transform.Find("Del").GetComponent<Button>().interactable = false;
                    break;
                default:
                    {
                            for(var i=0;i< tool.transform.childCount;i++)
                                tool.transform.GetChild(i).GetComponent<Button>().interactable = true;

                    }
                    break;
            }
            // AddGroup follows isGroup on each call, so its state from a previous selection does
            // not carry over.
            if (isGroup)
                tool.transform.Find("AddGroup").gameObject.SetActive(true);
            else
                tool.transform.Find("AddGroup").gameObject.SetActive(false);
        }
        else
        {


            // Hiding only tweens the toolbar away; RemoveUI drops the attribute handler and leaves
            // the toolbar object active.
            if (tool.gameObject.activeSelf)
            {
                //改变工具栏状态
                OverrideModelToolPlaneController.SType = OverrideModelToolPlaneController.ToolSelect.None;
                tool_rect.DOLocalMoveY(-tool.transform.parent.GetComponent<RectTransform>().rect.height, delayTime);
                SystemEvt.StartCoroutineAction(RemoveUI(tool.gameObject));
            }

        }
    }
    /// <summary>
    /// With an object, it shows one toolbar layout. In YiGuiBanJian mode that is Four plus
    /// LinePanel, with icons reloaded from CommData.ImagePath. Otherwise it is BoardPanel, or Six
    /// when this component's object is tagged ClosetFloor. A null object slides the toolbar away as
    /// UIToolplane does.
    /// </summary>
    public void UIToolplaneNew(GameObject m_SetleObj = null)
    {
        var tool = CommonUtils.SetProductToolNew();
        if (tool == null) return;
            var tool_rect = tool.GetComponent<RectTransform>();
            if (m_SetleObj != null)
            {
                OverrideModelToolPlaneController.GetSelectObj(m_SetleObj);
                if (Define.defType == Define.DefaultType.YiGuiBanJian)
                {
                    //隐藏 编辑模式
                    tool.Find("Four/btn1").GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(CommData.ImagePath + "hide");
                    //复制
                    tool.Find("Four/btn2").GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(CommData.ImagePath + "copy");
                    //加锁
                    tool.Find("Four/btn3").GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(CommData.ImagePath + "locking");
                    //删除
                    tool.Find("Four/btn4").GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(CommData.ImagePath + "delete");
                    tool.Find("Four").gameObject.SetActive(true);
                    tool.Find("Three").gameObject.SetActive(false);
                    tool.Find("Six").gameObject.SetActive(false);
                    tool.Find("LinePanel").gameObject.SetActive(true);
                    tool.Find("BoardPanel").gameObject.SetActive(false);
                    tool.gameObject.SetActive(true);
                    tool_rect.DOLocalMoveY(-tool.transform.parent.GetComponent<RectTransform>().rect.height / 2.5f, delayTime);
                }
                else {

                    // The tag checked belongs to the object carrying this component, not to
                    // m_SetleObj.
                    if (this.gameObject.tag != "ClosetFloor")
                    {
                        tool.Find("BoardPanel").gameObject.SetActive(true);
                        tool.Find("Four").gameObject.SetActive(false);
                        tool.Find("Three").gameObject.SetActive(false);
                        tool.Find("LinePanel").gameObject.SetActive(false);
                        tool.Find("Six").gameObject.SetActive(false);
                        tool.gameObject.SetActive(true);
                        tool_rect.DOLocalMoveY(-tool.transform.parent.GetComponent<RectTransform>().rect.height / 2.5f, delayTime);
                    }
                    else
                    {
                        tool.Find("BoardPanel").gameObject.SetActive(false);
                        tool.Find("Four").gameObject.SetActive(false);
                        tool.Find("Three").gameObject.SetActive(false);
                        tool.Find("LinePanel").gameObject.SetActive(false);
                        tool.Find("Six").gameObject.SetActive(true);
                        tool.gameObject.SetActive(true);
                        tool_rect.DOLocalMoveY(-tool.transform.parent.GetComponent<RectTransform>().rect.height / 2.5f, delayTime);
                    }
                }
            }
            else if (m_SetleObj)
            {
                tool.gameObject.SetActive(true);
                tool_rect.DOLocalMoveY(-tool.transform.parent.GetComponent<RectTransform>().rect.height / 2.5f, delayTime);
            }
            else
            {
                if (tool.gameObject.activeSelf)
                {
                    //改变工具栏状态
                    OverrideModelToolPlaneController.SType = OverrideModelToolPlaneController.ToolSelect.None;
                    tool_rect.DOLocalMoveY(-tool.transform.parent.GetComponent<RectTransform>().rect.height, delayTime);
                    SystemEvt.StartCoroutineAction(RemoveUI(tool.gameObject));
                }
            }
    }

    /// <summary>
    /// The unsubscribe happens before the wait, so attribute messages stop at once.
    /// </summary>
    private IEnumerator RemoveUI(GameObject m_obj)
    {
        MessageInterface<OnYZAttribute>.msgHandler -= OnYZAttributeArg;
        yield return new WaitForSeconds(delayTime);
    }
    /// <summary>
    /// Hides the toolbar at once, without a tween, and only when no object is passed; with an
    /// object it does nothing.
    /// </summary>
    public static void CloseUI(Transform m_SetleObj = null)
    {
        var tool = CommonUtils.SetProductTool();
        if (tool == null) return;
        if (!m_SetleObj)
        {
            tool.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 删除
    /// </summary>
    public override void Delete()
    {
        // A non-empty multi-selection is first deleted through the toolbar controller; this object
        // then goes through ReDelete in every case.
        if (DataMgr.MultipleSelecteMgr.Count > 0)
        {
            OverrideModelToolPlaneController.Del();
        }
        ReDelete();
    }
    /// <summary>
    /// 删除
    /// </summary>
    public override void MultipleDelete()
    {
        // Unlike Delete, this object itself is left alone, and nothing happens when the
        // multi-selection is empty.
        if (DataMgr.MultipleSelecteMgr.Count > 0)
        {
            OverrideModelToolPlaneController.Del();
        }
    }
    /// <summary>
    /// 撤销删除
    /// </summary>
    public void ReDelete(bool isCX=false)
    {
        // Cabinets under YiGui or ChuGui are kept hidden as models are, so a redo can bring them back.
        string parentName = gameObject.transform.parent.name;
        // Objects under these parents get a soft delete: an undo command is recorded unless isCX
        // is true, model reference counts are adjusted, and the object is parked and deactivated
        // instead of destroyed.
        if (parentName == "Model" || parentName == "JieGouParent" || parentName == "YiGui" || parentName == "ChuGui")
        {
            TuoDongRecord tuoDongRecord = gameObject.GetComponent<TuoDongRecord>();
            if (tuoDongRecord&&!isCX)
            {
                CollectCommandManager.ForwardCommand(new FunitureUndoRedo(tuoDongRecord.AddModelUndoRedo(), FunitureRedoUndo.FunitureRedoUndo_Delete));
            }

            if (json != null)
            {
                // Example: a count of 3 becomes 2; at 1 the id and name are removed from excelIDs
                // and excelNames; ids missing from countDic are left alone.
                string modelID = json["data"]["id"].ToString();
                //判断字典中是否已经是有该模型
                if (BuildAsset.countDic.ContainsKey(modelID))
                {
                    //引用数量为1就直接清除
                    if (BuildAsset.countDic[modelID] == 1)
                    {
                        BuildAsset.excelIDs.Remove(modelID);
                        BuildAsset.excelNames.Remove(json["data"]["name"].ToString());
                    }
                    //如果引用数量比1大,就直接在原来的基础上减1
                    else if (BuildAsset.countDic[modelID] > 1)
                    {
                        BuildAsset.countDic[modelID] -= 1;
                    }
                }
            }
            UnSelecte();
            // Moved far outside the scene on all three axes before deactivation, so the object
            // stays available to the recorded command.
            gameObject.transform.position = new Vector3(2147483648, 2147483648, 2147483648);
            gameObject.SetActive(false);
            OperateTool.mouseOnTool = false;
        }
        else
        {
            // Other parents get a hard delete: the whole selection is cleared and the object
            // destroyed, with no undo record here.
            SelecteUtil.UnSelecteAll();
            UnityEngine.Object.Destroy(gameObject);
        }

    }

    /// <summary>
    /// Exposes the base class's IsSelected flag.
    /// </summary>
    public bool bSelected ()
    {
        return IsSelected;
    }
    public static bool IsShiftDown = false;
}
