/*
 * Shows brands, or one brand's goods, in a UIWrapContent with a search box and a pager; Start
 * builds the item template and the pager, then loads page 1 of the brand list. Page jumps and item
 * filling both branch on EnumList._branBtnLoadMode, and IsArgDataArg sizes the list from incoming
 * data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBrand : MonoBehaviour
{
    public InputField searchInput;
    public Button searchBtn;
    public UIWrapContent content;
    public GridLayoutGroup grid;
    public GameObject bottomObj;
    public PageItem itemPage;
    private void OnEnable()
    {
        // The search box is cleared each time the panel is shown.
        searchInput.text = "";
    }
    void Start()
    {
        // The template is 120×80 with a 118×78 frame and starts hidden, so each item is activated
        // in OnInitItem.
        content.goItemPrefab = CommonUtils.InitObj(this.gameObject, new Vector2(120, 80));
        content.onInitializeItem = OnInitItem;
        searchBtn.onClick.AddListener(OnSearch);

        if (itemPage == null)
        {
            GameObject obj = Singleton<UIManager>.Instance.AddPrefabs(bottomObj.transform, "pageItem", Vector3.zero);
            itemPage = obj.GetComponent<PageItem>();
            // A jump moves the pager first, then reloads that page in the category held in
            // CommData.curSpecies.
            itemPage.Init(new PageItemData(1, 1, (int id) =>
            {
                this.itemPage.PageData(id);
                if (EnumList._branBtnLoadMode == EnumList.BranBtnLoadMode.Normal)
                {
                    SystemEvt.StartCoroutineAction(FunctionInterFace.RefreshBrandList(id, "", CommData.curSpecies));
                }
                else
                {
                    SystemEvt.StartCoroutineAction(FunctionInterFace.GetBrandGoodsList(id, CommData.curSpecies));
                }

            }));
        }
        // OnInit only loads once some UIBrand has started; it uses empty search text and category.
        m_flag = true;
        OnInit();
    }
    static bool m_flag;
    public static void OnInit()
    {
        if (m_flag)
        {            
            SystemEvt.StartCoroutineAction(FunctionInterFace.RefreshBrandList(1, "", ""));        //获取点开展厅入口图片
        }
    }
    void OnDestroy()
    {
        MessageInterface<MessageDef.IsArgData>.msgHandler -= IsArgDataArg;
    }
    void IsArgDataArg(MessageDef.IsArgData arg)
    {
        // The item count is the data count minus one, e.g. 5 entries give 4 items; 0 or less
        // dispatches IsPopupNull with true.
        int id = arg.arg_jsonData.Count - 1;
        content.viewCount = id;
        content.setDataCount(id);
        MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull() { arg_ison = id <= 0 });
        content.Init(id);
    }



    private void OnSearch()
    {
        string text = searchInput.text;
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        // The brands whose name holds the text, in the brand category now shown, as the pager asks.
        SystemEvt.StartCoroutineAction(FunctionInterFace.RefreshBrandList(1, text, CommData.curSpecies));
    }

    void OnInitItem(GameObject go, int dataIndex)
    {
        // Each item is activated before the list check; search mode leaves it as is, and modes
        // other than Normal fill it as a brand-hall goods button.
        go.SetActive(true);
        if (FunctionInterFace.list == null)
        {
            return;
        }
        if (EnumList._branBtnLoadMode == EnumList.BranBtnLoadMode.Normal)
        {
            StartCoroutine(FunctionInterFace.SetBrandsBtn(dataIndex, go));
        }
        else if (EnumList._branBtnLoadMode == EnumList.BranBtnLoadMode.search)
        {

        }
        else
        {
            StartCoroutine(FunctionInterFace.SetGoodsBtn(dataIndex, EnumList.CommIngType.brandHall, go));
        }
    }
}
