/*
 * Shows a small delete popup that carries a screen position and a caller-supplied callback.
 * Clicking its button runs the callback and then closes the popup through CommInter, which
 * identifies it by its panel name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIDelData : UIData
{
    public delegate void OnDel();
    public UIDelData(Vector2 _v2,OnDel _onDel)
    { m_v2 = _v2; onDel = _onDel; }

    /// <summary>
    /// This overload stores only onDelHit, so onDel stays null. For data built this way, Ondel runs
    /// no callback and only closes the popup.
    /// </summary>
    public UIDelData(Vector2 _v2, OnDelHit _onDel)
    { m_v2 = _v2; onDelHit = _onDel; }

    public OnDel onDel { get; private set; }
    public delegate void OnDelHit(RaycastHit hit);
    public OnDelHit onDelHit { get; private set; }
    public Vector2 m_v2;
}
public class UIDel : UIBase
{
    public GameObject m_obj;
    public Button m_del;
    public UIDelData mMyData;
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override bool Init(object data)
    {
        m_IsNull = true;
        // data must be a UIDelData. Otherwise the as-cast yields null and Ondel throws when it
        // reads mMyData.onDel.
        mMyData = data as UIDelData;
        return true;
    }
    /// <summary>
    /// 首帧
    /// </summary>
    protected override void Start()
    {
        base.Start();
        m_obj = transform.Find("m_bg").gameObject;
        m_del = m_obj.transform.Find("delBtn").GetComponent<Button>();
        m_del.onClick.AddListener(Ondel);
        Message_Deal.UISmallTips("删除", m_del.transform);
    }
    /// <summary>
    /// 删除当前房型
    /// </summary>
    private void Ondel()
    {
        // The callback runs before the popup closes, so it still runs while the window is open.
        mMyData.onDel?.Invoke();
        OnClose();
    }
    /// <summary>
    /// 关闭删除
    /// </summary>
    private void OnClose()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIDel);
    }
    /// <summary>
    /// 销毁调用
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    /// <summary>
    /// 关闭UI
    /// </summary>
    private void OnDelMgr()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIDel);
    }
}
