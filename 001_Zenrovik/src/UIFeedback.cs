/*
 * Collects user feedback. Three toggles choose a category, which is kept in the type field.
 * Submitting non-empty text maps the category to a title. A coroutine then posts the token, user
 * id, title, text and local time as a form to the complaints URL. A response code of "200" closes
 * the window and shows a success tip. Any other code shows a failure tip and leaves the window
 * open.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using script.loginRegister;
using System;

/// <summary>
/// SubmitInfo maps each value to a title.
/// </summary>
public enum FeedBackType
{
    WenTi,
    GaiShan,
    Other,
}
/// <summary>
/// 用户反馈
/// </summary>
public class UIFeedback : UIBase
{
    #region 引用参数
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button closeBtn;
    /// <summary>
    /// 问题反馈
    /// </summary>
    public Toggle wentiBtn;
    /// <summary>
    /// 改善建议
    /// </summary>
    public Toggle gaishanBtn;
    /// <summary>
    /// 其他
    /// </summary>
    public Toggle otherBtn;
    /// <summary>
    /// 提交按钮
    /// </summary>
    public Button submitBtn;
    /// <summary>
    /// 输入框
    /// </summary>
    public InputField m_input;
    #endregion
    /// <summary>
    /// The category stays WenTi until another toggle switches on.
    /// </summary>
    public FeedBackType type = FeedBackType.WenTi;
    #region 初始化
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override bool Init(object data)
    {
        return true;
    }
    #endregion
    #region 首帧调用
    /// <summary>
    /// 首帧
    /// </summary>
    protected override void Start()
    {
        base.Start();
        closeBtn.onClick.AddListener(OnClose);//关闭
        wentiBtn.onValueChanged.AddListener((bool m_ison) =>{OnWenti(m_ison);});
        gaishanBtn.onValueChanged.AddListener((bool m_ison) => { OnGaiShan(m_ison); });
        otherBtn.onValueChanged.AddListener((bool m_ison) => { OnOther(m_ison); });
        submitBtn.onClick.AddListener(OnSubmit);//提交
    }
    #endregion
    #region 提交反馈意见
    /// <summary>
    /// 点击提交
    /// </summary>
    private void OnSubmit()
    {
        string str = m_input.text;
        // Only an exactly empty string is rejected; whitespace-only text is still sent.
        if (str == "")
        {
            return;
        }
        SubmitInfo(type, str);
    }
    #endregion
    #region 提交成功关闭
    /// <summary>
    /// 关闭
    /// </summary>
    private void OnClose()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIFeedback);
    }
    #endregion

    #region 其他的选择
    private void OnOther(bool m_ison)
    {
        // The switch-off events are ignored, so type always holds the last category switched on.
        if (m_ison)
        {
            type = FeedBackType.Other;
        }
    }
    #endregion

    #region 改善建议的选择
    private void OnGaiShan(bool m_ison)
    {
        if (m_ison)
        {
            type = FeedBackType.GaiShan;
        }
    }
    #endregion

    #region 问题反馈的选择
    private void OnWenti(bool m_ison)
    {
        if (m_ison)
        {
            type = FeedBackType.WenTi;
        }
    }
    #endregion
    #region 提交用户反馈的意见
    /// <summary>
    /// 提交用户反馈意见接口
    /// </summary>
    public void SubmitInfo(FeedBackType _type, string content)
    {
        // The title stays "" for an int cast to FeedBackType that matches no member.
        string m_title="";
        switch (_type)
        {
            case FeedBackType.WenTi:
                m_title = "反馈问题";
                break;
            case FeedBackType.GaiShan:
                m_title = "改善建议";
                break;
            case FeedBackType.Other:
                m_title = "其他";
                break;
        }
        SystemEvt.StartCoroutineAction(SubmitSuggestion(m_title, content));
    }
    /// <summary>
    /// 提交反馈意见
    /// </summary>
    /// <param name="title">反馈类型</param>
    /// <param name="content">反馈的信息</param>
    /// <returns></returns>
    IEnumerator SubmitSuggestion(string title, string content)
    {
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("token", LoginSucces.tokens);
        wWWForm.AddField("uid", LoginSucces.uid);
        wWWForm.AddField("title", title);
        wWWForm.AddField("content", content);
        // The time is the local clock, formatted as year-month-day hours:minutes:seconds.
        wWWForm.AddField("time",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        WWW www = new WWW(IUrl._instance.makeComplaints, wWWForm);

        yield return www;

        // On a network error nothing is shown and the window stays open.
        if (www.isDone && www.error == null)
        {
            JsonData json = LitJson.JsonMapper.ToObject(www.text);
            // The code is compared as text, so both a numeric 200 and a string "200" in the JSON
            // match.
            string code = json["code"].ToString();
            if (code == "200")
            {
                // The window closes before the success tip is shown.
                OnClose();
                CommonUtils.SetTips(true, "提交反馈意见成功");
            }
            else
            {
                CommonUtils.SetTips(true, "提交反馈意见失败");
            }
        }
    }
    #endregion
}
