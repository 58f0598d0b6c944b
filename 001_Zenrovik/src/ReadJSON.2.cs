/*
 * Loads the left-hand category menu from the server and builds it through OverrideGoodsCatalog
 * while a progress panel shows. GetData opens the progress panel, starts one category request for
 * the model library and one with type=group for the combination library, then loads brands and
 * templates. Each response is read as code/data JSON with nested "son" arrays: first-level items
 * become entries, second-level items labels, third-level items buttons. Progress updates or
 * closing the panel happen when the last items are reached.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public class ReadJSON
{
    static GameObject m_parentObj;
    public static void GetData()
    {
        CommInter.OnOpenTopPanel(EnumList.PanelName.UIProgress, UIManager.UITrasType.TopUI);
        // dx:读取左侧菜单工具
        SystemEvt.StartCoroutineAction(ReadFenLei(IUrl._instance.shangPinFenLei, EnumList.CommIngType.modelLibrary));
        // The combination library's menu: the categories of the "group" goods, whose labels list
        // their packages (modelPackageList).
        SystemEvt.StartCoroutineAction(ReadFenLei(IUrl._instance.shangPinFenLei + "&type=group", EnumList.CommIngType.CombinatorialLibrary));
        FunctionInterFace.LoadBrands();

        SystemEvt.StartCoroutineAction(FunctionInterFace.IniTempletPanl());

    }

    // dx: 读取一级二级分类
    public static IEnumerator ReadFenLei(string m_url, EnumList.CommIngType m_type)
    {
        var www = UnityWebRequest.Get(m_url);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        // A failed request closes the progress panel and shows the error.
        if (www.isDone && www.error == null)
        {
            // The levels are read inside this coroutine one after another, while each UI step is
            // started separately through SystemEvt.StartCoroutineAction.
            yield return ReadYiJi(www.downloadHandler.text, m_type);
        }
        else
        {
            CommInter.OnCloseWindow(EnumList.PanelName.UIProgress, true);
            CommonUtils.SetTips_Data(www.error);
        }
    }
    static IEnumerator ReadYiJi(string str, EnumList.CommIngType m_type)
    {
        JsonData data = JsonMapper.ToObject(str);
        // code is compared as text; any other value shows the data field as the error message.
        if (data["code"].ToString() == "200")
        {
            JsonData info1 = data["data"];
            for (int i = 0; i < info1.Count; i++)
            {
                string m_id = Check_JsonList(info1, i, "id");
                string name = Check_JsonList(info1, i, "name");
                // The entry is started before its labels are read, because labels are later found
                // under it by ID.
                SystemEvt.StartCoroutineAction(OverrideGoodsCatalog.TypeCatelog(name, m_id, m_type));
                yield return ReadErJi(info1, i, m_type);
            }
        }
        else
        {
            CommonUtils.SetTips_Data(data["data"].ToString());
        }
        yield return null;
    }
    public static IEnumerator ReadErJi(JsonData info1, int i, EnumList.CommIngType m_type)
    {
        if (info1[i].ToJson().Contains("son"))
        {
            JsonData info2 = info1[i]["son"];
            if (info2.Count > 0)
            {
                for (int j = 0; j < info2.Count; j++)
                {
                    string id = Check_JsonList(info2, j, "id");
                    string name = Check_JsonList(info2, j, "name");
                    string pid = Check_JsonList(info2, j, "pid");
                    string title = Check_JsonList(info2, j, "title");
                    // Picks the same root that TypeCatelog used for this library type.
                    if (m_type == EnumList.CommIngType.modelLibrary)
                    {
                        m_parentObj = OverrideGoodsCatalog.modelObj;
                    }
                    else if (m_type == EnumList.CommIngType.CombinatorialLibrary)
                    {
                        m_parentObj = OverrideGoodsCatalog.combinationObj;
                    }
                    else if (m_type == EnumList.CommIngType.hy_Lamps)
                    {
                        m_parentObj = OverrideGoodsCatalog.hyGridObj;
                    }
                    SystemEvt.StartCoroutineAction(OverrideGoodsCatalog.CreateLabel(name, id, pid, i, m_parentObj, m_type));
                    // After each label is started, the first-level entry's content is re-laid out
                    // into the two-column grid.
                    OverrideGoodsCatalog.SetParent(info1[i]["id"].ToString(), m_parentObj);
                    // This label's third-level items are read before the next label.
                    yield return ReadSanJi(info2, j, i, info1, j == info2.Count - 1);
                }
            }
            else
            {
                // An empty son array closes the panel on the last first-level item; otherwise
                // progress is (i + 1) / count, so index 2 of 5 reports 0.6.
                if (i == info1.Count - 1)
                {// 关闭loading界面
                    CommInter.OnCloseWindow(EnumList.PanelName.UIProgress, true);
                }
                else
                {
                    MessageInterface<MessCom.OnProgress>.Dispatch(new MessCom.OnProgress { arg_progressRate = (i + 1f) / info1.Count });
                }
            }
        }
    }
    public static IEnumerator ReadSanJi(JsonData info2, int j, int i, JsonData info1, bool m_flag)
    {
        ReceiveMessage.SetRectCanvasInit();
        if (info2[j].ToJson().Contains("son"))
        {
            JsonData info3 = info2[j]["son"];

            if (info3.Count > 0)
            {
                for (int k = 0; k < info3.Count; k++)
                {
                    string id = Check_JsonList(info3, k, "id");
                    string name = Check_JsonList(info3, k, "name");
                    // The button is found under the label's panel by pid and id, and the last
                    // button's flag makes it redo the two-column layout.
                    SystemEvt.StartCoroutineAction(OverrideGoodsCatalog.CreateSanJiBtn(id, name, info2[j]["pid"].ToString(), info2[j]["id"].ToString(), k == info3.Count - 1));
                    LoadJinDu(i, k, info3.Count, info1.Count);
                }
            }
            else
            {
                if (i == info1.Count - 1 && j == info2.Count - 1)
                {// 关闭loading界面
                    CommInter.OnCloseWindow(EnumList.PanelName.UIProgress, true);
                }
                else
                {
                    MessageInterface<MessCom.OnProgress>.Dispatch(new MessCom.OnProgress { arg_progressRate = (i + 1f) / info1.Count });
                }
            }
        }
        yield return true;
    }
    /// <summary>
    /// 加载进度
    /// </summary>
    static void LoadJinDu(int i, int k, int j, int m)
    {
        // Fires for the last third-level item under the last first-level item: with 5 first-level
        // items and 3 buttons, i = 4 and k = 2 close the progress panel and open the welcome
        // panel.
        if (i == m - 1 && k == j - 1)
        {
            CommInter.OnCloseWindow(EnumList.PanelName.UIProgress, true);
            CommInter.OnOpenWindow(EnumList.PanelName.UIWelcomePanel);
            ReceiveMessage.SetRectCanvasInit();
        }
    }
    public static bool ContainsKey(JsonData json, string str)
    {
        // True only when the key exists and its value is not null.
        return json.ContainsKey(str) && json[str] != null;
    }
    /// <summary>
    /// Returns the value under key str of element i as text, or null when the key is missing or its
    /// value is null.
    /// </summary>
    public static string Check_JsonList(JsonData json, int i, string str)
    {
        if (ContainsKey(json[i], str) && json[i][str] != null)
        {
            return json[i][str].ToString();
        }
        return null;
    }
    /// <summary>
    /// Same as Check_JsonList, but for a key directly on json.
    /// </summary>
    public static string Check_Json(JsonData json, string str)
    {
        if (ContainsKey(json, str) && json[str] != null)
        {
            return json[str].ToString();
        }
        return null;
    }
}
