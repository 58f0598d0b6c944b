/*
 * Shows a paged list of goods fetched from a server. Init keeps the panel data and loads page 1.
 * LoadList fetches a page, updates the page bar and sizes wrapContent to the item count.
 * wrapContent then calls OnInitItem for each cell, which names the cell by guid, starts a
 * thumbnail download and attaches a DownOBJBtn. OnEnable builds the hidden cell template and the
 * page bar once, and page-bar clicks reload the list for the chosen page.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UISliderPanel: UIBase
{
    public UIWrapContent wrapContent;

    public InputField searchInput;

    public Button searchBtn;

    public GameObject pageObj;

    public PageItem itemPage;

    public static int pageIndex = 1;
    private UISliderPanelData _mMyData;
    private GameObject go;
    private string m_url;
    /// <summary>
    /// Holds the "data" array of the latest page; OnInitItem indexes into it, so it is replaced
    /// before wrapContent.Init.
    /// </summary>
    private JsonData jsonData;
    private EnumList.CommIngType m_type;
    private GameObject m_CotentGo;
    public override bool Init(object data)
    {
        _mMyData = data as UISliderPanelData;
        m_type = EnumList.m_commType;
        m_url = _mMyData.url;
        SystemEvt.StartCoroutineAction(LoadList());
        return true;
    }
    protected override void Start()
    {
        base.Start();
        searchBtn.onClick.AddListener(OnSearch);
    }

    System.Collections.IEnumerator LoadList(int m_currPage = 1)
    {
        // The URL is rebuilt from the base each time so page parameters do not pile up; the base
        // is joined with "&", so it must already carry a query string.
        m_url = _mMyData.url + "&curpage=" + m_currPage;
        UnityWebRequest www = UnityWebRequest.Get(m_url);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        // On a network error nothing changes and the previous list stays.
        if (www.error == null && www.isDone)
        {
            JsonData data1 = JsonMapper.ToObject(www.downloadHandler.text);
            // The status code is compared as the string "200".
            if (data1["code"].ToString() == "200")
            {
                JsonData data2 = data1["data"];
                JsonData data3 = data1["extend_data"];
                jsonData = data2;
                int pageAount = 0;
                // page_count is used when present and page_total otherwise; int.Parse throws if
                // the chosen value is not an integer.
                if (ReadJSON.ContainsKey(data1["extend_data"], "page_count"))
                {
                    pageAount = int.Parse(data3["page_count"].ToString());
                }
                else
                {
                    pageAount = int.Parse(data3["page_total"].ToString());
                }
                CommonUtils.SetPageItemCount(itemPage, pageAount);
                int count = data2.Count;
                // One cell per goods of the page.
                wrapContent.Init(count);

            }
            else
            {
                // A non-200 reply shows its data as a tip and empties both the list and the page
                // bar.
                CommonUtils.SetTips(true, data1["data"].ToString());
                wrapContent.Init(0);
                CommonUtils.SetPageItemCount(itemPage, 0);
            }
        }

    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // The template is made once and kept inactive, so only its copies in the list appear.
        if (m_CotentGo == null)
        {
            m_CotentGo = Singleton<UIManager>.Instance.AddPrefabs(gameObject.transform, "leftWrapContentBtn", Vector3.one);
            m_CotentGo.SetActive(false);
            wrapContent.goItemPrefab = m_CotentGo;
        }

        wrapContent.onInitializeItem = OnInitItem;
        if (itemPage == null)
        {
            var item = Singleton<UIManager>.Instance.AddPrefabs(pageObj.transform, "pageItem", Vector3.zero);
            itemPage = item.GetComponent<PageItem>();
            // The page bar starts at page 1 of 1, and a click on page n loads page n.
            itemPage.Init(new PageItemData(1, 1, (int id) =>
            {
                SystemEvt.StartCoroutineAction(LoadList(id));
            }));

        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    public RectTransform rectTrans;
    /// <summary>
    /// 实例化时动态刷新成员List
    /// </summary>
    /// <param name="go"></param>
    /// <param name="dataIndex"></param>
    void OnInitItem(GameObject go, int dataIndex)
    {
        go.SetActive(true);
        int num = dataIndex;
        JsonData data = jsonData[num];
        string model_guid = data["guid"].ToString();
        // Items without a layer get "0".
        string layer = "0";
        if (ReadJSON.ContainsKey(data, "layer"))
        {
            layer = data["layer"].ToString();
        }

        // The cell is named by guid so the thumbnail download can check later that the cell still
        // shows this item.
        go.name = model_guid;
        SystemEvt.StartCoroutineAction(SetTempletBtn(jsonData[num]["img"].ToString(), go, model_guid, layer, jsonData[num]));
        (go.GetComponent<DownOBJBtn>() ? go.GetComponent<DownOBJBtn>() : go.AddComponent<DownOBJBtn>()).jsonData = data;
        // A reused cell keeps its DownOBJBtn, and a new one gets one added in the line above.
        go.GetComponent<DownOBJBtn>().showCurs = true;
    }
    public GameObject[] tempObj;
    public Button[] btns;

    public IEnumerator SetTempletBtn(string m_imgUrl, GameObject m_go, string m_id, string m_layer, JsonData m_jsonData = null)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(m_imgUrl);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();

        if (www.isDone && www.error == null)
        {
            Texture2D texture = DownloadHandlerTexture.GetContent(www);
            // The request is disposed only after a successful download.
            www.Dispose();
            // The item can be destroyed or reused for other goods while the download runs; the
            // texture is dropped in that case.
            if (m_go && m_go.name == m_id)
            {
                // The cell needs children named "frame" and "Text"; the placeholder text is
                // cleared once the image arrives.
                m_go.transform.Find("frame").GetComponent<RawImage>().texture = texture;
                m_go.transform.Find("Text").GetComponent<Text>().text = "";
            }

        }
    }

    void OnSearch()
    {
        if (searchInput.text == "")
        {
            // Empty search text shows a tip and stops.
            CommonUtils.SetTips(true, "请输入搜索内容");
            return;
        }

    }
}
