/*
 * Runs the settings panel for an underlay drawing held by LinMoTuMgr: a show toggle, a
 * transparency slider, a ruler-scale panel with a length input, and a delete button. Start
 * subscribes to ruler-scale and view-state messages, and OnDestroy removes both subscriptions.
 * OnlmtSetting is the shared step that shows or hides the scale panel and input, switches
 * LinMoTuMgr's scale object and sets the copy mode to COPY. OnDel undoes the rest of the panel's
 * work: it restores opacity, deletes the copied CAD and finally sets the mode to CLOSE. Switching
 * to the 3D or Free view runs OnDel.
 */
using System.Collections.Generic;
using LitJson;
using netDxf;
using netDxf.Entities;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;

public class LinMoTuSM : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, and read by UpdateSlider to reach m0.
    /// </summary>
    public static LinMoTuSM instance;
    [HideInInspector]
    public Material m0;
    [HideInInspector]
    public Material m1;
    public Toggle isShowLinMotu;
    public Slider alphaSlider;
    public Button lmtSettingBtn;
    public Button delBtn;
    public GameObject settingPanel;
    public GameObject proportPanel;
    /// <summary>
    /// Says whether the scale settings should be open after the next press of the scale button.
    /// </summary>
    bool mFlag;
    public GameObject m_linmotuDowm;
    private void Awake()
    {
        // Hides the panel until other code activates it, so Start and its subscriptions wait for
        // that first activation.
        gameObject.SetActive(false);
        instance = this;
        m0 = Resources.Load<Material>("Materials/floor2D");
        m1 = Resources.Load<Material>("Materials/floor3D");
        Resources.UnloadUnusedAssets();
    }

    void Start()
    {
        mFlag = true;
        isShowLinMotu.onValueChanged.AddListener(OnIsShowLinMoTu);
        delBtn.onClick.AddListener(OnDel);
        lmtSettingBtn.onClick.AddListener(ShowHildScaleGo);
        alphaSlider.onValueChanged.AddListener(OnAlphaSlider);
        UIEventTriggerListener.Get(alphaSlider.gameObject).onEnter = OnSliderEnter;
        UIEventTriggerListener.Get(alphaSlider.gameObject).onExit = OnSliderExit;
        onCancelBtn.onClick.AddListener(OnCancel);
        OnsureBtn.onClick.AddListener(OnSure);
        // The handlers are set through the type name, so OnDestroy must remove them, or later
        // messages would keep calling this destroyed panel.
        MessageInterface<MessageDef.OnRulerScale>.msgHandler += OnRulerScale;
        MessageInterface<MessageDef.OnViewState>.msgHandler += OnPatternchange_Mess;

    }
    private void OnSure()
    {
        // A false AutoOrManual selects the manual path, which reads the ruler length.
        if (!LinMoTuMgr.AutoOrManual)
        {
            OnSureManual();
            return;
        }
        OnSureAuto();
    }
    /// <summary>
    /// 模式切换处理
    /// </summary>
    /// <param name="arg"></param>
    private void OnPatternchange_Mess(MessageDef.OnViewState arg)
    {
        // Views other than ThreeD and Free leave the underlay in place.
        if (arg.arg_viewTypee == EnumList.ViewType.ThreeD || arg.arg_viewTypee == EnumList.ViewType.Free)
        {
            OnDel();
        }
    }
    private void OnDestroy()
    {
        MessageInterface<MessageDef.OnRulerScale>.msgHandler -= OnRulerScale;
        MessageInterface<MessageDef.OnViewState>.msgHandler -= OnPatternchange_Mess;
    }
    private void OnRulerScale(MessageDef.OnRulerScale arg)
    {
        // A message with m_ison set opens both the settings and proportion panels; a false one
        // leaves them as they are.
        if (arg.m_ison)
        {
            SetActiveSetPlan(true);
            SetActiveProportPanel(true);
        }
        Vector2 uiPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
                     Singleton<UIManager>.Instance.GetUIcanvas().transform as RectTransform,
                      Camera.main.WorldToScreenPoint(arg.m_po), Singleton<UIManager>.Instance.GetUIcanvas().worldCamera,
                      out uiPos);

    }

    private void OnIsShowLinMoTu(bool isOn)
    {

        // Stored on LinMoTuMgr so that ShowHildScaleGo can check whether the underlay is visible.
        LinMoTuMgr.isCadVisoal = isOn;

        if (!isOn)
        {
            // Hiding closes the scale settings only when both the scale object and the proportion
            // panel are showing.
            if (LinMoTuMgr.scale.activeSelf && proportPanel.gameObject.activeSelf)
            {
                OnlmtSetting(false);
            }
        }
    }
    /// <summary>
    /// 隐藏比例设置
    /// </summary>
    public void ShowHildScaleGo()
    {
        // If the scale object is hidden, the button always opens the settings; if it is showing,
        // the button flips mFlag, so open then closed on two presses.
        if (!LinMoTuMgr.scale.activeSelf)
        {
            mFlag = true;
        }
        else
        {
            mFlag = !mFlag;
        }
        OnlmtSetting(mFlag);

        if (mFlag == true && !LinMoTuMgr.isCadVisoal)
        {
            // Opening while the underlay is hidden turns the toggle on, which fires
            // OnIsShowLinMoTu(true).
            isShowLinMotu.isOn = true;
        }
    }
    public void SetActiveProportPanel(bool bl)
    {
        proportPanel.SetActive(bl);
        rulerInput.gameObject.SetActive(bl);
    }
    private void SetActiveSetPlan(bool bl)
    {
        settingPanel.SetActive(bl);
    }
    private void OnlmtSetting(bool bl)
    {

        SetActiveProportPanel(bl);
        LinMoTuMgr.ScaleSetActive(bl);
        // Every call sets COPY, including a close, so OnDel has to set CLOSE after its own call to
        // this method.
        LinMoTuMgr.mCopy = LinMoTuMgr.mCopyType.COPY;
    }
    public Button onCancelBtn;
    public Button OnsureBtn;

    public InputField rulerInput;
    private void OnDel()
    {
        // An alpha of 1 makes the floor fully opaque again, undoing the slider.
        LinMoTuMgr.SetFloorTransparent(new Color(1, 1, 1, 1));
        OnlmtSetting(false);
        // Turns the toggle back on for the next time the panel opens; if it was off, this also
        // sets isCadVisoal to true.
        isShowLinMotu.isOn = true;
        SetActiveSetPlan(false);
        LinMoTuMgr.DelCopyCAD();
        gameObject.SetActive(false);
        rulerInput.gameObject.SetActive(false);
        LinMoTuMgr.mCopy = LinMoTuMgr.mCopyType.CLOSE;
    }
    private void OnAlphaSlider(float m_value)
    {
        // The slider value becomes the alpha directly, so its range follows the slider's own min
        // and max.
        LinMoTuMgr.SetFloorTransparent(new Color(1, 1, 1, m_value));
    }
    private void OnSliderExit(GameObject go)
    {
    }

    private void OnSliderEnter(GameObject go)
    {
    }
    #region SureAuto
    private void OnSureAuto()
    {

    }
    #endregion

    #region 绘制cad图线1
    static void Draw()
    {
        // The material pass must be set before the GL calls so the lines draw with it.
        DHConfig.matAttackLine.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.LINES);
        for (int i = 0; i < p3.Count; i++)
        {
            GL.Vertex(p3[i]);
        }
        GL.End();
        GL.PopMatrix();
    }
    static List<Vector3> p3 = new List<Vector3>();

    #endregion

    private void OnSureManual()
    {
        int rulerLength;
        // Anything that is not a whole number above zero is rejected: empty text, "2.5", "0",
        // negative values or overflow. For example, "1500" passes 1500 to SetScale and closes the
        // panel.
        if (!int.TryParse(rulerInput.text, out rulerLength) || rulerLength <= 0)
        {
            CommonUtils.SetTips(true, "请输入正确的标尺长度");
            return;
        }
        LinMoTuMgr.SetScale(rulerLength);
        OnlmtSetting(false);
    }
    private void OnCancel()
    {
        OnlmtSetting(false);
    }
}
