/*
 * Handles clicks on a door/window model and opens a property panel whose values and allowed ranges
 * are in millimetres, based on the model's collider and the wall segment it sits on. When the
 * panel is open, OnDWAttributeArg is subscribed to the attribute messages. It converts the edited
 * values back to metres and updates the door/window through dwinfo. Closing the panel removes that
 * subscription. Releasing the mouse clears any multiple selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AnalyticGeometry2D;
using static CollectCommandManager;
using static EnumList;
using MessageDef;
using static MessageInterface<MessageDef.OnYZAttribute>;

public class DWModelOnClick : ModelSelect
{
    public DWinfo dwinfo;
    public OpenGLOutLine openGLOutLine;

    public override void Start()
    {
        base.Start();
    }

    private void OnMouseDown()
    {
        // Clicks over the GUI, with Left Shift held, or while isSave() is true do not select the
        // model.
        if (ShareFunction.CursorOnGUI || Input.GetKey(KeyCode.LeftShift) || CommonUtils.isSave())
            return;

        Selecte();
    }

    public override void Selecte()
    {
        // Everything else is deselected first, so only this model keeps the outline and panel.
        SelecteUtil.UnSelecteAll();
        
        base.Selecte();

        openGLOutLine.enabled = true;
        openGLOutLine.MGLType = StrokeMgr.GLType.STROKE;
        
        OpenUI();
    }

    public override void UnSelecte()
    {
        base.UnSelecte();

        CloseUI();
        openGLOutLine.enabled = false;
    }

    private void OpenUI()
    {
        PropertyUI(this.gameObject);
    }

    private void CloseUI()
    {
        // The handler is removed before the window closes, so edits can no longer reach this model
        // once it is deselected.
        msgHandler -= OnDWAttributeArg;
        
        CommInter.OnCloseWindow(EnumList.PanelName.UIProduct);
    }

    protected override void PropertyUI(GameObject selectObj)
    {
        // With no wall segment there is no width limit, so no panel opens.
        if (selectObj.CompareTag("model") && dwinfo.segment2D!=null)
        {
            initSize = GetSize(selectObj.transform);

            float arg_width = 0;

            // The wall segment's length is the widest the opening may be; it is multiplied by 1000
            // below to give millimetres.
            arg_width = Vector2.Distance(dwinfo.segment2D.startP, dwinfo.segment2D.endP);//max_arg_width
            
            int hight = Mathf.FloorToInt(initSize.y);

            Vector3 scale = selectObj.transform.localScale;


            OnYZAttribute yZAttribute_msg = new OnYZAttribute()
            {
                curObj_ = selectObj,
                position = selectObj.transform.parent.position,
                width =Mathf.FloorToInt( initSize.x),
                depth =Mathf.FloorToInt( initSize.z),
                hight =hight,
                angle =Mathf.FloorToInt( selectObj.transform.parent.eulerAngles.y),
                offground =Mathf.FloorToInt( selectObj.transform.position.y * 1000),
                arg_width = new Vector2(200,  arg_width* 1000),
                arg_depth = new Vector2(initSize.z*0.5f,  initSize.z *5),
                arg_hight = new Vector2(200,  DHConfig.WallHeight * 1000 - DWinfo.dve*2 * 1000),
                arg_offground = new Vector2(10,  DHConfig.WallHeight * 1000- Mathf.FloorToInt( hight)),
                modelType = EnumList.AttributeModelType.DW,
                attchPoint = dwinfo.attachPoint,
                scale = scale
            };
            
            CommInter.OnOpenWindow(EnumList.PanelName.UIProduct,

                new UIProductData(selectObj, yZAttribute_msg), true
                , null, UIManager.UITrasType.DefUI);
            // Removing the handler and then adding it again keeps exactly one subscription,
            // however often the panel is reopened.
            msgHandler -= OnDWAttributeArg;
            msgHandler += OnDWAttributeArg;
        }
    }

    protected override Vector3 GetSize(Transform trans)
    {
        BoxCollider boxcoll = trans.GetComponent<BoxCollider>();
        // Collider size times world scale, in millimetres. Abs keeps sizes positive when a scale
        // axis is mirrored to a negative value.
        return new Vector3(Mathf.Abs(boxcoll.size.x * trans.lossyScale.x * 1000),
            Mathf.Abs(boxcoll.size.y * trans.lossyScale.y * 1000),
            Mathf.Abs(boxcoll.size.z * trans.lossyScale.z * 1000));
    }

        
    /// <summary>
    /// Applies the changes in order: width, then height above the ground, then door height, then
    /// the hole is cut again in the same wall. The attach point then sets the new allowed range; a
    /// null range clears segment2D, and PropertyUI then opens no panel.
    /// </summary>
    public void OnDWAttributeArg(OnYZAttribute arg)
    {
        if (dwinfo==null)
        {
            return;
        }
        if (dwinfo.dwOBJ)
        {
            dwinfo.SetLength(arg.width/1000f);
            dwinfo.SetPos(arg.offground/1000f,dwinfo.name);
            dwinfo.SetHeightDoor(arg.hight/1000f,dwinfo.name);
            dwinfo.CalcHole(dwinfo.curAttach,dwinfo.curAttach);

            var res = dwinfo.ChangeRange(new Point(dwinfo.attachPoint.x, dwinfo.attachPoint.z));
            if (res == null)
            {
                dwinfo.segment2D = null;
            }
            else
            {
                dwinfo.segment2D = new Segment2D(res[0], res[1]);
            }
        }
    }

    private void OnMouseUp()
    {
        if (DataMgr.MultipleSelecteMgr.Count != 0)
        {
            for (int i = 0; i <DataMgr.MultipleSelecteMgr.Count; i++)
            {
                // Every object in the multiple selection loses its outline before the list is
                // cleared.
                DataMgr.MultipleSelecteMgr[i].transform.GetComponent<OpenGLOutLine>().enabled = false;
            }
            
        }
        DataMgr.MultipleSelecteMgr.Clear();
    }


    public override void Delete()
    {
    }
}
