/*
 * A static collection of coroutines that fetch JSON lists over UnityWebRequest and push them into
 * the UI. The lists are templates, room types and styles, goods, brands, ads and dropdown options.
 * The list loaders parse a response and replace the shared `list` (and, for goods, `jsonShare`),
 * then size and rebuild the shared `wrapContent`. Per-cell setters such as SetTempletBtn,
 * SetBrandsBtn and SetGoodsBtn then read `list[i]` to load each cell's image and wire its click.
 * RefreshSpeciesList, NewRefreshSpeciesList or RefreshBrandList must run first: they point
 * `wrapContent` and `pageItem` at a panel, and the goods and brand loaders read those fields.
 * Coroutines are started and stopped through SystemEvt's actions, and `goodsLoad` tracks the goods
 * load that a new refresh stops.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
using System.Text.RegularExpressions;
using script.common;
using script.loginRegister;
using UnityEngine.Networking;
using UnityEngine.Events;
using System.Linq;

/// <summary>
/// 接口调用的方法集合
/// </summary>
public class FunctionInterFace
{

	public enum ModelTiHuan
	{
		open,//开启状态
		close,//关闭
	}
	/// <summary>
	/// Two-state switch, starting closed; the enum above defines only open and close.
	/// </summary>
	public static ModelTiHuan modelTiHuan = ModelTiHuan.close;
	/// <summary>
	/// Retry counter shared by SetTempletBtn, IniTempletPanl and SetBrandsBtn, so their retries
	/// count together. The check `tryTimes++ &gt; 30` passes for values 0 to 30, giving 31 retries
	/// before it gives up. RefreshSpeciesList, NewRefreshSpeciesList and RefreshBrandList reset it
	/// to 0.
	/// </summary>
	public static int tryTimes = 0;
	/// <summary>
	/// One entry of the UIYangBanJian sort, type, room-type and room-style lists. For the fixed
	/// entries id equals name, and sort and create_time are filled only from server data.
	/// </summary>
	public struct TempletIfo
	{
		public string id;
		public string name;
		public string sort;
		public string create_time;
	};
	/// <summary>
	/// List view and pager that the goods and brand loaders fill. They are set by the refresh
	/// methods, which swap them to whichever panel was last refreshed.
	/// </summary>
	static UIWrapContent wrapContent = null;
	static PageItem pageItem = null;
	/// <summary>
	/// The goods list's load now running (GetGoodsList, then the LoadGoods it starts); a new list
	/// stops it, so a late answer of the old one does not fill the new list.
	/// </summary>
	static IEnumerator goodsLoad;
	/// <summary>
	/// Data behind the list cells, replaced whole by LoadTempletList, ProductInfo and
	/// RefreshBrandList; the cell setters index it with the cell index.
	/// </summary>
	public static List<GoodsListData> list;//得到的数据
	/// <summary>
	/// Raw data array from the last ProductInfo run. Its indexes match `list`, because ProductInfo
	/// adds one entry per row, and SetGoodsBtn relies on that.
	/// </summary>
	public static JsonData jsonShare;
	/// <summary>
	/// Scratch fields reused by ProductInfo for every row. They are only overwritten, so a row in
	/// the guid format carries goods_no, sale, grade and sell_price over from the last row that set
	/// them.
	/// </summary>
	static string _goodsId, _name, _goodsNo, _sale, _grade, _img, _sellPrice, _goodzuheJson;
	public static string m_linkStr = "";
	static string brandurl;
	/// <summary>
	/// 店与窗
	/// </summary>
	public static void CreatDoorWindow(GameObject obj, int index)
	{
		// Index 0 to 5 binds one DWManager handler to PointerDown on obj; for example, index 3
		// binds RectWindow. Any other index binds nothing.
		switch (index)
		{
			case 0:
				ShareFunction.EventSelf(obj, EventTriggerType.PointerDown, Singleton<DWManager>.Instance.DanKdoor);
				break;
			case 1:
				ShareFunction.EventSelf(obj, EventTriggerType.PointerDown, Singleton<DWManager>.Instance.ShuangKdoor);
				break;
			case 2:
				ShareFunction.EventSelf(obj, EventTriggerType.PointerDown, Singleton<DWManager>.Instance.TuiLadoor);
				break;
			case 3:
				ShareFunction.EventSelf(obj, EventTriggerType.PointerDown, Singleton<DWManager>.Instance.RectWindow);
				break;
			case 4:
				ShareFunction.EventSelf(obj, EventTriggerType.PointerDown, Singleton<DWManager>.Instance.PiaoWindow);
				break;
			case 5:
				ShareFunction.EventSelf(obj, EventTriggerType.PointerDown, Singleton<DWManager>.Instance.LuoDiWindow);
				break;
		}
	}

	#region 拼组库和模型库接口

	/// <summary>
	/// 组合库列表 toggle判断   连片样板房   专属   优选  左侧
	/// </summary>
	public static IEnumerator LoadTempletList(UIWrapContent wrapContent, string m_roomStyleID, string m_roomTypeID, string m_searchStr = "")
	{
		// With no search text, style or type the fixed template URL is used. Any of them switches to
		// the formatted search URL, which takes the token, style id, type id and text in that order.
		string purl = "";
		if (m_searchStr == "" && string.IsNullOrEmpty(m_roomStyleID) && string.IsNullOrEmpty(m_roomTypeID))
		{
			purl = IUrl._instance.templetHouse;
		}
		else
		{
			purl = string.Format(IUrl._instance.search_TempletHouse, LoginSucces.tokens, m_roomStyleID, m_roomTypeID, m_searchStr);
		}
		UnityWebRequest www = UnityWebRequest.Get(purl);
		CommonUtils.SendHead(www);
		yield return www.SendWebRequest();
		// On a failed request nothing is dispatched, so the empty-list popup keeps its previous
		// state.
		if (www.isDone && www.error == null)
		{
			JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
			if (jsonData["code"].ToString() == "200")
			{
				JsonData goodsData = jsonData["data"];
				// Only a data array of two or more entries fills the view; zero or one entry goes
				// to the empty branch below.
				if (goodsData.Count - 1 > 0)
				{
					// Counts entries that have an "id" key, then reads indexes 0 to BrrayNum - 1.
					// The entries with ids must therefore come first; for example, five entries
					// with four ids gives a read of indexes 0 to 3.
					int BrrayNum = 0;
					for (int i = 0; i < goodsData.Count; i++)
					{
						if (ReadJSON.ContainsKey(goodsData[i], "id"))
						{
							BrrayNum += 1;
						}
					}
					// This method fills the wrapContent it is given, since the parameter shadows
					// the static field. It still replaces the shared list.
					List<GoodsListData> _list = new List<GoodsListData>();
					for (int i = 0; i < BrrayNum; i++)
					{
						GoodsListData info = new GoodsListData();
						// The cell id comes from "guid", not "id", and the click handler in
						// SetTempletBtn passes it on as the house id.
						info._goodsId = goodsData[i]["guid"].ToString();
						info._name = goodsData[i]["name"].ToString();
						info._img = goodsData[i]["img"].ToString();
						info._createTime = goodsData[i]["atime"].ToString();
						_list.Add(info);
					}
					list = _list;
					// Template lists use a fixed view count of 20, while goods lists use the row
					// count.
					wrapContent.viewCount = 20;
					wrapContent.setDataCount(BrrayNum);
					// BrrayNum can still be zero here when no entry has an "id", and then the
					// popup is shown.
					MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull
					{
						arg_ison = (BrrayNum <= 0) ? true : false
					});
					wrapContent.Init(BrrayNum);
				}
				else
				{
					wrapContent.Init(0);
					MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull
					{
						arg_ison = true
					});
				}

			}
			else
			{
				MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull
				{
					arg_ison = true
				});
				yield break;
			}
		}
	}


	/// <summary>
	/// Cell setter for the template list: it downloads the image of list[i], then sets the cell's
	/// name, picture, label and click handler.
	/// </summary>
	public static IEnumerator SetTempletBtn(int i, GameObject btn)
	{
		if (list == null)
		{
			yield break;
		}
		UnityWebRequest www = UnityWebRequestTexture.GetTexture(list[i]._img);
		yield return www.SendWebRequest();
		if (www.isDone && www.error == null)
		{
			Texture2D texture = DownloadHandlerTexture.GetContent(www);
			www.Dispose();
			// The Unity null check catches a cell destroyed while the image was downloading.
			if (btn)
			{
				// The name and id are copied into locals, so the click uses the values seen at
				// setup even after `list` is replaced.
				string m_name = list[i]._name;
				string m_id = list[i]._goodsId;
				btn.name = m_id;
				btn.transform.Find("BackImage").gameObject.GetComponent<RawImage>().texture = texture;
				btn.transform.Find("UserName").gameObject.GetComponent<Text>().text = m_name;
				btn.GetComponent<Button>().onClick.AddListener(delegate { mBackYanBanHouse(m_name, m_id); });
			}
			else
			{
				yield break;
			}
		}
		else if (www.error == null)
		{
			// This retry branch runs only when the request reports no error without being done.
			// The retry reruns the whole method after 3 seconds, using the shared counter.
			if (tryTimes++ > 30)
			{
				yield break;
			}
			yield return new WaitForSeconds(3);
			yield return SetTempletBtn(i, btn);
		}
	}
	/// <summary>
	/// 返回样板房
	/// </summary>
	/// <param name="m_name"> 房间类型</param>
	/// <param name="m_id"> 房间ID</param>
	private static void mBackYanBanHouse(string m_name, string m_id)
	{
		// An empty name keeps the current HouseMng.CurHuxingName, and the house is still restored
		// by id.
		if (m_name != "")
		{
			HouseMng.CurHuxingName = m_name;

		}
		RegainHouseMgr.RegainHouseData(m_id, false, -1);
		LoginSucces.OrderID = null;
	}

	/// <summary>
	/// Builds the fixed sort and type lists, then fetches room types and room styles into
	/// UIYangBanJian.
	/// </summary>
	public static IEnumerator IniTempletPanl()
	{
		// The fixed lists are rebuilt on every call, including each retry.
		UIYangBanJian.sort = new List<TempletIfo>();
		TempletIfo info = new TempletIfo();
		info.id = "最新";
		info.name = "最新";
		UIYangBanJian.sort.Add(info);
		info = new TempletIfo();
		info.id = "推荐";
		info.name = "推荐";
		UIYangBanJian.sort.Add(info);
		UIYangBanJian.type = new List<TempletIfo>();
		info = new TempletIfo();
		info.id = "单间";
		info.name = "单间";
		UIYangBanJian.type.Add(info);
		info = new TempletIfo();
		info.id = "全屋";
		info.name = "全屋";
		UIYangBanJian.type.Add(info);
		//加载房间类型
		UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.roomType);
		//加载房间风格
		UnityWebRequest wwwStyle = UnityWebRequest.Get(IUrl._instance.roomStyle);
		// Each yield waits for its request to finish, so the style request is sent only after the
		// type request completes.
		yield return www.SendWebRequest();
		yield return wwwStyle.SendWebRequest();
		if (www.isDone && www.error == null)
		{
			JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
			www.Dispose();
			// A non-200 room-type answer ends the whole coroutine, so the room styles are not
			// parsed either.
			if (jsonData["code"].ToString() != "200")
			{
				yield break;
			}

			JsonData goodsData = jsonData["data"];
			int BrrayNum = 0;
			for (int i = 0; i < goodsData.Count; i++)
			{
				if (ReadJSON.ContainsKey(goodsData[i], "id"))
				{
					BrrayNum += 1;
				}
			}
			// roomType is replaced only after a successful answer; a failed request leaves the
			// previous list.
			UIYangBanJian.roomType = new List<TempletIfo>();
			for (int i = 0; i < BrrayNum; i++)
			{
				info = new TempletIfo();
				info.id = goodsData[i]["id"].ToString();
				info.name = goodsData[i]["name"].ToString();
				info.sort = goodsData[i]["sort"].ToString();
				info.create_time = goodsData[i]["create_time"].ToString();
				TempletIfo _Info = info;
				UIYangBanJian.roomType.Add(_Info);
			}
		}
		else if (www.error == null)
		{
			if (tryTimes++ > 30)
			{
				yield break;
			}
			yield return new WaitForSeconds(3);
			// A retry reruns the whole method, sending both requests again and rebuilding every
			// list.
			yield return IniTempletPanl();
		}
		if (wwwStyle.isDone && wwwStyle.error == null)
		{
			JsonData jsonData = JsonMapper.ToObject(wwwStyle.downloadHandler.text);
			wwwStyle.Dispose();
			if (jsonData["code"].ToString() != "200")
			{
				// A non-200 style answer leaves roomStyle as it was; the room types parsed above
				// are kept.
				yield break;
			}

			JsonData goodsData = jsonData["data"];
			int BrrayNum = 0;
			for (int i = 0; i < goodsData.Count; i++)
			{
				if (ReadJSON.ContainsKey(goodsData[i], "id"))
				{
					BrrayNum += 1;
				}
			}
			UIYangBanJian.roomStyle = new List<TempletIfo>();
			for (int i = 0; i < BrrayNum; i++)
			{
				info = new TempletIfo();
				info.id = goodsData[i]["id"].ToString();
				info.name = goodsData[i]["name"].ToString();
				info.sort = goodsData[i]["sort"].ToString();
				info.create_time = goodsData[i]["create_time"].ToString();
				TempletIfo _Info = info;
				UIYangBanJian.roomStyle.Add(_Info);
			}
		}
		else if (wwwStyle.error == null)
		{
			if (tryTimes++ > 30)
			{
				yield break;
			}
			yield return new WaitForSeconds(3);
			yield return IniTempletPanl();
		}
	}

	/// <summary>
	/// 物品模型左侧  商品类别加载
	/// </summary>
	/// <param name="species">当前分类的ID</param>
	/// <param name="go">商品列表容器(如果为null，则设置为UICommSliderPanel)</param>
	/// <param name="m_goods">请求类型</param>
	/// <param name="m_url">url(品牌、花色请求所用)</param>
	/// <param name="name">搜索名称</param>
	/// <returns></returns>
	public static IEnumerator RefreshSpeciesList(string species, GameObject go = null, EnumList.OnGoodsClass m_goods = EnumList.OnGoodsClass.none, string m_url = "", string name = null)
	{
		// The request type is stored globally before loading. The category is recorded as current
		// only for plain category loads, not for search, brand or colour loads.
		EnumList.onGoodsClss = m_goods;
		//判断 http请求数据有可能会延迟，这样点击商品状态的到的不是你想要的，所以必须把之前的http请求给关闭掉
		SystemEvt.StopCorouttineAction.Invoke(goodsLoad);
		// A new list gives the image retries a fresh budget.
		tryTimes = 0;
		if (m_goods == EnumList.OnGoodsClass.none)
		{
			CommData.curSpecies = species;
		}

		if (go == null)
		{
			go = CommonUtils.commonSlidePanel;
		}
		if (go != null)
		{
			// The shared view and pager are pointed at this panel and the view is cleared before
			// the request, so the old cells vanish at once.
			UICommSliderPanel m_comm = go.GetComponent<UICommSliderPanel>();
			wrapContent = m_comm.content;
			pageItem = m_comm.itemPage;
			wrapContent.Init(0);
			// This default URL is kept for view types the switch does not handle.
			string url = IUrl._instance.goods_by_cate + species;
			switch (EnumList.m_commType)
			{
				// Example with species "3" and m_goods none: this case gives goods_by_cate +
				// "&type=3&token=" + token, and modelLibrary gives goods_by_cate + "3&token=" +
				// token. The search name is appended as given.
				case EnumList.CommIngType.CombinatorialLibrary:
					if (m_goods == EnumList.OnGoodsClass.getSearch)
					{
						url = IUrl._instance.goods_by_cate + species + "&token=" + LoginSucces.tokens + "&name=" + name;
					}
					else if (m_goods == EnumList.OnGoodsClass.getPipai || m_goods == EnumList.OnGoodsClass.getColor)
					{
						url = m_url;
					}
					else
					{
						url = IUrl._instance.goods_by_cate + "&type=" + species + "&token=" + LoginSucces.tokens;
					}
					break;
				case EnumList.CommIngType.modelLibrary:
					if (m_goods == EnumList.OnGoodsClass.getSearch)
					{
						url = IUrl._instance.goods_by_cate + species + "&token=" + LoginSucces.tokens + "&name=" + name;
					}
					else if (m_goods == EnumList.OnGoodsClass.getPipai || m_goods == EnumList.OnGoodsClass.getColor)
					{
						url = m_url;
					}
					else
					{
						url = IUrl._instance.goods_by_cate + species + "&token=" + LoginSucces.tokens;
					}
					break;
				case EnumList.CommIngType.yz_grindingKnife://样板间打磨刀
					url = IUrl._instance.goods_by_cate + species;
					break;
				case EnumList.CommIngType.yz_ceramicTile://瓷砖库
					url = IUrl._instance.goods_by_cate + species;
					break;
				// The brand hall filters by brand id and adds no token.
				case EnumList.CommIngType.brandHall://品牌馆
					url = IUrl._instance.goods_by_cate + "&brandId=" + species;
					break;
				default:
					break;
			}

			// goodsLoad is assigned before starting, so the next refresh can stop this load.
			goodsLoad = GetGoodsList(url, m_goods);
			SystemEvt.StartCoroutineAction.Invoke(goodsLoad);
		}
		// The method itself finishes after one frame; the loading carries on in the coroutine
		// started above.
		yield return null;
	}
	/// <summary>
	/// 三级分类(点击左侧列表调用这个方法)
	/// </summary>
	/// <param name="m_url">url(特殊请求所用)</param>
	/// <param name="m_index">0为获取三级分类第三级信息 1为获取产品列表</param>
	/// <param name="go">商品列表容器(如果为null，则设置为UICommSliderPanel)</param>
	/// <returns></returns>
	public static IEnumerator RefreshSpeciesList(string m_url, int m_index, GameObject go = null)
	{
		go = CommonUtils.commonSlidePanel;
		SystemEvt.StopCorouttineAction.Invoke(goodsLoad);
		// Unlike the first overload, this one always uses the common slide panel. It leaves
		// tryTimes, the request type and the current category unchanged.
		UICommSliderPanel m_comm = go.GetComponent<UICommSliderPanel>();
		wrapContent = m_comm.content;
		pageItem = m_comm.itemPage;
		wrapContent.Init(0);
		//GetGoodsList接口并没有因为不同的caregory_id去获取商品列表，还是需要分类下面的子分类id子分类再往下id去获取，所以两个接口合在一起使用
		//先获取商品列表以及总页数再根据UICommSliderPanel.pageIndex当前页数去选择更新或者加载当前页
		goodsLoad = GetGoodsList(m_url, EnumList.OnGoodsClass.none);
		SystemEvt.StartCoroutineAction.Invoke(goodsLoad);
		yield return null;
	}

	/// <summary>
	/// Same flow as RefreshSpeciesList, but the caller supplies the full URL and no category or
	/// request type is recorded.
	/// </summary>
	public static IEnumerator NewRefreshSpeciesList(string m_url, GameObject go = null)
	{
		//判断 http请求数据有可能会延迟，这样点击商品状态的到的不是你想要的，所以必须把之前的http请求给关闭掉
		SystemEvt.StopCorouttineAction.Invoke(goodsLoad);
		tryTimes = 0;
		if (go == null)
		{
			go = CommonUtils.commonSlidePanel;
		}
		if (go != null)
		{
			UICommSliderPanel m_comm = go.GetComponent<UICommSliderPanel>();
			wrapContent = m_comm.content;
			pageItem = m_comm.itemPage;
			wrapContent.Init(0);
			goodsLoad = GetGoodsList(m_url, EnumList.OnGoodsClass.none);
			SystemEvt.StartCoroutineAction.Invoke(goodsLoad);
		}
		yield return null;
	}
	/// <summary>
	/// 得到商品列表(左侧)
	/// </summary>
	private static IEnumerator GetGoodsList(string url, EnumList.OnGoodsClass m_goods = EnumList.OnGoodsClass.none)
	{
		// First pass of a goods load: it reads only the page count, updates the pager, then starts
		// LoadGoods on the same URL for the current page.
		UnityWebRequest www = UnityWebRequest.Get(url);
		CommonUtils.SendHead(www);
		yield return www.SendWebRequest();
		if (www.isDone && www.error == null)
		{
			JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
			www.Dispose();
			// data is read before the code check because the failure branch shows its text as a
			// tip.
			JsonData m_data = jsonData["data"];
			JsonData extend_data = jsonData["extend_data"];
			if (jsonData["code"].ToString() == "200")
			{
				if (pageItem == null)
				{
					yield break;
				}
				int pageSum = 0;
				// The key check and the count both use extend_data. The page total comes from
				// extend_data["page_total"] when that key is missing.
				if (ReadJSON.ContainsKey(jsonData["extend_data"], "page_count"))
				{
					pageSum = int.Parse(extend_data["page_count"].ToString());//总页数
				}
				else
				{
					pageSum = int.Parse(extend_data["page_total"].ToString());
				}
				// The current page is the static UICommSliderPanel.pageIndex, which LoadGoods also
				// reads, so both requests use the same page.
				pageItem.PageData(UICommSliderPanel.pageIndex, pageSum);//当前页，总页数
				if (pageSum != 0)//加载
				{
					// goodsLoad now points at the page load, so a later refresh stops that rather
					// than this finished pass.
					goodsLoad = LoadGoods(url);
					SystemEvt.StartCoroutineAction.Invoke(goodsLoad);
				}
				// With zero pages only a search shows a tip; other lists stay as the cleared view
				// left by the caller.
				if (pageSum == 0 && m_goods == EnumList.OnGoodsClass.getSearch)//搜索如果没有数据
				{
					CommonUtils.SetTips(true, "暂无商品");
				}
			}
			else
			{
				// Any non-200 code hides the empty popup and shows the server's data text as a
				// tip.
				MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull
				{
					arg_ison = false
				});
				CommonUtils.SetTips(true, m_data.ToString());
			}
		}
		SystemEvt.StopCorouttineAction.Invoke(GetGoodsList(url, m_goods));
	}

    /// <summary>
    /// 加载商品
    /// </summary>
    /// <returns></returns>
    private static IEnumerator LoadGoods(string url)
    {
        // Example: url "…&token=t" with pageIndex 2 gives "…&token=t&curpage=2".
        string m_url = url + "&curpage=" + UICommSliderPanel.pageIndex;
        UnityWebRequest uwr = UnityWebRequest.Get(m_url);
        CommonUtils.SendHead(uwr);
        yield return uwr.SendWebRequest();
        if (uwr.isDone && uwr.error == null)
        {
            yield return JsonList(uwr.downloadHandler.text);
        }

        // Disposal happens on both the success and the failure path.
        uwr.Dispose();//使用UnityWebRequest类时，建议Dispose()方法使用后进行释放内存
        SystemEvt.StopCorouttineAction.Invoke(LoadGoods(url));//加载完商品一次性全部关闭协程
	}

	/// <summary>
	/// 转换为Unicode编码格式
	/// </summary>
	/// <param name="str"></param>
	/// <returns></returns>
	private static string ConvertToUTF8(string str)
	{
		Regex reg = new Regex(@"(?i)\\[uU]([0-9a-f]{4})");
		return reg.Replace(str.Replace("#", "\\"), delegate (Match m)
		{
			return ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString();
		});
	}

	/// <summary>
	/// Shared parser for a goods page, used by LoadGoods and GetBrandGoodsList. A 200 code hands
	/// the rows to ProductInfo; any other code shows the data text as a tip.
	/// </summary>
	static IEnumerator JsonList(string str)
	{
		JsonData jsonData2 = JsonMapper.ToObject(str);
		JsonData getData = jsonData2["data"];
		if (jsonData2["code"].ToString() == "200")
		{
			List<GoodsListData> m_list = new List<GoodsListData>();
			yield return ProductInfo(getData, m_list);
		}
		else
		{
			CommonUtils.SetTips(true, getData.ToString());
		}
		SystemEvt.StopCorouttineAction.Invoke(JsonList(str));
	}

	/// <summary>
	/// 得到接口数据
	/// </summary>
	private static IEnumerator ProductInfo(JsonData getData, List<GoodsListData> _list)
	{
		// Each row is read in one of two formats: rows with "guid" are combination entries (guid,
		// name, img, json), and the others are goods rows (goods_id, name, goods_no, sale, grade,
		// img, sell_price).
		for (int i = 0; i < getData.Count; i++)
		{
			if (ReadJSON.Check_JsonList(getData, i, "guid") != null)
			{
				_goodsId = ReadJSON.Check_JsonList(getData, i, "guid");
				_name = ReadJSON.Check_JsonList(getData, i, "name");
				_img = ReadJSON.Check_JsonList(getData, i, "img");
				_goodzuheJson = ReadJSON.Check_JsonList(getData, i, "json");
			}
			else
			{
				_goodsId = ReadJSON.Check_JsonList(getData, i, "goods_id");
				_name = ReadJSON.Check_JsonList(getData, i, "name");
				_goodsNo = ReadJSON.Check_JsonList(getData, i, "goods_no");
				_sale = ReadJSON.Check_JsonList(getData, i, "sale");
				_grade = ReadJSON.Check_JsonList(getData, i, "grade");
				_img = ReadJSON.Check_JsonList(getData, i, "img");
				_sellPrice = ReadJSON.Check_JsonList(getData, i, "sell_price");
			}
			// Every row is added, including rows missing both ids, so list and jsonShare keep the
			// same indexes.
			_list.Add(SaveInfo(_goodsId, _name, _goodsNo, _sale, _grade, _img, _sellPrice));
		}

		// One frame passes before the results are published and the view is rebuilt.
		yield return true;
		// list and jsonShare are replaced together; SetGoodsBtn reads both by the same index.
		list = _list;
		jsonShare = getData;
		int BrrayNum = getData.Count;
		// This uses the shared wrapContent, so it fills whichever panel the last refresh selected.
		wrapContent.viewCount = BrrayNum;
		wrapContent.setDataCount(BrrayNum);
		MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull
		{
			arg_ison = (BrrayNum <= 0) ? true : false
		});
		wrapContent.Init(getData.Count);
		yield return null;

	}

	/// <summary>
	/// 存储信息
	/// </summary>
	static GoodsListData SaveInfo(string _goodsId, string _name, string _goodsNo, string _sale, string _grade, string _img, string _sellPrice,
								string _storeNums = "", string _sellerId = "", string layerType = "")
	{
		// The only caller shown, ProductInfo, passes seven arguments, so store count, seller id
		// and layer type are always "" here.
		GoodsListData info = new GoodsListData();
		info._goodsId = _goodsId;
		info._name = _name;
		info._goodsNo = _goodsNo;
		info._sale = _sale;
		info._grade = _grade;
		info._img = _img;
		info._sellPrice = _sellPrice;
		info._storeNums = _storeNums;
		info._sellerId = _sellerId;
		info._layerType = layerType;
		return info;
	}

	#endregion
	#region 品牌馆
	/// <summary>
	/// 加载品牌馆
	/// </summary>
	public static void LoadBrands()
	{
		// Fire-and-forget: the brand labels appear once the download and CreateBrands finish.
		SystemEvt.StartCoroutineAction.Invoke(DownBrandsFile());
	}
	//下载文件
	private static IEnumerator DownBrandsFile()
	{
		UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.brandType);
		CommonUtils.SendHead(www);
		yield return www.SendWebRequest();
		if (www.isDone && www.error == null)
		{
			JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
			// Failed requests and non-200 codes create no labels and show no message.
			if (jsonData["code"].ToString() == "200")
			{
				yield return CreateBrands(jsonData);
			}
		}
	}
	/// <summary>
	/// 创建品牌按钮
	/// </summary>
	/// <param name="json"></param>
	private static IEnumerator CreateBrands(JsonData json)
	{
		// Labels go under a fixed path in the canvas. One label is created per data entry and one
		// per frame, since CreateLabel yields once.
		Transform parent = CommonUtils.SetCanvas().Find("UIMain/bg/panel/panel_4/panel_0/obj");
		for (int i = 0; i < json["data"].Count; i++)
		{
			yield return CreateLabel(parent, json["data"][i]["name"].ToString(), json["data"][i]["id"].ToString(), "10");
		}
	}
	static IEnumerator CreateLabel(Transform parent, string name, string ID, string parent_id)
	{
		// Each label shows the brand name and is named by brand id; UIBrandsMouseCtrl is added for
		// its interaction.
		GameObject go = Singleton<UIManager>.Instance.AddPrefabs(parent, "newItems", Vector3.one);
		go.GetComponent<Text>().text = name;
		go.name = ID;
		go.AddComponent<UIBrandsMouseCtrl>();
		yield return null;
	}
	/// <summary>
	/// 获取品牌下的商品列表
	/// </summary>
	public static IEnumerator GetBrandGoodsList(int m_currId, string ID)
	{
		// The cell layout is switched to goods size (124 high, 120×120 items); RefreshBrandList
		// switches it back to brand size. This relies on wrapContent and pageItem having been set
		// by an earlier refresh.
		wrapContent.cellHeight = 124f;
		CommonUtils.InitObj(wrapContent.goItemPrefab, new Vector2(120, 120));
		// The URL is kept in brandurl so the page-1 branch below can request the same page again.
		brandurl = IUrl._instance.brandGoods + ID + "&token=" + LoginSucces.tokens + "&curpage=" + m_currId;
		EnumList._branBtnLoadMode = EnumList.BranBtnLoadMode.Goods;
		string url = brandurl;
		UnityWebRequest _w = UnityWebRequest.Get(url);
		CommonUtils.SendHead(_w);
		yield return _w.SendWebRequest();
		// The first request fills the list through JsonList and marks the current page on the
		// pager.
		if (_w.error == null && _w.isDone)
		{
			string jsonStr = _w.downloadHandler.text;
			yield return JsonList(jsonStr);
			pageItem.PageData(m_currId);
		}
		// Only page 1 requests the URL a second time to read page_total and record the brand as
		// the current category. Page 1 therefore costs two requests, and later pages cost one and
		// keep the earlier total.
		if (m_currId == 1)
		{
			UnityWebRequest www = UnityWebRequest.Get(brandurl);
			CommonUtils.SendHead(www);
			yield return www.SendWebRequest();
			if (www.error == null && www.isDone)
			{
				JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
				www.Dispose();
				if (jsonData["code"].ToString() == "200")
				{
					JsonData m_data = jsonData["data"];
					int pageSum = int.Parse(jsonData["extend_data"]["page_total"].ToString());//总页数
					pageItem.PageData(m_currId, pageSum);
					CommData.curSpecies = ID;
				}
				else
				{
					MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull
					{
						arg_ison = false
					});
				}
			}
		}
		SystemEvt.StopCorouttineAction.Invoke(GetBrandGoodsList(m_currId, ID));
	}
	/// <summary>
	/// 设置品牌按钮
	/// </summary>
	/// <param name="i"></param>
	/// <param name="btn"></param>
	public static IEnumerator SetBrandsBtn(int i, GameObject btn)
	{
		// Cell setter for the brand list. A cell with no logo URL stops early, so it keeps its
		// text and gets no click handler.
		string url;
		if (btn)
		{
			if (list == null)
			{
				yield break;
			}
			string m_img = list[i]._img;
			if (m_img != "")
			{
				url = m_img;
			}
			else
			{
				yield break;
			}
			btn.name = list[i]._goodsId;
			// The click reads btn.name at click time and opens page 1 of that brand's goods.
			btn.GetComponent<Button>().onClick.AddListener(delegate
			{
				SystemEvt.StartCoroutineAction.Invoke(GetBrandGoodsList(1, btn.name));
			});
		}
		else
		{
			yield break;
		}
		UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
		yield return www.SendWebRequest();
		if (www.error == null && www.isDone)
		{
			Texture2D texture = DownloadHandlerTexture.GetContent(www);
			www.Dispose();
			if (btn)
			{
				// After the logo loads, the text is hidden and the cell becomes clickable.
				btn.transform.Find("frame").GetComponent<RawImage>().texture = texture;
				btn.transform.Find("Text").gameObject.SetActive(false);//图片替换后隐藏文字
				btn.GetComponent<Button>().interactable = true;//按钮
			}
			else
			{
				yield break;
			}

		}
		else
		{
			// Any failure retries after 3 seconds, at most while the shared counter allows. Unlike
			// SetTempletBtn, this also retries on request errors.
			yield return new WaitForSeconds(3);
			if (tryTimes++ > 30)
			{
				yield break;
			}
			yield return SetBrandsBtn(i, btn);
		}
	}
	#endregion

	public static IEnumerator SetSearchBtn(int i, GameObject btn)
	{
		// Runs SetBrandsBtn as its own coroutine and returns at once.
		SystemEvt.StartCoroutineAction.Invoke(SetBrandsBtn(i, btn));
		yield break;
	}
	#region 品牌馆
	public static IEnumerator RefreshBrandList(int m_currId = 1, string species = "", string categoryid = "")
	{
		// The retry counter is reset, and the mode is set to Brand so other code can tell brand
		// cells from goods cells.
		tryTimes = 0;
		EnumList._branBtnLoadMode = EnumList.BranBtnLoadMode.Brand;
		// The shared wrapContent and pageItem are swapped to the brand panel's, and the search box
		// is cleared.
		UIBrand m_comm = CommonUtils.SetCanvas().Find("UIMain/bg/panel/panel_4").GetComponent<UIBrand>();
		wrapContent = m_comm.content;
		pageItem = m_comm.itemPage;
		m_comm.searchInput.text = "";
		wrapContent.cellHeight = 90f;
		CommonUtils.InitObj(wrapContent.goItemPrefab, new Vector2(124, 80));
		// Example: page 2, empty name and categoryid "5" give pingpaiguan + token +
		// "&name=&curpage=2&categoryid=5".
		string url = IUrl._instance.pingpaiguan + LoginSucces.tokens + "&name=" + species + "&curpage=" + m_currId + "&categoryid=" + categoryid;
		UnityWebRequest www = UnityWebRequest.Get(url);
		CommonUtils.SendHead(www);
		yield return www.SendWebRequest();
		if (www.isDone && www.error == null)
		{
			JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
			JsonData m_data = jsonData["data"];
			www.Dispose();
			// The pager is updated only when the answer carries extend_data.
			if (ReadJSON.ContainsKey(jsonData, "extend_data"))
			{
				JsonData m_extendData = jsonData["extend_data"];
				pageItem.PageData(m_currId, int.Parse(m_extendData["page_total"].ToString()));//当前页，总页数
			}
			CommData.curSpecies = categoryid;
			List<GoodsListData> m_list = new List<GoodsListData>();
			// The last key of data is "count", so the brands are indexes 0 to Count - 2, and
			// BrrayNum below is their number.
			for (int i = 0; i < m_data.Count - 1; i++)
			{
				// The key check looks up the entry by its string key, while the reads below use
				// the integer index.
				if (ReadJSON.ContainsKey(m_data[i.ToString()], "brand_id"))
				{
					JsonData m_logo = m_data[i]["brand_logo"];
					// A missing logo becomes "", which makes SetBrandsBtn skip that cell's image
					// and click.
					if (m_logo == null)
					{
						m_logo = "";
					}
					GoodsListData info = new GoodsListData();
					info._goodsId = m_data[i]["brand_id"].ToString();
					info._img = m_logo.ToString();
					m_list.Add(info);
				}
			}
			list = m_list;
			// With no brands, data holds only "count" and this is zero; the popup shows because of
			// the <= 0 check.
			int BrrayNum = m_data.Count - 1;
			wrapContent.viewCount = BrrayNum;//content的viewCount
			wrapContent.setDataCount(BrrayNum);
			MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull
			{
				arg_ison = (BrrayNum <= 0) ? true : false
			});
			wrapContent.Init(BrrayNum);
		}
	}
	#endregion
	/// <summary>
	/// 广告位
	/// </summary>
	public static IEnumerator SetTexture(string url, Texture m_texture)
	{
		string m_str = url.Substring(0, url.Length - 4);
		if (m_str == "jpg" || m_str == "png")
		{
			UnityWebRequest www = UnityWebRequest.Get(url);
			CommonUtils.SendHead(www);
			yield return www.SendWebRequest();
		}
	}


	public static IEnumerator GetAdSpList(string url, int id, RawImage m_sp, RawImage m_sp2 = null)
	{
		// Fetches an ad list and starts one texture load per entry, all targeting the same images.
		UnityWebRequest www = UnityWebRequest.Get(url);
		CommonUtils.SendHead(www);
		yield return www.SendWebRequest();
		{
			if (www.isDone && www.error == null)
			{
				JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
				www.Dispose();
				JsonData m_data = jsonData["data"];
				if (jsonData["code"].ToString() == "200")
				{
					for (int j = 0; j < m_data.Count; j++)
					{
						// Every entry writes to the same RawImages, so the image that finishes
						// last is the one shown.
						SystemEvt.StartCoroutineAction.Invoke(AdSpaceTexture(m_data[j]["ad_logo"].ToString(), m_sp, m_sp2));//开启协成
					}
				}
			}
		}
		SystemEvt.StopCorouttineAction.Invoke(GetAdSpList(url, id, m_sp, m_sp2));
	}

	public static IEnumerator AdSpaceTexture(string url, RawImage m_sp, RawImage m_sp2)
	{
		// The using block disposes the request even when the download fails.
		using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
		{
			CommonUtils.SendHead(www);
			yield return www.SendWebRequest();
			if (www.error == null && www.isDone)
			{
				// Each image is set only if it still exists; the second image is optional.
				if (m_sp)
				{
					m_sp.texture = DownloadHandlerTexture.GetContent(www);
				}
				if (m_sp2)
				{
					m_sp2.texture = DownloadHandlerTexture.GetContent(www);
				}
				www.Dispose();
			}
		}
	}
	#region 房间风格模板
	/// <summary>
	/// 个人中心 设置菜单和菜单下拉菜单
	/// </summary>
	/// <param name="m_type"></param>
	/// <param name="url"></param>
	/// <param name="m_down"></param>
	/// <param name="m_currName"></param>
	/// <returns></returns>
	public static IEnumerator RefreshDropList(EnumList.OnGoodsClass m_type, string url, Dropdown m_down, string m_currName)
	{
		// Fills a dropdown from a class list. For room types and styles it also rebuilds a
		// class_id to name lookup; for estates it rebuilds an id array whose index matches the
		// option index.
		UnityWebRequest www = UnityWebRequest.Get(url);
		CommonUtils.SendHead(www);
		yield return www.SendWebRequest();
		if (www.isDone && www.error == null)
		{
			JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
			www.Dispose();
			// Options are cleared only after a successful request; on a non-200 code the dropdown
			// is left empty with the given caption.
			m_down.ClearOptions();
			if (jsonData["code"].ToString() == "200")
			{
				JsonData m_data = jsonData["data"];
				int Count = m_data.Count;
				if (m_type == EnumList.OnGoodsClass.getChoiceEstate)
				{
					// Estate lists get one extra slot. The loop below reads only the returned
					// entries.
					Count += 1;
				}
				if (m_type == EnumList.OnGoodsClass.getRoomType)
				{
					// Only the lookup for the requested type is replaced; the other two keep their
					// earlier contents.
					m_RoomType = new Dictionary<string, string>(Count);
				}
				else if (m_type == EnumList.OnGoodsClass.getRoomStyle)
				{
					m_styleRoom = new Dictionary<string, string>(Count);
				}
				else if (m_type == EnumList.OnGoodsClass.getChoiceEstate)
				{
					m_GetChoiceEstate = new string[Count];
				}
				{
					for (int i = 0; i < m_data.Count; i++)
					{
						int num = i;
						Dropdown.OptionData m_Data = new Dropdown.OptionData();
						string m_stre = "0";
						if (m_type == EnumList.OnGoodsClass.getChoiceEstate)
						{
							// The shown text is "village" for estates and "class_name" otherwise,
							// but the key is always "class_id".
							m_Data.text = m_data[num]["village"].ToString();
						}
						else
						{
							m_Data.text = m_data[num]["class_name"].ToString();
						}
						m_stre = m_data[num]["class_id"].ToString();
						if (m_type == EnumList.OnGoodsClass.getRoomType)
						{
							// Dictionary.Add throws on a repeated class_id, which ends this
							// coroutine partway through the options.
							m_RoomType.Add(m_stre, m_Data.text);
						}
						else if (m_type == EnumList.OnGoodsClass.getRoomStyle)
						{
							m_styleRoom.Add(m_stre, m_Data.text);
						}
						else if (m_type == EnumList.OnGoodsClass.getChoiceEstate)
						{
							// Example: three estates give options 0 to 2 and
							// m_GetChoiceEstate[0..2], so the selected option index looks up its
							// id directly.
							m_GetChoiceEstate[i] = m_stre;
						}
						m_down.options.Add(m_Data);
					}
				}
			}
			// The caption is set directly; the selected option is not changed.
			m_down.captionText.text = m_currName;
		}
		SystemEvt.StopCorouttineAction.Invoke(RefreshDropList(m_type, url, m_down, m_currName));
		yield return null;
	}
	/// <summary>
	/// Filled by RefreshDropList; each starts null until its type has loaded once.
	/// </summary>
	public static string[] m_GetChoiceEstate;//获取小区
	public static Dictionary<string, string> m_styleRoom;//房间风格
	public static Dictionary<string, string> m_RoomType;//获得所有的房间类型
	#endregion
	/// <summary>
	/// 接口更新列表
	/// </summary>
	/// <param name="m_type">类型</param>
	/// <param name="url"></param>
	/// <param name="m_obj">子对象预设值放置的位置</param>
	/// <param name="m_regin">区域</param>
	/// <returns></returns>
	public static IEnumerator RefreshList(EnumList.OnGoodsClass m_type, string url, GameObject m_obj, EnumList.GetRegion m_regin = EnumList.GetRegion.none)
	{
		if (m_type == EnumList.OnGoodsClass.getColor)
		{
			string[] m_strColor = { "银色", "白色", "米色", "黄色", "橘色", "红色", "粉色", "绿色", "蓝色", "紫色", "黑色", "咖啡色", "灰色" };
		}
		else
		{
			// This request is sent without the common headers.
			UnityWebRequest www = UnityWebRequest.Get(url);
			yield return www.SendWebRequest();
			if (www.isDone && www.error == null)
			{
				JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
				www.Dispose();
				// Any code other than "100" is treated as success.
				if (jsonData["code"].ToString() != "100")//100未登录    200成功
				{
					JsonData m_data = jsonData["data"];
					if (m_type != EnumList.OnGoodsClass.getPipai)//若为品牌则什么都不做
					{
						// Reads entries 0 to Count - 2. Each entry gets its own LoadGood
						// coroutine, so the children appear in start order.
						for (int i = 0; i < m_data.Count - 1; i++)
						{
							// City entries use area_name and area_id; all others use name and
							// goods_id.
							if (m_type == EnumList.OnGoodsClass.getCity)
							{
								SystemEvt.StartCoroutineAction.Invoke(LoadGood(m_type, m_data[i]["area_name"].ToString(), m_data[i]["area_id"].ToString(), m_obj, m_regin));
							}
							else
							{
								SystemEvt.StartCoroutineAction.Invoke(LoadGood(m_type, m_data[i]["name"].ToString(), m_data[i]["goods_id"].ToString(), m_obj, m_regin));
							}
						}
					}
				}
			}
		}
		SystemEvt.StopCorouttineAction.Invoke(RefreshList(m_type, url, m_obj, m_regin));
		yield return null;
	}
	/// <summary>
	/// 加载物品
	/// </summary>
	/// <param name="m_type"></param>
	/// <param name="m_name"></param>
	/// <param name="m_id"></param>
	/// <param name="m_obj"></param>
	/// <returns></returns>
	private static IEnumerator LoadGood(EnumList.OnGoodsClass m_type, string m_name, string m_id, GameObject m_obj, EnumList.GetRegion m_regin = EnumList.GetRegion.none)
	{
		SystemEvt.StopCorouttineAction.Invoke(LoadGood(m_type, m_name, m_id, m_obj, EnumList.GetRegion.none));
		// Adds a "fenLeiChild" item under m_obj, named by the id and labelled with the name.
		GameObject m_Child = Singleton<UIManager>.Instance.AddPrefabs(m_obj.transform, "fenLeiChild", Vector3.one);//生成对应对象
		m_Child.name = m_id;
		m_Child.transform.Find("Text").GetComponent<Text>().text = m_name;
		yield return null;
	}
	//按花色
	private static void OnGoodColor(string m_nameColor)
	{
	}
	/// <summary>
	/// 点击品牌  控制所有商品
	/// </summary>
	private static void OnGoodPiPai(GameObject go)
	{
		// The page is reset to 1 before the refresh, so GetGoodsList reports page 1 to the pager.
		UICommSliderPanel.pageIndex = 1;
		//获得商品列表
		SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.RefreshSpeciesList("0", null, EnumList.OnGoodsClass.getPipai));
	}
	/// <summary>
	/// 加载缩略图
	/// </summary>
	public static void LoadMapImg(RawImage m_rawImg, int m_id)
	{
	}

	private static IEnumerator LoadImgInit(RawImage m_rawImg, string m_url)
	{
		// An empty or null URL logs an error and loads nothing.
		if (m_url == null || m_url == "")
		{
			Debug.LogError("图片地址为空");
			yield return null;
		}
		else
		{
			UnityWebRequest www = UnityWebRequest.Get(m_url);
			yield return www.SendWebRequest();
			if (www.isDone && www.error == null)
			{
				JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
				www.Dispose();
				if (jsonData["code"].ToString() == "200")
				{
					// The image URL is taken from the first data entry only.
					string imgUrl = jsonData["data"][0]["image"].ToString();
					SystemEvt.StartCoroutineAction.Invoke(LoadTexture(imgUrl, m_rawImg));
				}
			}
		}
		yield return null;
	}

	public static IEnumerator LoadTexture(string m_url, Transform m_trans, bool m_flag = false)
	{
		if (m_url != null)
		{
			RawImage m_texture = m_trans.GetComponent<RawImage>();
			// The texture enumerator is stepped once per end of frame instead of being yielded to
			// Unity, and its final Current is taken as the texture.
			var enumerator = DownTextures.GetTextur(m_url);
			while (enumerator.MoveNext())
			{
				yield return new WaitForEndOfFrame();
			}
			Texture2D texture = enumerator.Current as Texture2D;

			// A null or non-texture result leaves the image unchanged.
			if (enumerator.Current == null || texture == null)
			{
				yield break;
			}

			if (m_texture)
			{
				// Resize keeps the aspect ratio at a fixed width of 122. Example: 248×372 gives
				// 124 / 248 × 372 = 186, so sizeDelta is (122, 184).
				if (m_flag)
				{
					float m_MaxHeight = 124f / texture.width * texture.height;
					m_trans.GetComponent<RectTransform>().sizeDelta = new Vector2(122f, m_MaxHeight - 2);//设置图片大小
				}
				m_texture.texture = texture;
			}
		}
	}

	public static IEnumerator LoadTexture(string m_url, RawImage m_texture)
	{
		if (m_url != null)
		{
			// Same stepping as the Transform overload, without resizing.
			var enumerator = DownTextures.GetTextur(m_url);
			while (enumerator.MoveNext())
			{
				yield return new WaitForEndOfFrame();
			}
			Texture2D texture = enumerator.Current as Texture2D;

			if (m_texture)
			{
				m_texture.texture = texture;
			}
		}
	}
	/// <summary>
	/// 公用加载数据
	/// </summary>
	public static IEnumerator LoadData(string m_url, EnumList.OnDataInterface m_dataType)
	{
		UnityWebRequest www = UnityWebRequest.Get(m_url);
		yield return www.SendWebRequest();
		if (www.isDone && www.error == null)
		{
			JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
			www.Dispose();
			if (jsonData["code"].ToString() == "200")
			{
				JsonData m_data = jsonData["data"];


			}
		}
	}

	public static IEnumerator SetGoodsBtn(int i, EnumList.CommIngType m_type, GameObject btn, bool m_flag = false, bool m_assIson = true)
	{
		// Cell i waits i frames before starting; for example, cell 5 starts five frames after cell
		// 0, which spreads the image loads out.
		for (int t = 0; t < i; t++)
		{
			yield return new WaitForEndOfFrame();
		}
		// list[i] is read after the wait, so it reflects any list replaced in the meantime.
		string url = list[i]._img;
		// A cell with an empty image URL is left untouched: its text stays visible and its
		// interactable state does not change.
		if (url != null && url != "" && btn)
		{
			// The texture loads in its own coroutine, so the cell is renamed and enabled before
			// its image appears.
			SystemEvt.StartCoroutineAction.Invoke(LoadTexture(url, btn.transform.Find("frame"), m_flag));
			string m_id = list[i]._goodsId;
			btn.transform.Find("Text").gameObject.SetActive(false);
			btn.name = m_id;
			btn.GetComponent<Button>().interactable = true;
			if (m_assIson)
			{
				// A cell that is set up again keeps its one DownOBJBtn.
				DownOBJBtn m_downBtn = btn.GetComponent<DownOBJBtn>() ? btn.GetComponent<DownOBJBtn>() : btn.AddComponent<DownOBJBtn>();
				// DownOBJBtn gets the raw row at the same index as list[i], which ProductInfo
				// keeps aligned.
				m_downBtn.jsonData = jsonShare[i];
				m_downBtn.showCurs = false;
			}
		}
		yield return null;
	}
}
