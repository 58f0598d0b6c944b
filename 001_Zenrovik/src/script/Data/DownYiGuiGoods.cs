/*
 * Downloads a category tree for one Define.DefaultType and builds menu UI from it. ReadJosnFile
 * starts DownYiGui_JsonData, which builds the query for the type, sends it with CommonUtils
 * headers and passes the "data" array to YiJiData. YiJiData runs ErJiData and then sets canClick.
 * ErJiData makes a button and a yijiPlane for each entry. SanJiData stores each entry's children
 * in dataList and adds a label for every child with a "son" list. CreateLabel starts
 * CreateSanJiPlane, which fills an erjiPlane with buttons that call DingZhi_UIControl.LoadTexture
 * and set its id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using System.Security.Cryptography;
namespace script.Data
{
    public class DownYiGuiGoods
    {
        /// <summary>
        /// The key is a second-level id and the value is that entry's children. The first list
        /// stored for an id is kept and later downloads do not replace it.
        /// </summary>
        public static Dictionary<string, List<Datas>> dataList = new Dictionary<string, List<Datas>>();

        /// <summary>
        /// 解析Json
        /// </summary>
        public static void ReadJosnFile(Define.DefaultType m_type)
        {
            SystemEvt.StartCoroutineAction(DownYiGui_JsonData(m_type));
        }


       
        /// <summary>
        /// Set back to true only after the whole tree has been built; nothing in this class sets it
        /// false.
        /// </summary>
        public static bool canClick = true;

    /// <summary>
    /// 网络获取衣柜商品类型
    /// </summary>
    /// <param name="m_type"></param>
    /// <returns></returns>
        private static IEnumerator DownYiGui_JsonData(Define.DefaultType m_type)
        {
            // A type not listed leaves WebType empty, and the request is still sent with it.
            string WebType = "";
            switch (m_type)
            {
                case Define.DefaultType.ChuGui:
                    WebType = IUrl._instance.shangPinFenLei + "&type=cupboard&subtype=cabinent";
                    break;
                case Define.DefaultType.ChuGuiZuHe:
                    WebType = IUrl._instance.shangPinFenLei + "&type=cupboard&subtype=cabinetAssembly";
                    break;
                case Define.DefaultType.ChuGuiBanJian:
                    WebType = IUrl._instance.shangPinFenLei + "&type=cupboard&subtype=cabinetOuterComponent";
                    break;
                case Define.DefaultType.ZuHe:
                    WebType = IUrl._instance.shangPinFenLei + "&type=wardrobe&subtype=wcctTool";
                    break;
                case Define.DefaultType.YiGui:
                    WebType = IUrl._instance.shangPinFenLei + "&type=wardrobe&subtype=assemblyTool";
                    break;
                case Define.DefaultType.YiGuiBanJian:
                    WebType = IUrl._instance.shangPinFenLei + "&type=wardrobe&subtype=wmctTool";
                    break;
            }

            UnityWebRequest www = UnityWebRequest.Get(WebType);
            CommonUtils.SendHead(www);
            yield return www.SendWebRequest();
            // Only a request without an error is parsed. Otherwise the coroutine ends without
            // building any menu.
            if (www.isDone && www.error == null)
            {
                JsonData data = JsonMapper.ToObject(www.downloadHandler.text)["data"];
                SystemEvt.StartCoroutineAction(YiJiData(data, m_type));
            }
        }
        /// <summary>
        /// 二级
        /// </summary>
        /// <param name="data"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static IEnumerator YiJiData(JsonData data, Define.DefaultType type)
        {
            // Waits for the whole nested ErJiData and SanJiData chain before re-enabling clicks.
            yield return ErJiData(data, type);
            canClick = true;
        }
          
        /// <summary>
        /// 网络获取衣柜数据
        /// </summary>
        /// <param name="second"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static IEnumerator ErJiData(JsonData second, Define.DefaultType type)
        {
            for (int i = 0; i < second.Count; i++)
            {
                var ID = ((JsonData)second[i]["id"]).ToString();
                var m_secondName = ((JsonData)second[i]["name"]).ToString();
                GameObject oneMenu = new GameObject();
                // oneMenu starts as an empty GameObject and is passed by ref. CreateErJiObj and
                // SanJiData use whatever object it holds after the call.
                DingZhi_UIControl.CreatYiGuiGoodbtn(ID, m_secondName, ref oneMenu, second.Count, i);

                CreateErJiObj(oneMenu, ID);

                // Entries without a son list only yield, so dataList gets no key for them.
                if (second[i].ContainsKey("son"))
                {
                    // son is serialized and parsed again to give an independent JsonData.
                    JsonData thirdJsonData = JsonMapper.ToObject(second[i]["son"].ToJson());
                    yield return SanJiData(thirdJsonData, ID, m_secondName, oneMenu, i, type);
                }
                else
                {
                    yield return true;
                }
            }
        }

        public static IEnumerator CreateSanJiPlane(GameObject _parent, string ID, JsonData jsonData, string parent_id, Define.DefaultType type)
        {
            var SecondObj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Main/Main_Buzhi/erjiPlane"));
            SecondObj.transform.SetParent(_parent.transform);
            SecondObj.transform.localPosition = new Vector3(0, 0, 0);
            SecondObj.transform.localScale = new Vector3(1, 1, 1);
            // The name must match the Find path below, which reaches the panel's Viewport/Content.
            SecondObj.name = "erjiPlane" + ID;
            Resources.UnloadUnusedAssets();
            var m_parent = _parent.transform.Find("erjiPlane" + ID + "/Viewport/Content");

            for (int j = 0; j < jsonData.Count; j++)
            {
                GameObject TenObj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Main/Main_Buzhi/erjiBtn"));
                TenObj.transform.SetParent(m_parent);
                TenObj.transform.localPosition = new Vector3(0, 0, 0);
                TenObj.transform.localScale = new Vector3(1, 1, 1);

                var m_ID = ((JsonData)jsonData[j]["id"]).ToString();
                TenObj.name = m_ID;
                TenObj.transform.Find("Text").GetComponent<Text>().text = ((JsonData)jsonData[j]["name"]).ToString();
                // m_ID is declared inside the loop, so each listener keeps its own id.
                TenObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // The fifth argument is 4 here, 3 in CreateLabel and 0 in SanJiData.
                    SystemEvt.StartCoroutineAction(DingZhi_UIControl.LoadTexture(type, m_ID, true, "", 4, parent_id ));
                    DingZhi_UIControl.id = m_ID;
                });
                Resources.UnloadUnusedAssets();
            }
            // Content height is set once all buttons exist.
            CommonUtils.SetHeight(m_parent.gameObject);
            yield return true;
        }

        /// <summary>
        /// 3级
        /// </summary>
        /// <param name="third"></param>
        /// <param name="ID"></param>
        private static IEnumerator SanJiData(JsonData third, string ID, string second_name, GameObject objMenu, int m_id, Define.DefaultType type)
        {
            // Only the first second-level entry, index 0, triggers a texture load here. id is
            // overwritten on every call, so it ends as the last entry's id.
            if (m_id == 0)
            {
                SystemEvt.StartCoroutineAction(DingZhi_UIControl.LoadTexture(type, ID, true, "", 0, "", ""));
            }
            DingZhi_UIControl.id = ID;
            List<Datas> info = new List<Datas>();
            for (int i = 0; i < third.Count; i++)
            {
                var third_id = ((JsonData)third[i]["id"]).ToString();
                var third_name = ((JsonData)third[i]["name"]).ToString();
                Datas datas = new Datas();
                datas.second_name = second_name;
                datas.third_id = third_id;
                datas.third_name = third_name;
                info.Add(datas);
                if (third[i].ContainsKey("son"))
                {
                    CreateLabel(objMenu, third_name, third_id, ID, third[i]["son"], type);
                }
                DingZhi_UIControl.MenuChildType(3, third_id, third_name, true);
                // Yields once per child, which spreads the work across frames.
                yield return true;
            }

            if (!dataList.ContainsKey(ID))
            {
                dataList.Add(ID, info);
            }

        }

        public static void CreateLabel(GameObject parent, string name, string ID, string parent_id, JsonData jsonData, Define.DefaultType type)
        {
            // Uses Unity's object bool check, so a destroyed object also stops here.
            if (!parent)
            {
                return;
            }
            // Finds the yijiPlane that CreateErJiObj named with this id under the same menu
            // object.
            GameObject _parent = parent.transform.Find(parent_id + "/Viewport/Content").gameObject;

            GameObject twoObj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Main/Main_Buzhi/biaoqian"));
            twoObj.transform.SetParent(_parent.transform);
            twoObj.transform.localPosition = new Vector3(0, 0, 0);
            twoObj.transform.localScale = new Vector3(1, 1, 1);
            twoObj.transform.Find("Text").GetComponent<Text>().text = name;
            twoObj.name = ID;
            twoObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                SystemEvt.StartCoroutineAction(DingZhi_UIControl.LoadTexture(type, ID, true, "", 3, parent_id ));
                DingZhi_UIControl.id = ID;
            });
            // The erjiPlane is parented to the same Content as the label, not to the label itself.
            SystemEvt.StartCoroutineAction(CreateSanJiPlane(_parent, ID, jsonData, parent_id, type));
            Resources.UnloadUnusedAssets();
        }


        public static void CreateErJiObj(GameObject parent, string ID)
        {
            GameObject oneObj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Main/Main_Buzhi/yijiPlane"));
            oneObj.transform.SetParent(parent.transform);
            oneObj.transform.localScale = new Vector3(1, 1, 1);
            // Placed 55 units along x from the menu object.
            oneObj.transform.localPosition = new Vector3(55, 0, 0);
            oneObj.name = ID;
            Resources.UnloadUnusedAssets();
        }
    }
}
