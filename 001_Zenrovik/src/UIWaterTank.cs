/*
 * Lets the user choose a sink or cooktop model, plus a water tap picture, for the cabinet
 * currently held by the override tool, then loads the chosen model onto it. Init stores which of
 * the two kinds is being edited, and Start fills in the default ids and pictures. Either picker
 * button opens a material window and remembers which image it targets; the PartAttrStruct reply
 * sets that image's texture and the model id. Confirming replaces any earlier holder object for
 * that kind under the cabinet and starts an asynchronous load whose callback places the model.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWaterTank : UIBase
{
    public Button closeBtn;
    public Button sureBtn;
    public Button cancelBtn;
    public Text m_text;
    public Text m_topText;
    public UIWaterTankData mMyData;
    EnumList.IsXian m_xianType;
    public Button styleBtn;
    public Button waterTapBtn;
    public GameObject cookIngPanel;
    RawImage styleImg;
    RawImage waterTapImg;
    RawImage m_rawImg;
    string m_modeID;
    public override bool Init(object data)
    {
        mMyData = data as UIWaterTankData;
        m_xianType = mMyData.m_isXian;
        return true;
    }
    protected override void Start()
    {
        base.Start();
        styleImg = styleBtn.transform.Find("Image").GetComponent<RawImage>();
        styleBtn.onClick.AddListener(OnStyle);
        waterTapImg = waterTapBtn.transform.Find("Image").GetComponent<RawImage>();
        waterTapBtn.onClick.AddListener(OnWaterTap);
        OnData();
        sureBtn.onClick.AddListener(OnSure);
        cancelBtn.onClick.AddListener(OnCancel);
        closeBtn.onClick.AddListener(OnCancel);
        MessageInterface<MessageDef.PartAttrStruct>.msgHandler += ChangeDoorAttrMsg;

    }

    protected override void OnDestroy()
    {
        MessageInterface<MessageDef.PartAttrStruct>.msgHandler -= ChangeDoorAttrMsg;
    }
    /// <summary>
    /// Writes into whichever image the last picker button chose, and takes the reply's id as the
    /// model id whichever picker sent it.
    /// </summary>
    void ChangeDoorAttrMsg(MessageDef.PartAttrStruct arg)
    {
        m_rawImg.texture = arg.arg_attr.texture2D;
        m_modeID = arg.arg_attr.id;
    }
    void OnSure()
    {
        // With no tool or no current object nothing is loaded, but the panel still closes.
        GameObject closet = OverrideModelToolPlaneController.instance.pTool != null ? OverrideModelToolPlaneController.instance.pTool.current : null;
        if (closet != null)
        {
            string m_name = closet.name + (m_xianType == EnumList.IsXian.waterTank ? "_水槽" : "_灶台");
            // Children with the same name come from an earlier confirm; Destroy takes effect at
            // the end of the frame, so the loop's child count and indices stay valid while it
            // runs.
            for (int i = 0; i < closet.transform.childCount; i++)
            {
                if (closet.transform.GetChild(i).name == m_name)
                {
                    Destroy(closet.transform.GetChild(i).gameObject);
                }
            }
            GameObject holder = new GameObject(m_name);
            holder.transform.SetParent(closet.transform, false);
            // The holder is passed as callback data, so OnModel knows where to attach the model.
            AssetDownloadMgr.LoadModel(IUrl._instance.goods_info + "&id=" + m_modeID + "&token=" + script.loginRegister.LoginSucces.tokens, OnModel, holder);
        }
        OnCancel();
    }

    /// <summary>
    /// The loaded sink or cooktop model stands in the middle of the cabinet's top: on the worktop
    /// when it has one, else on the top board.
    /// </summary>
    static void OnModel(GameObject model, object data)
    {
        GameObject holder = data as GameObject;
        // A destroyed holder compares equal to null in Unity, for example when the user confirmed
        // again before this load finished, so the late model is discarded.
        if (holder == null)
        {
            Destroy(model);
            return;
        }
        Transform closet = holder.transform.parent;
        // The worktop is looked up by the cabinet name plus a fixed suffix; failing that, the
        // first child whose name contains the top-board marker is used.
        Transform top = closet.Find(closet.name + "_台面");
        if (top == null)
        {
            for (int i = 0; i < closet.childCount && top == null; i++)
            {
                if (closet.GetChild(i).name.Contains("顶板"))
                {
                    top = closet.GetChild(i);
                }
            }
        }
        model.transform.SetParent(holder.transform, false);
        model.transform.localRotation = Quaternion.identity;
        // Without a target surface, or without a renderer on the model, the model stays at the
        // holder's origin.
        if (top == null || model.GetComponentInChildren<Renderer>() == null)
        {
            return;
        }
        Bounds face = top.GetComponentInChildren<Renderer>().bounds;
        Bounds own = model.GetComponentInChildren<Renderer>().bounds;
        foreach (Renderer r in model.GetComponentsInChildren<Renderer>())
        {
            own.Encapsulate(r.bounds);
        }
        // The offset centres the model's combined bounds over the surface in x and z and puts the
        // model's bottom on the surface's top. Example: a surface centre of (1, 0.9, 2) with max y
        // 0.9 and a model centre of (0, 0.5, 0) with min y 0.3 give a shift of (1, 0.6, 2).
        model.transform.position += new Vector3(face.center.x - own.center.x, face.max.y - own.min.y, face.center.z - own.center.z);
    }
    void OnCancel()
    {
        // Runs the caller's callback before closing, and OnSure also ends here, so the callback
        // fires on confirm as well as on cancel.
        mMyData.OnCancel?.Invoke();
        CommInter.OnCloseWindow(EnumList.PanelName.UIWaterTank, true);
    }

    void OnWaterTap()
    {
        m_rawImg = waterTapImg;
        string m_url = IUrl._instance.goods_by_cate + "&position=" + 27 + "&token=" + script.loginRegister.LoginSucces.tokens;
        CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(m_url, m_rawImg, null), true, null, UIManager.UITrasType.DefUI);
    }

    void OnStyle()
    {
        m_rawImg = styleImg;
        // Any IsXian value other than the two handled kinds leaves the category at 0.
        int position = 0;
        if (m_xianType == EnumList.IsXian.waterTank)
        {
            position = 26;
        }
        else if (m_xianType == EnumList.IsXian.cookingBench)
        {
            position = 252;
        }
        string m_url = IUrl._instance.goods_by_cate + "&position=" + position + "&token=" + script.loginRegister.LoginSucces.tokens;
        CommInter.OnOpenWindow(EnumList.PanelName.UICommMaterial, new UICommMaterialData(m_url, m_rawImg, null), true, null, UIManager.UITrasType.DefUI);
    }
    void OnData()
    {
        CommInter.OnLoadImg(waterTapImg, CommData.WaterTapID);
        // Only the sink kind shows cookIngPanel.
        if (m_xianType == EnumList.IsXian.waterTank)
        {
            m_modeID = CommData.WaterTankID;
            CommInter.OnLoadImg(styleImg, m_modeID);
            m_text.text = "水槽";
            m_topText.text = "生成水槽";
            cookIngPanel.SetActive(true);
        }
        else if (m_xianType == EnumList.IsXian.cookingBench)
        {
            m_modeID = CommData.KitchenHeadID;
            CommInter.OnLoadImg(styleImg, m_modeID);
            m_text.text = "灶台";
            m_topText.text = "生成灶台";
            cookIngPanel.SetActive(false);
        }
    }
}
