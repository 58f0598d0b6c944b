/*
 * Shows a floor list popup and reports floor changes as OnChangeFloor messages. Init takes the
 * lowest and highest floor from UIFloorData and also stores them in the static Message_Deal
 * fields. Without data, it restores them from those fields, so the range survives between
 * openings. Start sizes the panel and builds one item per floor from highest to lowest, skipping
 * 0. Clicking an item, creating a floor or basement, or deleting an edge floor all send the new
 * floor number through OnFlooeID.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFloorData : UIData
{
    public UIFloorData(int minId,int maxId)
    {
        m_MinID = minId;
        m_MaxID = maxId;
    }
    public int m_MinID;
    public int m_MaxID;
}
/// <summary>
/// 新建楼层
/// </summary>
public class UIFloor : UIBase
{
    /// <summary>
    /// 新建楼层
    /// </summary>
    public Button newFloorBtn;
    /// <summary>
    /// 新建地下室
    /// </summary>
    public Button newBasementBtn;
    /// <summary>
    /// 楼层的父物体
    /// </summary>
    public GameObject m_FloorObj;
    public GameObject go;
    /// <summary>
    /// 父物体矩形
    /// </summary>
    private RectTransform m_floorBg;
    private RectTransform m_ContentRect;
    public GameObject m_content;
    private UIFloorData mMyData;
    private int minID;
    private int maxID;
    public GameObject m_bg;
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override bool Init(object data)
    {
        mMyData = data as UIFloorData;
        if(mMyData!=null)
        {
            minID = mMyData.m_MinID;
            maxID = mMyData.m_MaxID;
            Message_Deal.floorMaxID = maxID;
            Message_Deal.floorMinID = minID;
        }else
        {
            minID = Message_Deal.floorMinID;
            maxID = Message_Deal.floorMaxID;
        }
        return true;
    }
    /// <summary>
    /// 首帧
    /// </summary>
    protected override void Start()
    {
        base.Start();
        m_floorBg = m_FloorObj.GetComponent<RectTransform>();
        m_ContentRect = m_content.GetComponent<RectTransform>();
        newFloorBtn.onClick.AddListener(OnNewFloor);//新建楼层
        newBasementBtn.onClick.AddListener(OnNewBaseMent);//新建地下室
        UIEventTriggerListener.Get(m_bg).onClick = OnClose;
        OnFloor(minID, maxID);
    }
    private void OnClose(GameObject go=null)
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIFloor);
    }
    /// <summary>
    /// 新建地下室
    /// </summary>
    private void OnNewBaseMent()
    {
        // Only the static counter changes. The list refreshes when the panel is rebuilt. For
        // example, a lowest floor of -1 becomes -2 and is announced as 负2层.
        Message_Deal.floorMinID--;
        OnFlooeID(Message_Deal.floorMinID);
        OnClose();
    }
    /// <summary>
    /// 新建楼层
    /// </summary>
    private void OnNewFloor()
    {
        // Raises the highest floor in the static counter. For example, 3 becomes 4, and 4层 is
        // announced.
        Message_Deal.floorMaxID++;
        OnFlooeID(Message_Deal.floorMaxID);
        OnClose();
    }
    /// <summary>
    /// 动态楼层
    /// </summary>
    /// <param name="m_minIndex">层数最小楼层</param>
    /// <param name="m_maxIndex">层数最大楼层</param>
    /// <param name="m_currIndex">当前楼层</param>
    void OnFloor(int m_minIndex, int m_maxIndex, int m_currIndex = 1)
    {
        // There is no floor 0. For example, min -2 and max 3 give 5 floors: -2, -1, 1, 2 and 3.
        int m_floorNum = System.Math.Abs(m_minIndex) + m_maxIndex;
        // Each row is 30 high, and the background adds two rows plus 6. For five floors that is
        // 216 for the background and 150 for the content.
        m_floorBg.sizeDelta = new Vector2(m_floorBg.sizeDelta.x, (m_floorNum + 2) * 30 + 6);
        m_ContentRect.sizeDelta = new Vector2(m_ContentRect.sizeDelta.x, m_floorNum * 30);
        // Rows are built from the top floor down, so the highest floor appears first.
        for (int i = m_maxIndex; i >= m_minIndex; i--)
        {
            if (i == 0)
            {
                continue;
            }
            GameObject floorItem = GameObject.Instantiate(go, m_content.transform);
            floorItem.SetActive(true);
            // Each item is named by its floor number, which OnDel and OnFloorClicked parse back
            // with int.Parse.
            floorItem.name = i.ToString();
            Text m_floorText = floorItem.transform.Find("Label").GetComponent<Text>();
            Button m_deleteBtn = floorItem.transform.Find("del").GetComponent<Button>();
            if (i > 0)
            {
                m_floorText.text = i + "层";
            }
            else if (i < 0)
            {
                m_floorText.text = "负" + Mathf.Abs(i) + "层";
            }
            floorItem.name = i.ToString();
            // Floor 1 gets no delete button.
            if (i == 1)
            {
                m_deleteBtn.gameObject.SetActive(false);
            }
            else
            {
                UIEventTriggerListener.Get(m_deleteBtn.gameObject).onClick = OnDel;
            }
            UIEventTriggerListener.Get(floorItem).onClick = OnFloorClicked;
        }
        // Once the list is built, floor m_currIndex (1 by default) is announced.
        OnFlooeID(m_currIndex);
    }
    /// <summary>
    /// 删除调用
    /// </summary>
    /// <param name="go"></param>
    void OnDel(GameObject go)
    {
        // The delete button's parent is the floor item, whose name is its floor number.
        int id = int.Parse(go.transform.parent.name);
        int currId = id;
        if (id == minID)
        {
            // Deleting the lowest floor selects the next one up, skipping 0, so -1 selects 1 and
            // -3 selects -2. Deleting the highest floor selects the one below. Deleting a middle
            // floor announces nothing, and the Message_Deal counters are not changed.
            id = id == -1 ? 1 : id + 1;
        }
        else if(id==maxID)
        {
            id--;
        }
        if (id != currId)
        {
            OnFlooeID(id);
        }
        OnClose();
    }
    private void OnFloorClicked(GameObject go)
    {
        // While OrderMgr.floorID is "1", clicks on items are ignored.
        if (OrderMgr.floorID=="1")
        {
            return;
        }

        int id = int.Parse(go.name);
        OnFlooeID(id);
    }
    /// <summary>
    /// 层数改变
    /// </summary>
    /// <param name="m_id"></param>
    private void OnFlooeID(int m_id)
    {
        string m_str = "";
        // A zero id gives an empty label, but the message is still sent.
        if (m_id > 0)
        {
            m_str = m_id + "层";
        }
        else if (m_id < 0)
        {
            m_str = "负" + Mathf.Abs(m_id) + "层";
        }
        MessageInterface<MessageDef.OnChangeFloor>.Dispatch(new MessageDef.OnChangeFloor() { arg_str = m_str,arg_index=m_id  });
    }
}
