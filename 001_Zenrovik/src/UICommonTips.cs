/*
 * Shows a reusable dialog with a title, two text lines, a close button and up to three action
 * buttons. Init stores the UICommonTipData, and Start fills the texts, binds each button to the
 * callback with the same index and sets the layout and labels from the TipsType. Pressing any
 * action button or the close button runs its callback when one was given, then closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using LitJson;
using System.Text;
using script.loginRegister;

/// <summary>
/// 通用对话框
/// </summary>
public class UICommonTips : UIBase
{
    public Button closeBtn;
    public Button[] btn;
    public Text[] BtnLab;
    public GridLayoutGroup grid;

    public Text tipTagtext;
    public Text tipsText1;
    public Text tipsText2;

    UICommonTipData _mMyData;
    /// <summary>
    /// Copied from the data in Init, and read by Start to pick the layout.
    /// </summary>
    TipsType type;
    /// <summary>
    /// 数据赋值
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override bool Init(object data)
    {
        _mMyData = data as UICommonTipData;
        type = _mMyData.type;
        return true;
    }
    /// <summary>
    /// 赋值修改显示
    /// </summary>
    protected override void Start()
    {
        base.Start();

        tipTagtext.text = _mMyData.tipTag;
        tipsText1.text = _mMyData.tipText1;
        tipsText2.text = _mMyData.tipText2;
        closeBtn.onClick.AddListener(OnClose);
        for (int i = 0; i < btn.Length; i++)
        {
            // Copies the loop variable; each lambda would otherwise share i and see btn.Length
            // after the loop.
            int index = i;
            btn[i].onClick.AddListener(() =>
            {
                OnBtn(index);
            });
        }

        // Two buttons in 82×36 cells with the third hidden; button 1 confirms and takes the
        // highlight colour.
        if (type == TipsType.sureAndCancel)
        {
            grid.cellSize = new Vector2(82, 36);
            btn[2].gameObject.SetActive(false);
            
            BtnLab[0].text = "取消".GetString();
            BtnLab[1].text = "确定".GetString(true);
            btn[1].GetComponent<Image>().color = CommonUtils.GetColor();
        }
        else if (type == TipsType.saveAndQuit)
        {
            // Three buttons in 100×30 cells; the middle one is highlighted.
            grid.cellSize = new Vector2(100, 30);
            btn[2].gameObject.SetActive(true);
            BtnLab[0].text = "取消".GetString();
            BtnLab[1].text = "不保存".GetString(true);
            BtnLab[2].text = "保存并退出".GetString();
            btn[1].GetComponent<Image>().color = CommonUtils.GetColor();
        }
        else if (type == TipsType.softUpdate)
        {
            grid.cellSize = new Vector2(100, 30);
            btn[2].gameObject.SetActive(true);
            BtnLab[0].text = "确定".GetString();
            BtnLab[1].text = "稍后提醒我".GetString(true);
            BtnLab[2].text = "跳过此版本".GetString();
            btn[1].GetComponent<Image>().color = CommonUtils.GetColor();
        }
        // Applies the new cell size at once; any other type keeps the prefab layout.
        grid.SetLayoutVertical();
    }

    void OnBtn(int index)
    {

        // A missing callback just closes the dialog.
        if (index == 0)
            _mMyData.OnFunc0?.Invoke();
        else if (index == 1)
            _mMyData.OnFunc1?.Invoke();
        else if (index == 2)
            _mMyData.OnFunc2?.Invoke();
        OnClosePanel();
    }
    void OnClose()
    {
        // The close button runs only OnClose, never a button callback.
        _mMyData.OnClose?.Invoke();
        OnClosePanel();
    }

    void OnClosePanel()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UICommonTips, true);
    }

}

public class UICommonTipData : UIData
{

    /// <summary>
    /// Every callback is optional and is skipped when null.
    /// </summary>
    public UICommonTipData(string tips_Tags, string tips_Text1, string tips_Text2 , TipsType _type, OnFunc0Btn _Func0 = null, OnFunc1Btn _Func1 = null, OnFunc2Btn _Func2 = null,OnCloseBtn _CloseFun = null)
    {
        tipTag = tips_Tags;
        tipText1 = tips_Text1;
        tipText2 = tips_Text2;
        OnFunc0 = _Func0;
        OnFunc1 = _Func1;
        OnFunc2 = _Func2;
        OnClose = _CloseFun;
        type = _type;
    }
    /// <summary>
    /// 标题字符串
    /// </summary>
    public string tipTag { get; private set; }
    /// <summary>
    /// 标题内容
    /// </summary>
    public string tipText1 { get; private set; }
    /// <summary>
    /// 标题副内容
    /// </summary>
    public string tipText2 { get; private set; }

    public TipsType type { get; private set; }
    public delegate void OnFunc1Btn();
    public delegate void OnFunc2Btn();
    public delegate void OnFunc0Btn();

    public delegate void OnCloseBtn();
    /// <summary>
    /// 第二个按钮
    /// </summary>
    public OnFunc1Btn OnFunc1 { get; private set; }
    /// <summary>
    /// 第三个按钮
    /// </summary>
    public OnFunc2Btn OnFunc2 { get; private set; }
    /// <summary>
    /// 第一个按钮
    /// </summary>
    public OnFunc0Btn OnFunc0 { get; private set; }
    /// <summary>
    /// Run by the close button in place of any button callback.
    /// </summary>
    public OnCloseBtn OnClose { get; private set; }
}
