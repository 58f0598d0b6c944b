/*
 * Thin static front for UIManager: each open or close wrapper passes the PanelName's enum name as
 * the window key. The wrappers differ only in the data, hide-previous flag, parent and canvas
 * layer they forward. OnLoadImg starts a coroutine that first asks the goods-info endpoint for a
 * record by id, then downloads the image URL it returns into a RawImage. The image is set only
 * when both requests succeed and the JSON has code "200" and an img field; otherwise the RawImage
 * is left unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
/// <summary>
/// 对外接口
/// </summary>
public class CommInter
{
    #region Tips界面中的对外接口
    /// <summary>
    /// 打开弹窗  ----  顶层窗口
    /// </summary>
    /// <param name="m_nameStr">窗口名称</param>
    /// <param name="m_type">打开画布类型</param>
    public static void OnOpenTopPanel(EnumList.PanelName m_nameStr, UIManager.UITrasType m_type = UIManager.UITrasType.TopUI)
    {
        // Top panels always pass true for the hide-previous flag, with no data and no parent.
        Singleton<UIManager>.Instance.OpenWindow(m_nameStr.ToString(), null, true, null, m_type);
    }
    /// <summary>
    /// 打开弹窗  ---- 顶层窗口
    /// </summary>
    /// <param name="m_nameStr">窗口名称</param>
    /// <param name="data">打开面板传入的数据</param>
    /// <param name="m_type">打开画布类型</param>
    public static void OnOpenTopPanelData(EnumList.PanelName m_nameStr, object data = null, UIManager.UITrasType m_type = UIManager.UITrasType.TopUI)
    {
        Singleton<UIManager>.Instance.OpenWindow(m_nameStr.ToString(), data, true, null, m_type);
    }

    /// <summary>
    /// 打开弹窗  ---- 层级在底层窗口之上
    /// </summary>
    /// <param name="m_nameStr">打开窗口名称</param>
    /// <param name="data">打开窗口数据</param>
    /// <param name="mFlag">是否隐藏之前所有打开窗口</param>
    /// <param name="rootTrans">父节点</param>
    /// <param name="m_type">打开画布类型</param>
    public static void OnOpenWindow(EnumList.PanelName m_nameStr, object data = null, bool mFlag = true, Transform rootTrans = null, UIManager.UITrasType m_type = UIManager.UITrasType.DefUI)
    {
        // The key is the enum name, so PanelName.UIMain is sent to UIManager as "UIMain".
        Singleton<UIManager>.Instance.OpenWindow(m_nameStr.ToString(), data, mFlag, rootTrans, m_type);
    }
    /// <summary>
    /// 关闭弹窗
    /// </summary>
    /// <param name="m_nameStr">窗口名称</param>
    /// <param name="m_ison">上层窗口关闭，显示下层窗口</param>
    public static void OnCloseWindow(EnumList.PanelName m_nameStr, bool m_ison = true)
    {
        Singleton<UIManager>.Instance.CloseWindow(m_nameStr.ToString(), m_ison);
    }
    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="m_rawImg">图片</param>
    /// <param name="m_id"></param>
    public static void OnLoadImg(RawImage m_rawImg, string m_id)
    {
        // Coroutines need a host, so the static method hands the enumerator to SystemEvt; the
        // caller returns before the texture arrives.
        SystemEvt.StartCoroutineAction(LoadImg(m_rawImg, m_id));
    }
    private static IEnumerator LoadImg(RawImage m_rawImg, string m_id)
    {
        // The id and the current login token are appended to the goods_info address as query
        // parameters.
        UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.goods_info + "&id=" + m_id + "&token=" + script.loginRegister.LoginSucces.tokens);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        // A failed request or network error ends the coroutine without touching the image.
        if (www.isDone && www.error == null)
        {
            Debug.Log(www.downloadHandler.text);
            LitJson.JsonData _jsonData = LitJson.JsonMapper.ToObject(www.downloadHandler.text);
            // Only a code of "200" in the body counts as success; any other code ends the
            // coroutine with the image unchanged.
            if ((_jsonData["code"]).ToString() == "200")
            {
                if (ReadJSON.ContainsKey(_jsonData["data"], "img"))
                {
                    Debug.Log((_jsonData["data"]["img"]).ToString());
                    string m_url = (_jsonData["data"]["img"]).ToString();
                    // The using block disposes the texture request once the texture is read or the
                    // request fails.
                    using (UnityWebRequest wt = UnityWebRequestTexture.GetTexture(m_url))//获取图片 
                    {
                        CommonUtils.SendHead(wt);
                        yield return wt.SendWebRequest();//发送请求
                        if (wt.isDone && wt.error == null)
                        {
                            // The downloaded texture replaces m_rawImg.texture only when this
                            // second request succeeds.
                            m_rawImg.texture = DownloadHandlerTexture.GetContent(wt);//获得下载的图片并赋值给当前物体组件的RawImage中的Texture属性  
                        }

                    }
                }
            }
        }
    }
    #endregion
}
