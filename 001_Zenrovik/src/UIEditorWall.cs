/*
 * A floating wall-editing popup with three buttons: curve, split and delete. Its position and the
 * three callbacks come from UIEditorWallData. Each button runs its callback, if one was given, and
 * then closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑墙面   
/// </summary>
public class UIEditorWall : UIBase
{
    /// <summary>
    /// 按钮的父节点
    /// </summary>
    private Transform m_trans;
    /// <summary>
    /// 取消曲线
    /// </summary>
    private Button m_quxiaoBtn;
    /// <summary>
    /// 拆分墙面
    /// </summary>
    private Button m_chaifenBtn;
    /// <summary>
    /// 删除墙面
    /// </summary>
    private Button m_shanchuBtn;
    private UIEditorWallData mMyData;
    public override bool Init(object data)
    {
        mMyData = data as UIEditorWallData;
        return true;
    }
    protected override void Start()
    {
        m_IsNull = true;
        base.Start();
        // Children are found by name, so renaming tipGizoms, quxian, chaifen or shanchu in the
        // prefab makes these lookups throw.
        m_trans = this.transform.Find("tipGizoms");
        m_quxiaoBtn = m_trans.Find("quxian").GetComponent<Button>();
        m_chaifenBtn = m_trans.Find("chaifen").GetComponent<Button>();
        m_shanchuBtn = m_trans.Find("shanchu").GetComponent<Button>();
        m_quxiaoBtn.onClick.AddListener(OnQuxiao);
        m_chaifenBtn.onClick.AddListener(OnChaiFen);
        m_shanchuBtn.onClick.AddListener(OnShanchu);

        Message_Deal.UISmallTips("曲线", m_quxiaoBtn.transform);
        Message_Deal.UISmallTips("拆分", m_chaifenBtn.transform);
        Message_Deal.UISmallTips("删除", m_shanchuBtn.transform);

        // Requires data to be a UIEditorWallData; a null mMyData throws here. The position is
        // local to tipGizoms' parent.
        m_trans.localPosition = mMyData.m_poV3;

    }
    /// <summary>
    /// 回到曲线调用
    /// </summary>
    private void OnQuxiao()
    {
        // A null callback is skipped, and the popup still closes.
        mMyData.OnCancelFuc?.Invoke();
        OnClose();
    }
    /// <summary>
    /// 拆分使用
    /// </summary>
    private void OnChaiFen()
    {
        mMyData.OnSplitFunc?.Invoke();
        OnClose();
    }
    /// <summary>
    /// 删除墙面调用
    /// </summary>
    private void OnShanchu()
    {
        mMyData.OnDelFunc?.Invoke();
        OnClose();
    }

    private void OnClose()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIEditorWall);
    }



}

public class UIEditorWallData : UIData
{
    public delegate void CancelFuc();
    public delegate void DelFunc();
    public delegate void SplitFunc();
    /// <summary>
    /// The constructor arguments come in the order position, curve, split, delete, not in the order
    /// of the properties below.
    /// </summary>
    public UIEditorWallData(Vector3 _poV3,CancelFuc _cancelFunc, SplitFunc _splitDunc, DelFunc _delFunc)
    {
        OnCancelFuc = _cancelFunc;
        OnSplitFunc = _splitDunc;
        OnDelFunc = _delFunc;
        m_poV3 = _poV3;
    }
    public CancelFuc OnCancelFuc { get; private set; }
    public SplitFunc OnSplitFunc { get; private set; }
    public DelFunc OnDelFunc { get; private set; }
    public Vector3 m_poV3;
}
