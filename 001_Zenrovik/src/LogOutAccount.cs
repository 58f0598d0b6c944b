/*
 * Component that survives scene loads. When the application quits, it sends a logout request
 * carrying the current login token and parses the JSON reply.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class LogOutAccount : MonoBehaviour
{
    private void Awake()
    {
        // Kept across scene loads so the quit callback is still present when the application
        // exits.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 在Unity应用退出前调用此方法
    /// </summary>
    protected void OnApplicationQuit()
    {
        SystemEvt.StartCoroutineAction(LogOut());
    }
    /// <summary>
    /// 退出账户
    /// </summary>
    public IEnumerator LogOut()
    {
        UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.logout + "&token=" + script.loginRegister.LoginSucces.tokens);
        CommonUtils.SendHead(www);
        // The send is not yielded on; the loop that follows checks isDone until the request
        // finishes.
        www.SendWebRequest();
        while (true)
        {
            if (www.isDone) break;
        }
        // Get data
        if (www.isDone && www.error == null)
        {
            LitJson.JsonData m_jsonData = LitJson.JsonMapper.ToObject(www.downloadHandler.text);
            www.Dispose();
            if ((m_jsonData["code"]).ToString() == "200")//数据请求成功
            {

            }
            yield return new WaitForEndOfFrame();
        }
    }
}
