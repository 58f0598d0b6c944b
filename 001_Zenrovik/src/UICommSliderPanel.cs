/*
 * Side panel that lists goods from the model library or the combination library, with style and
 * colour filters, search and a pager. Init reads the panel type from UICommSliderPanelData, resets
 * paging and starts the first category request. OnEnable creates the item templates and pager once
 * and wires the wrap contents and filter buttons, and Start requests the colour and style lists.
 * Picking a style or colour stores it and NewUrl requests the filtered list from page 1. The
 * static pageIndex and m_NewPingPai are shared by every instance, and CommonUtils.commonSlidePanel
 * points at this panel until it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using LitJson;
using System.Collections;
using script.loginRegister;
using UnityEngine.Networking;

public class UICommSliderPanel : UIBase
{
    public UIWrapContent content;//左侧栏目容器

    public InputField searchInput;//搜索框
    public Button searchBtn;//搜索按钮
    /// <summary>
    /// Static current page, set to 1 in Init and OnEnable and on every filter change.
    /// </summary>
    public static int pageIndex = 1;
    /// <summary>
    /// Static style id that NewUrl sends as the style parameter; Init sets "168" for the model
    /// library.
    /// </summary>
    public static string m_NewPingPai = "13";

    public GameObject pageObj;
    public PageItem itemPage;
    UICommSliderPanelData _mMyData;

    public RectTransform rectTrans;
    public UIWrapContent pingpaiCotent;
    public UIWrapContent colorContent;

    public Button[] btns;
    Text[] btnsText;

    JsonData m_pingpaiData;
    /// <summary>
    /// Colour names; OnColorInitItem names each option by its index, while OnColor reads the label
    /// text.
    /// </summary>
    string[] m_ColorData;

    string m_NewColor;

    EnumList.CommIngType m_type;
    GameObject m_ContentGo;
    GameObject m_go;

    public override bool Init(object data)
    {
        _mMyData = data as UICommSliderPanelData;
        m_type = _mMyData.type;
        // Published for other code until OnDestroy clears it.
        CommonUtils.commonSlidePanel = gameObject;
        pageIndex = 1;
        // Model library lists category "168" and combination library lists "group"; any other type
        // starts no request here.
        switch (m_type)
        {
            case EnumList.CommIngType.modelLibrary:
                m_NewPingPai = "168";
                SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.RefreshSpeciesList("168", gameObject));
                break;
            case EnumList.CommIngType.CombinatorialLibrary:
                SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.RefreshSpeciesList("group", gameObject));
                break;
        }
        return true;
    }
    /// <summary>
    /// Clears both filters and puts the button labels back to 风格 and 颜色; the pager callback is
    /// replaced only for the combination library.
    /// </summary>
    void OnInit()
    {
        m_NewColor = "";
        m_NewPingPai = "";
        if (btnsText != null)
        {
            btnsText[0].text = "风格";
            btnsText[1].text = "颜色";
        }

        if (itemPage != null && m_type == EnumList.CommIngType.CombinatorialLibrary)
        {
            itemPage.Init(new PageItemData(1, 1, (id) =>
            {
                pageIndex = id;
                itemPage.PageData(pageIndex);
            }));
        }

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        pageIndex = 1;
        // The template is created once and kept hidden, because OnEnable can run many times.
        if (m_ContentGo==null)
        {
            m_ContentGo = UIManager.Instance.AddPrefabs(gameObject.transform, "leftWrapContentBtn", Vector3.one);
            m_ContentGo.SetActive(false);
        }
        content.goItemPrefab = m_ContentGo;
        content.onInitializeItem = OnInitItem;
        if (m_go == null)
        {
            m_go = UIManager.Instance.AddPrefabs(gameObject.transform, "newItems", Vector3.one);
            m_go.SetActive(false);
            m_go.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 40);
        }

        // Style and colour options share one template.
        pingpaiCotent.goItemPrefab = m_go;
        pingpaiCotent.onInitializeItem = OnPingPaiInitItem;

        colorContent.goItemPrefab = m_go;
        colorContent.onInitializeItem = OnColorInitItem;

        pingpaiCotent.gameObject.SetActive(false);
        colorContent.gameObject.SetActive(false);

        // The pager is built once. With a style or colour filter active, a page click reloads the
        // filtered list at that page; otherwise it reloads the current species.
        if (itemPage == null)
        {
            GameObject go = UIManager.Instance.AddPrefabs(pageObj.transform, "pageItem", Vector3.zero);
            itemPage = go.GetComponent<PageItem>();
            itemPage.Init(new PageItemData(1, 1, (id) =>
            {
                pageIndex = id;
                itemPage.PageData(pageIndex);

                if (EnumList.onGoodsClss == EnumList.OnGoodsClass.getPipai || EnumList.onGoodsClss == EnumList.OnGoodsClass.getColor)
                {
                    NewUrl(id);
                    StartCoroutine(FunctionInterFace.RefreshSpeciesList(id.ToString(), gameObject, EnumList.OnGoodsClass.getPipai));
                }
                else
                {
                    StartCoroutine(FunctionInterFace.RefreshSpeciesList(CommData.curSpecies, gameObject, EnumList.OnGoodsClass.none));
                }
            }));
        }

        // Rebuilt on every enable; index 0 is the style label and index 1 the colour label, as
        // OnGoodPiPai and OnColor expect.
        btnsText = new Text[btns.Length];
        for (int i = 0; i < btns.Length; i++)
        {
            Button btn = btns[i];
            btnsText[i] = btn.transform.Find("Label").GetComponent<Text>();
            // Each filter button shows its option list while the pointer is over it.
            UIEventTriggerListener.Get(btn.gameObject).onEnter = OnBtnEnter;
            UIEventTriggerListener.Get(btn.gameObject).onExit = OnBtnExit;
        }
        searchBtn.onClick.AddListener(OnSearch);
    }

    void OnPingPaiInitItem(GameObject go, int dataIndex)
    {
        go.SetActive(true);

        int index = dataIndex;
        string strData = m_pingpaiData[index]["name"].ToString();
        string ids = m_pingpaiData[index]["id"].ToString();
        go.GetComponent<Text>().text = strData;
        go.name = ids;
        // The lambda captures this item's id and name, so a click passes the values bound here.
        UIEventTriggerListener.Get(go).onClick = (g) => OnGoodPiPai(ids, strData);
    }

    void OnColorInitItem(GameObject go, int dataIndex)
    {
        go.SetActive(true);

        int index = dataIndex;
        string strData = m_ColorData[index];
        string ids = index.ToString();
        go.GetComponent<Text>().text = strData;
        go.name = ids;
        UIEventTriggerListener.Get(go).onClick = OnColor;
    }

    void OnColor(GameObject go)
    {
        // A colour pick clears the search text and restarts at page 1.
        searchInput.text = "";
        pageIndex = 1;
        // The label text, not the index name, becomes the colour filter.
        string name = go.transform.GetComponent<Text>().text;
        btnsText[1].text = name;
        m_NewColor = name;
        NewUrl();
    }

    void OnGoodPiPai(string m_id, string m_name)
    {
        searchInput.text = "";
        pageIndex = 1;
        btnsText[0].text = m_name;
        m_NewPingPai = m_id;
        NewUrl();
    }
    /// <summary>
    /// Lists the goods of the category now shown in the chosen style and colour, from page
    /// m_currpage.
    /// </summary>
    void NewUrl(int m_currpage = 1)
    {
        // E.g. style "168" and no colour give ...&style=168&color= with filter getPipai; any
        // colour gives getColor.
        pageIndex = m_currpage;
        string url = IUrl._instance.goods_by_cate + CommData.curSpecies + "&token=" + LoginSucces.tokens
            + "&style=" + m_NewPingPai + "&color=" + m_NewColor;
        EnumList.OnGoodsClass filter = !string.IsNullOrEmpty(m_NewColor) ? EnumList.OnGoodsClass.getColor : EnumList.OnGoodsClass.getPipai;
        StartCoroutine(FunctionInterFace.RefreshSpeciesList(CommData.curSpecies, gameObject, filter, url));
    }

    /// <summary>
    /// Fills the style options (风格) with the room styles.
    /// </summary>
    IEnumerator LoadStyles()
    {
        UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.roomStyle);
        yield return www.SendWebRequest();
        // On error the style list stays empty.
        if (www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.downloadHandler.text);
            if (json["code"].ToString() == "200")
            {
                m_pingpaiData = json["data"];
                pingpaiCotent.viewCount = m_pingpaiData.Count;
                pingpaiCotent.setDataCount(m_pingpaiData.Count);
                pingpaiCotent.Init(m_pingpaiData.Count);
            }
        }
        www.Dispose();
    }
    void OnBtnExit(GameObject go)
    {
        // The Template child is visible only while the pointer is over its button.
        go.transform.Find("Template").gameObject.SetActive(false);
    }
    void OnBtnEnter(GameObject go)
    {
        go.transform.Find("Template").gameObject.SetActive(true);
    }
    protected override void Start()
    {
        base.Start();
        // The colour list request gets the left-column template object.
        SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.RefreshList(EnumList.OnGoodsClass.getColor, "", m_ContentGo));
        StartCoroutine(LoadStyles());
    }
    void OnSearch()
    {
        // The mode switches to search even when the input is empty.
        EnumList.onGoodsClss = EnumList.OnGoodsClass.getSearch;
        string searchStr = searchInput.text;
        if (searchStr != "")
        {
            // Only the model library runs a search; other types do nothing.
            switch (m_type)
            {
                case EnumList.CommIngType.modelLibrary:
                    StartCoroutine(FunctionInterFace.RefreshSpeciesList("", gameObject, EnumList.onGoodsClss, null, searchStr));

                    break;
                default:
                    break;
            }
        }
        else
        {
            CommonUtils.SetTips(true, "请输入搜索内容");
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        CommonUtils.commonSlidePanel = null;
    }

    void OnInitItem(GameObject go, int dataIndex)
    {
        go.SetActive(true);
        // Items stay blank until both FunctionInterFace.list and jsonShare are set; other library
        // types also leave the item blank.
        if (FunctionInterFace.list != null && FunctionInterFace.jsonShare != null)
            if (EnumList.m_commType == EnumList.CommIngType.CombinatorialLibrary)
            {
                bool isCatalog = false;
                bool isGoodsBrand = true;
                SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.SetGoodsBtn(dataIndex, EnumList.m_commType, go, isCatalog, isGoodsBrand));

            }
            else if (EnumList.m_commType == EnumList.CommIngType.modelLibrary)
            {
                bool isCatalog = false;
                bool isGoodsBrand = true;
                SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.SetGoodsBtn(dataIndex, EnumList.m_commType, go, isCatalog, isGoodsBrand));
            }
    }
}

public class UICommSliderPanelData : UIData
{
    public EnumList.CommIngType type;
    public int countPage;
    public int currPage;

    /// <summary>
    /// _mFunc may be omitted and stays null.
    /// </summary>
    public UICommSliderPanelData(EnumList.CommIngType _type, int _countPage, int _currPage, OnJumpBtn _mFunc = null)
    {
        type = _type;
        countPage = _countPage;
        currPage = _currPage;
        mFunc = _mFunc;
    }

    public OnJumpBtn mFunc { get; private set; }

    public delegate void OnJumpBtn(int id);
}
