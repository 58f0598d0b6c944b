/*
 * A small popup with rotate, delete and tips buttons. Its actions and position come from the
 * UIMenuData given to Init. Start attaches the button listeners and hover tips and places the
 * background at m_po, so Init must run before Start or mMyData will be null.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenu : UIBase
{
    public Button m_rotateBtn;
    public Button m_delBtn;
    public Button m_tipBtn;
    public GameObject m_bgObj;

    private UIMenuData mMyData;
    public override bool Init(object data)
    {
        // A data object of any other type leaves mMyData null, yet Init still reports success.
        mMyData = data as UIMenuData;
        return true;
    }

    protected override void Start()
    {
        m_rotateBtn.onClick.AddListener(OnRotate);
        m_delBtn.onClick.AddListener(OnDel);
        m_tipBtn.onClick.AddListener(OnTip);
        Message_Deal.UISmallTips("旋转", m_rotateBtn.transform);
        Message_Deal.UISmallTips("删除", m_delBtn.transform);
        Message_Deal.UITips(mMyData.m_data,m_tipBtn.transform);
        m_bgObj.transform.localPosition = mMyData.m_po;
    }

    void OnRotate()
    {
        // A null callback makes the button do nothing instead of throwing.
        mMyData.OnRotateFunc?.Invoke();
    }

    void OnDel()
    {
        mMyData.OnDelFunc?.Invoke();
    }

    void OnTip()
    {
        mMyData.OnTipsFunc?.Invoke();
    }

}

/// <summary>
/// Holds the tips data, the panel position and the three callbacks. These are fixed in the
/// constructor because the setters are private.
/// </summary>
public class UIMenuData : UIData
{
    public delegate void RotateFunc();
    public delegate void DelFunc();
    public delegate void TipsFunc();
    public EnumList.TipsData m_data;
    public Vector3 m_po;
    public UIMenuData(EnumList.TipsData _data ,RotateFunc _rotateFunc, DelFunc _delFunc,TipsFunc _tipsFunc,Vector3 _po)
    {
        m_data = _data;
        OnRotateFunc = _rotateFunc;
        OnDelFunc = _delFunc;
        OnTipsFunc = _tipsFunc;
        m_po=_po;
    }

    public DelFunc OnDelFunc { get; private set; }
    public RotateFunc OnRotateFunc { get; private set; }
    public TipsFunc OnTipsFunc { get; private set; }
}
