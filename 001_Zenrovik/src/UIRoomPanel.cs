/*
 * Builds two lists from web replies. Room types come from the roomType URL as code/data JSON, with
 * one button per entry; clicking one copies its label to the dropdown caption and to the optional
 * Text passed in, and dispatches an OnRoomName message. Materials come from goods_by_cate with the
 * value 27 and page 1; their buttons are created and their images downloaded one at a time, and
 * each click copies the image into a tiling texture shown in the preview. Both grids are resized
 * to their row count once filled.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIRoomPanel : UIBase
{
    public Button m_returnBtn;
    public Button m_materialBtn;//材质按钮
    public GameObject m_materialObj;//材质面板
    public Transform m_roomTypeGrid;//房间类型Gird
    public Transform m_roomMaterialGrid;//房间材质Gird
    RectTransform m_roomRectTrans;
    UIRoomPanelData mMyData;
    Text m_nameText;//房间类型
    /// <summary>
    /// 初始化接收参数
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override bool Init(object data)
    {
        m_IsNull = true;
        mMyData = data as UIRoomPanelData;
        // m_nameText stays null when no UIRoomPanelData is given; the click handler checks it
        // before writing.
        m_nameText = mMyData != null ? mMyData.m_nameText : null;
        return true;
    }
    /// <summary>
    /// Start
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // Cached here because GetHouseTexture resizes it after loading, and that coroutine is
        // started two lines below.
        m_roomRectTrans = m_roomMaterialGrid.GetComponent<RectTransform>();
        StartCoroutine(BuildTypeBtn(m_roomTypeGrid));//生成楼盘户型类型按钮
        SystemEvt.StartCoroutineAction(GetHouseTexture(m_roomMaterialGrid));//房间材质列表
        m_returnBtn.onClick.AddListener(OnReturn);//返回
        m_materialBtn.onClick.AddListener(OnMaterial);//材质
    }
    void OnMaterial()
    {
        m_materialObj.SetActive(true);

    }
    void OnReturn()
    {
        m_materialObj.SetActive(false);
    }
    /// <summary>
    /// 生成楼盘户型类型的按钮列表
    /// </summary>
    IEnumerator BuildTypeBtn(Transform trans_parent)
    {
        WWW www = new WWW(IUrl._instance.roomType);
        yield return www;

        // num stays 0 when the request fails, so the grid is then sized for no buttons.
        int num = 0;
        if (www.isDone && www.error == null)
        {
            JsonData datastrs = JsonMapper.ToObject(www.text);
            www.Dispose();//释放内存
            // A reply whose code is not "200" ends the coroutine before the grid is sized.
            if (datastrs["code"].ToString() != "200")
            {
                yield break;
            }

            JsonData data = datastrs["data"];
             num = data.Count;
            for (int i = 0; i < num; i++)
            {
                GameObject btn = Singleton<UIManager>.Instance.AddPrefabs(trans_parent.transform, "floor_type_btn", Vector3.one);

                string name = data[i]["name"].ToString();
                string shortname = data[i]["id"].ToString();
                btn.transform.Find("Text").GetComponent<Text>().text = name;
                btn.name = name + "_" + shortname;

                // btn is declared inside the loop, so each delegate keeps its own button and reads
                // that button's label when clicked.
                btn.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    string text = btn.transform.Find("Text").GetComponent<Text>().text;
                    transform.Find("m_bg/dropDown/setText").GetComponent<Text>().text = text;
                    if (m_nameText) { m_nameText.text = text; }
                    var e = new MessageDef.OnRoomName()
                    {
                        arg_name = text
                    };
                    MessageInterface<MessageDef.OnRoomName>.Dispatch(e);
                });
            }
        }
        CommonUtils.GridToSizeData(trans_parent, num);

    }
    /// <summary>
    /// 获取房间类类的贴图
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetHouseTexture(Transform trans_parent)
    {
        // A live parent costs one frame of waiting first; a destroyed one goes straight to the
        // request.
        if (trans_parent) { yield return null; }

        WWW www = new WWW(IUrl._instance.goods_by_cate + 27 + "&curpage=1");

        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData data = JsonMapper.ToObject(www.text)["data"];
            // The last key of data is page_count, so the items are one fewer than its count; the row
            // count below uses the same number.
            int dataCount = data.Count - 1;
            // Sizing waits until every button is built and every image request has finished.
            yield return BuildBtn(dataCount, data, trans_parent);
            if (trans_parent != null)
            {
                GridLayoutGroup gridLayoutGroup = trans_parent.gameObject.GetComponent<GridLayoutGroup>();
                // Rows are dataCount divided by constraintCount, rounded up: 7 items in 3 columns
                // give 7 % 3 = 1, so 7 / 3 + 1 = 3 rows, while 6 items give 2. With cell height
                // 100 and spacing 10, 3 rows make 3*100 + 2*10 = 320.
                int i = dataCount % gridLayoutGroup.constraintCount;
                if (i != 0)
                {
                    i = dataCount / gridLayoutGroup.constraintCount + 1;
                }
                else
                {
                    i = dataCount / gridLayoutGroup.constraintCount;
                }
                float hegiht = i * gridLayoutGroup.cellSize.y + (i - 1) * gridLayoutGroup.spacing.y;
                m_roomRectTrans.sizeDelta = new Vector2(m_roomRectTrans.sizeDelta.x, hegiht);
            }


        }
        www.Dispose();//释放内存

    }

    /// <summary>
    /// 生成地面类别下的贴图样式
    /// </summary>
    /// <param name="num"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    IEnumerator BuildBtn(int num, JsonData data, Transform trans_parent)
    {
        // Each button's index becomes its name and, because buttons are appended in order, also
        // its child index, which SetFloorTexture relies on; this holds only while the grid starts
        // empty.
        for (int i = 0; i < num; i++)
        {
            // Stops building once the parent has been destroyed.
            if (!trans_parent) { yield break; }
            GameObject btn = Singleton<UIManager>.Instance.AddPrefabs(trans_parent, "floor_type_btn", Vector3.one);
            btn.name = i.ToString();
            if (data[i]["img"] != null)
            {
                string url = data[i]["img"].ToString();
                yield return DownTexture(url, i, trans_parent);
            }
            // Yields one frame between items.
            yield return true;
        }
    }
    /// <summary>
    /// 下载贴图
    /// </summary>
    /// <param name="url"></param>
    /// <param name="i"></param>
    /// <param name="trans_parent"></param>
    /// <returns></returns>
    IEnumerator DownTexture(string url, int i, Transform trans_parent)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.isDone && www.error == null)
        {
            SetFloorTexture(trans_parent, i, www.texture);
        }

        www.Dispose();
    }
    /// <summary>
    /// 设置墙体类别下的贴图
    /// </summary>
    /// <param name="m_trans"></param>
    /// <param name="i"></param>
    void SetFloorTexture(Transform m_trans, int i, Texture2D tex)
    {
        if (!m_trans) { return; }

        GameObject obj = m_trans.GetChild(i).gameObject;
        obj.GetComponent<RawImage>().texture = tex;
        // The click listener is added only after a successful download, so a button whose image
        // failed does nothing when clicked.
        obj.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            FloorNewTexture(obj);
        });
    }

    /// <summary>
    /// 屏幕预览最上层的new贴图 
    /// </summary>
    void FloorNewTexture(GameObject obj)
    {
        //克隆新的纹理
        Texture2D m_tex2d = obj.GetComponent<RawImage>().texture as Texture2D;
        // The copy gets mipmaps, repeat wrapping and bilinear filtering so it can tile; GetPixels
        // needs a readable source, which a texture from WWW is, and Apply uploads the copied
        // pixels.
        Texture2D tex = new Texture2D(m_tex2d.width, m_tex2d.height, TextureFormat.RGB24, true);
        tex.wrapMode = TextureWrapMode.Repeat;
        tex.filterMode = FilterMode.Bilinear;
        tex.anisoLevel = 12;
        //拷贝像素缓存
        Color[] color1 = m_tex2d.GetPixels(0, 0, m_tex2d.width, m_tex2d.height);
        tex.SetPixels(color1);
        tex.Apply();
        transform.Find("m_bg/setTexture/set").GetComponent<RawImage>().texture = tex;
    }
}

/// <summary>
/// Passes the Text that room-type clicks should also update.
/// </summary>
public class UIRoomPanelData : UIData
{
    public Text m_nameText;
    public UIRoomPanelData(Text _nameText)
    {
        this.m_nameText = _nameText;
    }
}
