/*
 * Edits the length, height and depth of a set of wall edges and switches them between three wall
 * kinds. Init copies the values from a UIWallData. Start builds one slider and one input field per
 * attribute row and fills them, and any Init that comes after Start refills them. Any slider move
 * or finished edit reads all three controls and dispatches them, with the edge list, as an
 * OnwallAttr message. Picking a wall kind rewrites the WallType of each listed edge found in
 * DrawHouseUnit.Instance.allEdges, recolours the toggle labels and locks or unlocks the height
 * row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using AnalyticGeometry2D;

public class UIWall : UIBase
{
    public Toggle commonWallTogg;
    public Toggle bearingWallTogg;
    public Toggle lowWallTogg;
    /// <summary>
    /// One row per attribute, in the order length, height, depth; each row must hold children named
    /// Slider and InputField, and rows past index 2 get no range and no initial value.
    /// </summary>
    public GameObject[] attrObj;
    int m_length;
    int m_hegiht;
    int m_depht;
    UnityEngine.UI.Slider[] m_slider;
    InputField[] m_input;
    UIWallData mMyData;
    static Color32 noSelectColor = new Color32(50, 50, 50, 255);
    static Color32 selcectColor = new Color32(220, 220, 220, 255);
    EnumList.IsWall m_isWall;
    /// <summary>
    /// Set by the first OnInit call, so it stays false until Start has filled the controls; Init
    /// uses it to tell whether the controls exist yet.
    /// </summary>
    bool m_flag;
    /// <summary>
    /// True while the panel is enabled; only then does OnChangeType give the listed edges the
    /// selected-wall material.
    /// </summary>
    bool selecteWall;
    public override bool Init(object data)
    {
        mMyData = data as UIWallData;
        m_length = mMyData.length;
        m_hegiht = mMyData.hegiht;
        m_depht = mMyData.depht;
        m_isWall = mMyData.isWall;
        // On the first Init, which comes before Start, the controls are not built yet, so only the
        // fields are stored and Start applies them; on a later Init the rows and the wall kind are
        // refreshed here.
        if (m_flag)
        {
            OnInit(0);
            OnInit(1);
            OnInit(2);
            OnChangeType();
        }
        return true;
    }

    protected override void Start()
    {
        m_IsNull = true;
        base.Start();
        commonWallTogg.onValueChanged.AddListener(OnCommWall);
        bearingWallTogg.onValueChanged.AddListener(OnBearingWall);
        lowWallTogg.onValueChanged.AddListener(OnLowWall);
        int attr = attrObj.Length;
        m_slider = new Slider[attr];
        m_input = new InputField[attr];
        for (int i = 0; i < attr; i++)
        {
            m_slider[i] = attrObj[i].transform.Find("Slider").GetComponent<Slider>();
            m_input[i] = attrObj[i].transform.Find("InputField").GetComponent<InputField>();
            // Slider ranges per row: length 0 to 30000, height 100 to 2900, depth 10 to 1000.
            if (i == 0) {
                m_slider[i].minValue = 0;
                m_slider[i].maxValue = 30000;
            }
            if (i == 1) {
                m_slider[i].minValue = 100;
                m_slider[i].maxValue = 2900;
            }
            if (i == 2) {
                m_slider[i].minValue = 10;
                m_slider[i].maxValue = 1000;
            }
            OnInit(i);
            string m_name = attrObj[i].name;
            // Clearing first keeps listeners from stacking if Start runs again; the local m_name
            // is fresh each iteration, so every closure keeps its own row's name.
            m_slider[i].onValueChanged.RemoveAllListeners();
            m_input[i].onEndEdit.RemoveAllListeners();
            m_slider[i].onValueChanged.AddListener((float m_value) => { OnSlider(m_value, m_name); });
            m_input[i].onEndEdit.AddListener((string m_input) => { OnInput(m_input, m_name); });

        }
        OnChangeType();
    }

    void OnInit(int i)
    {
        m_flag = true;
        if (i == 0)
        {
            m_slider[i].value = m_length;
            m_input[i].text = m_length.ToString();
        }
        else if (i == 1)
        {
            m_slider[i].value = m_hegiht;
            m_input[i].text = m_hegiht.ToString();
        }
        else if (i == 2)
        {
            m_slider[i].value = m_depht;
            m_input[i].text = m_depht.ToString();
        }
    }
    /// <summary>
    /// Makes both controls of a row interactable exactly when m_lock is true. When the height row
    /// is made non-interactable, it is also reset to the height in mMyData, so a locked height
    /// always shows the stored value.
    /// </summary>
    void IsLock(int m_index, bool m_lock = false)
    {
        m_slider[m_index].interactable = m_lock;
        m_input[m_index].interactable = m_lock;
        if (!m_lock && m_index == 1)
        {
            m_slider[m_index].value = mMyData.hegiht;
            m_input[m_index].text = mMyData.hegiht.ToString();
        }
    }
    void OnInput(string arg0, string m_name)
    {
        // Every row is read, not just the edited one, so the message always carries all three
        // values; int.Parse throws on text that is not an integer, and the message is then not
        // sent.
        OnData(int.Parse(m_input[0].text), int.Parse(m_input[1].text), int.Parse(m_input[2].text), m_name);
    }

    void OnSlider(float arg0, string m_name)
    {
        OnData((int)m_slider[0].value, (int)m_slider[1].value, (int)m_slider[2].value, m_name);
    }

    /// <summary>
    /// Writes the three values back into both kinds of control so each slider and its field agree,
    /// then sends them with the edge list mMyData.es. Example: typing 3200 in the length field
    /// sends length 3200 with the current height and depth.
    /// </summary>
    void OnData(int length, int hegiht, int depht, string m_name)
    {
        m_slider[0].value = length;
        m_input[0].text = length.ToString();
        m_slider[1].value = hegiht;
        m_input[1].text = hegiht.ToString();
        m_slider[2].value = depht;
        m_input[2].text = depht.ToString();
        MessageDef.OnwallAttr mWallAttr = new MessageDef.OnwallAttr() { arg_legth = length, arg_hegiht = hegiht, arg_depht = depht, es = mMyData.es };
        MessageInterface<MessageDef.OnwallAttr>.Dispatch(mWallAttr);
    }

    /// <summary>
    /// Each toggle handler acts only when its toggle turns on; the off event is ignored, so the
    /// kind changes only through a toggle being switched on.
    /// </summary>
    void OnLowWall(bool m_ison)
    {
        if (m_ison)
        {
            m_isWall = EnumList.IsWall.lowWall;
            OnChangeType();
        }
    }

    void OnBearingWall(bool m_ison)
    {
        if (m_ison)
        {
            m_isWall = EnumList.IsWall.bearingWall;
            OnChangeType();
        }
    }

    void OnCommWall(bool m_ison)
    {
        if (m_ison)
        {
            m_isWall = EnumList.IsWall.commWall;
            OnChangeType();
        }
    }
    /// <summary>
    /// The length row is always made non-interactable. In each branch the edge list is rebuilt from
    /// the allEdges values for keys that are present, so keys missing from allEdges drop out of
    /// mMyData.es; each kept edge and its bezier partner edge take the chosen WallType. Common and
    /// bearing walls lock the height at its stored value, and a low wall lets it be edited. If
    /// m_isWall matches none of the three kinds, only the length lock and the highlight run.
    /// </summary>
    void OnChangeType()
    {
        IsLock(0, false);
        if (m_isWall == EnumList.IsWall.commWall)
        {
            commonWallTogg.isOn = true;
            List<Edge> m_e = new List<Edge>();
            for (int i = 0; i < mMyData.es.Count; i++)
            {
                if (DrawHouseUnit.Instance.allEdges.ContainsKey(mMyData.es[i]))
                {
                    DHEdge m_d = (DHEdge)DrawHouseUnit.Instance.allEdges[mMyData.es[i]];
                    m_d.WallType = EnumList.IsWall.commWall;
                    m_e.Add(m_d);
                    if (m_d.bezierDHEdge != null)
                    {
                        if (m_d.bezierDHEdge.e.WallType != EnumList.IsWall.commWall)
                        {
                            m_d.bezierDHEdge.e.WallType = EnumList.IsWall.commWall;
                        }
                    }
                }
            }
            // The field is replaced with a new list, so the list the caller passed in is left
            // unchanged.
            mMyData.es = m_e;
            commonWallTogg.transform.Find("Label").GetComponent<Text>().color = selcectColor;
            bearingWallTogg.transform.Find("Label").GetComponent<Text>().color = noSelectColor;
            lowWallTogg.transform.Find("Label").GetComponent<Text>().color = noSelectColor;

            IsLock(1, false);
        }
        else if (m_isWall == EnumList.IsWall.bearingWall)
        {
            bearingWallTogg.isOn = true;
            List<Edge> bm_e = new List<Edge>();
            for (int i = 0; i < mMyData.es.Count; i++)
            {
                if (DrawHouseUnit.Instance.allEdges.ContainsKey(mMyData.es[i]))
                {
                    DHEdge m_d = (DHEdge)DrawHouseUnit.Instance.allEdges[mMyData.es[i]];
                    m_d.WallType = EnumList.IsWall.bearingWall;
                    bm_e.Add(m_d);
                    if (m_d.bezierDHEdge != null)
                    {
                        if (m_d.bezierDHEdge.e.WallType != EnumList.IsWall.bearingWall)
                        {
                            m_d.bezierDHEdge.e.WallType = EnumList.IsWall.bearingWall;
                        }
                    }

                }
            }
            mMyData.es = bm_e;
            commonWallTogg.transform.Find("Label").GetComponent<Text>().color = noSelectColor;
            bearingWallTogg.transform.Find("Label").GetComponent<Text>().color = selcectColor;
            lowWallTogg.transform.Find("Label").GetComponent<Text>().color = noSelectColor;
            IsLock(1);
        }
        else if (m_isWall == EnumList.IsWall.lowWall)
        {
            lowWallTogg.isOn = true;
            List<Edge> bm_e = new List<Edge>();
            for (int i = 0; i < mMyData.es.Count; i++)
            {
                if (DrawHouseUnit.Instance.allEdges.ContainsKey(mMyData.es[i]))
                {
                    DHEdge m_d = (DHEdge)DrawHouseUnit.Instance.allEdges[mMyData.es[i]];
                    m_d.WallType = EnumList.IsWall.lowWall;
                    bm_e.Add(m_d);
                    if (m_d.bezierDHEdge != null)
                    {
                        if (m_d.bezierDHEdge.e.WallType != EnumList.IsWall.lowWall)
                        {
                            m_d.bezierDHEdge.e.WallType = EnumList.IsWall.lowWall;
                        }
                    }

                }
            }
            mMyData.es = bm_e;
            commonWallTogg.transform.Find("Label").GetComponent<Text>().color = noSelectColor;
            bearingWallTogg.transform.Find("Label").GetComponent<Text>().color = noSelectColor;
            lowWallTogg.transform.Find("Label").GetComponent<Text>().color = selcectColor;
            IsLock(1, true);
        }
        if (selecteWall)
        {
            for (int i = 0; i < mMyData.es.Count; i++)
            {
                if (DrawHouseUnit.Instance.allEdges.ContainsKey(mMyData.es[i]))
                {
                    (DrawHouseUnit.Instance.allEdges[mMyData.es[i]] as DHEdge).instanceObj.GetComponent<MeshRenderer>().material = DHConfig.selecteWallMat2D;
                }
            }
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        selecteWall = true;
    }

    void OnDisable()
    {
        selecteWall = false;
    }
}

/// <summary>
/// Values handed to UIWall.Init: the three sizes, the starting wall kind and the edges to edit. es
/// is stored by reference, and UIWall later swaps it for a rebuilt list.
/// </summary>
public class UIWallData : UIData
{
    public int length;
    public int hegiht;
    public int depht;
    public EnumList.IsWall isWall;
    public List<Edge> es;
    public UIWallData(int m_length, int m_hegiht, int m_depht, EnumList.IsWall m_isWall, List<Edge> es)
    {
        length = m_length;
        hegiht = m_hegiht;
        depht = m_depht;
        isWall = m_isWall;
        this.es = es;
    }
}
