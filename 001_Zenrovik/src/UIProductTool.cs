/*
 * The toolbar for a selected product. Start adds hover tips, subscribes CommonFun to the static
 * SelectType event, wires every child button through InitData and then closes the bar. While
 * enabled, it listens for IsModel messages. OnInfo stores the chosen object in
 * CommData.m_seleObject, reads guid and category_id from its ModelInfo json and resets button
 * states. Each button click reports its name together with the stored category id, so an IsModel
 * message must arrive before any click carries a category. The Tip and ShouCang buttons also get
 * hover and click handlers that show product details and post a collection request.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class UIProductTool : MonoBehaviour
{
    public Button m_TiHuanMaterialBtn;
    public Button m_copyBtn;
    public Button m_tihuanModelBtn;
    public Button m_fanZhuanBtn;
    public Button m_xuanzhuanBtn;
    public Button m_ShouCangBtn;
    public Button m_delBtn;
    public Button m_tipBtn;
    public Button m_AddGroupBtn;
    public Button m_RemoveGroupBtn;
    script.common.CurrentGoodInfo info;
    string m_id;
    string m_type;
    // Use this for initialization
    void Start()
    {
        Message_Deal.UISmallTips("复制", m_copyBtn.transform);
        Message_Deal.UISmallTips("替换", m_tihuanModelBtn.transform);
        Message_Deal.UISmallTips("翻转", m_fanZhuanBtn.transform);
        Message_Deal.UISmallTips("旋转", m_xuanzhuanBtn.transform);
        Message_Deal.UISmallTips("收藏", m_ShouCangBtn.transform);
        Message_Deal.UISmallTips("删除", m_delBtn.transform);
        Message_Deal.UISmallTips("加组", m_AddGroupBtn.transform);
        Message_Deal.UISmallTips("撤销组合", m_RemoveGroupBtn.transform);
        // SelectType is static, so this subscription outlives this toolbar. It is what each button
        // listener from InitData calls.
        OverrideModelToolPlaneController.SelectType += OverrideModelToolPlaneController.CommonFun;
        InitData();
        // Hidden after InitData: an inactive bar has no buttons for GetComponentsInChildren.
        ModelSelect.CloseUI(null);
        m_AddGroupBtn.gameObject.SetActive(false);
        m_RemoveGroupBtn.gameObject.SetActive(false);
    }
    /// <summary>
    /// The transform argument is not read. The method hides the remove-group button, disables both
    /// group buttons, enables the two replace buttons and fixes the bar size at 404x41.
    /// </summary>
    public void UpdateUI(Transform trans)
    {
        m_AddGroupBtn.interactable = false;
        m_RemoveGroupBtn.interactable = false;
        m_RemoveGroupBtn.gameObject.SetActive(false);

        m_tihuanModelBtn.interactable = true;
        m_TiHuanMaterialBtn.interactable = true;
        GetComponent<RectTransform>().sizeDelta = new Vector2(404, 41);
    }


    //托管事件
    void OnEnable()
    {
        // The handler is attached only while the component is enabled and is removed in OnDisable.
        MessageInterface<MessageDef.IsModel>.msgHandler += OnIsModel;
    }

    void OnDisable()
    {
        MessageInterface<MessageDef.IsModel>.msgHandler -= OnIsModel;
    }
    void OnIsModel(MessageDef.IsModel arg)
    {
        OnInfo(arg.arg_obj);
    }

    void OnInfo(GameObject obj)
    {
        CommData.m_seleObject = obj;
        info = obj.GetComponent<ModelInfo>().info;
        // guid is later sent as the collection id, and category_id is passed with every button
        // click.
        m_id = info.json["guid"].ToString();
        m_type = info.json["category_id"].ToString();
        UpdateUI(obj.transform);
    }

    void InitData()
    {
        Button[] m_btns = transform.GetComponentsInChildren<Button>();
        foreach (Button btn in m_btns)
        {
            // Skips a Button that sits on the root itself, matched by its name.
            if (btn.name != transform.name)
            {
                // Transform.Find with a bare name searches only direct children, so each button
                // must be an immediate child of the toolbar.
                SearchObj(transform, btn.name, (obj) =>
                {
                    obj.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // For example, clicking "TiHuanModel" reports ("TiHuanModel", category id)
                        // and then opens the replace panel on UIMain if that object exists.
                        OverrideModelToolPlaneController.SelectType.Invoke(obj.name, m_type);
                        if (obj.name.Equals("TiHuanModel"))
                        {
                            //打开替换面板的操作
                            GameObject uimainOBJ = GameObject.Find("UIRoot/Canvas/UIMain");
                            if (uimainOBJ != null)
                            {
                                uimainOBJ.GetComponent<UIMain>().ReplaceModelOpen();
                            }
                        }
                    });
                    if (obj.name == "Tip")
                    {
                        UIEventTriggerListener.Get(obj).onEnter = Tip;
                    }
                    if (obj.name == "ShouCang")
                    {
                        UIEventTriggerListener.Get(obj).onClick = OnShouCang;
                    }
                });
            }
        }
    }

    void SearchObj(Transform tras, string name, Action<GameObject> obj)
    {
        GameObject re = tras.Find(name).gameObject;
        if (re)
        {
            obj.Invoke(re);
        }
    }

    void Tip(GameObject m_obj)
    {
        Transform m_Bg = m_obj.transform;
        string m_str = "infoPanel/";
        // Every label is looked up under the hovered Tip button's "infoPanel" child, so that
        // hierarchy must exist.
        Text m_title = m_Bg.Find(m_str + "Title").GetComponent<Text>();
        Text m_Shangjia = m_Bg.Find(m_str + "Shangjia").GetComponent<Text>();
        Text m_Size = m_Bg.Find(m_str + "size").GetComponent<Text>();
        Text m_price = m_Bg.Find(m_str + "price").GetComponent<Text>();
        RawImage m_Icon = m_Bg.Find(m_str + "active").GetComponent<RawImage>();
        Button m_buy = m_Bg.Find(m_str + "buy").GetComponent<Button>();

        m_title.text = ReadJSON.Check_Json(info.json, "name");
        m_Shangjia.text = "商家：" + ReadJSON.Check_Json(info.json, "brand_id");
        m_price.text = "￥" + ReadJSON.Check_Json(info.json, "sell_price") + "/个";
        // The size is printed in x, z, y order with two decimals. For example, (1.2, 0.8, 0.6)
        // shows as 1.20x0.60x0.80 (m).
        m_Size.text = "尺寸：" + info.size.x.ToString("F2") + "x" + info.size.z.ToString("F2") + "x" + info.size.y.ToString("F2") + " (m) ";
        // Removing before adding keeps exactly one OnBuy listener however often the tip is
        // hovered.
        m_buy.onClick.RemoveListener(OnBuy);
        m_buy.onClick.AddListener(OnBuy);
        m_Icon.texture = info.m_texture;
    }

    void OnBuy()
    {

    }

    void OnShouCang(GameObject go)
    {
        // The request URL is the addMyCollection base, then the login token, then "&id=" and the
        // guid from the last IsModel message.
        SystemEvt.StartCoroutineAction.Invoke(CommonUtils.OnAddCollection(IUrl._instance.addMyCollection + script.loginRegister.LoginSucces.tokens + "&id=" + m_id));
    }

}
