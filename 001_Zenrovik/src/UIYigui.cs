/*
 * Shows the custom cabinet catalogue panel: left category buttons, a scrolling goods list, two
 * filter dropdowns, undo and redo, and drawing export. Start picks the category buttons from
 * EnumList.payProject and the menu content from Define.defType, stores the wrap list, dropdowns
 * and page item in static fields of DingZhi_UIControl, and asks DownYiGuiGoods to read the data
 * for the current type. For each visible slot the wrap list calls OnInitialize, which reads
 * DingZhi_UIControl.jsonData and starts coroutines that download the slot's header image and build
 * one entry per image in its drop list. Changing category closes and reopens this window with a
 * new Define.defType, and Init records whether the panel came from the model library so OnClose
 * can reopen it.
 */
using LitJson;
using script;
using script.Data;
using System.Collections;
using TriLibCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
public class UIYiGUI : UIBase
{
    #region 变量

    public GameObject menu;
    public Button closeBtn;
    public UIWrapContent m_wrapCotent;
    public InputField m_input;
    public Button searchBtn;

    public Button leftOne;
    public Button leftTwo;
    public Button leftThree;
    public Button chexiaoBtn;
    public Button huifuBtn;
    public Button daochuTuZhi;
    //menu
    public Transform pageItem;
    public Dropdown sanji1;
    public Dropdown sanji2;
    public GameObject yiChu;
    public GameObject zuHe;
    public GameObject banJian;

    private GameObject go;
    private JsonData data;

    private bool _isModel;
    private PageItem itemPage;

    private Transform IsOn2D;
    private Transform IsOn3D;
    private Transform IsOnMY;
    #endregion

    #region 初始化
    /// <summary>
    /// Data that is not a UIYinZ leaves _isModel at its previous value.
    /// </summary>
    public override bool Init(object data)
    {
        UIYinZ yinZ = data as UIYinZ;
        if (yinZ != null)
        {
            _isModel = yinZ.isModel;
        }
        return true;
    }

    void CheckIsOn()
    {
        // All three markers are hidden before one is shown, so Top view ends with none visible.
        IsOn2D.gameObject.SetActive(false);
        IsOn3D.gameObject.SetActive(false);
        IsOnMY.gameObject.SetActive(false);
        switch (EnumList.viewMode)
        {
            case EnumList.ViewType.TwoD:
                IsOn2D.gameObject.SetActive(true);
                break;
            case EnumList.ViewType.ThreeD:
                IsOn3D.gameObject.SetActive(true);
                break;
            case EnumList.ViewType.Free:
                IsOnMY.gameObject.SetActive(true);
                break;
            case EnumList.ViewType.Top:
                break;
        }
    }

    protected override void Start()
    {
        base.Start();
        var ViewTransform = transform.Find("DingZhi_UI/YiguiTool/ViewMode");
        IsOn2D = ViewTransform.Find("2D/isOn");
        IsOn3D = ViewTransform.Find("3D/isOn");
        IsOnMY = ViewTransform.Find("MY/isOn");

        // The coroutine handed to StopCorouttineAction is built with the YiGui type and the id
        // stored on DingZhi_UIControl.
        SystemEvt.StopCorouttineAction(DingZhi_UIControl.LoadTexture(Define.DefaultType.YiGui, DingZhi_UIControl.id, true));

        daochuTuZhi.onClick.AddListener(OnClickExportDrawings);
        chexiaoBtn.onClick.AddListener(()=> {
            CommandEvent.InvokeRevokeEvnet();
            // Undo and redo call CheckIsOn afterwards to set the view markers again from
            // EnumList.viewMode.
            CheckIsOn();
        });
        huifuBtn.onClick.AddListener(()=> {
            CommandEvent.InvokeRecoveryEvnet();
            CheckIsOn();
        });
        // The two projects map buttons differently: for wardrobes leftThree opens boards and
        // leftTwo opens combinations, for kitchens leftTwo opens boards and leftThree opens
        // combinations; with any other payProject the left buttons get no listener.
        if (EnumList.payProject == EnumList.PayProjec.YiGui)
        {
            leftOne.onClick.AddListener(() =>
            {
                OpenYigui(Define.DefaultType.YiGui, 1);
            });
            leftThree.onClick.AddListener(() =>
            {
                OpenYigui(Define.DefaultType.YiGuiBanJian, 2);
            });
            leftTwo.onClick.AddListener(() =>
            {
                OpenYigui(Define.DefaultType.ZuHe, 3);
            });
        }
        else if (EnumList.payProject == EnumList.PayProjec.ChuGui)
        {
            leftOne.onClick.AddListener(() =>
            {
                OpenYigui(Define.DefaultType.ChuGui, 1);
            });
            leftTwo.onClick.AddListener(() =>
            {
                OpenYigui(Define.DefaultType.ChuGuiBanJian, 2);
            });
            leftThree.onClick.AddListener(() =>
            {
                OpenYigui(Define.DefaultType.ChuGuiZuHe, 3);
            });
        }

        searchBtn.onClick.AddListener(OnSearch);
        // The item prefab is kept inactive as the wrap list's template; OnInitialize activates
        // each item it fills.
        go = Singleton<UIManager>.Instance.AddPrefabs(transform, "yigui_goodbtn", Vector3.zero);
        go.SetActive(false);
        m_wrapCotent.goItemPrefab = go;
        m_wrapCotent.onInitializeItem = OnInitialize;
        closeBtn.onClick.AddListener(OnClose);
        Transform item = pageItem.transform;
        DingZhi_UIControl.yigui_PageItem = Singleton<UIManager>.Instance.AddPrefabs(item, "pageItem", Vector3.zero);
        // Both the wardrobe and kitchen version of a category share one menu object; any other
        // defType keeps the menu content set before.
        switch (Define.defType)
        {
            case Define.DefaultType.YiGui:
            case Define.DefaultType.ChuGui:    
                DingZhi_UIControl.yigui_menu_content = yiChu;
                break;
            case Define.DefaultType.ZuHe:
            case Define.DefaultType.ChuGuiZuHe:
                DingZhi_UIControl.yigui_menu_content = zuHe;
                break;
            case Define.DefaultType.YiGuiBanJian:
            case Define.DefaultType.ChuGuiBanJian:
                DingZhi_UIControl.yigui_menu_content = banJian;
                break;
        }
        DingZhi_UIControl.WrapCotent = m_wrapCotent;
        DingZhi_UIControl.sanji_t1 = sanji1;
        DingZhi_UIControl.sanji_t2 = sanji2;
        // Both dropdowns are emptied before their listeners and the data load are set up.
        sanji1.options.Clear();
        sanji2.options.Clear();
        sanji1.onValueChanged.AddListener(value =>
        {
            // The second argument tells OnDropDown which dropdown changed, 1 for sanji1 and 2 for
            // sanji2.
            DingZhi_UIControl.OnDropDown(value, 1);
        });
        sanji2.onValueChanged.AddListener(value =>
        {
            DingZhi_UIControl.OnDropDown(value, 2);
        });
        // The data is loaded last, after the wrap list, dropdowns and menu content have been
        // stored on DingZhi_UIControl.
        DownYiGuiGoods.ReadJosnFile(Define.defType);
        itemPage = DingZhi_UIControl.yigui_PageItem.GetComponent<PageItem>();
    }
    #endregion

    private void OnClickExportDrawings()
    {
        UICeramicTilePlansData data = new UICeramicTilePlansData(TuZhi.CreatTopCADPic());
        CommInter.OnOpenWindow(EnumList.PanelName.UITuZhi, data, true);
    }

    /// <summary>
    /// 根据 id调取相应的接口数据
    /// </summary>
    /// <param name="type"></param>
    /// <param name="biaozhi"></param>
    public void OpenYigui(Define.DefaultType type, int biaozhi)
    {
        // The flag is cleared before reopening, so later clicks do nothing until other code sets
        // it back; this method never does.
        if (!DownYiGuiGoods.canClick)
        {
            return;
        }
        DownYiGuiGoods.canClick = false;
        CommInter.OnCloseWindow(EnumList.PanelName.UIYiGUI,true);
        // defType is changed between close and open, so the reopened window's Start reads the new
        // category.
        Define.defType = type;
        CommInter.OnOpenWindow(EnumList.PanelName.UIYiGUI,null,true);

        var obj = GameObject.Find("UIYiGUI");
        UIYiGUI ui = obj.GetComponent<UIYiGUI>();
    }

    /// <summary>
    /// 搜索键按下事件
    /// </summary>
    void OnSearch()
    {

    }

    /// <summary>
    /// 关闭菜单
    /// </summary>
    void OnClose()
    {
        SelecteUtil.UnSelecteAll();
        // Editing is reset to none and payProject to NONE, so the next open starts with no project
        // chosen.
        MessageInterface<MessageDef.OnEditeDefine>.Dispatch(new MessageDef.OnEditeDefine() { arg_type = Define.DefaultType.none });
        EnumList.payProject = EnumList.PayProjec.NONE;
        DingZhi_UIControl.OnDestroyDingzhiObj();
        DingZhi_UIControl.OpenUI();
        MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull() { arg_ison = false });
        CommInter.OnCloseWindow(EnumList.PanelName.UIYiGUI,true);
        Message_Deal.IsTagType(false, EnumList.m_mainState);
        // Only a panel opened from the model library reopens it, as a modelLibrary slider panel
        // with the arguments 10 and 1 under the main panel.
        if (_isModel)
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UICommSliderPanel, new UICommSliderPanelData(EnumList.CommIngType.modelLibrary, 10, 1, null), true, Object.FindObjectOfType<UIMain>().panelTrans, UIManager.UITrasType.DefUI);
        }
    }

    /// <summary>
    /// 初始化预制体
    /// </summary>
    /// <param name="go"></param>
    /// <param name="dataIndex"></param>
    private void OnInitialize(GameObject go, int dataIndex)
    {
        go.SetActive(true);
        int i = dataIndex;
        // The whole data array is read from the shared static field each time, and dataIndex must
        // be a valid index into it.
        data = DingZhi_UIControl.jsonData;
        string id = data[i]["guid"].ToString();
        string name = data[i]["name"].ToString();
        string url = null;
        // An entry without img stops here, after the item is shown but before its name, text and
        // lists are set.
        if (data[i]["img"] == null)
        {
            return;
        }
        else
        {
           url = data[i]["img"].ToString();
        }

        // Each field holds comma-separated values, and the first of each names the item itself;
        // for guid "a,b" and img "u1,u2" the item is named "a", its header loads from u1, and two
        // entries are built.
        string[] ids = id.Split(',');
        string[] names = name.Split(',');
        string[] urls = url.Split(',');
        go.name = ids[0];
        if (!go.GetComponent<DownDIYBtn>())
            go.AddComponent<DownDIYBtn>();
        Text text1 = go.transform.Find("Text").GetComponent<Text>();
        text1.text = names[0];
        SystemEvt.StartCoroutineAction(Fun(urls, i, ids, names, go));
        //获取容器
        Transform parent = go.transform.Find("goodDrop");
        Transform oldContent = parent.Find("Viewport/Content");
        // Items are reused when the list scrolls, so entries of earlier goods are destroyed from
        // the last index down before new ones are added.
        for (int c = oldContent.childCount - 1; c >= 0; c--)
        {
            Object.Destroy(oldContent.GetChild(c).gameObject);
        }

        //给容器添加图片
        SystemEvt.StartCoroutineAction(CreateGoodsList(go, parent, ids, names, urls));
    }

    static IEnumerator Fun(string[] imageUrls, int k, string[] imgIDS, string[] imgNames, GameObject m_go)
    {
        // Only the first URL is used for the item's own header image.
        var imgWWW = UnityWebRequestTexture.GetTexture(imageUrls[0]);
        yield return imgWWW.SendWebRequest();
        if (imgWWW.isDone && imgWWW.error == null)
        {
            Texture2D tex = DownloadHandlerTexture.GetContent(imgWWW);
            // The sprite covers the whole texture with its pivot at the bottom left.
            Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            // The item can be destroyed or reused for other goods while the download runs, so it is
            // checked before use.
            if (m_go && m_go.name == imgIDS[0])
            {
                m_go.transform.Find("image").GetComponent<Image>().sprite = sp;
            }
        }
    }

    /// <summary>
    /// 循环创建图片展示物
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="url"></param>
    /// <returns></returns>
    static IEnumerator CreateGoodsList(GameObject child, Transform parent, string[] id, string[] name, string[] url)
    {
        Transform parent1 = parent.Find("Viewport/Content");
        //异步
        for (int i = 0; i < url.Length; i++)
        {
            string src = url[i]; ;//图片路径
            string bh = id[i];//商品id
            string s = name[i];
            // Each entry downloads in its own coroutine, so entries can finish in any order.
            SystemEvt.StartCoroutineAction(LoadGoodList(child, parent1, i, src, bh, s));
        }
        yield return true;
    }

    /// <summary>
    /// 加载预制体
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="i"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    static IEnumerator LoadGoodList(GameObject childs, Transform parent, int i, string src, string id, string name)
    {
        GameObject m_obj = Singleton<UIManager>.Instance.AddPrefabs(parent, "yiguiRight", Vector3.zero);
        m_obj.transform.localPosition = Vector3.zero;
        m_obj.transform.localScale = Vector3.one;
        m_obj.GetComponent<Button>().transition = Selectable.Transition.ColorTint;
        // Content height is set from this entry's index: for three urls the entries set 60, 115
        // and 170, so the last entry to run decides the height.
        parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 5 + 55 * (i + 1));

        var www1 = UnityWebRequestTexture.GetTexture(src);
        yield return www1.SendWebRequest();
        if (www1.isDone && www1.error == null)
        {
            Texture2D tex = DownloadHandlerTexture.GetContent(www1);
            Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            // The entry can be destroyed while its image downloads, when OnInitialize clears the
            // list for reused goods, so it is checked before use.
            if (m_obj)
            {
                if (!m_obj.GetComponent<YiGui_GoodDrop>())
                    m_obj.AddComponent<YiGui_GoodDrop>();
                YiGui_GoodDrop item = m_obj.GetComponent<YiGui_GoodDrop>();
                m_obj.GetComponent<Image>().sprite = sp;
                m_obj.name = id;
                item.id = id;
                item.sp = sp;
                // The drop entry keeps its own id, sprite and name along with the parent item's
                // header Image, Text and GameObject.
                item.img = childs.transform.Find("image").GetComponent<Image>();
                item.obj = childs;
                item.m_name = name;
                item.txt = childs.transform.Find("Text").GetComponent<Text>();
            }
        }
    }
}
