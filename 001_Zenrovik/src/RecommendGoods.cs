/*
 * Fills a grid with recommended goods from the server, one grid child per item, through one shared
 * instance. Recommend finds bg/gridContent, and TurnNext starts DownAndReadJson, which walks the
 * returned items from a start index until every child has one. For each item it starts a
 * DownTexture coroutine, which names the child after the item's guid, shows its thumbnail and adds
 * a DownOBJBtn only once. A failed request leaves the grid unchanged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// 推荐
/// </summary>
public class RecommendGoods
{
    public static readonly RecommendGoods instance = new RecommendGoods();
    private RecommendGoods() { }

    GameObject gridContent;
    int currentID;
    int m_ID;

    public void Recommend(Transform tran, int m_id = -1)
    {
        if (m_id != -1)
        {
            currentID = m_id;
        }
        gridContent = tran.Find("bg/gridContent").gameObject;
        TurnNext();
    }

    void TurnNext()
    {
        // Example: with six children and twenty items, the first call fills items 0-5 and leaves
        // currentID at 5, so the next call starts at item 5. If currentID equals the previous
        // start, the index wraps to 0.
        if (m_ID == currentID) { currentID = 0; }
        SystemEvt.StartCoroutineAction(instance.DownAndReadJson(currentID));
        m_ID = currentID;
    }
    IEnumerator DownAndReadJson(int k)
    {
        UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.goods_by_cate + "&token=" + script.loginRegister.LoginSucces.tokens + "&is_recommend=1");
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        if (www.isDone && www.error == null)
        {
            LitJson.JsonData data = LitJson.JsonMapper.ToObject(www.downloadHandler.text);
            if (data["code"].ToString() == "200")
            {
                LitJson.JsonData itemData = data["data"];
                int j = 0;
                if (gridContent == null) { yield break; }
                for (int i = k; i < itemData.Count; i++)
                {
                    if (j == gridContent.transform.childCount)
                    {
                        yield break;
                    }
                    currentID = i;
                    string guid = itemData[i]["guid"].ToString();
                    string img = itemData[i]["img"].ToString();
                    SystemEvt.StartCoroutineAction(DownTexture(j, guid, img, data["data"]));
                    j++;
                }
            }
        }
    }
    IEnumerator DownTexture(int i, string goods_id, string img_url, LitJson.JsonData data)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(img_url);
        yield return www.SendWebRequest();
        // The grid is checked again here because the download finishes after the list was read.
        if (www.isDone && www.error == null && gridContent != null)
        {
            Transform m_trans = gridContent.transform.GetChild(i);

            m_trans.gameObject.SetActive(true);
            m_trans.name = goods_id;
            m_trans.Find("frame").GetComponent<RawImage>().texture = DownloadHandlerTexture.GetContent(www);

            if (!m_trans.GetComponent<DownOBJBtn>())
            {
                m_trans.gameObject.AddComponent<DownOBJBtn>().m_ison = false;//是推荐的
            }
        }
    }
}
