/*
 * Moves and shows parts of a toolbar in response to three broadcast messages: ruler-scale toggles,
 * unit-navigation toggles and view-state changes. Start hides the two drawing objects, subscribes
 * the handlers and records the button's x position, and OnDestroy removes the same three handlers.
 * A view change decides which tools stay visible and calls OnImport, which shows the import object
 * only in front view and resizes the toolbar to fit.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using Alchemy;

public class UIComm : UIBase
{
    public RectTransform m_toolRectTrans;
    public GameObject m_importObj;
    public GameObject linmotuObj;
    public GameObject CadObj;
    public GameObject m_xunaRanBtn;
    public GameObject m_productTool;
    /// <summary>
    /// Original local x of m_xunaRanBtn, so OnUnitNavIson can move the button vertically without
    /// losing its layout x.
    /// </summary>
    private float m_poX;
    /// <summary>
    /// Last state received from OnRulerScale; OnShowLmt reads it.
    /// </summary>
    private bool m_Flag = false;
    public override bool Init(object data)
    {

        return true;
    }
    protected override void Start()
    {
        base.Start();
        // Both drawing objects start hidden and are shown again only by the message handlers.
        this.linmotuObj.gameObject.SetActive(false);
        this.CadObj.gameObject.SetActive(false);

        // Every handler added here is removed in OnDestroy; otherwise the static delegate would
        // still call into a destroyed panel.
        MessageInterface<MessageDef.OnRulerScale>.msgHandler += OnPanelchange;
        MessageInterface<MessageDef.UnitNavIson>.msgHandler += OnUnitNavIson;
        MessageInterface<MessageDef.OnViewState>.msgHandler += OnPatternchange;
        m_poX = m_xunaRanBtn.gameObject.transform.localPosition.x;
    }

    private void OnUnitNavIson(MessageDef.UnitNavIson arg)
    {
        // True drops the button to y -255, false puts it at y -25, with x unchanged.
        if (arg.arg_ison)
        {
            m_xunaRanBtn.gameObject.transform.localPosition = new Vector3(m_poX,-255,0);
        }
        else
        {
            m_xunaRanBtn.gameObject.transform.localPosition = new Vector3(m_poX, -25, 0);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MessageInterface<MessageDef.OnRulerScale>.msgHandler -= OnPanelchange;
        MessageInterface<MessageDef.UnitNavIson>.msgHandler -= OnUnitNavIson;
        MessageInterface<MessageDef.OnViewState>.msgHandler -= OnPatternchange;
    }
    /// <summary>
    /// 打图窗口调用
    /// </summary>
    /// <param name="arg"></param>
    void OnPanelchange(MessageDef.OnRulerScale arg)
    {
        m_Flag = arg.m_ison;
        OnShowLmt();
    }

    void OnShowLmt()
    {
        // Hides the object when the flag is off; the next check does not read the flag.
        if(m_Flag ==false)
        {
            this.linmotuObj.SetActive(false);
        }
        // Uses the global view mode and panel type, so front view with panel type linmoTu shows
        // the object even right after the flag hid it.
        if (EnumList.viewMode == EnumList.ViewType.front && EnumList.mPanelType == EnumList.PanelType.linmoTu)
        {
            this.linmotuObj.SetActive(true);
        }
        
    }

    void OnPatternchange(MessageDef.OnViewState arg)
    {
        // Front and Top views hide the product tool; Top also closes the wall editor, judged by
        // the global view mode rather than the message.
        if(arg.arg_viewTypee==EnumList.ViewType.front || arg.arg_viewTypee == EnumList.ViewType.Top)
        {
           this.m_productTool.gameObject.SetActive(false);
            if(EnumList.viewMode == EnumList.ViewType.Top)
            {
            CommInter.OnCloseWindow(EnumList.PanelName.UIEditorWall,true);
            }
        }
        else
        {
            // Any other view hides both drawing objects and closes the delete window.
            this.linmotuObj.gameObject.SetActive(false);
            this.CadObj.gameObject.SetActive(false);
           CommInter.OnCloseWindow(EnumList.PanelName.UIDel,true);
        }

        // The import object is shown only for front view.
        if (arg.arg_viewTypee == EnumList.ViewType.front)
        {
            OnImport(true);
        }
        else
        {
            OnImport(false);
        }



    }
    /// <summary>
    /// Shown: toolbar 200 wide at x -488. Hidden: 111 wide at x -444.
    /// </summary>
    public void OnImport(bool bl)
    {
        m_importObj.SetActive(bl);
            if (bl)
            {
                m_toolRectTrans.sizeDelta = new Vector2(200, 50);
                m_toolRectTrans.localPosition = new Vector3(-488, 0, 0);
            }
            else
            {
                
                    m_toolRectTrans.sizeDelta = new Vector2(111, 50);
                    m_toolRectTrans.localPosition = new Vector3(-444, 0, 0);
            
            }
          
    }
}
