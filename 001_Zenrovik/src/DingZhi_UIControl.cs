/*
 * Drives the custom-goods menu, draws test boards and builds sliding doors. CreatYiGuiGoodbtn adds
 * one toggle per second-level category. When a category toggle is switched on, it refills the two
 * level dropdowns from DownYiGuiGoods.dataList and starts LoadTexture. LoadTexture fetches one
 * page of goods, sets up the pager and gives the item count to the wrap list. The static id holds
 * the current category, which pager clicks reload and the dropdowns overwrite; the SetDropDowm
 * lists hold the ids behind the dropdown options at the same indices. DrawBanJian extrudes board
 * meshes with a fresh material copy per call, and YiMenMgr puts door cubes on the selected cabinet
 * and textures them with the goods picture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using script;
using script.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using static CommonUtils;
using static ReadJSON;
using static Define;
using Toggle = UnityEngine.UI.Toggle;

//*****定制相关

public class DingZhi_UIControl
{
	/// <summary>
	/// While false, the next switch-on of a category toggle only sets this back to true and loads
	/// nothing; LoadTexture clears it before it turns a parent toggle on itself.
	/// </summary>
	public static bool m_ToggISOn = true;
	public static GameObject yigui_menu_content;//一柜
	public static GameObject yigui_menu;//一柜
	public static Dropdown sanji_t1;
	public static Dropdown sanji_t2;
	public static GameObject yigui_PageItem;
	public static UIWrapContent WrapCotent;
	/// <summary>
	/// Category id of the current goods list; pager callbacks reload with it and OnDropDown
	/// overwrites it.
	/// </summary>
	public static string id = "";
	/// <summary>
	/// Set to the ID of every LoadTexture call.
	/// </summary>
	public static string currentType = null;
	/// <summary>
	/// The data array of the last page that answered with code 200.
	/// </summary>
	public static JsonData jsonData;

	/// <summary>
	/// Ids behind sanji_t1's options, added in the same order as the options, so a dropdown index
	/// picks its id.
	/// </summary>
	private static List<string> SetDropDowm1 = new List<string>();
	/// <summary>
	/// Same for sanji_t2; it is cleared together with sanji_t2's options whenever the second level
	/// changes.
	/// </summary>
	private static List<string> SetDropDowm2 = new List<string>();


	/// <summary>
	/// 打开UI
	/// </summary>
	public static void OpenUI()
	{
		ToolController.ID = 1;
	}

	public static void OnDestroyDingzhiObj()
	{
		if (yigui_menu_content != null)
		{
			// The count is read once, since it drops on every pass; child 0 is always the next one
			// because DestroyImmediate removes it at once.
			int childCount = yigui_menu_content.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				GameObject.DestroyImmediate(yigui_menu_content.transform.GetChild(0).gameObject);
			}
		}
	}

	/// <summary>
	/// Index 1 is the second-level dropdown sanji_t1: its choice refills sanji_t2 with that
	/// category's third-level entries and becomes the current id. Any other index takes the chosen
	/// third-level id.
	/// </summary>
	public static void OnDropDown(int value, int index)
	{
		if (index == 1)
		{
			// This local hides the static id, hence the qualified assignment below.
			var id = SetDropDowm1[value];
			if (DownYiGuiGoods.dataList.TryGetValue(id, out var listDatas))
			{
				// With mflag false this only clears sanji_t2 and its ids and shows the
				// second-level name as the caption.
				MenuChildType(2, id, listDatas[0].second_name, false);
				for (int i = 0; i < listDatas.Count; i++)
				{
					MenuChildType(3, listDatas[i].third_id, listDatas[i].third_name, false);
				}
			}

			DingZhi_UIControl.id = id;
		}
		else
		{
			id = SetDropDowm2[value];
		}
	}
	/// <summary>
	/// Replaces objMenu with a new category toggle named second_id unless the content already holds
	/// count children. Destroy takes effect after the frame, so the old objMenu still counts here:
	/// with count 5 and five children present, the old one is destroyed and no new one is made.
	/// </summary>
	public static void CreatYiGuiGoodbtn(string second_id, string second_name, ref GameObject objMenu, int count, int m_id)
	{
		GameObject.Destroy(objMenu);
		if (yigui_menu_content && yigui_menu_content.transform.childCount != count)
		{
			objMenu = UIManager.Instance.AddPrefabs(yigui_menu_content.transform, "tagTogg", Vector3.one);
			// The name is the category id that the toggle later uses as menu ID, data key and
			// request ID.
			objMenu.name = second_id;
			objMenu.transform.Find("Label").GetComponent<Text>().text = second_name;
			// Only the entry with m_id 0 starts switched on.
			objMenu.AddComponent<YiGui_CloseToggle>().m_ison = m_id == 0;
			MenuChildType(2, second_id, second_name);
		}
	}

	//三级菜单
	public static void MenuChildType(int id, string second_id, string second_name, bool mflag = true)
	{
		if (!mflag && id == 2)
		{
			sanji_t2.options.Clear();
			SetDropDowm2.Clear();
			sanji_t1.captionText.text = second_name;
			return;
		}

		switch (id)
		{
			case 2:
				if (sanji_t1)
				{
					InstanteSanjiBtn(sanji_t1, second_id, second_name, id);
				}

				break;
			case 3:
				if (sanji_t2)
				{
					InstanteSanjiBtn(sanji_t2, second_id, second_name, id);
				}

				break;
		}
	}

	/// <summary>
	/// Adds the option and its id at matching indices and resets the caption text.
	/// </summary>
	private static void InstanteSanjiBtn(Dropdown dropdownItem, string second_id, string second_name, int id)
	{
		if (id == 2)
		{
			Dropdown.OptionData tempData = new Dropdown.OptionData();
			UpdateDropdownView(tempData, second_name, dropdownItem);
			dropdownItem.captionText.text = "全部";
			SetDropDowm1.Add(second_id);
		}
		else if (id == 3)
		{
			Dropdown.OptionData tempData = new Dropdown.OptionData();
			UpdateDropdownView(tempData, second_name, dropdownItem);
			dropdownItem.captionText.text = "全部";
			SetDropDowm2.Add(second_id);
		}
	}

	private static void UpdateDropdownView(Dropdown.OptionData tempData, string second_name, Dropdown dropdownItem)
	{
		tempData.text = second_name;
		dropdownItem.options.Add(tempData);
	}

	/// <summary>
	/// Fetches one page of goods for category ID under type and shows it. toggleEnter true restarts
	/// the pager at page 1; pager clicks call back with false and the clicked page, so the current
	/// page is kept. A non-zero m_layer then switches on the menu toggle named m_parentID without a
	/// second load.
	/// </summary>
	public static IEnumerator LoadTexture(DefaultType type, string ID = "", bool toggleEnter = true, string m_str = "", int m_layer = 0, string m_parentID = "", string page = "")
	{
		Debug.Log("进");
		currentType = ID;
		string url = "";
		// Only these six categories build a URL; any other type leaves it empty.
		switch (type)
		{
			case DefaultType.ChuGui:
				url = IUrl._instance.goods_by_cate + ID + "&type=cupboard&subtype=cabinent&curpage=" + page;
				break;

			case DefaultType.ChuGuiBanJian:
				url = IUrl._instance.goods_by_cate + ID + "&type=cupboard&subtype=cabinetOuterComponent&curpage=" + page;
				break;

			case DefaultType.ChuGuiZuHe:
				url = IUrl._instance.goods_by_cate + ID + "&type=cupboard&subtype=cabinetAssembly&curpage=" + page;
				break;

			case DefaultType.YiGui:
				url = IUrl._instance.goods_by_cate + ID + "&type=wardrobe&subtype=assemblyTool&curpage=" + page;
				break;

			case DefaultType.YiGuiBanJian:
				url = IUrl._instance.goods_by_cate + ID + "&type=wardrobe&subtype=wmctTool&curpage=" + page;
				break;

			case DefaultType.ZuHe:
				url = IUrl._instance.goods_by_cate + ID + "&type=wardrobe&subtype=wcctTool&curpage=" + page;
				break;
		}

		Debug.Log(url);
		UnityWebRequest www = UnityWebRequest.Get(url);
		CommonUtils.SendHead(www);
		yield return www.SendWebRequest();
		// A failed request ends the coroutine with no message and leaves the list as it was.
		if (www.isDone && www.error == null)
		{
			Debug.Log(www.downloadHandler.text);
			JsonData Oriobj = JsonMapper.ToObject(www.downloadHandler.text);
			string code = Oriobj["code"].ToString();
			if (code == "200")
			{
				JsonData data = Oriobj["data"];
				jsonData = data;

				int page_count = 0;

				// The page count comes from page_count, or from page_total when that key is
				// absent.
				if (ContainsKey(Oriobj["extend_data"], "page_count"))
				{
					page_count = int.Parse(Oriobj["extend_data"]["page_count"].ToString());
				}
				else
				{
					page_count = int.Parse(Oriobj["extend_data"]["page_total"].ToString()); ;
				}

				// A pager still at page 0 is moved to page 1 before its current page is reused
				// below.
				if (yigui_PageItem != null && yigui_PageItem.GetComponent<PageItem>().currPage == 0)
				{
					yigui_PageItem.GetComponent<PageItem>().currPage = 1;
				}

				if (toggleEnter)
				{
					SetPageData(yigui_PageItem, 1, page_count, (id) =>
					{
						// The callback's id is the page number; the category comes from the static
						// id at click time, not from this call's ID.
						SystemEvt.StartCoroutineAction(LoadTexture(type, DingZhi_UIControl.id, false, "", 0, "", id.ToString()));
					});
				}
				else
				{
					SetPageData(yigui_PageItem, yigui_PageItem.GetComponent<PageItem>().currPage, page_count, (id) =>
					{
						SystemEvt.StartCoroutineAction(LoadTexture(type, DingZhi_UIControl.id, false, "", 0, "", id.ToString()));
					});
				}



				if (WrapCotent)
				{
					// Zero items flags the popup as empty and shows "no goods".
					int childCount = data.Count;
					WrapCotent.viewCount = childCount;
					WrapCotent.setDataCount(childCount);
					MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull { arg_ison = (childCount <= 0) });
					WrapCotent.Init(childCount);

					if (childCount == 0)
					{
						CommonUtils.SetTips(true, "暂无商品", false);
					}
				}


				// With m_ToggISOn false, the toggle listener swallows this switch-on, so turning
				// the parent on here starts no second load.
				if (m_layer != 0)
				{
					Transform trans = yigui_menu_content.transform.Find(m_parentID);
					if (trans)
					{
						m_ToggISOn = false;
						trans.GetComponent<Toggle>().isOn = true;
					}
				}
			}
			else
			{
				// Any other code is shown as the tip text.
				CommonUtils.SetTips(true, code);
			}
		}
	}

	//当鼠标滑动 窗口矩形框内时 会弹出商品的属性信息
	public static void PopWindInfo(GameObject child, string name, string xinghao, Vector3 size)
	{
		// Fills the info panel under child's btn; size x, y and z are shown as width, height and
		// thickness with a mm suffix.
		GameObject tempObj = null;
		tempObj = child;
		Transform t = tempObj.transform.Find("btn/infoPanel");
		t.Find("name").GetComponent<Text>().text = name;
		t.Find("xinghao").GetComponent<Text>().text = xinghao;
		t.Find("width").GetComponent<Text>().text = "宽：" + size.x + "(mm)";
		t.Find("height").GetComponent<Text>().text = "高：" + size.y + "(mm)";
		t.Find("degree").GetComponent<Text>().text = "厚：" + size.z + "(mm)";

	}

}
//绘制板件
public class DrawBanJian
{
	public static DrawBanJian unique = new DrawBanJian();

	private static Material stdMat;

	/// <summary>
	/// Scene root for created boards, made at the origin the first time Banjian is read.
	/// </summary>
	private static GameObject banjian;

	public static GameObject Banjian
	{
		get
		{
			if (banjian == null)
			{
				banjian = new GameObject("Banjian");
				banjian.transform.position = new Vector3(0, 0, 0);
			}

			return banjian;
		}
	}

	/// <summary>
	/// 创建普通板件 矩形
	/// </summary>
	public static void CreateBanJian()
	{
		// A 0.6 by 0.5 rectangle, extruded 0.01 thick, placed under Banjian and moved by (0.3, 0,
		// -0.25), half of each side.
		Vector2[] wallpoint =
		{
			new Vector2(0, 0), new Vector2(0.6f, 0), new Vector2(0.6f, 0.5f),
			new Vector2(0, 0.5f)
		};
		// StdMat returns a fresh copy, so setting its texture leaves the cached base untouched.
		Material mat = StdMat;
		mat.mainTexture = Resources.Load<Texture>("Textures/banjian1");

		GameObject wall = MeshGenerator.O_Extrude(wallpoint, 0.01f, mat, "banjian");
		wall.transform.SetParent(Banjian.transform);
		wall.transform.localPosition = new Vector3(0.3f, 0, -0.25f);
	}

	public static void CreateBanJian1()
	{
	}

	public static void CreateBanJianyuan()
	{
		int count = 32;
		Vector2[] wallpoint = new Vector2[count];

		float r = 2f;
		Material mat = StdMat;
		mat.mainTexture = Resources.Load<Texture>("Textures/banjian1");
		for (int i = 0; i < count; i++)
		{
			// Point i sits at angle 2πi/32 on a circle of radius 2: i 0 gives (2, 0) and i 8 gives
			// (0, 2).
			wallpoint[i] = new Vector2(Mathf.Cos(Mathf.PI * i * 2 / count) * r, Mathf.Sin(Mathf.PI * i * 2 / count) * r);
		}

		GameObject wall = MeshGenerator.O_Extrude(wallpoint, 0.5f, mat, "banjian");
		wall.layer = LayerMask.NameToLayer("WallLayer");
		wall.tag = "WALL";
		wall.transform.localPosition = new Vector3(3f, 0, -40f);
	}

	/// <summary>
	/// 生成挖孔板件
	/// </summary>
	public static void CreateBanJianHole()
	{
		Material mat = StdMat;
		mat.mainTexture = Resources.Load<Texture>("InitTexture/banjian1");
		// The outline has five corners; the single hole is the square from (-1, -1) to (1, 1),
		// passed as its own point list.
		Vector2[] outlinePoints =
		{
			new Vector2(-2f, -2f), new Vector2(2f, -2f), new Vector2(2f, 2f),
			new Vector2(-2f, 2f), new Vector2(-3f, 3f)
		};
		List<List<Vector2>> holePoints = new List<List<Vector2>>();
		var points = new List<Vector2>();
		points.Add(new Vector2(-1f, -1f));
		points.Add(new Vector2(1f, -1f));
		points.Add(new Vector2(1f, 1f));
		points.Add(new Vector2(-1f, 1f));
		holePoints.Add(points);

		GameObject wall = MeshGenerator.T_Extrude(outlinePoints, holePoints, 0.5f, mat, "banjian");
		wall.layer = LayerMask.NameToLayer("WallLayer");
		wall.tag = "WALL";
	}

	/// <summary>
	/// Loads and sets up the base material once (white, metallic 0.05, glossiness 0.01, no texture)
	/// and returns a new copy on every get, so callers can change their copy without touching the
	/// others.
	/// </summary>
	public static Material StdMat
	{
		get
		{
			if (stdMat == null)
			{
				stdMat = Resources.Load<Material>("Materials/Standard");
				stdMat.mainTexture = null;
				stdMat.SetColor("_Color", new Color32(255, 255, 255, 255));
				stdMat.SetFloat("_Metallic", 0.05f);
				stdMat.SetFloat("_Glossiness", 0.01f);
			}

			return GameObject.Instantiate(stdMat);
		}
	}
}

/// <summary>
/// Category toggle of the goods menu; its object name is the category id.
/// </summary>
public class YiGui_CloseToggle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public bool m_ison;
	public ToggleGroup m_toggGroup;

	/// <summary>
	/// 鼠标进入
	/// </summary>
	/// <param name="data"></param>
	public void OnPointerEnter(PointerEventData data)
	{
		// While the pointer is over it, shows the child that has the same name as this toggle.
		transform.Find(transform.name).gameObject.SetActive(true);
	}

	/// <summary>
	/// 鼠标退出
	/// </summary>
	/// <param name="data"></param>
	public void OnPointerExit(PointerEventData data)
	{
		transform.Find(transform.name).gameObject.SetActive(false);

	}

	private void Start()
	{
		DefaultType type = DefaultType.ChuGui;
		var togg = GetComponent<Toggle>();
		var text = gameObject.transform.Find("Label").GetComponent<Text>();

		// Joins the parent's ToggleGroup when there is one.
		m_toggGroup = togg.transform.parent.GetComponent<ToggleGroup>();
		if (m_toggGroup)
		{
			togg.group = m_toggGroup;
		}
		// This is set before the listener is added, so the starting state loads nothing.
		togg.isOn = m_ison;

		CommonUtils.SetText(text, togg.isOn);


		// The menu group is the grandparent's name, mapped per project. For example, under "zuhe"
		// in the ChuGui project the toggle loads ChuGuiBanJian. Any other name keeps ChuGui.
		switch (transform.parent.parent.name)
		{
			case "zuhe":
				if (EnumList.payProject == EnumList.PayProjec.ChuGui)
				{
					type = DefaultType.ChuGuiBanJian;
				}
				else
				{
					type = DefaultType.ZuHe;
				}
				break;
			case "yichu":
				if (EnumList.payProject == EnumList.PayProjec.ChuGui)
				{
					type = DefaultType.ChuGui;
				}
				else
				{
					type = DefaultType.YiGui;
				}
				break;
			case "banjian":
				if (EnumList.payProject == EnumList.PayProjec.ChuGui)
				{
					type = DefaultType.ChuGuiZuHe;
				}
				else
				{
					type = DefaultType.YiGuiBanJian;
				}
				break;
		}

		togg.onValueChanged.AddListener((a) =>
		{
			if (togg.isOn)
			{
				// Switch-ons made by LoadTexture arrive with the flag false: set it back and skip
				// the reload.
				if (!DingZhi_UIControl.m_ToggISOn)
				{
					DingZhi_UIControl.m_ToggISOn = true;
				}
				else
				{
					ToolController.currentMenuID = this.name;
					GetChildInfo();

					// toggleEnter is left true, so the pager restarts at page 1 for this category.
					SystemEvt.StartCoroutineAction(DingZhi_UIControl.LoadTexture(type, this.name));
					DingZhi_UIControl.id = this.name;
				}
			}
			// Label styling follows both switch-on and switch-off.
			CommonUtils.SetText(text, togg.isOn);
		});
	}




	/// <summary>
	/// Refills the level dropdowns from this category's entries, as OnDropDown does for index 1. An
	/// unknown or empty category leaves them as they are.
	/// </summary>
	private void GetChildInfo()
	{
		List<Datas> tempdatas;

		if (DownYiGuiGoods.dataList.TryGetValue(name, out tempdatas))
		{
			if (tempdatas.Count != 0)
			{
				var second_id = name;
				var second_name = tempdatas[0].second_name.ToString();
				DingZhi_UIControl.MenuChildType(2, second_id, second_name, false);

				for (int i = 0; i < tempdatas.Count; i++)
				{
					var third_id = tempdatas[i].third_id.ToString();
					var third_name = tempdatas[i].third_name.ToString();
					DingZhi_UIControl.MenuChildType(3, third_id, third_name, false);
				}
			}
		}

	}
}

/// <summary>
/// A click copies sp and m_name into img and txt and renames obj to id.
/// </summary>
public class YiGui_GoodDrop : MonoBehaviour
{
	public string m_name;
	public string id;
	public Sprite sp;
	public Image img;
	public UnityEngine.GameObject obj;
	public Text txt;
	public string goodno;

	private void Start()
	{
		GetComponent<Button>().onClick.AddListener(() =>
		{
			img.sprite = sp;
			txt.text = m_name;
			obj.name = id;
		});
	}
}

//*****设计相关
#region  移门材质
public class YiMenMgr
{
	public static Action<int, EnumList.Shannumber> DownYiMen;
	public static Action<bool> UImgr;


	public static int currentSelect = 6296;

	/// <summary>
	/// 移门名字
	/// </summary>
	const string yimenModelName = "_移门";

	/// <summary>
	/// Builds the sliding doors (移门) over the front of the selected cabinet: as many doors as
	/// number gives (two for Shannumber.two up to six), each as wide as the cabinet over their
	/// count and as high as the cabinet, one board (18 mm) thick; every other door runs on the
	/// rail one board further out so the doors slide past each other. They show the picture of
	/// the door material goods. A rebuild replaces the cabinet's doors.
	/// </summary>
	public static void BuildYiMen(int goodsId, EnumList.Shannumber number)
	{
		// Nothing is built unless a closet tool is active and its current object is a known
		// closet.
		GameObject closet = OverrideModelToolPlaneController.instance.pTool != null ? OverrideModelToolPlaneController.instance.pTool.current : null;
		if (closet == null || !Alchemy.ClosetTools.ClosetDic.ContainsKey(closet))
		{
			return;
		}
		for (int i = 0; i < closet.transform.childCount; i++)
		{
			if (closet.transform.GetChild(i).name.Contains(yimenModelName))
			{
				// Destroy takes effect later, so child indices don't shift during this loop.
				// Matching on yimenModelName finds every door from earlier builds, because doors
				// are named with it.
				UnityEngine.Object.Destroy(closet.transform.GetChild(i).gameObject);
			}
		}
		// boxSize is in millimetres with y the depth and z the height.
		Vector3 box = Alchemy.ClosetTools.ClosetDic[closet].boxSize / 1000f;
		int count = (int)number + 2;
		float width = box.x / count;
		float thick = 0.018f;
		// One material copy is shared by all doors of this build, so one texture load covers them
		// all.
		Material mat = UnityEngine.Object.Instantiate(Resources.Load<Material>("Materials/Plane"));
		for (int i = 0; i < count; i++)
		{
			GameObject door = GameObject.CreatePrimitive(PrimitiveType.Cube);
			door.name = closet.name + yimenModelName + i;
			door.transform.SetParent(closet.transform, false);
			door.transform.localScale = new Vector3(width, box.z, thick);
			// Doors run left to right and sit out from the front face. Example: box.x 1.2 and two
			// doors give width 0.6; door 0 sits at x -0.3 and z -box.y/2 - 0.027, and door 1 at x
			// 0.3 and z -box.y/2 - 0.045.
			door.transform.localPosition = new Vector3(-box.x / 2f + width * (i + 0.5f), 0, -box.y / 2f - thick * (1.5f + i % 2));
			door.transform.localRotation = Quaternion.identity;
			door.GetComponent<MeshRenderer>().material = mat;
			// Clicks go through the doors to the cabinet, which is what gets selected.
			UnityEngine.Object.Destroy(door.GetComponent<BoxCollider>());
			door.layer = LayerMask.NameToLayer("Closet");
		}
		SystemEvt.StartCoroutineAction(LoadDoorTexture(goodsId, mat));
	}

	/// <summary>
	/// The goods' picture becomes the doors' texture; on any failure they keep the plain one.
	/// </summary>
	static IEnumerator LoadDoorTexture(int goodsId, Material mat)
	{
		UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.goods_info + "&id=" + goodsId + "&token=" + script.loginRegister.LoginSucces.tokens);
		CommonUtils.SendHead(www);
		yield return www.SendWebRequest();
		// Only a body containing "code" is parsed as JSON.
		if (www.error != null || !www.downloadHandler.text.Contains("code"))
		{
			yield break;
		}
		JsonData json = JsonMapper.ToObject(www.downloadHandler.text);
		if (json["code"].ToString() != "200" || !ReadJSON.ContainsKey(json["data"], "img"))
		{
			yield break;
		}
		UnityWebRequest tex = UnityWebRequestTexture.GetTexture(json["data"]["img"].ToString());
		CommonUtils.SendHead(tex);
		yield return tex.SendWebRequest();
		if (tex.error == null)
		{
			mat.mainTexture = ((DownloadHandlerTexture)tex.downloadHandler).texture;
		}
	}
}
#endregion
