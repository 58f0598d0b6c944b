/*
 * Shows the user's saved floor plans page by page and offers start actions. Start creates a page
 * selector and a hidden item template for the wrap content, then downloads page 1; picking another
 * page resets the scroll and downloads that page. Each downloaded page replaces info. The wrap
 * content asks OnInitItem to fill each visible item from info, including a click that restores
 * that plan and closes the panel.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIWelcomePanel : UIBase
{
    public Button[] btn;

    public UIWrapContent warpContent;

    private GameObject houseMapGo;

    private JsonData info;
    public Button closeBtn;
    public GameObject m_pageObj;
    PageItem itemPage;
    public Text m_tipsText;
    public override bool Init(object data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();
        GameObject go = Singleton<UIManager>.Instance.AddPrefabs(m_pageObj.transform,"pageItem",Vector3.zero);
        itemPage =  go.GetComponent<PageItem>();
        for (int i = 0; i < btn.Length; i++)
        {
            // Copying the loop variable gives each listener its own index; capturing i directly
            // would make every button report btn.Length.
            int index = i;
            btn[i].onClick.AddListener(()=> { OnBtnClicked(index); });
        }
        houseMapGo = Singleton<UIManager>.Instance.AddPrefabs(this.gameObject.transform, "houseMapItem", Vector3.zero);
        houseMapGo.SetActive(false);
        warpContent.goItemPrefab = houseMapGo;
        warpContent.onInitializeItem = OnInitItem;
        StartCoroutine(DownLoadData(1));
        closeBtn.onClick.AddListener(OnClose);
        itemPage.Init(new PageItemData(1, 1, (int id) => { warpContent.scrollRect.horizontalNormalizedPosition = 0; StartCoroutine(DownLoadData(id)); }));
       
    }
    IEnumerator DownLoadData(int m_id)
    {
        string get_userjson = string.Format(IUrl._instance.saveHuxingJson, script.loginRegister.LoginSucces.tokens, m_id);
        UnityWebRequest www = UnityWebRequest.Get(get_userjson);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        // Nothing changes after a failed request or a code other than 200, so the previous page
        // stays shown.
        if (www.isDone && www.error == null && JsonMapper.ToObject(www.downloadHandler.text)["code"].ToString() == "200")
        {
            JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
            JsonData m_data = jsonData["data"];
            JsonData m_extend_data = jsonData["extend_data"];
            info = m_data;
            // A total of 0 shows the empty-list tip; any other total clears it.
            int page_total = int.Parse(m_extend_data["page_total"].ToString());
            if (page_total == 0)
            {
                m_tipsText.text = "暂无户型图";
            }
            else
            {
                m_tipsText.text = "";
            }
            CommonUtils.SetPageCount(itemPage.gameObject,page_total);
            int length = m_data.Count;
            // The item count of this page sizes the wrap content.
            warpContent.viewCount = length;
            warpContent.setDataCount(length);
            warpContent.Init(length);
        }
    }

    //初始化显示内容
    void OnInitItem(GameObject go, int dataIndex)
    {
        StartCoroutine(LoadTexture(go, dataIndex));
        go.SetActive(true);
    }

    IEnumerator LoadTexture(GameObject go, int i)
    {
        HouseMapItem mapItem = go.GetComponent<HouseMapItem>();

        if (info[i]["name"] != null)
        {
            mapItem.lab.text = info[i]["name"].ToString();
        }
        go.name = info[i]["id"].ToString();
        // The wrap content reuses items, so the old click listener is removed before the one for
        // this index is bound.
        mapItem.btn.onClick.RemoveAllListeners();
        mapItem.btn.onClick.AddListener(delegate ()
        {
            PlaneUIMgr.BaseInfo.planeName = mapItem.lab.text;
            CommonUtils.SetErrorLog("执行还原户型+该订单名称" + PlaneUIMgr.BaseInfo.planeName);

            if (info[i]["name"] != null && info[i]["name"].ToString() != "")
            {
                HouseMng.CurHuxingName = info[i]["name"].ToString();
            }

            // The plan is restored by its guid; the name is stored first only when it is
            // non-empty.
            RegainHouseMgr.RegainHouseData(info[i]["guid"].ToString(), true, -1);
            OnClose();
        });
        if (info[i]["img"] != null)
        { 
            UnityWebRequest www = UnityWebRequestTexture.GetTexture(info[i]["img"].ToString()); 
            CommonUtils.SendHead(www);
            yield return www.SendWebRequest();
            // The texture is assigned only when the request succeeded and the item still has an
            // image.
            if (www != null && www.error == null && mapItem.img)
            {
                Texture texture = DownloadHandlerTexture.GetContent(www);
                mapItem.img.texture = texture;
            }
        }
        else
        {
            yield break;
        }
    }

    void OnBtnClicked(int index)
    {
        // Only button indexes 2 and 5 do anything; index 2 starts a new drawing and closes the
        // panel.
        switch (index)
        {
            case 2:                  
                DrawHouseUnit.StartDraw();
                OnClose();
                break;
            case 5:// 导入铺贴图/导入图片
                EnumList.mPanelType = EnumList.PanelType.linmoTu;
                LocalLoadImage.OpenImage();
                break;
        }
    }
    void OnClose() {
        CommInter.OnCloseWindow(EnumList.PanelName.UIWelcomePanel, true);
    }
   
}
