/*
 * Lets the user pick a material texture from a web service and puts it on the RawImage given in
 * UILoftMaterialData. The first level lists material types; clicking one loads its class list page
 * by page, and a row of crumbs in m_allItemObj leads back. Each list response replaces jsonData
 * and resets the wrap content, whose cells are filled by OnInitialize and get images from
 * DownTexture. Downloaded textures are tracked in mDownTexs so a reused cell frees its old one,
 * unless that texture is the one given to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;
public class UILoftMaterial : UIBase
{
    public UILoftMaterialData _mMyData;
    //UI物体
    public Button closeBtn;

    public GameObject m_allItemObj;

    public UIWrapContent wrapContent;

    JsonData jsonData;
    readonly HashSet<Texture> mDownTexs = new HashSet<Texture>();

    public GameObject pageItemParentObj;
    GameObject pageItemObj;

    int m_currID;
    public override bool Init(object data)
    {
        _mMyData = data as UILoftMaterialData;
        return true;
    }


    protected override void Start()
    {
        base.Start();

        SystemEvt.StartCoroutineAction(ParentMatTexture(IUrl._instance.material_Type));
        Debug.LogError("这里");

        // A hidden clone of the item prefab is the template the wrap content copies for each cell.
        var m_cell = Singleton<UIManager>.Instance.AddPrefabs(gameObject.transform, "UIMaterialItem", Vector3.one);
        m_cell.SetActive(false);
        wrapContent.goItemPrefab = m_cell;
        wrapContent.onInitializeItem = OnInitialize;
        wrapContent.GetComponent<ScrollRect>().scrollSensitivity = 70;

        pageItemObj = Singleton<UIManager>.Instance.AddPrefabs(pageItemParentObj.transform, "pageItem", Vector3.zero);
        // The pager starts with one page; a page click reloads the class held in m_currID at that
        // page.
        CommonUtils.SetPageData(pageItemObj, 1, 1, (int m_id) =>
        {
            SystemEvt.StartCoroutineAction(MaterialList(IUrl._instance.material_Class + m_currID + "&token=" + script.loginRegister.LoginSucces.tokens + "&curpage=" + m_id));

        });
        UIEventTriggerListener.Get(closeBtn.gameObject).onClick = OnClose;
        // A click on the panel itself also closes it.
        UIEventTriggerListener.Get(this.gameObject).onClick = OnClose;

        // Adds crumb 0 and sets m_currID to 0, which means the top-level type list is showing.
        OnAddInit(0, "全部");
    }

    IEnumerator ParentMatTexture(string url)
    {

        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(url);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();

        // Only a response with no error and code "200" replaces the list. Other codes log the
        // body, and a failed request changes nothing.
        if (www.error == null && www.isDone)
        {
            Debug.Log(www.downloadHandler.text);

            JsonData data1 = JsonMapper.ToObject(www.downloadHandler.text);

            if (data1["code"].ToString() == "200")
            {
                JsonData data = data1["data"];

                int m_count = data.Count;
                jsonData = data;
                // The type list has no pages, so the page count is set to 0.
                CommonUtils.SetPageCount(pageItemObj,0);
                wrapContent.Init(m_count);

            }
            else
            {
                Debug.Log(www.downloadHandler.text);
            }

        }

    }

    IEnumerator MaterialList(string url)
    {

        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(url);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();

        if (www.error == null && www.isDone)
        {
            Debug.Log(www.downloadHandler.text);

            JsonData data1 = JsonMapper.ToObject(www.downloadHandler.text);
   

            if (data1["code"].ToString() == "200")
            {
                JsonData data = data1["data"];

                int m_count = data.Count;
                jsonData = data;

                // The page count comes from extend_data.page_total; a missing field or a
                // non-integer value throws.
                CommonUtils.SetPageCount(pageItemObj, int.Parse(data1["extend_data"]["page_total"].ToString()));

                wrapContent.Init(m_count);

            }
            else
            {
                Debug.Log(www.downloadHandler.text);
            }

        }

    }

    //WrapContent
    void OnInitialize(GameObject go, int dataIndex)
    {
        string id = "";
        string imageName = "";
        string m_name = "";
        id = null;
        // Rows may use "id" or "goods_id", and "image" or "img". With no image key, imageName
        // stays null and DownTexture shows the default icon.
        if (ReadJSON.ContainsKey(jsonData[dataIndex], "id") == true)
        {
            id = jsonData[dataIndex]["id"].ToString();
        }
        else
        {
            id = jsonData[dataIndex]["goods_id"].ToString();
        }
        imageName = null;
        if (ReadJSON.ContainsKey(jsonData[dataIndex], "image") == true)
        {
            imageName = jsonData[dataIndex]["image"].ToString();
        }
        else if (ReadJSON.ContainsKey(jsonData[dataIndex], "img") == true)
        {
            imageName = jsonData[dataIndex]["img"].ToString();
        }
        m_name = jsonData[dataIndex]["name"].ToString();
        go.SetActive(true);
        UIMaterialItem item = go.GetComponent<UIMaterialItem>();
        // The cell is renamed to the row id. DownTexture compares its image's parent name with
        // this id, so it will not assign a download to a cell reused for another row in the
        // meantime.
        go.name = id;

        item.nameLab.text = m_name;

        // Clicks are ignored until the item's texture has loaded. At the top level a click opens
        // that class at page 1 and adds a ">>" crumb. Inside a class it copies the texture to the
        // caller's RawImage and closes. A reused cell drops the listener of its earlier row.
        item.GetComponent<Button>().onClick.RemoveAllListeners();
        item.GetComponent<Button>().onClick.AddListener(() => {
            if (item.img.texture)
            {
                if (m_currID == 0)
                {
                    SystemEvt.StartCoroutineAction(MaterialList(IUrl._instance.material_Class + id + "&token=" + script.loginRegister.LoginSucces.tokens + "&curpage=1"));
                    OnAddInit(int.Parse(id), ">>" + m_name);
                }
                else
                {
                    _mMyData.img.texture = item.img.texture;
                    OnClose();
                }
            }
        });
        // The cell's earlier texture is released before the new download starts, so the cell shows
        // nothing until the download arrives.
        Texture oldTex = item.img.texture;
        item.img.texture = null;
        ReleaseTex(oldTex);
        SystemEvt.StartCoroutineAction(DownTexture(imageName, item.img, id));
    }
    IEnumerator DownTexture(string imgUrl, RawImage img, string id)
    {

        if (imgUrl != null)
        {
            WWW www = new WWW(imgUrl);
            yield return www;
            // The texture is shown only if the RawImage still exists and its parent still carries
            // this id.
            if (www.isDone && www.error == null && img && img.transform.parent.name == id)
            {
                Texture oldTex = img.texture;
                Texture newTex = www.texture;
                // Recorded in mDownTexs so ReleaseTex can destroy it later.
                mDownTexs.Add(newTex);
                img.texture = newTex;
                ReleaseTex(oldTex);
            }
            www.Dispose();
        }
        else
        {
            Debug.Log(img.gameObject);
            img.texture = CommonUtils.LoadTexture(CommonUtils.ImageType.DefaultIcon, "m_materialBg");
        }

    }

    void ReleaseTex(Texture tex)
    {
        // Destroys a texture only if this panel downloaded it and it is not the one now on the
        // caller's image. Remove also drops it from tracking.
        if (tex != null && mDownTexs.Remove(tex) && tex != _mMyData.img.texture)
        {
            Destroy(tex);
        }
    }

    /// <summary>
    /// The optional parameter lets the same method serve UIEventTriggerListener clicks and direct
    /// calls.
    /// </summary>
    void OnClose(GameObject go=null)
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UILoftMaterial);
    }


    //显示

    void OnAddInit(int id, string m_text)
    {
        // Each new crumb is named by its index, which is the child count before adding: the root
        // crumb gets 0 and a class crumb gets 1.
        int m_ChildCount = m_allItemObj.transform.childCount;
        m_currID = id;
        AddItem(id, m_text, m_ChildCount);
    }

    void AddItem(int id,string m_text, int m_Count)
    {
        GameObject obj = Singleton<UIManager>.Instance.AddPrefabs(m_allItemObj.transform, "commonTexts", Vector3.one);
        obj.GetComponent<Text>().text = m_text;
        obj.name = m_Count.ToString();
        // Crumb 0 reloads the category list and crumb 1 reloads its class at page 1. Both then
        // trim the crumbs after the clicked one; crumb 1 keeps its class for the pager.
        obj.GetComponent<Button>().onClick.AddListener(() => {
            int m_Id = int.Parse(obj.name);
            if (m_Id == 0)
            {
                SystemEvt.StartCoroutineAction(ParentMatTexture(IUrl._instance.material_Type));
            }
            else if (m_Id == 1)
            {
                SystemEvt.StartCoroutineAction(MaterialList(IUrl._instance.material_Class + id + "&token=" + script.loginRegister.LoginSucces.tokens + "&curpage=1"));
            }
            OnDelInit(m_Id);
            if (m_Id == 1)
                m_currID = id;
        });

    }

    //删除
    void OnDelInit(int m_id)
    {
        int m_nextId = m_id + 1;
        int m_ChildCount = m_allItemObj.transform.childCount;
        // m_currID becomes the clicked crumb's index, so clicking crumb 0 sets it back to the top
        // level.
        m_currID = m_id;
        for (int i = m_nextId; i < m_ChildCount; i++)
        {
            // Destroy is deferred to the end of the frame, so the child count read before the loop
            // stays valid while every crumb after m_id is removed.
            Destroy(m_allItemObj.transform.GetChild(i).gameObject);
        }
    }
}
public class UILoftMaterialData : UIData
{
    /// <summary>
    /// Receives the chosen texture when an item inside a class is clicked.
    /// </summary>
    public RawImage img;

    public UILoftMaterialData(RawImage _img)
    {
        img = _img;
    }
}
