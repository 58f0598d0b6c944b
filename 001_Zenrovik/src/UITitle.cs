using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 顶部标题栏：方案名称与视图切换（2D / 3D / 漫游）。 It sits on the top canvas and stays shown
/// when UIManager hides the other windows; render, material replacement and the drawings hide it by
/// its name "UITitle".
/// </summary>
public class UITitle : UIBase
{
    public Text m_nameText;//方案名称
    public Toggle twoDTogg;//2D
    public Toggle threeDTogg;//3D
    public Toggle freeTogg;//漫游
    /// <summary>
    /// True while the toggles follow a view change made elsewhere, so they switch nothing back.
    /// </summary>
    bool m_setting;

    public override bool Init(object data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();
        twoDTogg.onValueChanged.AddListener((bool ison) => { OnView(ison, EnumList.ViewType.TwoD); });
        threeDTogg.onValueChanged.AddListener((bool ison) => { OnView(ison, EnumList.ViewType.ThreeD); });
        freeTogg.onValueChanged.AddListener((bool ison) => { OnView(ison, EnumList.ViewType.Free); });
        // Undo, redo and reopening a plan switch the view too; the toggles follow them.
        MessageInterface<MessageDef.OnViewState>.msgHandler += OnViewState_Mess;
        OnViewState_Mess(new MessageDef.OnViewState { arg_viewTypee = EnumList.viewMode });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MessageInterface<MessageDef.OnViewState>.msgHandler -= OnViewState_Mess;
    }

    /// <summary>
    /// The plan name is set by several windows (open, save as, history), so it is read each frame.
    /// </summary>
    void Update()
    {
        string m_name = string.IsNullOrEmpty(PlaneUIMgr.BaseInfo.planeName) ? "未命名" : PlaneUIMgr.BaseInfo.planeName;
        if (m_nameText.text != m_name)
        {
            m_nameText.text = m_name;
        }
    }

    /// <summary>
    /// Only the toggle turned on acts, and only when the view is not already that one.
    /// </summary>
    void OnView(bool ison, EnumList.ViewType type)
    {
        if (ison && !m_setting && EnumList.viewMode != type)
        {
            ViewState.OnViewState(type);
        }
    }

    /// <summary>
    /// The top view is a plan view too, so it lights the 2D toggle.
    /// </summary>
    void OnViewState_Mess(MessageDef.OnViewState arg)
    {
        m_setting = true;
        switch (arg.arg_viewTypee)
        {
            case EnumList.ViewType.ThreeD:
                threeDTogg.isOn = true;
                break;
            case EnumList.ViewType.Free:
                freeTogg.isOn = true;
                break;
            default:
                twoDTogg.isOn = true;
                break;
        }
        m_setting = false;
    }
}
