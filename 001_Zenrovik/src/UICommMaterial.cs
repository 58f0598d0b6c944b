/*
 * Shows a paged grid of material images and applies the one picked to a target RawImage and, when
 * sub-models are given, to those models. Init takes a UICommMaterialData holding the list url, the
 * target image and an optional sub-model list, and it must run before Start, which builds the
 * pager and requests page 1. DownAssets stores each page's JSON in jsonData and sizes the wrap
 * content; OnInitItem then binds each recycled item and starts its image download. A click copies
 * the texture to the target and then dispatches a PartAttrStruct, reloads each sub-model by goods
 * id, or downloads and swaps board pieces through LoadBoard, LoadBlock and LoadCloset. Textures
 * this window downloads are tracked in mDownTexs so ReleaseTex destroys only those.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;
using script.loginRegister;
using DG.Tweening;
using Alchemy;

public class UICommMaterial : UIBase
{
    GameObject pageItemObj;
    public GameObject m_pageObj;
    public UIWrapContent  m_wrapContent;
    JsonData jsonData;
    List<OneSubModels> _subModels;
    string url;
    UICommMaterialData mMyData;
    /// <summary>
    /// Textures downloaded by this window. ReleaseTex destroys a texture only if it is in this set
    /// and is not the one now shown on the target image.
    /// </summary>
    readonly HashSet<Texture> mDownTexs = new HashSet<Texture>();
    public override bool Init(object data)
    {
        mMyData = data as UICommMaterialData;
        url = mMyData.url;
        _subModels = mMyData.model;
        return true;
    }

    protected override void Start()
    {
        base.Start();
        // The pager starts at one page of one; choosing page m_id requests that page again from
        // the same url.
        pageItemObj = UIManager.Instance.AddPrefabs(m_pageObj.transform, "pageItem", Vector3.zero);
        CommonUtils.SetPageData(pageItemObj, 1, 1, (m_id) =>
        {
            SystemEvt.StartCoroutineAction.Invoke(DownAssets(url, m_id));
        });
        m_wrapContent.onInitializeItem = OnInitItem;
        UIEventTriggerListener.Get(gameObject).onClick = OnClose;
        // First page, through the default index of 1.
        SystemEvt.StartCoroutineAction.Invoke(DownAssets(url));
    }

    void OnClose(GameObject go = null)
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UICommMaterial, true);
    }

    void OnInitItem(GameObject go, int dataIndex)
    {
        go.SetActive(true);
        // The item is named after its guid; DownTex compares against this name to drop late
        // downloads, and OnSelectImg sends it as the goods id.
        go.gameObject.name = jsonData[dataIndex]["guid"].ToString();
        SystemEvt.StartCoroutineAction.Invoke(ShowImage(jsonData[dataIndex], go));
        UIEventTriggerListener.Get(go.gameObject).onClick = OnSelectImg;
    }

    private void OnSelectImg(GameObject go)
    {
        RawImage rawImages = go.transform.Find("Image").GetComponent<RawImage>();
        // A click before the item's image has arrived does nothing.
        if (rawImages.texture)
        {
            // The target gets the texture first, which also keeps ReleaseTex from destroying it
            // later.
            mMyData.rawImg.texture = rawImages.texture;
            // Pickers without sub-models (rails, sink, tap) get the pick back as PartAttrStruct.
            if (_subModels == null)
            {
                MessageInterface<MessageDef.PartAttrStruct>.Dispatch(new MessageDef.PartAttrStruct() { arg_attr = new AttrData() { id = go.name, texture2D = rawImages.texture as Texture2D } });
                OnClose();
                return;
            }

            // Only the first sub-model's category is checked. Category 441 reloads every sub-model
            // through LoadModel, and each placeholder is passed as data to LoadHandle; any other
            // category goes through LoadBoard.
            if (_subModels[0].prodCatId == 441)
            {
                foreach (var I in _subModels)
                {
                    GameObject oldObj = ClosetTools.GetStringObj(I);
                    // Records the picked goods id on each sub-model before its reload starts.
                    I.obsBrandGoodId = go.name;
                    AssetDownloadMgr.LoadModel(IUrl._instance.goods_info + "&id=" + go.name + "&token=" + LoginSucces.tokens, LoadHandle, oldObj);
                }
                OnClose();
            }
            else
            {
                SystemEvt.StartCoroutineAction.Invoke(LoadBoard(go));
            }
        }
    }

    IEnumerator DownAssets(string m_url, int m_index = 1)
    {
        // The page is sent as a query parameter, e.g. page 3 gives m_url + "&curpage=3".
        string url = m_url + "&curpage=" + m_index;
        {
            UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(url);
            CommonUtils.SendHead(www);
            yield return www.SendWebRequest();

            // On a network error or a code other than "200", the grid keeps its previous page.
            if (www.isDone && www.error == null)
            {
                UnityEngine.Debug.Log(www.downloadHandler.text);
                JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
                if (jsonData["code"].ToString() == "200")
                {
                    JsonData data = jsonData["data"];

                    this.jsonData = data;

                    // page_total is parsed from the response's extend_data; int.Parse throws if it
                    // is not an integer.
                    int pageTotal = int.Parse(jsonData["extend_data"]["page_total"].ToString());

                    CommonUtils.SetPageCount(pageItemObj, pageTotal);
                    int count = data.Count;
                    // A page total of 0 updates the pager but leaves the wrap content at its old
                    // count.
                    if (pageTotal > 0)
                    {
                        m_wrapContent.viewCount = count;
                        m_wrapContent.setDataCount(count);
                        m_wrapContent.Init(count);
                    }
                }
            }
            // Runs on both the success and the failure path.
            www.Dispose();
        }
    }

    IEnumerator ShowImage(JsonData jsonData, GameObject go)
    {
        string imgIDS = jsonData["guid"].ToString();
        string imgNames = jsonData["name"].ToString();
        string imageUrls = jsonData["img"].ToString();
        RawImage rwImg = go.transform.Find("Image").GetComponent<RawImage>();
        // The recycled item's old picture is cleared at once, so it is not shown under a new guid
        // while the download runs; ReleaseTex frees it if this window made it.
        Texture oldTex = rwImg.texture;
        rwImg.texture = null;
        ReleaseTex(oldTex);
        SystemEvt.StartCoroutineAction.Invoke(DownTex(imageUrls, imgIDS, imgNames, rwImg));
        // Returns right after starting DownTex, which runs as its own coroutine.
        yield return true;
    }

    IEnumerator DownTex(string imageUrls, string imgIDS, string imgNames, RawImage rwImg)
    {
        WWW imgWWW = new WWW(imageUrls);
        yield return imgWWW;
        // 判断资源是否下载完成，且没有错误
        if (imgWWW.isDone && imgWWW.error == null && rwImg && rwImg.transform.parent.name == imgIDS)
        {
            Texture oldTex = rwImg.texture;
            Texture newTex = imgWWW.texture;
            // Registered before use so a later ReleaseTex may destroy it.
            mDownTexs.Add(newTex);
            rwImg.texture = newTex;
            ReleaseTex(oldTex);
        }
        imgWWW.Dispose();
    }

    void ReleaseTex(Texture tex)
    {
        // Remove returns false for textures this window did not download, such as a prefab's
        // default, so those are never destroyed.
        if (tex != null && mDownTexs.Remove(tex) && tex != mMyData.rawImg.texture)
        {
            Destroy(tex);
        }
    }

    /// <summary>
    /// data is the placeholder passed to LoadModel. SetParent puts handle last among the
    /// placeholder's children, so GetChild(0) is still the previous model: its scale is copied,
    /// then it is destroyed.
    /// </summary>
    void LoadHandle(GameObject handle, object data)
    {
        GameObject oldObj = data as GameObject;
        handle.transform.SetParent(oldObj.transform);
        oldObj.name = handle.name;
        handle.transform.localPosition = Vector3.zero;
        handle.transform.localRotation = Quaternion.identity;
        handle.transform.localScale = oldObj.transform.GetChild(0).localScale;
        Destroy(oldObj.transform.GetChild(0).gameObject);
    }

    /// <summary>
    /// Requests goods info for the picked id; on failure nothing more happens and the window stays
    /// open.
    /// </summary>
    IEnumerator LoadBoard(GameObject go)
    {

        string url = IUrl._instance.goods_info + "&id=" + go.name.ToString() + "&token=" + LoginSucces.tokens;
        Debug.Log(IUrl._instance.goods_info + "&id=" + go.name);
        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(url);
        CommonUtils.SendHead(www);

        yield return www.SendWebRequest();

        if (www.isDone && www.error == null)
        {
            JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
            yield return LoadBlock(jsonData);
        }
    }
    IEnumerator LoadBlock(JsonData json)
    {
        // Continues only when the response data has a "file" entry.
        if (ReadJSON.ContainsKey(json["data"], "file"))
        {
            // DownloadUnzip fills DownloadUnZipManager.Instance.json, which the next line reads,
            // so it must finish first.
            yield return DownloadUnZipManager.Instance.DownloadUnzip(json);
            yield return LoadCloset(json, DownloadUnZipManager.Instance.json);
        }
    }
    /// <summary>
    /// 加载木板
    /// </summary>
    /// <param name="json"></param>
    /// <param name="jsonObj"></param>
    /// <returns></returns>
    IEnumerator LoadCloset(JsonData json, JsonData jsonObj)
    {
        {
            #region-------------加载子模型
            // The file value is the GUID that ParseJson files under zeroSubModelsDataDic.
            string GUID = json["data"]["file"].ToString();

            ReadJson.Instance.ParseJson(GUID, jsonObj);
             foreach (var item in _subModels)
             {
                // One new object per sub-model, each from the same GUID.
                GameObject NewObj = RegainModel.Instance.Regain(GUID);

                if (ReadJson.Instance.zeroSubModelsDataDic.ContainsKey(GUID))
                {
                    NewObj.name = ReadJson.Instance.zeroSubModelsDataDic[GUID].modelName;
                    GameObject obj = ClosetTools.GetStringObj(item);
                    NewObj.transform.SetParent(obj.transform.parent);
                    // A placeholder at the origin takes its position from absPosition divided by
                    // 1000, e.g. a position of 1200 becomes 1.2; otherwise it keeps the
                    // placeholder's position.
                    if (obj.transform.localPosition == Vector3.zero)
                    {
                        NewObj.transform.localPosition = TreeView.GetPos(item.absPosition) / 1000;
                    }
                    else
                    {
                        NewObj.transform.localPosition = obj.transform.localPosition;
                    }
                     
                    NewObj.tag = obj.tag;
                    NewObj.layer = obj.layer;

                    OneSubModels oneSubModels = ReadJson.Instance.zeroSubModelsDataDic[GUID];



                    // The placeholder is renamed to the new name before ChangePiece and
                    // RefreshZeroModel run, and destroyed afterwards.
                    obj.name = NewObj.name;
                    ClosetTools.RefreshZeroModel(ClosetTools.ChangePiece(item, oneSubModels));
                    Destroy(obj);
                }
                // Runs once per sub-model, whether or not the GUID was found.
                CommInter.OnCloseWindow(EnumList.PanelName.UICommonAttribute, true);
            }
            // The window closes even when no piece was replaced.
            OnClose();
            
            yield return null;
            #endregion
        }
    }

    /// <summary>
    /// Scales newObj so that, on each axis, collider size times scale matches the old object, e.g.
    /// old size 2 and scale 1 with a new size of 0.5 give a scale of 4. The new size comes from
    /// sub.boxSize divided by 1000 and is set only when newObj has no BoxCollider yet.
    /// </summary>
    void SetScale(GameObject oldObj, GameObject newObj,OneSubModels sub)
    {
        Vector3 localScale = oldObj.transform.localScale;
        Vector3 oldSize = Vector3.zero;
        Vector3 newSize = Vector3.zero;

        if (!newObj.GetComponent<BoxCollider>())
        {
            var col = newObj.AddComponent<BoxCollider>();
   

            Vector3 pos = TreeView.GetPos(sub.boxSize);
            col.size = pos / 1000;
            newSize = col.size;
            col.center = TreeView.GetPos(sub.absPosition) / 1000;
        }

        if (oldObj.GetComponent<BoxCollider>())
        {
            oldSize = oldObj.GetComponent<BoxCollider>().size;
        }


        newObj.transform.localScale = new Vector3(oldSize.x * localScale.x / newSize.x, oldSize.y * localScale.y / newSize.y, oldSize.z * localScale.z / newSize.z);
    }
}

public class UICommMaterialData : UIData
{
    public string url;
    public RawImage rawImg;
    public List<OneSubModels> model;

    /// <summary>
    /// subs defaults to null, which selects the PartAttrStruct path in OnSelectImg.
    /// </summary>
    public UICommMaterialData(string m_url, RawImage m_RawImg, List<OneSubModels> subs = null)
    {
        url = m_url;
        rawImg = m_RawImg;
        model = subs;
    }
}
