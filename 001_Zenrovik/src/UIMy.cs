/*
 * Shows one of four server lists (myDapei, collection, usage records, uploads) in a paged wrap
 * list. OnMyDataClicked picks the list kind, cell layout and template. RefreshSpeciesList then
 * builds the request URL and starts GetGoodsList, which parses the reply, sets the page count and
 * hands the rows to ProductInfo. ProductInfo keeps the rows in the static data field and sizes the
 * wrap list. The wrap list calls OnInitItem for each cell, and SetGoodsBtn downloads that row's
 * image and fills the cell; myDapei cells call OnHome when clicked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// 功能：我的模块
/// </summary>
public class UIMy : MonoBehaviour
{
    /// <summary>
    /// OnMyDataClicked maps dropdown indexes 0 to 3 onto these values in order.
    /// </summary>
    public enum MyData
    {
        myDapei = 0, myCollection=1, userecords=2, myUpload=3
    }
    public InputField m_input;
    public Button m_searchBtn;
    public UIWrapContent wrapContent;
    public GameObject m_pageObj;
    public Dropdown m_dropDown;

    /// <summary>
    /// Starts as myDapei (the enum's zero value) and decides both the URL and how SetGoodsBtn fills
    /// a cell.
    /// </summary>
    private MyData mType;//0表示保存的搭配记录，1表示我的收藏
    /// <summary>
    /// Hidden templates made in Start: go1 for myDapei cells, go2 for the other kinds.
    /// </summary>
    private GameObject go1;
    private GameObject go2;
    private PageItem itemPage;//页数
    /// <summary>
    /// The running GetGoodsList coroutine, kept so the next RefreshSpeciesList can stop it.
    /// </summary>
    private IEnumerator loading;
    public static UIWrapContent m_wrapContent;
    /// <summary>
    /// Rows of the last reply, shared by every UIMy; SetGoodsBtn reads it when each image arrives,
    /// not when the request starts.
    /// </summary>
    static JsonData data;
    public enum ClickUIMy
    {
        Up,Down
    }
    /// <summary>
    /// Down only while OnHome runs RegainHouseData, Up otherwise.
    /// </summary>
    public static ClickUIMy clickUIMy=ClickUIMy.Up;
    void OnEnable()
    {
        m_input.text = "";
    }
    void Start()
    {
        m_wrapContent = wrapContent;
        m_dropDown.onValueChanged.AddListener(OnMyDataClicked);
        go1 = Singleton<UIManager>.Instance.AddPrefabs(gameObject.transform, "yangBanJianItems", Vector3.one);
        go2 = Singleton<UIManager>.Instance.AddPrefabs(gameObject.transform, "leftWrapContentBtn", Vector3.one);
        go1.SetActive(false);
        go2.SetActive(false);
        // Matches the 260 by 220 cell size that OnMyDataClicked sets for myDapei.
        go1.GetComponent<RectTransform>().sizeDelta = new Vector2(260, 220);
        m_wrapContent.onInitializeItem = OnInitItem;
        GameObject go = Singleton<UIManager>.Instance.AddPrefabs(m_pageObj.transform, "pageItem", Vector3.zero);
        itemPage = go.GetComponent<PageItem>();
        // Loads page 1 of myDapei before the search button is bound.
        OnMyDataClicked(0);
        PageFresh();
        m_searchBtn.onClick.AddListener(OnSearch);
    }
    /// <summary>
    /// 分页器功能
    /// </summary>
    public void PageFresh()
    {
        if (itemPage)
        {
            // The pager's callback reloads the chosen page id into wrapContent with the current
            // list kind.
            itemPage.Init(new PageItemData(1, 1, delegate (int id)
            {
                SystemEvt.StartCoroutineAction(RefreshSpeciesList(id, wrapContent));
            }));
        }
    }
    private void OnSearch()
    {
        string ser = m_input.text;
        // An empty search box does nothing; otherwise page 1 is requested with the text.
        if (ser != "")
        {
            SystemEvt.StartCoroutineAction(RefreshSpeciesList(1, wrapContent, ser));
        }
    }
    /// <summary>
    /// value=0表示保存的搭配记录，1表示我的收藏
    /// </summary>
    public void OnMyDataClicked(int m_value)
    {
        // Values outside 0 to 3 keep the previous kind but still reset the layout and reload.
        if (m_value == 0)
        {
            mType = MyData.myDapei;
        }else if (m_value==1)
        {
            mType = MyData.myCollection;
        }else if (m_value == 2)
        {
            mType = MyData.userecords;
        }else if (m_value==3)
        {
            mType = MyData.myUpload;
        }
        // myDapei uses one 260 by 220 cell per line built from go1; every other kind uses two 124
        // by 124 cells per line built from go2.
        if (mType == MyData.myDapei)
        {
            wrapContent.maxPerLine = 1;
            wrapContent.cellWidth = 260;
            wrapContent.cellHeight = 220;
            wrapContent.goItemPrefab = go1;
        }
        else
        {
            wrapContent.maxPerLine = 2;
            wrapContent.cellWidth = 124;
            wrapContent.cellHeight = 124;
            wrapContent.goItemPrefab = go2;
        }
        // Points CommonUtils.commonSlidePanel at this list for shared code.
        CommonUtils.commonSlidePanel = wrapContent.gameObject;
        // Switching kinds always restarts at page 1.
        itemPage.currPage = 1;
        SystemEvt.StartCoroutineAction(RefreshSpeciesList(itemPage.currPage, wrapContent));
    }
    /// <summary>
    /// 获取商品
    /// </summary>
    /// <param name="m_index">页码</param>
    /// <param name="go">列表容器</param>
    /// <param name="m_search">搜索字段</param>
    public IEnumerator RefreshSpeciesList(int m_index, UIWrapContent go, string m_search = "")
    {
        // The answer of an earlier request still on its way no longer fills the list: a second fill would
        // replace the cells under the pointer.
        SystemEvt.StopCorouttineAction(loading);
        if (go != null)
        {
            string m_url = "";
            // m_search is only read in the myDapei case; the other kinds request the page without
            // it.
            switch (mType)
            {
                case MyData.myDapei:
                    if (m_search == "")
                    {
                        if (itemPage != null)
                        {
                            itemPage.PageData(itemPage.currPage);
                        }
                        m_input.text = "";
                        // The saveHuxingJson pattern gets the login token and page number through
                        // string.Format; the other kinds append the token and &curpage= to their
                        // base URL.
                        m_url = string.Format(IUrl._instance.saveHuxingJson, script.loginRegister.LoginSucces.tokens, m_index);
                    }
                    break;
                case MyData.userecords:
                    {
                        itemPage.PageData(itemPage.currPage);
                        m_url = IUrl._instance.shiyongjilu + script.loginRegister.LoginSucces.tokens + "&curpage=" + m_index;
                    }
                    break;
                case MyData.myUpload:
                    {
                        itemPage.PageData(itemPage.currPage);
                       m_url = IUrl._instance.userModel + script.loginRegister.LoginSucces.tokens + "&curpage=" + m_index;
                    }
                    break;
                // The default case serves myCollection.
                default:
                    {
                        itemPage.PageData(itemPage.currPage);
                        m_url = IUrl._instance.myCollection + script.loginRegister.LoginSucces.tokens + "&curpage=" + m_index;
                    }
                    break;
            }
            loading = GetGoodsList(m_url);
            SystemEvt.StartCoroutineAction(loading);
        }
        // The request runs on its own coroutine, so this method ends after one frame whatever the
        // reply.
        yield return null;
    }
    IEnumerator GetGoodsList(string url)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        // On a network error none of the branches run, so the list keeps its current contents.
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.downloadHandler.text);
            JsonData getData = json["data"];
            // Success means the code field reads as the string 200; any other code empties the
            // list.
            if (json["code"].ToString() == "200")
            {
                if (getData.Count > 0)
                {
                    int tpage=0;
                    // The page total comes from extend_data.page_total when present, otherwise
                    // from the second element of data.
                    if (ReadJSON.ContainsKey(json["extend_data"], "page_total"))
                    {
                        tpage= int.Parse (json["extend_data"]["page_total"].ToString());
                    }
                    else
                    {
                        tpage= int.Parse(getData[1].ToString());
                    }
                    // A non-empty result closes the UINull window; an empty one clears the list
                    // and opens it.
                    CommonUtils.SetPageCount(itemPage.gameObject,tpage);
                    CommInter.OnCloseWindow(EnumList.PanelName.UINull, true);
                    SystemEvt.StartCoroutineAction(JsonList(json));
                }
                else
                {
                    m_wrapContent.Init(0);
                    CommInter.OnOpenWindow(EnumList.PanelName.UINull, null, true, null, UIManager.UITrasType.DefUI);
                }
            }
            else
            {
                m_wrapContent.Init(0);
            }
        }
        SystemEvt.StopCorouttineAction(GetGoodsList(url));
    }
    /// <summary>
    /// ProductInfo runs to completion only when data has rows; the list created here is passed
    /// along empty.
    /// </summary>
    IEnumerator JsonList(JsonData json)
    {
        JsonData getData = json["data"];
        if (getData.Count > 0)
        {
            List<script.common.GoodsListData> m_list = new List<script.common.GoodsListData>();
            yield return ProductInfo(getData, m_list);
        }
        SystemEvt.StopCorouttineAction(JsonList(json));
    }
    IEnumerator ProductInfo(JsonData getData, List<script.common.GoodsListData> _list)
    {
        data = getData;
        // The view count, data count and cell count are all set to the row count m, so 12 rows
        // give 12 cells.
        int m = getData.Count;
        m_wrapContent.viewCount = m;
        m_wrapContent.setDataCount(m);
        m_wrapContent.Init(m);
        yield return null;
    }
    /// <summary>
    /// 初始化右侧浏览按钮
    /// </summary>
    void OnInitItem(GameObject go, int dataIndex)
    {
        go.SetActive(true);
        //重置大小
        Transform backI = go.transform.Find("BackImage");
        if (backI)
        {
            RectTransform ert = backI.GetComponent<RectTransform>();
            // Keeps the image width but forces its height to 170 for every cell.
            ert.sizeDelta = new Vector2(ert.sizeDelta.x, 170);
        }

        SystemEvt.StartCoroutineAction(SetGoodsBtn(dataIndex, go));
    }
    private void OnHome(string m_name,string m_id)
    {
        // clickUIMy is Down for the whole RegainHouseData call and goes back to Up after it
        // returns.
        clickUIMy = ClickUIMy.Down;
        // An empty name leaves HouseMng.CurHuxingName as it was.
        if (m_name != "")
        {
            HouseMng.CurHuxingName = m_name;
        }
        RegainHouseMgr.RegainHouseData(m_id, true, -1);
        clickUIMy =  ClickUIMy.Up;
    }
    /// <summary>
    /// 设置商品按钮
    /// </summary>
    public IEnumerator SetGoodsBtn(int i, GameObject btn, int id = 0)
    {
        string m_url = "";

        // The image URL comes from the img field of row i in the static data.
        m_url = ReadJSON.Check_JsonList(data, i, "img");

        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(m_url))
        {
            CommonUtils.SendHead(www);
            yield return www.SendWebRequest();
            if (www.isDone && www.error == null)
            {
                // id counts the failed tries; each retry call is handed the count so far.
                id = 0;
                Texture tex = DownloadHandlerTexture.GetContent(www);
                www.Dispose();
                // A cell destroyed during the download is skipped, because destroyed Unity objects
                // compare as null.
                if (btn)
                {
                    switch (mType)
                    {
                        case MyData.myDapei:
                            {
                                btn.transform.Find("BackImage").GetComponent<RawImage>().texture = tex;
                                btn.transform.Find("TimeText").GetComponent<Text>().text = data[i]["atime"].ToString();
                                string m_id = data[i]["guid"].ToString();
                                string m_name = data[i]["name"].ToString();
                                btn.name = m_id;
                                btn.transform.Find("UserName").GetComponent<Text>().text = m_name;
                                Button bt = btn.GetComponent<Button>();
                                // Old listeners are removed first because cells are reused for
                                // other rows; both the cell and its btn child call OnHome with
                                // this row's name and guid.
                                bt.onClick.RemoveAllListeners();
                                btn.transform.Find("btn").GetComponent<Button>().onClick.RemoveAllListeners();
                                bt.onClick.AddListener(delegate ()
                                {
                                    OnHome(m_name, m_id);
                                });
                                btn.transform.Find("btn").GetComponent<Button>().onClick.AddListener(delegate ()
                                {
                                    OnHome(m_name, m_id);
                                });
                               yield break;
                            }
                        default:
                            // Other kinds show the texture in frame, hide Text, take the guid as
                            // the cell name and become clickable.
                            btn.transform.Find("frame").GetComponent<RawImage>().texture = tex;
                            btn.transform.Find("Text").gameObject.SetActive(false);
                            string m_id2 = data[i]["guid"].ToString();
                            btn.name = m_id2;
                            btn.GetComponent<Button>().interactable = true;
                            // A reused cell keeps its one DownOBJBtn.
                            if (!btn.GetComponent<DownOBJBtn>()) btn.AddComponent<DownOBJBtn>();
                            yield break;
                    }
                   
                }
            }
            else
            {
                // Traced from id 0, failures raise it to 1, 2 and 3 with a retry 3 seconds later
                // each time, and the fourth failure reaches 4 and stops, so there are four
                // attempts in all.
                if (www.error != null)
                {
                    id++;
                    if (id > 3)
                        yield break;
                    yield return new WaitForSeconds(3f);
                    yield return SetGoodsBtn(i, btn, id);
                }
            }
        }
    }
 
}
