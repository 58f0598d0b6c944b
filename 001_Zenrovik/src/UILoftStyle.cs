/*
 * Shows a paged grid of images listed by a JSON web endpoint and lets the user pick one. Init must
 * run before Start, because Start reads url from the data object. Each page request sets the page
 * count and refills m_wrapContent from the returned list. Each item the wrap content initializes
 * starts its own texture download. Clicking an item whose image has loaded copies that texture to
 * the caller's RawImage, stores the item's guid in the static profileId, and closes the window.
 * Downloaded textures are tracked in mDownTexs so that replaced ones can be destroyed.
 */
using LitJson;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.Networking;

using UnityEngine.UI;

public class UILoftStyle : UIBase
{
    /// <summary>
    /// Static, so it outlives this window; it starts as CommData.DingXianID and is overwritten with
    /// the guid of the last image picked.
    /// </summary>
    public static string profileId = CommData.DingXianID;
    private UILoftStyleData mMyData;
    private string url;

    private GameObject pageItemObj;
    public GameObject m_pageObj;

    public UIWrapContent m_wrapContent;
    private JsonData jsonData;
    /// <summary>
    /// Holds only textures this window created, so ReleaseTex never destroys a texture it does not
    /// own.
    /// </summary>
    private readonly HashSet<Texture> mDownTexs = new HashSet<Texture>();

    public override bool Init(object data)
    {
        mMyData = data as UILoftStyleData;
        url = mMyData.url;
        return true;
    }

    protected override void Start()
    {
        base.Start();
        pageItemObj = Singleton<UIManager>.Instance.AddPrefabs(m_pageObj.transform, "pageItem", Vector3.zero);
        CommonUtils.SetPageData(pageItemObj, 1, 1, (int m_id) =>
        {
            SystemEvt.StartCoroutineAction(DownAssets(url, m_id));
        });

        m_wrapContent.onInitializeItem = OnInitItem;
        UIEventTriggerListener.Get(gameObject).onClick = OnClose;
        // Loads the first page, since m_index defaults to 1.
        SystemEvt.StartCoroutineAction(DownAssets(url));
    }

    private IEnumerator DownAssets(string m_url, int m_index = 1)
    {
        // The page number is appended directly to the text of m_url, so page 3 adds "3" to the end
        // of the base URL.
        UnityWebRequest www = UnityWebRequest.Get(m_url + m_index);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        if (www.isDone && www.error == null)
        {
            Debug.Log(www.downloadHandler.text);
            var list = JsonMapper.ToObject(www.downloadHandler.text);
            // Any code other than "200", or a failed request, leaves the current data and items
            // unchanged.
            if (list["code"].ToString() == "200")
            {
                var rs = list["data"];
                // Shared with OnInitItem, which indexes this array by the wrap content's data
                // index.
                jsonData = rs;
                // int.Parse throws if page_total is not numeric.
                int total = int.Parse(list["extend_data"]["page_total"].ToString());
                CommonUtils.SetPageCount(pageItemObj, total);
                int needLen = rs.Count;
                // When total is 0, the wrap content is not re-initialized, so the previous items
                // stay shown.
                if (total > 0)
                {
                    m_wrapContent.viewCount = needLen;
                    m_wrapContent.setDataCount(needLen);
                    m_wrapContent.Init(needLen);
                }
            }
        }

        www.Dispose();
    }

    private void OnClose(GameObject go = null)
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UILoftStyle, true);
    }

    private void OnInitItem(GameObject go, int dataIndex)
    {
        go.SetActive(true);
        // The guid name lets DownTex later check that this item still shows the same entry.
        go.name = jsonData[dataIndex]["guid"].ToString();
        SystemEvt.StartCoroutineAction(ShowImage(jsonData[dataIndex], go));
        UIEventTriggerListener.Get(go.gameObject).onClick = OnSelectImg;
    }

    private void OnSelectImg(GameObject go)
    {
        RawImage mImg = go.transform.Find("Image").GetComponent<RawImage>();
        // Clicks on an item whose image has not arrived yet do nothing.
        if (mImg.texture)
        {
            mMyData.rawImg.texture = mImg.texture;
            profileId = go.name;
            OnClose();
        }
    }

    private IEnumerator ShowImage(JsonData jsonData, GameObject go)
    {
        string _ID = jsonData["guid"].ToString();
        string _name = jsonData["name"].ToString();
        string img = jsonData["img"].ToString();
        string _goodsNos = jsonData["shop_id"].ToString();
        var rawImg = go.transform.Find("Image").GetComponent<RawImage>();
        // Clears the recycled item's old image first, so a stale picture is not shown while the
        // new one downloads.
        Texture oldTex = rawImg.texture;
        rawImg.texture = null;
        ReleaseTex(oldTex);
        SystemEvt.StartCoroutineAction(DownTex(img, _ID, _name, _goodsNos, rawImg));
        yield return true;
    }

    private IEnumerator DownTex(string imageUrls, string imgIDS, string imgNames, string imageGoodsNos, RawImage rwImg)
    {
        WWW imgWWW = new WWW(imageUrls);
        yield return imgWWW;
        if (imgWWW.isDone && imgWWW.error == null)
        {
            // Image is a child of the item, so its parent's name is the guid set in OnInitItem; if
            // the item was recycled for another entry, the texture is not applied.
            if (rwImg != null && rwImg.transform.parent.name == imgIDS)
            {
                Texture oldTex = rwImg.texture;
                Texture newTex = imgWWW.texture;
                mDownTexs.Add(newTex);
                rwImg.texture = newTex;
                ReleaseTex(oldTex);
            }
        }

        imgWWW.Dispose();
    }

    private void ReleaseTex(Texture tex)
    {
        // Remove runs before the last check, so the texture handed to the caller leaves the set
        // but is not destroyed.
        if (tex != null && mDownTexs.Remove(tex) && tex != mMyData.rawImg.texture)
        {
            Destroy(tex);
        }
    }
}

/// <summary>
/// Carries the base list URL and the RawImage that receives the chosen texture.
/// </summary>
public class UILoftStyleData : UIData
{
    public string url;
    public RawImage rawImg;

    public UILoftStyleData(string m_url, RawImage m_RawImg)
    {
        url = m_url;
        rawImg = m_RawImg;
    }
}
