/*
 * Shows one album entry large beside a strip of thumbnails, leaving the loading of both to
 * coroutines on the RendedTexturesList singleton. Its currentName, names, shangyiyeName and
 * xiayiyeName fields hold the album state these handlers read. Init starts the thumbnail build
 * under parent and the large render into xuanranPanel/RawImage. The buttons wired in Start export
 * the large image as PNG, step to shangyiyeName or xiayiyeName, or delete the current image, which
 * calls the delete endpoint and then rebuilds everything from a freshly fetched image list.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIRenderAlbumContent : UIBase
{
    /// <summary>
    /// Holds the thumbnail children; Del destroys all of them before the list is rebuilt, and
    /// ReadPixel takes its size from the first one.
    /// </summary>
    public Transform parent;
    public Button returnBut;
    public Button downbtn;
    public Button xiayige;
    public Button shangyige;
    public Button del;
    Transform parentTran;
    Vector2 resolution = new Vector2(1600, 900);
    /// <summary>
    /// When data is not a UIRenderAlbumContentData nothing is loaded, yet true is still returned.
    /// The two coroutines are started back to back and are not ordered against each other.
    /// </summary>
    public override bool Init(object data)
    {
        UIRenderAlbumContentData _data = data as UIRenderAlbumContentData;
        if (null != _data)
        {
           
            SystemEvt.StartCoroutineAction(Singleton<RendedTexturesList>.Instance.NewCreateUI(parent,_data.count ,_data.jsondata));
            SystemEvt.StartCoroutineAction(Singleton<RendedTexturesList>.Instance.NewRenderBigTex(_data.name, transform.Find("xuanranPanel/RawImage")));
        }
        return true;
    }
    protected override void Start()
    {
        base.Start();
        downbtn.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SystemEvt.StartCoroutineAction(WaitTakeSequenceScreenShot());
        });
        mCloseBtn.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Singleton<RendedTexturesList>.Instance.CloseBigTexture();
        });
        del.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SystemEvt.StartCoroutineAction(Del());
        });
        shangyige.onClick.AddListener(delegate ()
        {
            // With no name set on the singleton the button does nothing; otherwise that entry is
            // rendered into the same large view.
            if (Singleton<RendedTexturesList>.Instance.shangyiyeName != null)
            {

                SystemEvt.StartCoroutineAction(Singleton<RendedTexturesList>.Instance.NewRenderBigTex(Singleton<RendedTexturesList>.Instance.shangyiyeName, transform.Find("xuanranPanel/RawImage")));
            }
        });
        xiayige.onClick.AddListener(delegate ()
        {
            if (Singleton<RendedTexturesList>.Instance.xiayiyeName != null)
            {

                SystemEvt.StartCoroutineAction(Singleton<RendedTexturesList>.Instance.NewRenderBigTex(Singleton<RendedTexturesList>.Instance.xiayiyeName, transform.Find("xuanranPanel/RawImage")));
            }
        });
    }
    public override void Close()
    {
        base.Close();
        CommInter.OnCloseWindow(EnumList.PanelName.UIRenderAlbum, true);
        CommInter.OnOpenTopPanel(EnumList.PanelName.UIRenderAlbum, UIManager.UITrasType.TopUI);
    }
    /// <summary>
    /// The PNG is written synchronously once the user picks a path; the trailing yield only makes
    /// this an iterator that can be handed to StartCoroutineAction. The texture on the RawImage two
    /// levels below xuanranPanel/RawImage has to be a Texture2D, because the cast gives null for
    /// anything else.
    /// </summary>
    public IEnumerator WaitTakeSequenceScreenShot()
    { 
        
        // The PNG bytes come from the large preview, and they are encoded before the dialog
        // opens.
        byte[] bytes = ((transform.Find("xuanranPanel/RawImage").GetChild(0).GetChild(0).GetComponent<RawImage>().texture as Texture2D).EncodeToPNG());
        SFB.ExtensionFilter[] extensionList = new[]
        {

            new SFB.ExtensionFilter("", "png"),
          
        };
        string savePath = SFB.StandaloneFileBrowser.SaveFilePanel("导出图片", "", "", extensionList);
        
        if (!string.IsNullOrEmpty(savePath))//只有在成功读取和输入的路径不为空的时候才执行
        {
            File.WriteAllBytes(savePath, bytes);
         
            CommonUtils.SetTips(true, "导出成功", false);
         
        }
        yield return new WaitForEndOfFrame();
      
    }
    /// <summary>
    /// Waits for the end of the frame, creates an RGBA32 texture as large as the first thumbnail's
    /// texture, encodes it as JPG and writes it to the path chosen in the dialog, if any.
    /// </summary>
    IEnumerator ReadPixel()
    {

       
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D(parent.GetChild(0).GetComponent<RawImage>().texture.width, parent.GetChild(0).GetComponent<RawImage>().texture.height, TextureFormat.RGBA32, false);
        tex.Apply();
    
        byte[] bytes = tex.EncodeToJPG();
      //弹出保存文件夹，获取保存路径
        SFB.ExtensionFilter[] extensionList = new[]
        {

            new SFB.ExtensionFilter("", "png"),
            new SFB.ExtensionFilter("", "jpg"),
            new SFB.ExtensionFilter("", "jpeg"),
        };
        string savePath = SFB.StandaloneFileBrowser.SaveFilePanel("保存渲染图", "", "", extensionList);
        if (!(savePath == null || savePath.Length == 0))//只有在成功读取和输入的路径不为空的时候才执行
        {
            File.WriteAllBytes(savePath, bytes);
        }
        
    }

    /// <summary>
    /// Runs two requests in sequence: the delete for currentName, and only after it succeeds, the
    /// order image list. Nothing changes locally unless the list reply has code "200"; then
    /// currentName leaves names and the UI is rebuilt from the fresh list.
    /// </summary>
    public IEnumerator Del()
    {
        UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.delImage + "&image="+ Singleton<RendedTexturesList>.Instance.currentName+"&token="+script.loginRegister.LoginSucces.tokens);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        // A finished request with no error counts as success; otherwise the coroutine ends here.
        if (www.isDone && www.error == null)
        {
            Debug.LogError(www.downloadHandler.text);
            UnityWebRequest www2 = UnityWebRequest.Get(IUrl._instance.orderImageList + script.loginRegister.LoginSucces.tokens + "&oid=" + script.loginRegister.LoginSucces.OrderID);
            CommonUtils.SendHead(www2);
            yield return www2.SendWebRequest();
            if (www2.isDone && www2.error == null)
            {
                JsonData datastrs = JsonMapper.ToObject(www2.downloadHandler.text);
                if (datastrs["code"].ToString() == "200")
                {
                    Debug.LogError(www.downloadHandler.text);
              
                    Singleton<RendedTexturesList>.Instance.names.Remove(Singleton<RendedTexturesList>.Instance.currentName);
               
                    // The count is read once because Destroy defers removal to the end of the
                    // frame, so every child keeps its index while the loop runs; with 5
                    // thumbnails, indices 0 to 4 are all destroyed.
                    int count = parent.childCount;
                    for (int i = 0; i < count; i++)
                    {
                        Destroy(parent.GetChild(i).gameObject);
                    }
            
                    RawImage texs = transform.Find("xuanranPanel/RawImage").GetChild(0).GetChild(0).GetComponent<RawImage>();
                    Texture tex = null;
                    texs.texture = null;
                    Destroy(tex);
                    SystemEvt.StartCoroutineAction(Singleton<RendedTexturesList>.Instance.NewCreateUI(parent, datastrs["data"].Count, datastrs["data"]));
                    // shangyiyeName is tried first and xiayiyeName only when it is null; if both
                    // are null the large view stays empty.
                    if (Singleton<RendedTexturesList>.Instance.shangyiyeName!=null)
                    {

                        SystemEvt.StartCoroutineAction(Singleton<RendedTexturesList>.Instance.NewRenderBigTex(Singleton<RendedTexturesList>.Instance.shangyiyeName, transform.Find("xuanranPanel/RawImage")));
                    }
                    else
                        if (Singleton<RendedTexturesList>.Instance.xiayiyeName != null)
                    {

                        SystemEvt.StartCoroutineAction(Singleton<RendedTexturesList>.Instance.NewRenderBigTex(Singleton<RendedTexturesList>.Instance.xiayiyeName, transform.Find("xuanranPanel/RawImage")));

                    }
                }
            }
            www2.Dispose();
            www.Dispose();
        }
       
    }
}
/// <summary>
/// Carries the entry to show large (name) and the thumbnail list (count, jsondata) that Init hands
/// to the singleton.
/// </summary>
public class UIRenderAlbumContentData : UIData
{
    public string name;
    public int count;
    public JsonData jsondata;
    public UIRenderAlbumContentData(string _name, int _count, JsonData _jsondata)
    {
        count = _count;
        name = _name;
        jsondata = _jsondata;
    }
}
