using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 结构部件属性：柱子、横梁、地台的尺寸。 Rows follow the order of the size records: 0 is X
/// (width), 1 is Z (depth), 2 is Y (height), all in millimetres. Every edit sends MessageDef.OnAttr
/// back, and ModelAttribute_Struc resizes the part.
/// </summary>
public class UIAttrParts : UIBase
{
    public Text m_titleText;
    /// <summary>
    /// One row per size record, each with children "Slider" and "InputField".
    /// </summary>
    public GameObject[] attrObj;
    Slider[] m_slider;
    InputField[] m_input;
    UIAttrPartsData mMyData;
    /// <summary>
    /// True once Start has built the rows; Init then refreshes them at once.
    /// </summary>
    bool m_flag;
    /// <summary>
    /// True while the rows are filled from code, so their change events send nothing.
    /// </summary>
    bool m_setting;

    public override bool Init(object data)
    {
        mMyData = data as UIAttrPartsData;
        if (m_flag)
        {
            OnInit();
        }
        return true;
    }

    protected override void Start()
    {
        base.Start();
        m_slider = new Slider[attrObj.Length];
        m_input = new InputField[attrObj.Length];
        for (int i = 0; i < attrObj.Length; i++)
        {
            int index = i;
            m_slider[i] = attrObj[i].transform.Find("Slider").GetComponent<Slider>();
            m_input[i] = attrObj[i].transform.Find("InputField").GetComponent<InputField>();
            m_slider[i].onValueChanged.AddListener((float m_value) => { OnSlider(index, m_value); });
            m_input[i].onEndEdit.AddListener((string m_str) => { OnInput(index, m_str); });
        }
        m_flag = true;
        OnInit();
        // Static event, removed in OnDestroy.
        MessageInterface<MessageDef.OnAttr>.msgHandler += OnAttr_Mess;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MessageInterface<MessageDef.OnAttr>.msgHandler -= OnAttr_Mess;
    }

    /// <summary>
    /// Fills the title and the rows from the records: range, value, and the lock (true = editable).
    /// </summary>
    void OnInit()
    {
        if (mMyData == null || mMyData.m_attr.arg_AttrData == null)
        {
            return;
        }
        switch (mMyData.m_type)
        {
            case EnumList.AttrNameType.struct_zhuzi:
                m_titleText.text = "柱子";
                break;
            case EnumList.AttrNameType.struct_hengliang:
                m_titleText.text = "横梁";
                break;
            case EnumList.AttrNameType.struct_ditai:
                m_titleText.text = "地台";
                break;
        }
        m_setting = true;
        for (int i = 0; i < m_slider.Length && i < mMyData.m_attr.arg_AttrData.Count; i++)
        {
            MessageDef.OnAttrData attr = mMyData.m_attr.arg_AttrData[i];
            m_slider[i].minValue = attr.arg_minValue;
            m_slider[i].maxValue = attr.arg_maxValue;
            m_slider[i].value = attr.arg_value;
            m_input[i].text = Mathf.Round(attr.arg_value).ToString();
            m_slider[i].interactable = attr.arg_onLock;
            m_input[i].interactable = attr.arg_onLock;
        }
        m_setting = false;
    }

    void OnSlider(int index, float m_value)
    {
        if (!m_setting)
        {
            OnData(index, m_value);
        }
    }

    /// <summary>
    /// Typed values are clamped to the row's range; text that is not a number puts the old value
    /// back.
    /// </summary>
    void OnInput(int index, string m_str)
    {
        float m_value;
        if (m_setting)
        {
            return;
        }
        if (!float.TryParse(m_str, out m_value))
        {
            m_input[index].text = Mathf.Round(m_slider[index].value).ToString();
            return;
        }
        OnData(index, Mathf.Clamp(m_value, m_slider[index].minValue, m_slider[index].maxValue));
    }

    void OnData(int index, float m_value)
    {
        mMyData.m_attr.arg_AttrData[index].arg_value = m_value;
        m_setting = true;
        m_slider[index].value = m_value;
        m_input[index].text = Mathf.Round(m_value).ToString();
        m_setting = false;
        mMyData.m_attr.arg_type = mMyData.m_type;
        mMyData.m_attr.arg_ison = true;
        MessageInterface<MessageDef.OnAttr>.Dispatch(mMyData.m_attr);
    }

    /// <summary>
    /// In Scale mode the message comes from dragging the part (JieGouMgr), not from this panel, so
    /// the rows show the part's new size, taken from its collider as ModelAttribute_Struc does.
    /// </summary>
    void OnAttr_Mess(MessageDef.OnAttr arg)
    {
        GameObject part = ModelAttribute_Struc.curObj;
        if (ModelAttribute_Struc.useFunc != ModelAttribute_Struc.UseFunc.Scale || part == null || part.GetComponent<BoxCollider>() == null || mMyData == null)
        {
            return;
        }
        Vector3 size = Vector3.Scale(part.GetComponent<BoxCollider>().size, part.transform.localScale) * 1000f;
        float[] values = new float[] { size.x, size.z, size.y };
        m_setting = true;
        for (int i = 0; i < m_slider.Length && i < mMyData.m_attr.arg_AttrData.Count; i++)
        {
            mMyData.m_attr.arg_AttrData[i].arg_value = Mathf.Round(values[i]);
            m_slider[i].value = values[i];
            m_input[i].text = Mathf.Round(values[i]).ToString();
        }
        m_setting = false;
    }
}
