/*
 * Builds the catalogue menu for a chosen type. The scheme type just opens the UIProgramme panel.
 * Other types fetch a category list for a fixed parent id, show the goods of the first category,
 * and add one button per category under yigui_menu_content. Each button opens the goods slider
 * panel for its own category id. The static canClick is set back to true after the scheme panel
 * opens or after the button loop finishes. A failed request leaves it as it was.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using script.Data;
using TriLibCore;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
//存储二级结点信息
public class DownYZGoods
{

    /// <summary>
    /// Parent for the category buttons; when it is null or destroyed, no buttons are created.
    /// </summary>
    public static GameObject yigui_menu_content;

    public static void ReadJosnFile(Define.DefaultType m_type)
    {
        SystemEvt.StartCoroutineAction(DownYiGui_JsonData(m_type));
    }


    public static IEnumerator DownYiGui_JsonData(Define.DefaultType m_type)
    {
        string url = "";
        // The scheme type opens its own panel and makes no catalogue request, so the other
        // catalogue buttons work again at once.
        if (m_type == Define.DefaultType.YinZhuangFangAn)
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UIProgramme, null);
            canClick = true;
            yield return null;
        }
        else if (m_type == Define.DefaultType.YinZhuang)
        {
            // The two catalogue branches differ only in the pid sent.
            url = IUrl._instance.shangPinFenLei + "&pid=" + 16;
            UnityWebRequest www = UnityWebRequest.Get(url);
            CommonUtils.SendHead(www);
            yield return www.SendWebRequest();
            // On an error this branch ends without resetting canClick.
            if (www.isDone && www.error == null)
            {
                JsonData newdate = JsonMapper.ToObject(www.downloadHandler.text);
                JsonData second = newdate["data"];

                // Started as its own coroutine, so DownYiGui_JsonData finishes without waiting for
                // the buttons.
                SystemEvt.StartCoroutineAction(YiJiData(second));
            }
        }
        else
        {
            url = IUrl._instance.shangPinFenLei + "&pid=" + 2425;
            UnityWebRequest www = UnityWebRequest.Get(url);
            CommonUtils.SendHead(www);
            yield return www.SendWebRequest();
            if (www.isDone && www.error == null)
            {
                JsonData newdate = JsonMapper.ToObject(www.downloadHandler.text);
                JsonData second = newdate["data"];

                SystemEvt.StartCoroutineAction(YiJiData(second));
            }
        }
    }

    private static IEnumerator YiJiData(JsonData data)
    {
        // canClick returns to true only after ErJiData has been driven through every entry.
        yield return ErJiData(data);       
        canClick = true;
    }

    public static bool canClick = true;

    private static IEnumerator ErJiData(JsonData second)
    {
        // The first category's goods open before any button exists.
        YZPanel (second[0]["id"].ToString());

        for (int i = 0; i < second.Count; i++)
        {
            string second_id = second[i]["id"].ToString();
            string second_name = second[i]["name"].ToString();
            // This empty object is destroyed at once by CreatYiGuiGoodbtn and, through ref,
            // replaced by the button prefab.
            GameObject objMenu = new GameObject();
            CreatYiGuiGoodbtn(second_id, second_name, ref objMenu, second.Count,i);
            // Pauses after each entry, so the buttons are added one per step instead of all at
            // once.
            yield return true;
        }
    }

    /// <summary>
    /// 创建吊柜二级菜单
    /// </summary>
    public static void CreatYiGuiGoodbtn(string second_id, string second_name, ref GameObject objMenu, int count,int m_id)
    {
        GameObject.Destroy(objMenu);
        // A button is added only while the menu's child count differs from the entry count.
        // Example: with 5 entries and 3 buttons left from an earlier load, the first two passes
        // add buttons, the count reaches 5, and the last three entries add nothing.
        if (yigui_menu_content && yigui_menu_content.transform.childCount != count)
        {
            objMenu = Singleton<UIManager>.Instance.AddPrefabs(yigui_menu_content.transform, "tagTogg 1", Vector3.one);
            objMenu.name = second_id;
            objMenu.transform.Find("Label").GetComponent<Text>().text = (second_name);
            objMenu.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                YZPanel(second_id);
            });
        }
    }

    public static void CreateErJiObj(GameObject parent, string ID)
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Main/Main_Buzhi/yijiPlane"));
        // SetParent keeps the world transform, so scale and local position are overwritten
        // afterwards.
        obj.transform.SetParent(parent.transform);
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.transform.localPosition = new Vector3(55f, 0, 0);
        obj.name = ID;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 弹出三级物品界面
    /// </summary>
    /// <param name="name"></param>
    public static void YZPanel(string name)
    {
        string url = "";
        url = IUrl._instance.goods_by_cate + name;
        if (url != "")
        {
            // The scheme panel closes before the goods panel opens, so the two are never shown
            // together.
            CommInter.OnCloseWindow(EnumList.PanelName.UIProgramme, true);
            CommInter.OnOpenWindow(EnumList.PanelName.UISliderPanel,
                                new UISliderPanelData(EnumList.m_commType, url, 1, 1));
            // Found by object name; when no such object exists, the panel is not reset to page 1.
            GameObject a = GameObject.Find("UISliderPanel");
            if (a != null)
            {
                a.GetComponent<UISliderPanel>().itemPage.PageData(1);
            }

        }
    }
    /// <summary>
    /// Keyed by category id; YZToggle.GetChildInfo looks entries up by its own object name.
    /// </summary>
    public static Dictionary<string, List<Datas>> dataList = new Dictionary<string, List<Datas>>();
}
