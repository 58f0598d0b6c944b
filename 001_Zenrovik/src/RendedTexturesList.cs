/*
 * Shows server-stored render images in UI lists and uploads new renders. LoadJson fetches an
 * order's image list, and CreateUI or NewCreateUI build one button per image before each image is
 * downloaded into the matching child. NewCreateUI also fills names, which NewRenderBigTex uses to
 * find the neighbours of the image shown large. For a new render, CreateUiItem first adds a
 * placeholder item. WriteTextureToServer's upload later turns that item into a button through Done
 * and shows the local render in it via a file cache. The shared currRendUiItemGo ties these steps
 * together, so CreateUiItem must run before an upload finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using BRAMENIA;
using LitJson;
using System.IO;
using System;


public class RendedTexturesList : Singleton<RendedTexturesList>
{
    /// <summary>
    /// Image URLs in order of first appearance, with duplicates skipped; only NewCreateUI adds to
    /// it, and nothing here removes entries.
    /// </summary>
    public List<string> names = new List<string>();
    /// <summary>
    /// Entry before currentName in names, or null when currentName is first; set by
    /// NewRenderBigTex.
    /// </summary>
    public string shangyiyeName;
    /// <summary>
    /// Entry after currentName in names, or null when currentName is last.
    /// </summary>
    public string xiayiyeName;
    public string currentName;
    public bool readedTextures;
    Transform _parent;
    Transform _newparent;
    Transform _xrparent;
    GameObject _bigTex;
    public string texUrl;
    /// <summary>
    /// Item for the render in progress, made by CreateUiItem; Done, its stop button and the upload
    /// coroutine all use it.
    /// </summary>
    public GameObject currRendUiItemGo;
    /// <summary>
    /// Latest image list from the server, kept so the button added in Done opens the album with it.
    /// </summary>
    JsonData imgJson;
    string renderCache;

    /// <summary>
    /// Grid under the top canvas, looked up on first use and cached; if Find fails, the lookup
    /// repeats on the next access.
    /// </summary>
    public Transform Parent
    {
        get
        {
            if (_parent == null)
            {
                _parent = CommonUtils.SetTopCanvas().Find("UIRenderAlbum/gridLayoutContent");
            }
            return _parent;
        }
        set { _parent = value; }
    }
    public Transform NewParent
    {
        get
        {
            if (_newparent == null)
            {
                _newparent = CommonUtils.SetTopCanvas().Find("UIRenderAlbumContent/xuanranPanel/n_bg(2)/n_bg(3)/n_bg(1)");
            }
            return _newparent;
        }
    }
    public Transform XRParent
    {
        get
        {
            if (_xrparent == null)
            {
                _xrparent = CommonUtils.SetCanvas().Find("UIComm/xuanran/xuanranPanel/scrollRect/gridLayoutContent");
            }
            return _xrparent;
        }
    }
    /// <summary>
    /// Large-view object, instantiated hidden on first use; Unity reports a destroyed instance as
    /// null, so it is then rebuilt.
    /// </summary>
    public GameObject BigTex
    {
        get
        {
            if (_bigTex == null)
            {
                _bigTex = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Rendering/bigTex"));
                _bigTex.SetActive(false);
            }
            return _bigTex;
        }
    }

    #region  上传和加载服务器渲染图片
    public void ReadServerTextures()
    {
    }

    /// <summary>
    /// 上传渲染图片到服务器
    /// </summary>
    /// <param name="tex"></param>
    public void WriteTextureToServer(string m_type, Texture2D tex, AnalyticGeometry2D.Point index = null)
    {
        
        SystemEvt.StartCoroutineAction(UpRenderTextureToIXVOVIK(m_type, tex, index));
    }
    /// <summary>
    /// Fetches the order's image list with the token and order id in the query, and builds the
    /// album through ReadFile only when the request has no error and the reply code is "200".
    /// </summary>
    public IEnumerator LoadJson()
    {
        UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.orderImageList + script.loginRegister.LoginSucces.tokens +
            "&oid=" + script.loginRegister.LoginSucces.OrderID);
		CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.downloadHandler.text);
            if (json["code"].ToString() == "200")
            {
                yield return ReadFile(json["data"]);
            }
        }
    }
    /// <summary>
    /// Creates all buttons first, then downloads each image in turn into the child at the same
    /// index, so Parent must start empty for textures to land on the right items; a failed download
    /// leaves that item's prefab texture.
    /// </summary>
    IEnumerator ReadFile(JsonData data)
    {
        int count = data.Count;
        yield return CreateUI(count, data);
        for (int i = 0; i < count; i++)
        {
            string url = data[i]["image"].ToString();

            UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
			CommonUtils.SendHead(www);
            yield return www.SendWebRequest();

            if (www.isDone && www.error == null)
            {
                Parent.transform.GetChild(i).GetComponent<RawImage>().texture = DownloadHandlerTexture.GetContent(www);
                www.Dispose();
            }

        }
        yield return true;
    }
    /// <summary>
    /// Sizes the grid for count cells, then adds one button per entry, named after its image URL.
    /// </summary>
    IEnumerator CreateUI(int count, JsonData m_jsonDta)
    {
        ShareFunction.SetGridContentLayoutValue(Parent.gameObject, count, 1);

        GameObject go = Resources.Load<GameObject>("Prefabs/Rendering/renderTex");
        Resources.UnloadUnusedAssets();
        for (int i = 0; i < count; i++)
        {
            GameObject temp = GameObject.Instantiate(go);
            temp.transform.SetParent(Parent);
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localScale = Vector3.one;
            temp.AddComponent<Button>();
            temp.name = m_jsonDta[i]["image"].ToString();
            var m_type = m_jsonDta[i]["type"].ToString();
            var m_id = m_jsonDta[i]["id"].ToString();
            var m_order_id = m_jsonDta[i]["oid"].ToString();
            Button btn = temp.GetComponent<Button>();
            temp.AddComponent<PointerEnterExit>();

            // The captured locals are declared inside the loop, so each button keeps its own type,
            // id and order id; type "0" opens the panoramaImg page in the browser, and any other
            // type opens the album panel with the whole list.
            btn.onClick.AddListener(() =>
            {
                texUrl = temp.name;
                if (m_type == "0")
                {
                    Application.OpenURL(string.Format(IUrl._instance.panoramaImg, m_id, m_order_id));
                }
                else
                {
                    CommInter.OnOpenTopPanelData(EnumList.PanelName.UIRenderAlbumContent, new UIRenderAlbumContentData(temp.name, count, m_jsonDta), UIManager.UITrasType.TopUI);
                }
            });
        }
        OnPos(count, Parent);
        yield return true;
    }
    /// <summary>
    /// Builds the same per-entry buttons as CreateUI but under any parent; their clicks open the
    /// large view in the RawImage under the item's fourth ancestor.
    /// </summary>
    public IEnumerator NewCreateUI(Transform parent, int count, JsonData m_jsonDta)
    {
        ShareFunction.SetGridContentLayoutValue(parent.gameObject, count, 1);
        GameObject go = Resources.Load<GameObject>("Prefabs/Rendering/renderTex");
        Resources.UnloadUnusedAssets();
        for (int i = 0; i < count; i++)
        {
            // Records every URL before any button exists, so names already holds the full order
            // when a click asks NewRenderBigTex for neighbours.
            if (!names.Contains(m_jsonDta[i]["image"].ToString()))
            {
                names.Add(m_jsonDta[i]["image"].ToString());
            }

        }
        for (int i = 0; i < count; i++)
        {
            GameObject temp = GameObject.Instantiate(go);
            temp.transform.SetParent(parent);
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localScale = Vector3.one;
            temp.AddComponent<Button>();
            temp.name = m_jsonDta[i]["image"].ToString();
            var m_type = m_jsonDta[i]["type"].ToString();
            var m_id = m_jsonDta[i]["id"].ToString();
            var m_order_id = m_jsonDta[i]["oid"].ToString();
            Button btn = temp.GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                SystemEvt.StartCoroutineAction(Singleton<RendedTexturesList>.Instance.NewRenderBigTex(temp.name, temp.transform.parent.parent.parent.parent.Find("RawImage")));

            });
        }

        RectTransform sizedeleta = parent.transform.GetComponent<RectTransform>();
        GridLayoutGroup card = parent.transform.GetComponent<GridLayoutGroup>();
        // Grid height is the cells plus the gaps between them: 3 cells of 200 with spacing 10
        // gives 3*200 + 2*10 = 620.
        sizedeleta.sizeDelta = new Vector2(sizedeleta.sizeDelta.x, card.cellSize.y * count + card.spacing.y * (count - 1));
        yield return true;

        // Downloads run one at a time after the buttons are laid out; each texture goes to the
        // child at the same index, and failures are only logged.
        for (int i = 0; i < count; i++)
        {
            string url = m_jsonDta[i]["image"].ToString();
            UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
			CommonUtils.SendHead(www);
            yield return www.SendWebRequest();

            if (www.isDone && www.error == null)
            {
                parent.transform.GetChild(i).GetComponent<RawImage>().texture = DownloadHandlerTexture.GetContent(www);
                www.Dispose();
            }
            else
            {
                Debug.LogError(www);
            }


        }
    }
    /// <summary>
    /// Sets the grid height from its GridLayoutGroup as m_count cells plus m_count - 1 gaps and
    /// keeps the width; zero items give a height of minus one spacing.
    /// </summary>
    void OnPos(int m_count, Transform grid)
    {
        RectTransform sizedeleta = grid.GetComponent<RectTransform>();
        GridLayoutGroup card = grid.GetComponent<GridLayoutGroup>();
        sizedeleta.sizeDelta = new Vector2(sizedeleta.sizeDelta.x, card.cellSize.y * m_count + card.spacing.y * (m_count - 1));
    }
    /// <summary>
    /// Opens the large view for objName and sets the neighbour names from names; for example, with
    /// names [a, b, c], b gives a and c, a gives null and b, and c gives b and null.
    /// </summary>
    public IEnumerator NewRenderBigTex(string objName, Transform parent)
    {
        currentName = objName;
        if (names.IndexOf(currentName) == 0)
        {
            if (names.Count == 1)
            {
                shangyiyeName = null;
                xiayiyeName = null;
                
            }
            else
            {
                shangyiyeName = null;
                xiayiyeName = names[1];
                
            }
        }
        else if (names.IndexOf(currentName) + 1 == names.Count)
        {
            xiayiyeName = null;
            shangyiyeName = names[names.Count - 2];
            
        }
        else
        {
            shangyiyeName = names[names.IndexOf(currentName) - 1];
            xiayiyeName = names[names.IndexOf(currentName) + 1];
        }
        // Placing it last among its siblings draws it above them.
        BigTex.SetActive(true);
        BigTex.GetComponent<RectTransform>().SetAsLastSibling();
        RectTransform _rectTransform = BigTex.transform.Find("RawImage").GetComponent<RectTransform>();
        using (UnityWebRequest unityWebRequest = UnityWebRequestTexture.GetTexture(objName))
        {
			CommonUtils.SendHead(unityWebRequest);
            yield return unityWebRequest.SendWebRequest();
            Texture2D _tex = null;
            if (unityWebRequest.error == null && unityWebRequest.isDone)
            {
                _tex = DownloadHandlerTexture.GetContent(unityWebRequest);
                _rectTransform.GetComponent<RawImage>().texture = _tex;
                float currentW = _tex.width;
                float currentH = _tex.height;
                float _minW = UnityEngine.Screen.width * 0.9f;
                float _minH = UnityEngine.Screen.height * 0.9f;
                float _w = 0;
                float _h = 0;

                // Fits the image within 90% of the screen while keeping its aspect: on 1920x1080
                // the limits are 1728x972, so 4000x2000 becomes 1728x864 and 1000x2000 becomes
                // 486x972, while images under both limits keep their size.
                if (currentW < _minW && currentH < _minH)
                {
                    _w = currentW;
                    _h = currentH;
                }
                else if (currentW >= _minW)
                {
                    _w = _minW;
                    _h = _w * (currentH / currentW);
                    if (_h > _minH)
                    {
                        _h = _minH;
                        _w = _h * (currentW / currentH);
                    }
                }
                else if (currentH >= _minH)
                {
                    _h = _minH;
                    _w = _h * (currentW / currentH);
                    if (_w > _minW)
                    {
                        _w = _minW;
                        _h = _w * (currentH / currentW);
                    }
                }
                float xOffset = (1 - _w / UnityEngine.Screen.width) / 2;
                float yOffset = (1 - _h / UnityEngine.Screen.height) / 2;
                // Moves the view under the given parent without keeping world position and sets
                // that parent's size to 1000 wide with the image's aspect, so 4000x2000 gives
                // 1000x500.
                BigTex.transform.SetParent(parent, false);
                BigTex.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000 * (currentH / currentW));

            }
            unityWebRequest.Dispose();
        }
    }
    public void CloseBigTexture()
    {
        BigTex.SetActive(false);
    }
    #endregion

    #region 新渲染方式
    /// <summary>
    /// Closes the render panel and puts a new item first in XRParent, named after the child count
    /// including itself; its stop button ends both render managers, removes the item and resizes
    /// the grid.
    /// </summary>
    public void CreateUiItem()
    {
        RenderSet.CloseRenderPanel();
        XuanRanPanel.MoveInitEnter();
        GameObject go = Resources.Load<GameObject>("Prefabs/Rendering/renderTex");
        Resources.UnloadUnusedAssets();
        currRendUiItemGo = GameObject.Instantiate(go);
        currRendUiItemGo.transform.SetParent(XRParent);
        currRendUiItemGo.transform.localPosition = Vector3.zero;
        currRendUiItemGo.transform.localScale = Vector3.one;
        currRendUiItemGo.name = (XRParent.childCount).ToString();
        currRendUiItemGo.transform.SetSiblingIndex(0);
        currRendUiItemGo.transform.Find("Image/StopRendBut").GetComponent<Button>().onClick.AddListener(() =>
        {
            //这里是停止渲染方法
            Singleton<BShotRenderManager>.Instance.StopRender();
            Singleton<RenderManager>.Instance.EndRend();
            currRendUiItemGo.transform.Find("Image").gameObject.SetActive(false);
            GameObject.Destroy(currRendUiItemGo);
            OnPos(XRParent.childCount, XRParent);
        });
    }
    IEnumerator UpRenderTextureToIXVOVIK( string m_type, Texture2D tex, AnalyticGeometry2D.Point index = null)
    {
        Texture2D randerTex = tex;
        // The image is sent as Base64 text of a JPG encoding, posted as a form field along with
        // the token, order id and the current RenderSetData settings.
        string path = System.Convert.ToBase64String(randerTex.EncodeToJPG());
        WWWForm form = new WWWForm();
        form.AddField("token", script.loginRegister.LoginSucces.tokens);
        form.AddField("oid", script.loginRegister.LoginSucces.OrderID);
        form.AddField("image", path);
        form.AddField("type", m_type);
        form.AddField("resolution", Singleton<RenderSetData>.Instance.Resolution);
        form.AddField("rotio", Singleton<RenderSetData>.Instance.Rotio);
        form.AddField("light", Singleton<RenderSetData>.Instance._Light);
        form.AddField("camera_params", Singleton<RenderSetData>.Instance.Camera_params);
        form.AddField("scene_id", Singleton<RenderSetData>.Instance.Scene_id);
        string roomName = "未命名";
        // The room field is sent only for a point found in CreateHouse.roomsInfos, as x_y, and
        // that room's name then replaces the default name.
        if (index != null)
        {
            if (CreateHouse.roomsInfos.ContainsKey(index))
            {
                form.AddField("room", index.x + "_" + index.y);
                roomName = CreateHouse.roomsInfos[index].roomName;
            }
        }
        form.AddField("name", roomName);
       
        using (UnityWebRequest www = UnityWebRequest.Post(IUrl._instance.renderImage, form))
        {
		    CommonUtils.SendHead(www);
            yield return www.SendWebRequest();
            if (www.isDone && www.error == null)
            {
                JsonData json = JsonMapper.ToObject(www.downloadHandler.text);
                // After a "200" reply the list is fetched again, and its first entry's image and
                // id go to Done.
                if (json["code"].ToString() == "200")
                {
                    using (UnityWebRequest www2 = UnityWebRequest.Get(IUrl._instance.orderImageList + script.loginRegister.LoginSucces.tokens +
                        "&oid=" + script.loginRegister.LoginSucces.OrderID))
                    {
				        CommonUtils.SendHead(www2);
                        yield return www2.SendWebRequest();
                        if (www2.error == null)
                        {
                            // 返回渲染图列表信息
                            JsonData json1 = JsonMapper.ToObject(www2.downloadHandler.text);
                            if (json1["code"].ToString() == "200")
                            {
                                imgJson = json1["data"];
                                Done(json1["data"][0]["image"].ToString(), json1["data"][0]["id"].ToString());
                            }
                        }
                    }
                    // 返回渲染出图成功的提示
                    CommonUtils.SetTips(true, json["show"].ToString());
                }
            }
        }
        // Runs whatever the upload result; the cache file name is the hash of the item name, which
        // Done changes to the image URL only on success.
        RawImage prefabTexture = currRendUiItemGo.GetComponent<RawImage>();
        string _name = currRendUiItemGo.name.GetHashCode().ToString();
        SystemEvt.StartCoroutineAction(SaveLoadRendTex(Singleton<BShotRenderManager>.Instance.renderTexture, prefabTexture, _name));
    }
    /// <summary>
    /// Hides the item's Image child, which holds the stop button, renames the item to the URL and
    /// makes it a button that opens the album with imgJson.
    /// </summary>
    void Done(string url, string id)
    {
        currRendUiItemGo.transform.Find("Image").gameObject.SetActive(false);
        currRendUiItemGo.name = url;
        Button btn = currRendUiItemGo.AddComponent<Button>();
        btn.onClick.AddListener(() =>
        {
            // btn.name is the object's name, so this is the URL set just above.
            CommInter.OnOpenTopPanelData(EnumList.PanelName.UIRenderAlbumContent, new UIRenderAlbumContentData(btn.name, imgJson.Count, imgJson), UIManager.UITrasType.TopUI);
        });
        OnPos(XRParent.childCount, XRParent);
    }
    /// <summary>
    /// Order matters: the file must be written before it is read, and DelAssets then deletes every
    /// file in the cache folder, not just this one.
    /// </summary>
    public IEnumerator SaveLoadRendTex(Texture texture, RawImage rawImage, string _name)
    {
        yield return SaveRenderTextureToPNG(texture, _name);
        yield return LoadImage(_name, rawImage);
        DelAssets();
    }
    /// <summary>
    /// Cache folder under persistentDataPath with a trailing slash, created on any access where it
    /// is missing.
    /// </summary>
    string RenderCache
    {
        get
        {
            renderCache = Application.persistentDataPath + "/RenderCache/";
            if (!Directory.Exists(Application.persistentDataPath + "/RenderCache/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/RenderCache/");
            }
            return renderCache;
        }
    }
    IEnumerator SaveRenderTextureToPNG(Texture inputTex, string name)
    {
        if (inputTex == null)
            yield break;
        // Blitting to a temporary ARGB32 render texture lets any source be read back, since
        // ReadPixels copies from the active render texture; the previously active one is restored
        // afterwards.
        RenderTexture temp = RenderTexture.GetTemporary(inputTex.width, inputTex.height,
            0, RenderTextureFormat.ARGB32);
        Graphics.Blit(inputTex, temp);
        RenderTexture oldActive = RenderTexture.active;
        RenderTexture.active = temp;
        Texture2D m_tex = new Texture2D(temp.width, temp.height, TextureFormat.ARGB32, false);
        m_tex.ReadPixels(new Rect(0, 0, temp.width, temp.height), 0, 0);
        byte[] pngShot = m_tex.EncodeToPNG();
        UnityEngine.Object.Destroy(m_tex);
        Stream fs = new FileInfo(RenderCache + name).OpenWrite();
        fs.Write(pngShot, 0, pngShot.Length);
        fs.Flush();
        fs.Close();
        fs.Dispose();
        RenderTexture.active = oldActive;
        RenderTexture.ReleaseTemporary(temp);
        yield return null;
    }
    public IEnumerator LoadImage(string name, RawImage rawImage)
    {
        string path = "file://" + RenderCache + name;
        WWW www = new WWW(path);
        yield return www;
        if (www.error == null && www.isDone)
        {
            rawImage.texture = www.texture;
        }
    }
    void DelAssets()
    {
        DirectoryInfo info = new DirectoryInfo(RenderCache);
        foreach (var a in info.GetFiles("*.*"))
        {
            a.Delete();
        }
    }
    #endregion



}
