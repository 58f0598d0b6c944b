/*
 * Drives a pager. Init copies the starting page and the page count from a PageItemData. The
 * previous, next and jump controls all end in OnJumpPage, which clamps the page to 1..countPage,
 * calls the data's mFunc with it, and refreshes the "current/total页" label and input. PageData and
 * PageDataCount let callers set the numbers without invoking the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageItem : UIBase
{
    public Text pageLab;
    public Button previousPageBtn;
    public Button nextPageBtn;
    public InputField jumpInput;
    public Button jumpBtn;

    PageItemData _mMyData;
    public int currPage;
    int countPage;
    public override bool Init(object data)
    {
        _mMyData = data as PageItemData;
        currPage = _mMyData.currPage;
        countPage = _mMyData.countPage;
        PageData(currPage, countPage);
        return true;
    }
    protected override void Start()
    {
        base.Start();
        previousPageBtn.onClick.AddListener(OnPreviousPage);
        nextPageBtn.onClick.AddListener(OnNextPage);
        jumpBtn.onClick.AddListener(OnJump);
        jumpInput.onEndEdit.AddListener((string m_str) => { OnJump(); });
    }
    void OnJump()
    {
        string jumpStr = jumpInput.text;
        if (jumpStr != "")
        {
            // Empty text is ignored, while text that int.Parse cannot read throws.
            OnJumpPage(int.Parse(jumpStr.ToString()));
        }
    }
    void OnNextPage()
    {
        if (currPage < countPage)
        {
            currPage += 1;
            OnJumpPage(currPage);
        }
    }
    void OnPreviousPage()
    {
        if (currPage > 1)
        {
            currPage -= 1;
            OnJumpPage(currPage);
        }
    }
    void OnJumpPage(int id)
    {
        currPage = id;
        // With countPage 5, an id of 9 becomes 5 and an id of -2 becomes 1.
        if (id <= 1)
        {
            currPage = 1;
        }
        else if (id >= countPage)
        {
            currPage = countPage;
        }
        // mFunc is invoked without a null check, so the data must be built with a callback.
        _mMyData.mFunc(currPage);
        JumpPage();
    }
    public void PageDataCount(int _countPage)
    {
        // Zero pages hides the pager, but the count and the label are still updated.
        if (_countPage == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);

        }
        countPage = _countPage;
        pageLab.text = string.Format("{0}/{1}页", currPage, countPage);
        jumpInput.text = currPage.ToString();
    }
    public void PageData(int _currPage, int _countPage)
    {
        pageLab.text = string.Format("{0}/{1}页", _currPage, _countPage);
        currPage = _currPage;
        countPage = _countPage;
        jumpInput.text = currPage.ToString();
    }
    /// <summary>
    /// Unlike OnJumpPage, neither PageData overload clamps the page or calls mFunc.
    /// </summary>
    public void PageData(int _currPage)
    {
        pageLab.text = string.Format("{0}/{1}页", _currPage, countPage);
        currPage = _currPage;
        jumpInput.text = currPage.ToString();
    }
    private void JumpPage()
    {
        pageLab.text = string.Format("{0}/{1}页", currPage, countPage);
        jumpInput.text = currPage.ToString();
    }
}

public class PageItemData : UIData
{
    public delegate void OnJumpBtn(int id);
    /// <summary>
    /// Set only by the constructor, and null when no callback is passed.
    /// </summary>
    public OnJumpBtn mFunc { get; private set; }
    public int currPage;
    public int countPage;
    public PageItemData(int _currPage, int _countPage, OnJumpBtn _mFunc = null)
    {
        currPage = _currPage;
        countPage = _countPage;
        mFunc = _mFunc;
    }
}
