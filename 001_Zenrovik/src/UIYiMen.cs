/*
 * Dialog for door options. The count dropdown writes straight to the static EnumList.m_Shannumber.
 * The rail buttons open a material picker with a position-specific URL and the matching RawImage.
 * Confirm passes the current selection and the count to YiMenMgr.DownYiMen, then closes and runs
 * the data's callback. Cancel and close reset the count to two and close without the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIYiMen : UIBase
{

    //=========   UI ==============
    public Button closeBtn;

    //拆装件数量下拉框
    public Dropdown shangShuDrop;
    //对门交错设计下拉框
    public Dropdown jiaocuoDrop;
    public Button sureBtn;
    public Button cancelBtn;
    //门板材质
    public Button materialBtn;
    //顶部门轨
    public Button topRailBtn;
    //底部门轨
    public Button bottomRailBtn;
    public RawImage m_materialImg;
    public RawImage topRailImg;
    public RawImage bottomRailImg;
    private YiMenData mMyData;
    /// <summary>
    /// The `as` cast leaves mMyData null when data is not a YiMenData.
    /// </summary>
    public override bool Init(object data)
    {
        mMyData = data as YiMenData;
        return true;
    }

    protected override void Start()
    {
        base.Start();
        //门拆装件数量
        shangShuDrop.onValueChanged.AddListener(OnShanShu);
        //交错门的下拉
        jiaocuoDrop.onValueChanged.AddListener(OnJiaoCuo);
        //确定按钮的操作
        sureBtn.onClick.AddListener(OnSure);
        //取消按钮的操作
        cancelBtn.onClick.AddListener(OnCancel);
        //关闭按钮
        closeBtn.onClick.AddListener(OnCancel);
        //门板材质选择
        materialBtn.onClick.AddListener(OnMaterial);
        //顶部门轨选择
        topRailBtn.onClick.AddListener(OnTopRail);
        //底部门轨选择
        bottomRailBtn.onClick.AddListener(OnBottomRail);
    }
    /// <summary>
    /// 底部门轨选择
    /// </summary>
    void OnBottomRail()
    {
        // The position value and the login token are sent as query parameters.
        string url = IUrl._instance.goods_by_cate + "&position=" + 13 + "&token=" + script.loginRegister.LoginSucces.tokens;
        CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(url, bottomRailImg), true, null, UIManager.UITrasType.DefUI);
    }
    /// <summary>
    /// 顶部门轨选择
    /// </summary>
    void OnTopRail()
    {
        string url = IUrl._instance.goods_by_cate + "&position=" + 12 + "&token=" + script.loginRegister.LoginSucces.tokens;
        CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(url, topRailImg), true, null, UIManager.UITrasType.DefUI);
    }
    void OnMaterial()
    {

    }
    /// <summary>
    /// 门商数的下拉
    /// </summary>
    /// <param name="m_index"></param>
    void OnShanShu(int m_index)
    {
        // The index is cast straight to the enum, so the dropdown options must follow the enum's
        // order.
        EnumList.m_Shannumber = (EnumList.Shannumber)m_index;
    }
    /// <summary>
    ///  交错门 
    /// </summary>
    /// <param name="m_index"></param>
    void OnJiaoCuo(int m_index)
    {
    }

    void OnCancel()
    {
        // Resets the shared count to two so a discarded choice does not carry into later use.
        EnumList.m_Shannumber = EnumList.Shannumber.two;
        CommInter.OnCloseWindow(EnumList.PanelName.UIYiMen);
    }
    /// <summary>
    /// 确定按钮
    /// </summary>
    void OnSure()
    {
        // With no handler assigned, confirm does nothing and the window stays open.
        if (YiMenMgr.DownYiMen != null)
        {
            YiMenMgr.DownYiMen(YiMenMgr.currentSelect, EnumList.m_Shannumber);
            OnClose();
        }
    }
    void OnClose()
    {
        // The callback runs only on the confirm path, never on cancel or close.
        if (mMyData.OnCancel != null)
        {
            mMyData.OnCancel();
        }
        CommInter.OnCloseWindow(EnumList.PanelName.UIYiMen);
    }

}

public class YiMenData : UIData
{
    public YiMenData(OnCancelBtn _onCancel)
    {
        this.OnCancel = _onCancel;
    }
    public delegate void OnCancelBtn();
    /// <summary>
    /// Private setter: the callback is fixed when the data is constructed.
    /// </summary>
    public OnCancelBtn OnCancel { get; private set; }

}
