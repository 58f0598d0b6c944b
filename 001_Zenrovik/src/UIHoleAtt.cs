/*
 * Edits a hole's width, height and third value (arc) through three slider and input pairs, one per
 * attrObj entry in that order. Start finds each row's Slider and InputField, sets its range, fills
 * it from the UIHoleData given to Init, then hooks the row's events. Any change gathers all three
 * values, writes them back to every slider and input, and sends them with the hole's DWinfo to
 * ClickHole.action, divided by 1000.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIHoleAtt : UIBase
{
    public Button closeBtn;
    public GameObject[] attrObj;
    private float m_width;
    private float m_hight;
    private float m_arc;

    private Slider[] m_slider;
    private InputField[] m_input;
    private UIHoleData mMyData;

    private DWinfo dWinfo;

    private bool m_flag;
    /// <summary>
    /// 1宽
    /// 2高
    /// 3深
    /// </summary>
    public override bool Init(object data)
    {
        mMyData = data as UIHoleData;
        m_width = mMyData.width;
        m_hight = mMyData.hight;
        m_arc = mMyData.arc;
        dWinfo = mMyData.dWinfo;
        // Init can run before Start has built the arrays; in that case Start fills the rows.
        // Otherwise the rows are refreshed here, and because listeners are already attached, a
        // changed slider value fires OnSlider.
        if (m_slider != null && m_input != null)
        {
            for (int i = 0; i < attrObj.Length; i++)
            {
                OnInit(i);
            }
        }

        return true;
    }
    protected override void Start()
    {
        base.Start();
        closeBtn.onClick.AddListener(OnClose);
        int m_objLen = attrObj.Length;
        m_slider = new Slider[m_objLen];
        m_input = new InputField[m_objLen];
        for (int i = 0; i < attrObj.Length; i++)
        {
            m_slider[i] = attrObj[i].transform.Find("Slider").GetComponent<Slider>();
            m_input[i] = attrObj[i].transform.Find("InputField").GetComponent<InputField>();

            if (i == 0)
            {
                m_slider[i].minValue = 100;
                m_slider[i].maxValue = 3000;
            }
            if (i == 1)
            {
                m_slider[i].minValue = 100;
                m_slider[i].maxValue = 2800;
            }
            if (i == 2)
            {
                m_slider[i].minValue = 0;
                m_slider[i].maxValue = 499;
            }

            // Rows are filled before their listeners are attached, so the first values send
            // nothing to ClickHole.
            OnInit(i);

            string m_name = attrObj[i].name;
            m_slider[i].onValueChanged.RemoveAllListeners();
            m_input[i].onEndEdit.RemoveAllListeners();
            m_slider[i].onValueChanged.AddListener((float m_value) =>
            {
                OnSlider(m_value, m_name);
            });
            m_input[i].onEndEdit.AddListener((string m_input) =>
            {
                OnInput(m_input, m_name);
            });
        }
    }
    void OnInit(int i)
    {
        m_flag = true;
        ///范围调整
        if (i == 0)
        {
            m_slider[i].value = m_width;
            m_input[i].text = m_width.ToString();
        }
        else if (i == 1)
        {
            m_slider[i].value = m_hight;
            m_input[i].text = m_hight.ToString();
        }
        else if (i == 2)
        {
            m_slider[i].value = m_arc;
            m_input[i].text = m_arc.ToString();
        }
    }
    /// <summary>
    /// 输入框事件
    /// </summary>
    /// <param name="arg0"></param>
    void OnInput(string arg0, string m_name)
    {
        // Reads all three input texts, not just the edited one. int.Parse throws on empty or
        // non-integer text, and typed values are passed on without the slider's clamp.
        OnData(int.Parse(m_input[0].text), int.Parse(m_input[1].text), int.Parse(m_input[2].text), m_name);
    }
    /// <summary>
    /// 滑动条事件
    /// </summary>
    /// <param name="arg0"></param>
    void OnSlider(float arg0, string m_name)
    {
        // Slider values are truncated to int.
        OnData((int)m_slider[0].value, (int)m_slider[1].value, (int)m_slider[2].value, m_name);
    }
    /// <summary>
    /// 值处理
    /// </summary>
    /// <param name="width"></param>
    /// <param name="hight"></param>
    /// <param name="arc"></param>
    void OnData(int width, int hight, int arc, string m_name)
    {
        // After an input edit, each slider whose value changes fires OnSlider. That call reads the
        // sliders set so far and calls OnData again, so ClickHole.action can run several times;
        // the outer call finishes last with all three values.
        m_slider[0].value = width;
        m_input[0].text = width.ToString();

        m_slider[1].value = hight;
        m_input[1].text = hight.ToString();

        m_slider[2].value = arc;
        m_input[2].text = arc.ToString();
        // For example, a width of 1500 is sent as 1.5.
        ClickHole.action(new MessageDef.OnHoleAttr { arg_width = width / 1000f, arg_hight = hight / 1000f, arg_arc = arc / 1000f, dWinfo = dWinfo });
    }
    void OnClose()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIHoleAtt);
    }
}
public class UIHoleData : UIData
{
    public float width;
    public float hight;
    public float arc;
    public DWinfo dWinfo;
    /// <summary>
    /// The constructor's third argument is stored as arc.
    /// </summary>
    public UIHoleData(float m_width, float m_hegiht, float m_depht, DWinfo dWinfo)
    {
        width = m_width;
        hight = m_hegiht;
        arc = m_depht;
        this.dWinfo = dWinfo;
    }
}
