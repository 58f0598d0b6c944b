/*
 * Shows the template list with a search box and a filter column. OnEnable resets the search text,
 * the chosen IDs and the highlights, empties the list and loads it unfiltered. Start makes the
 * hidden cell template and binds the list and the buttons. The filter column builds its room-type
 * and style groups the first time it is opened, and a click on a filter item or the search button
 * reloads through FunctionInterFace.LoadTempletList with both chosen IDs. extWrapContent keeps the
 * list reachable from the static OnExtInit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIYangBanJian : MonoBehaviour
{
    public InputField searchInput;
    public Button searchBtn;
    public GameObject leftObj;
    public UIWrapContent content;
    public Button m_screenBtn;
    private GameObject go;
    /// <summary>
    /// Filled elsewhere and shared by every instance; only roomType and roomStyle are read here,
    /// and a null list means its group is not built.
    /// </summary>
    public static List<FunctionInterFace.TempletIfo> sort = null;
    public static List<FunctionInterFace.TempletIfo> type = null;
    public static List<FunctionInterFace.TempletIfo> roomType = null;
    public static List<FunctionInterFace.TempletIfo> roomStyle = null;
    private Transform m_sortObj = null;
    private Transform m_typeObj = null;
    private Transform m_roomTypeObj = null;
    private Transform m_roomStyleObj = null;
    /// <summary>
    /// The chosen filter IDs, cleared to empty on each OnEnable and sent with every reload.
    /// </summary>
    string m_roomStyleID,m_roomTypeID;
    public Button disObj;
    void Start()
    {
        go = Singleton<UIManager>.Instance.AddPrefabs(gameObject.transform, "NewYangBanJianItems", Vector3.one);
        go.SetActive(false);
        // The hidden instance is the template the wrap list copies for its cells.
        content.goItemPrefab = go;
        extWrapContent = content;
        content.onInitializeItem = OnInititem;
        content.Init(0);
        searchBtn.onClick.AddListener(OnSearch);
        // OnEnable, run before Start, has asked for the list: a second answer would fill it again under the pointer.

        CommonUtils.SortUI(leftObj.transform, 0);

        m_screenBtn.onClick.AddListener(OnSreenEnter);
        disObj.onClick.AddListener(OnSreenExit);
        // The filter column starts hidden; OnSreenEnter shows it.
        leftObj.gameObject.SetActive(false);
    }
    private void OnSreenEnter()
    {
        leftObj.gameObject.SetActive(true);
        disObj.gameObject.SetActive(true);
        // The groups are added once the filter column is active, so each SortItem.Awake has run
        // when AddSortItem sizes it; the lists come from FunctionInterFace.IniTempletPanl.
        if (m_roomTypeObj == null && roomType != null)
        {
            // The null check on the stored Transform keeps reopening the column from adding a
            // second group.
            m_roomTypeObj = AddSortItem("户型", roomType, EnumList.TemplateRoomType.roomType);
        }
        if (m_roomStyleObj == null && roomStyle != null)
        {
            m_roomStyleObj = AddSortItem("风格", roomStyle, EnumList.TemplateRoomType.roomStyle);
        }
        CommonUtils.SortUI(leftObj.transform, 0);
    }

    private void OnSreenExit()
    {
        leftObj.gameObject.SetActive(false); 
        disObj.gameObject.SetActive(false);
    }
    /// <summary>
    /// 添加样板间风格和户型数据
    /// </summary>
    Transform AddSortItem(string name, List<FunctionInterFace.TempletIfo> ifo, EnumList.TemplateRoomType m_type)
    {
        GameObject item = Singleton<UIManager>.Instance.AddPrefabs(leftObj.transform, "NewSortItem", Vector3.one);
        SortItem ss = item.GetComponent<SortItem>();

        Transform sortObj = ss.Obj.transform;
        ss.tagText.text = name;

        // Rows are the item count divided by 4, rounded up, and the height is 25 per row plus 40:
        // 10 items give 3 rows and a height of 115, with a width of 70.
        int x = 0;
        if (ifo.Count % 4 == 0)
        {
            x = ifo.Count / 4;
        }
        else { x = ifo.Count / 4 + 1; }
        ss.objRectTrans.sizeDelta = new Vector2(70, 25 * x+40);


        for (int i = 0; i < ifo.Count; i++)
        {
            // Each item is a fresh local go named with its id, so each click handler reads its own
            // item.
            GameObject go = Singleton<UIManager>.Instance.AddPrefabs(sortObj, "newItems", Vector3.one);
            go.name = ifo[i].id;
            go.GetComponent<Text>().text= ifo[i].name;
            go.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                searchInput.text = "";
                // Only this group's ID changes and the other one stays, so both filters combine in
                // the reload, which always uses an empty search.
                if (m_type == EnumList.TemplateRoomType.roomType)
                {
                    m_roomTypeID = go.name;
                }
                else if(m_type== EnumList.TemplateRoomType.roomStyle)
                {
                    m_roomStyleID = go.name;
                }
                   SystemEvt.StartCoroutineAction(FunctionInterFace.LoadTempletList(content,m_roomStyleID,m_roomTypeID,""));
                CommonUtils.SetTextColor(sortObj, go);
            });
        }
        return sortObj;
    }
    /// <summary>
    /// 在第三方登录后重新加载
    /// </summary>
    public static void OnExtInit()
    {
        // Unity null check: does nothing before any Start has set extWrapContent, or after its
        // object is destroyed.
        if (extWrapContent)
        {
            SystemEvt.StartCoroutineAction(FunctionInterFace.LoadTempletList(extWrapContent,"", "", ""));
        }
    }
    void OnEnable()
    {
        searchInput.text = "";
        m_roomStyleID = "";
        m_roomTypeID = "";
        // Only groups already built have their highlight cleared.
        if (m_sortObj)
        {
            CommonUtils.SetTextColor(m_sortObj, null);
        }
       
        if (m_typeObj)
        {
            CommonUtils.SetTextColor(m_typeObj, null);
        }
        
        if (m_roomTypeObj)
        {
            CommonUtils.SetTextColor(m_roomTypeObj, null);
        }
        
        if (m_roomStyleObj)
        {
            CommonUtils.SetTextColor(m_roomStyleObj, null);
        }
        
        // Emptied until the answer fills it, so no cell of the former list is clicked as it is replaced.
        content.Init(0);
        SystemEvt.StartCoroutineAction(FunctionInterFace.LoadTempletList(content, "", "", ""));
    }
    private static UIWrapContent extWrapContent;
    private void OnSearch()
    {
        // The text goes to the template search with the chosen style and room type.
        string m_str = searchInput.text;
        SystemEvt.StartCoroutineAction(FunctionInterFace.LoadTempletList(content, m_roomStyleID, m_roomTypeID, m_str));
    }
    void OnInititem(GameObject go, int dataIndex)
    {
        // The cell is shown right after its fill coroutine starts, before its content arrives.
        SystemEvt.StartCoroutineAction(FunctionInterFace.SetTempletBtn(dataIndex, go));
        go.SetActive(true);
    }
}
