/*
 * Checks for a newer build at startup and offers to launch an updater. Start sends a GET to the
 * version URL and reads the first entry of the "shijia" array. VersionCheck compares the server
 * version with Application.version. If the server's is newer, a tip window shows the upgrade text,
 * and confirming it opens Update.exe in the folder above the data path, then quits. Update polls
 * Escape every frame as a second way to quit.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

// ReSharper disable once CheckNamespace
public class AppUpdate : Singleton<AppUpdate>
{
    /// <summary>
    /// URL() returns a path with no trailing separator, so this suffix has to begin with '/'.
    /// </summary>
    public const string updateUrl = @"/Update.exe";
    private Vector2 screen;
    private void Awake()
    {
        // The last argument false gives a windowed, not fullscreen, player; Awake runs before
        // Start, so the size is set before the version check.
        Screen.SetResolution(1244, 700, false);
    }
    void Start()
    {

        NewVersionCheck();
    }

    private void Update()
    {
        // Polled every frame, so Escape quits at any time, including while the update prompt is
        // open.
        Quit();
    }

    public void Quit()
    {
        
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void NewVersionCheck()
    {
        // The coroutine runs through SystemEvt rather than this component, and IUrl._instance must
        // already exist when Start runs.
        SystemEvt.StartCoroutineAction(UpdateVersions(Application.version, IUrl._instance.NewPCUrl));

    }

    public IEnumerator UpdateVersions(string version, string versionUrl)
    {
        yield return new WaitForEndOfFrame();
        UnityWebRequest www = UnityWebRequest.Get(versionUrl);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        // When the request reports an error, the coroutine ends silently and no prompt appears.
        if (www.isDone && www.error == null)
        {
            JsonData newdate = JsonMapper.ToObject(www.downloadHandler.text);
            JsonData data = newdate["shijia"];
            string m_serverVersion = data[0]["serverVersion"].ToString();
            string m_upgradeinfo = data[0]["upgradeinfo"].ToString();
            string m_url = data[0]["updateurl"].ToString();

            // Only a strictly newer server version opens the prompt; an equal version does
            // nothing.
            bool m_result = VersionCheck(version, m_serverVersion);
            if (m_result)
            {
                CreatUpdateControlPlane(m_serverVersion, m_url, m_upgradeinfo);
            }
        }
    }
    /// <summary>
    /// Compares the first three dot-separated parts as integers: major, then minor only on a major
    /// tie, then patch only on a minor tie. Any further parts are ignored. Example: local "1.10.0"
    /// against server "1.9.5" gives 9 &lt; 10, so false, although a text comparison would rank
    /// "1.9" higher. Local "1.2.9" against server "1.3.0" gives true at the minor part.
    /// </summary>
    private bool VersionCheck(string localVersion, string serverVersion)
    {
        bool result = false;
        string[] localV = localVersion.Split('.');
        string[] serverV = serverVersion.Split('.');
        //比较大小
        if (int.Parse(serverV[0]) > int.Parse(localV[0]))
        {
            result = true;
        }
        else if (int.Parse(serverV[0]) == int.Parse(localV[0]))
        {
            if (int.Parse(serverV[1]) > int.Parse(localV[1]))
            {
                result = true;
            }
            else if (int.Parse(serverV[1]) == int.Parse(localV[1]))
            {
                if (int.Parse(serverV[2]) > int.Parse(localV[2]))
                {
                    result = true;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Rebuilds the data path with '/' separators, dropping its last segment, e.g.
    /// "C:/App/Game_Data" becomes "C:/App". Hyphens in folder names are kept as they are.
    /// </summary>
    private string URL()
    {
        // Starting from null works because C# string concatenation treats null as empty, so the
        // first segment is added with no leading '/'.
        string updateURL = null;
        //将程序路径按/ 格式化
        string[] assetsPath = Application.dataPath.Split('/');
        //将程序路径拼接掉最后一个 即Map
        for (int i = 0; i < assetsPath.Length - 1; i++)
        {
            if (i == 0)
            {
                updateURL += assetsPath[i];
            }
            else
            {
                updateURL += "/" + assetsPath[i];
            }
        }
        return updateURL;
    }
    /// <summary>
    /// 创建新版本下载页面
    /// </summary>
    /// <param name="_version"></param>
    /// <param name="newVersionUrl">新版本下载地址</param>
    /// <param name="m_upgradeinfo"></param>
    void CreatUpdateControlPlane(string _version, string newVersionUrl, string m_upgradeinfo)
    {
        // The confirm callback starts OpenExe; the two null arguments leave the remaining options
        // unset.
        CommInter.OnOpenWindow(EnumList.PanelName.UICommonTips,
            new UICommonTipData("软件更新",
                               m_upgradeinfo,
                               "", TipsType.softUpdate, () =>
                               {
                                   SystemEvt.StartCoroutineAction(OpenExe());
                               },
                               null,
                               null));
    }
    /// <summary>
    /// Opens the updater through the OS, then waits for the end of the frame before quitting, so
    /// the open request is issued before the app exits.
    /// </summary>
    private IEnumerator OpenExe()
    {
        Application.OpenURL(URL() + updateUrl);

        yield return new WaitForEndOfFrame();
        Application.Quit();


    }

}
