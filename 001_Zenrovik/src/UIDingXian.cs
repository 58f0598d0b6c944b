/*
 * Runs the dialog for one of two wall-board modes, 顶线 or 脚线, chosen by the UIXianData passed to
 * Init. Start loads the material and style thumbnails. It sets the labels and the starting style
 * id from CommData according to the mode. It also subscribes to OnTaimainData messages, which
 * replace the style id. The material and style buttons open picker windows that write back into
 * the thumbnail images. Confirm starts the matching BoardBlockGen coroutine with the material
 * thumbnail's texture, then closes through OnCancel. OnDestroy removes the message subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using script.loginRegister;

public class UIXianData : UIData
{
    public delegate void OnCancelBtn();
    public UIXianData(EnumList.IsXian isXian, OnCancelBtn _onCancel)
    {
        m_isXian = isXian;
        OnCancel = _onCancel;
    }
    public OnCancelBtn OnCancel { get; private set; }
    public EnumList.IsXian m_isXian;
}

/// <summary>
/// 设计-护墙板：顶线跟脚线的设置
/// </summary>
public class UIDingXian : UIBase
{
    #region 各类查询
    public Text m_text;//弹出顶线或者脚线
    public Text m_topText;//弹出顶线或者脚线
    public Button moreBtn;//更多按钮
    public Button packUpBtn;//收起按钮
    public Button closeBtn;//关闭按钮
    public Button sureBtn;//确认按钮
    public Button cancelBtn;//取消按钮
    public GameObject mCanshuObj;
    public RectTransform m_bg;//背景
    public InputField[] m_input;//参数
    public Toggle toggBtn;//是否天花线
    public Toggle toggBtn2;//是否地脚线
    private UIXianData mMyData;
    private EnumList.IsXian m_xian;
    #endregion
    public Button materialBtn;//原材按钮
    public Button styleBtn;//款式按钮
    private RawImage materialImg;//原材
    private RawImage styleImg;//款式
    private Texture2D texture2d;//贴图
    private string m_dingxianID;
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override bool Init(object data)
    {
        mMyData = data as UIXianData;
        // data must be a UIXianData; any other value leaves mMyData null and this line throws.
        m_xian = mMyData.m_isXian;
        return true;
    }
    /// <summary>
    /// 首帧
    /// </summary>
    protected override void Start()
    {
        base.Start();
        //款式设置
        materialImg = materialBtn.transform.Find("Image").GetComponent<RawImage>();
        styleImg = styleBtn.transform.Find("Image").GetComponent<RawImage>();
        OnData();
        packUpBtn.onClick.AddListener(OnPackUp);//收起按钮
        moreBtn.onClick.AddListener(OnMore);//更多按钮
        closeBtn.onClick.AddListener(OnCancel);//关闭设置
        sureBtn.onClick.AddListener(OnSure);//确认设置
        cancelBtn.onClick.AddListener(OnCancel);//取消设置
        for (int i = 0; i < m_input.Length; i++)
        {
            m_input[i].onEndEdit.AddListener((string str) =>
            {
            });
        }
        materialBtn.onClick.AddListener(OnMaterial);//原材设置
        styleBtn.onClick.AddListener(OnStyle);//款式设置
        // The handler is on a static delegate, so it must be removed in OnDestroy. Otherwise the
        // message source keeps calling into a destroyed panel.
        MessageInterface<MessageDef.OnTaimainData>.msgHandler += OnDianxian;
    }
    /// <summary>
    /// 接收调用
    /// </summary>
    /// <param name="arg"></param>
    private void OnDianxian(MessageDef.OnTaimainData arg)
    {
        // Only messages tagged dingxian change the stored id, in either mode.
        if (arg.arg_type == AttrType.dingxian)
        {
            m_dingxianID = arg.arg_id;
        }
    }
    /// <summary>
    /// 获取数据
    /// </summary>
    private void OnData()
    {
        //原材获取
        FunctionInterFace.LoadMapImg(materialImg, CommData.MuzhiMaterialID);
        //款式获取
        if (m_xian == EnumList.IsXian.jiaoxian)
        {
            // The single field m_dingxianID holds the style id for both modes.
            m_dingxianID = CommData.JiaoxianID;
            m_text.text = "脚线";
            m_topText.text = "生成脚线";
        }
        else if (m_xian == EnumList.IsXian.dingxian)
        {
            m_dingxianID = CommData.DingXianID;
            m_text.text = "顶线";
            m_topText.text = "生成顶线";
        }
        CommInter.OnLoadImg(styleImg, m_dingxianID);
    }
    #region 取消
    /// <summary>
    /// 取消
    /// </summary>
    private void OnCancel()
    {
        mMyData.OnCancel?.Invoke();
        CommInter.OnCloseWindow(EnumList.PanelName.UIDingXian);
    }
    #endregion

    #region 确认
    /// <summary> 
    /// 确认
    /// </summary>
    private void OnSure()
    {
        // The chosen material reaches generation through this thumbnail's texture, which the
        // material picker set. If the texture is not a Texture2D, the as-cast passes null.
        texture2d = materialImg.texture as Texture2D;//贴图
        if (m_xian == EnumList.IsXian.jiaoxian)
        {
            // The static attrType is set before the coroutine starts, so the generator sees which
            // kind it is building.
            BoardBlockGen.attrType = AttrType.jiaoxian;
            SystemEvt.StartCoroutineAction(BoardBlockGen.GenJiaoXianCoroutine(texture2d));

        }
        else if (m_xian == EnumList.IsXian.dingxian)
        {
            BoardBlockGen.attrType = AttrType.dingxian;
            SystemEvt.StartCoroutineAction(BoardBlockGen.GenDingXianCoroutine(texture2d));

        }
        // Confirming also goes through OnCancel, so the caller's cancel callback fires on both
        // confirm and cancel.
        OnCancel();
    }
    #endregion
    #region 更多按钮
    /// <summary>
    /// Width stays 522 in both states. The height is 580 when expanded and 410 when collapsed.
    /// </summary>
    private  Vector2 allV2= new Vector2(522, 580);
    private Vector2 halfV2 = new Vector2(522, 410);
    /// <summary>
    /// 更多按钮
    /// </summary>
    void OnMore()
    {
        OnIsMore(true);
        m_bg.sizeDelta = allV2;
    }
    #endregion

    #region 收起按钮
    /// <summary>
    /// 收起按钮
    /// </summary>
    void OnPackUp()
    {
        OnIsMore(false);
        m_bg.sizeDelta = halfV2;
    }
    #endregion

    #region 是否展开更多
    /// <summary>
    /// 是否展开更多
    /// </summary>
    /// <param name="ison"></param>
    void OnIsMore(bool ison)
    {
        // The more button and the ceiling-line toggle show only while collapsed. The parameter
        // block and the pack-up button show only while expanded.
        moreBtn.gameObject.SetActive(!ison);
        toggBtn.gameObject.SetActive(!ison);
        mCanshuObj.SetActive(ison);
        packUpBtn.gameObject.SetActive(ison);
    }
    #endregion

    #region 款式方法
    /// <summary>
    /// 款式方法
    /// </summary>
    void OnStyle()
    {   //顶线
        // The URL stays empty if the mode is neither value, and the style window then opens with
        // an empty URL.
        string m_url="";
        if (m_xian == EnumList.IsXian.dingxian)
        {
          // The two modes differ only in the position value, 17 here and 16 for 脚线. The token is
          // appended after it.
          m_url = IUrl._instance.goods_by_cate + "&position=" + 17
              + "&token=" + LoginSucces.tokens;
        }
        //脚线
        else if (m_xian == EnumList.IsXian.jiaoxian)
        {
            m_url = IUrl._instance.goods_by_cate + "&position=" + 16
                + "&token=" + LoginSucces.tokens;
        }
        // styleImg is handed to the style window so the pick can replace the thumbnail shown here.
        CommInter.OnOpenWindow(EnumList.PanelName.UILoftStyle, new UILoftStyleData(m_url, styleImg));
    }
    #endregion
    #region 原材方法
    /// <summary>
    /// 原材方法
    /// </summary>
    void OnMaterial()
    {
        // materialImg is handed over so that the picked material becomes the texture OnSure later
        // reads.
        CommInter.OnOpenWindow(EnumList.PanelName.UILoftMaterial, new UILoftMaterialData(materialImg));
    }
    #endregion
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // This matches the subscription in Start.
        MessageInterface<MessageDef.OnTaimainData>.msgHandler -= OnDianxian;
    }
}
