/*
 * Chains coroutines through SystemEvt. GetGoodsList fetches the URL and then starts LoadGoods,
 * which fetches it again with a page parameter and on success runs JsonList. JsonList parses the
 * "data" node and, if it is non-empty, runs ProductInfo, which records the selected type key.
 * currentSelectType and typeKey are static state shared with the rest of the program.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace script.common
{
    public class LoadGoodsController
    {
        /// <summary>
        /// Passed as the key into JsonList; ProductInfo stores its decimal text in typeKey, so 168
        /// becomes "168".
        /// </summary>
        public static int currentSelectType = 168;
        public static string typeKey = "0";
        public static IEnumerator GetGoodsList(string url)//初始化搜索商品列表
        {
            var www = UnityWebRequest.Get(url);
            yield return www.SendWebRequest();
            // A null error is treated as success. LoadGoods is started whether or not this request
            // succeeded.
            if (www.isDone && www.error == null)
            {
                JsonData myResults = LitJson.JsonMapper.ToObject(www.downloadHandler.text);
                www.Dispose();
                JsonData _goods = myResults["data"];
            }
            SystemEvt.StopCorouttineAction(GetGoodsList(url));
            SystemEvt.StartCoroutineAction(LoadGoods(url));
        }

        private static IEnumerator LoadGoods(string url)//初始化加载商品列表
        {
            // The page parameter is appended with "&", so url must already carry a query string.
            // The parameter is sent with an empty value.
            string _url1 = url + "&curpage=";
            UnityWebRequest _w = UnityWebRequest.Get(_url1);
            yield return _w.SendWebRequest();
            if (_w.isDone && _w.error == null)
            {
                // Yielding the nested enumerator waits for JsonList to finish before the request
                // is disposed.
                yield return JsonList(_w.downloadHandler.text, currentSelectType);
            }
            _w.Dispose();
            SystemEvt.StopCorouttineAction(LoadGoods(url));
        }

        private static IEnumerator JsonList(string str, int key)//翻页加载商品列表
        {
            JsonData results = LitJson.JsonMapper.ToObject(str);
            JsonData length = results["data"];
            if (length.Count > 0)
            {
                List<GoodsListData> _lists = new List<GoodsListData>();
                // ProductInfo adds nothing to _lists. It waits one frame and then sets typeKey.
                yield return ProductInfo(length, _lists, key);//产生 _lists，将产生_lists用作他处
            }
            SystemEvt.StopCorouttineAction(JsonList(str, key));
        }

        private static IEnumerator ProductInfo(JsonData getData, List<GoodsListData> _list, int key)//请求商品详细信息
        {
            yield return true;
            typeKey = key.ToString();
            SystemEvt.StopCorouttineAction(ProductInfo(getData, _list, key));
        }
    }
}
