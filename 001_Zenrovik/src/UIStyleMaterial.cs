/*
 * A popup that lists materials or parts fetched from the server, pages through them and applies
 * the one the user clicks. Init stores the UIStyleTypeData that decides what to list. Start builds
 * the row template, pager and breadcrumb, then OnInit chooses a loader coroutine by line mode,
 * m_type and mType. Each loader puts the response's data into jsonData and resets wrapContent,
 * which calls OnInitialize for each visible row to bind its text, download its picture and attach
 * a click handler. A click dispatches a message chosen by the same checks, then paints the texture
 * onto the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alchemy;
using DG.Tweening;
using static EnumList;
using LitJson;
using MessageDef;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIStyleMaterial : UIBase
{
    /// <summary>
    /// Set in Init from the data passed when the window opens; every click handler and
    /// SetModelTexture read it.
    /// </summary>
    public UIStyleTypeData _mMyData;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button closeBtn;

    /// <summary>
    /// 样式大分类详细
    /// </summary>
    public GameObject m_allItemObj;

    /// <summary>
    /// 材质列表
    /// </summary>
    private GameObject go;
    public GameObject cObj;

    /// <summary>
    /// 材质列表
    /// </summary>
    public UIWrapContent wrapContent;

    /// <summary>
    /// 不做拼接的json
    /// </summary>
    private JsonData jsonData;

    /// <summary>
    /// 判断是饭页点击该材质
    /// </summary>
    public string fanyeID;

    /// <summary>
    /// Attribute type from the opening data; together with m_type and m_isXian it chooses both the
    /// loader and the click action.
    /// </summary>
    private AttrType mType;

    public GameObject materialListObj;
    public GameObject pageItemParentObj;
    private GameObject pageItemObj;

    /// <summary>
    /// 当前状态分类
    /// </summary>
    public EnumList.CommIngType m_type;

    public EnumList.IsXian m_isXian;

    /// <summary>
    /// Category id that CommList loads when the window is not in line mode.
    /// </summary>
    public int m_Intindex;

    /// <summary>
    /// Breadcrumb position, set by OnAddInit and OnDelInit.
    /// </summary>
    private int m_currID;

    private OneSubModels _model;
    /// <summary>
    /// Texture most recently applied by SetModelTexture.
    /// </summary>
    private Texture m_argTexture;

    //获取点击类型
    public override bool Init(object data)
    {
        // The data must be a UIStyleTypeData; the lines below read fields from the cast result.
        _mMyData = data as UIStyleTypeData;
        mType = _mMyData.styleType;
        m_type = _mMyData.m_type;
        m_isXian = _mMyData.m_xianType;
        m_Intindex = _mMyData.m_Intindex;
        _model = _mMyData.sub_change;
        return true;
    }

    protected override void Start()
    {
        base.Start();
        // Loads page 1 with m_jumpIson false. In the generic line case, this first list therefore
        // comes from the project category chosen by EnumList.payProject rather than from fanyeID.
        OnInit(1, false);
        // The row prefab is kept inactive as a template; OnInitialize activates each copy as it
        // binds it.
        go = Singleton<UIManager>.Instance.AddPrefabs(gameObject.transform, "UIMaterialItem", Vector3.one);
        go.SetActive(false);
        wrapContent.goItemPrefab = go;
        wrapContent.onInitializeItem = OnInitialize;
        wrapContent.GetComponent<ScrollRect>().scrollSensitivity = 70f;

        pageItemObj = Singleton<UIManager>.Instance.AddPrefabs(pageItemParentObj.transform, "pageItem", Vector3.zero);
        // The pager starts at page 1 of 1. Choosing page n calls OnInit(n, true), which in the
        // generic line case fetches page n of fanyeID.
        CommonUtils.SetPageData(pageItemObj, 1, 1, (int m_id) =>
        {
            OnInit(m_id, true);
        });

        UIEventTriggerListener.Get(closeBtn.gameObject).onClick = OnClose;//关闭
        // Clicking the panel's own background also closes it.
        UIEventTriggerListener.Get(gameObject).onClick = OnClose;//关闭
        // Adds the root breadcrumb "全部" with id 0; as the first child it gets position 0.
        OnAddInit(0, "全部");
    }

    private void OnInit(int m_index, bool m_jumpIson = true)
    {
        Debug.Log(m_type);
        // In line mode the checks run in order and the first match wins. The two line kinds of
        // m_type come before the handle, door-model and floor-style types of mType, so a line
        // m_type overrides any mType.
        if (m_isXian == IsXian.ToLine)
        {
            if (m_type == CommIngType.yz_KickingLine)
            {
                KickingLine(m_index, 23);
                return;
            }
            else if (m_type == CommIngType.yz_Bodaxian)
            {
                KickingLine(m_index, 161);
                return;
            }
            else if (mType == AttrType.handle)
            {
                LoadHandleList(m_index, 199);
                return;
            }
            else if (mType == AttrType.doorModel)
            {
                LoadHandleList(m_index, 208);
                return;
            }
            else if (mType == AttrType.floorTileMaterial ||
                     mType == AttrType.frontWater || mType == AttrType.backWater
                     || mType == AttrType.dingxian || mType == AttrType.jiaoxian)
            {
                LoadFloorTileMaterial(m_index);
                return;
            }

            // Paging refetches the current fanyeID category at page m_index. The first load
            // instead picks by payProject, and any other payProject value loads nothing.
            if (m_jumpIson)
            {
                SystemEvt.StartCoroutineAction(
                    MaterialList(
                        IUrl._instance.material_Class + $"{fanyeID}&token={script.loginRegister.LoginSucces.tokens}&curpage={m_index}",
                        1,
                        true, fanyeID));
            }
            else
            {
                switch (EnumList.payProject)
                {
                    case PayProjec.YiGui:
                        // These calls pass 0 as MaterialList's page argument, so it hides the
                        // pager by setting a count of 0.
                        SystemEvt.StartCoroutineAction(
                            MaterialList(IUrl._instance.goods_by_cate + "&type=wardrobe&subtype=wtctTool", 0, true, ""));
                        break;
                    case PayProjec.ChuGui:
                        SystemEvt.StartCoroutineAction(
                            MaterialList(IUrl._instance.goods_by_cate + "&type=cupboard&subtype=cabinetTexure", 0, true, ""));
                        break;
                }

            }

        }
        else
        {
            // Non-line lists load the asked page of category m_Intindex.
            SystemEvt.StartCoroutineAction(CommList(m_Intindex, m_index));
        }
    }


    /// <summary>
    /// 常用材质List
    /// </summary>
    /// <returns></returns>
    private IEnumerator CommList(int m_index, int m_pageIndex)
    {
        // Appends the category and then "&curpage=" with the page; for example, category 7 and
        // page 2 append "7&curpage=2".
        string url = IUrl._instance.goods_by_cate + m_index + "&curpage=" + m_pageIndex;
        WWW www = new WWW(url);

        yield return www;

        // If the request fails, nothing changes, including jsonData and the pager.
        if (www.error == null && www.isDone)
        {
            JsonData completeValue = JsonMapper.ToObject(www.text);
            JsonData data = completeValue["data"];
            if (completeValue["code"].ToString() == "200")
            {
                jsonData = data;
                CommonUtils.SetPageCount(pageItemObj, int.Parse(data["page_count"].ToString()));
                // Data is read as an object here (it has a page_count key), so Count is its number
                // of keys.
                int mCount = data.Count;
                wrapContent.Init(mCount - 1);
            }
            else
            {
                // On a code other than 200, the data is shown as a tip and the pager is reset to
                // zero pages.
                CommonUtils.SetTips(true, data.ToString(), false);
                CommonUtils.SetPageCount(pageItemObj, 0);
            }
        }
    }


    //维护类材质数据列表
    private void LoadCaiZhiList(int m_index)
    {
        SystemEvt.StartCoroutineAction(CaiZhiList(m_index));
    }

    private void LoadHandleList(int m_index, int m_id)
    {
        SystemEvt.StartCoroutineAction(HandleList(m_index, m_id));
    }


    private void LoadFloorTileMaterial(int m_index)
    {
        SystemEvt.StartCoroutineAction(FloorTileMaterialList(m_index));
    }


    private void KickingLine(int m_index, int m_id)
    {
        SystemEvt.StartCoroutineAction(KickingLineList(m_index, m_id));
    }


    /// <summary>
    /// 分类材质点击
    /// </summary>
    /// <param name="go"></param>
    private void OnMaterial(GameObject go)
    {
        // Category buttons made by MaterialList are named with their id, so the name parses back
        // to that id.
        int m_id = int.Parse(go.name);
        OnInit(1);
        // Trims the breadcrumb back to the root before adding this category's ">>" entry.
        OnDelInit(0);
        SystemEvt.StartCoroutineAction(
                        MaterialList(
                            IUrl._instance.material_Class + $"{m_id}&token={script.loginRegister.LoginSucces.tokens}"
                        , 1, true, m_id.ToString()));
        string mLabName = ">>" + go.transform.Find("Text").GetComponent<Text>().text;
        OnAddInit(m_id, mLabName);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="go"></param>
    private void OnClose(GameObject go = null)
    {
        CommInter.OnCloseWindow(PanelName.UIStyleMaterial, true);
    }


    /// <summary>
    /// Called by wrapContent for each row it shows. It reads the id and picture URL from
    /// jsonData[dataIndex], using key names that depend on the list kind. It then renames the row
    /// to the id, so DownTexture's check, the floor tile texId and the OnTaimainData arg_id all
    /// read it from there.
    /// </summary>
    private void OnInitialize(GameObject go, int dataIndex)
    {
        string id = "";
        string ImageUrl = "";
        string name = "";
        if (m_type == CommIngType.yz_KickingLine || m_type == CommIngType.yz_Bodaxian)
        {
            id = jsonData[dataIndex]["goods_no"].ToString();
            ImageUrl = jsonData[dataIndex]["img"].ToString();
        }
        else if (mType == AttrType.handle || mType == AttrType.doorModel)
        {
            id = jsonData[dataIndex]["goods_id"].ToString();
            ImageUrl = jsonData[dataIndex]["img"].ToString();
        }
        else if (mType == AttrType.floorTileMaterial ||
                 mType == AttrType.frontWater || mType == AttrType.backWater
                 || mType == AttrType.dingxian || mType == AttrType.jiaoxian)
        {
            id = jsonData[dataIndex]["guid"].ToString();
            ImageUrl = jsonData[dataIndex]["img"].ToString();
        }
        else
        {
            // Generic entries may carry id or guid, and image or img; id is preferred over guid,
            // and image over img.
            id = null;
            if (ReadJSON.ContainsKey(jsonData[dataIndex], "id"))
            {
                id = jsonData[dataIndex]["id"].ToString();
            }
            else
            {
                id = jsonData[dataIndex]["guid"].ToString();
            }

            if (ReadJSON.ContainsKey(jsonData[dataIndex], "image"))
            {
                ImageUrl = jsonData[dataIndex]["image"].ToString();
            }
            else if (ReadJSON.ContainsKey(jsonData[dataIndex], "img"))
            {
                ImageUrl = jsonData[dataIndex]["img"].ToString();
            }
        }

        name = jsonData[dataIndex]["name"].ToString();

        go.SetActive(true);
        UIMaterialItem item = go.GetComponent<UIMaterialItem>();
        // Naming the row after the id lets DownTexture tell whether the row still shows the same
        // item when its picture arrives.
        go.name = id;
        item.nameLab.text = name;
        // Rows are reused by wrapContent, so a rebind drops the listener of the row's earlier data.
        item.GetComponent<Button>().onClick.RemoveAllListeners();
        item.GetComponent<Button>().onClick.AddListener(() =>
        {
            // A click before the picture has loaded does nothing, because the texture was cleared
            // when the row was bound.
            if (item.img.texture)
            {
                // The line kinds of m_type send the picture as a floor material message and stop
                // there, whatever mType is.
                if (m_type == CommIngType.yz_KickingLine || m_type == CommIngType.yz_DecoratingLine || m_type == CommIngType.yz_Bodaxian)
                {
                    MessageInterface<OnFloorMaterial>.Dispatch(new OnFloorMaterial()
                    {
                        arg_RawImg = item.img,
                        name = name
                    });
                    SetModelTexture(item.img, name);
                    return;
                }
                if (mType == AttrType.handle)//ID和名字
                {
                    // Handle ids are parsed to int here, so a non-numeric goods_id throws before
                    // anything is dispatched.
                    MessageInterface<MessageDef.OnEditHandle>.Dispatch(new MessageDef.OnEditHandle()
                    {
                        arg_id = int.Parse(id),
                        arg_obj = null,
                        arg_type = MessageDef.EditHandleType.add,
                        arg_rawImg = (Texture2D)item.img.texture
                    });
                    SetModelTexture(item.img, name);

                }
                else if (mType == AttrType.doorModel)
                {
                    MessageInterface<PartAttrStruct>.Dispatch(new PartAttrStruct()
                    {
                        arg_partType = _mMyData.attriTYpe,
                        arg_attrType = _mMyData.styleType,
                        arg_attr = new AttrData()
                        {
                            index = _mMyData.index,
                            name = name,
                            id = id,
                            texture2D = (Texture2D)item.img.texture,
                            obj = _mMyData.m_obj
                        }
                    });
                    SetModelTexture(item.img, name);
                }
                else if (mType == AttrType.floorTileMaterial)
                {
                    // texId is the row name, which OnInitialize set to the entry's guid.
                    MessageInterface<OnFloorMaterial>.Dispatch(new OnFloorMaterial()
                    {
                        arg_RawImg = item.img,
                        name = name,
                        texId = go.name
                    });
                    SetModelTexture(item.img, name);
                }
                else if (mType == AttrType.frontWater || mType == AttrType.backWater
                    || mType == AttrType.dingxian || mType == AttrType.jiaoxian)
                {
                    // Water and edge-line types send only the row name as id, together with the
                    // type.
                    MessageInterface<OnTaimainData>.Dispatch(new OnTaimainData()
                    {
                        arg_id = item.gameObject.name,
                        arg_type = mType
                    });
                    SetModelTexture(item.img, name);
                }
                else
                {
                    // Line mode paints matching submodels through ChangeModelTex; other modes
                    // dispatch a part attribute through SetTexture.
                    if (m_isXian == IsXian.ToLine)
                    {
                        if (item.img.texture.name != "m_materialBg")//取消时就用默认的图片，同时PartContent也需要做处理
                        {
                            ChangeModelTex(_model, item, id);
                        }
                    }
                    else
                    {
                        SetTexture(id,item);

                    }
                }
            }
        });

        // A reused row shows no picture until its own arrives, so a click never applies another row's.
        item.img.texture = null;
        SystemEvt.StartCoroutineAction(DownTexture(ImageUrl, item.img, id));//下载图片
    }

    /// <summary>
    /// The name used here is the row's label.
    /// </summary>
    private void SetTexture(string id,UIMaterialItem item)
    {
        // Dispatches the chosen attribute for the part and slot given in the opening data, then
        // applies the texture. The id must parse as an int for the material id, so a non-numeric
        // guid throws after the dispatch.
        MessageInterface<PartAttrStruct>.Dispatch(new PartAttrStruct()
        {
            arg_partType = _mMyData.attriTYpe,
            arg_attrType = _mMyData.styleType,
            arg_attr = new AttrData()
            {
                index = _mMyData.index,
                name = item.nameLab.text,
                id = id,
                texture2D = (Texture2D)item.img.texture,
                obj = _mMyData.m_obj
            }
        });
        SetModelTexture(item.img, item.nameLab.text, int.Parse(id));
    }

    /// <summary>
    /// 衣柜配件 拉手材质列表
    /// </summary>
    /// <param name="m_index"></param>
    /// <param name="m_id"></param>
    /// <returns></returns>
    private IEnumerator HandleList(int m_index, int m_id)
    {
        // Requests category m_id at page m_index; the page total comes from data.page_count and no
        // response code is checked.
        string url = IUrl._instance.goods_by_cate + m_id + "&curpage=" + m_index;
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null && www.isDone)
        {
            JsonData completeValue = JsonMapper.ToObject(www.text);
            JsonData data = completeValue["data"];

            jsonData = data;
            CommonUtils.SetPageCount(pageItemObj, int.Parse(data["page_count"].ToString()));
            int mCount = data.Count;
            // Skips resetting the list if wrapContent has been destroyed, for example after the
            // window closed.
            if (wrapContent)
            {
                wrapContent.Init(mCount - 1);
            }
        }
    }

    /// <summary>
    /// 造型线条材质列表
    /// </summary>
    /// <param name="m_index"></param>
    /// <param name="m_id"></param>
    /// <returns></returns>
    private IEnumerator KickingLineList(int m_index, int m_id)
    {
        // Works like HandleList and reads the same response shape; here wrapContent is used
        // without a check.
        string url = IUrl._instance.goods_by_cate + m_id + "&curpage=" + m_index;

        WWW www = new WWW(url);
        yield return www;
        if (www.error == null && www.isDone)
        {
            JsonData completeValue = JsonMapper.ToObject(www.text);
            JsonData data = completeValue["data"];

            jsonData = data;
            CommonUtils.SetPageCount(pageItemObj, int.Parse(data["page_count"].ToString()));
            int mCount = data.Count;
            wrapContent.Init(mCount - 1);
        }
    }


    /// <summary>
    /// 通用地脚线材质列表  顶线，角线  后档水线 前档水线
    /// </summary>
    /// <param name="m_index"></param>
    /// <returns></returns>
    private IEnumerator FloorTileMaterialList(int m_index)
    {
        // Only these five types set a URL; each one fixes the category and adds the login token
        // and page.
        string url = "";
        if (mType == AttrType.frontWater)
        {
            // These four types ask for a fixed category (241 to 244) at the given page; the
            // category and page are appended to goods_by_cate, as everywhere else.
            url = IUrl._instance.goods_by_cate + 241 + "&token=" + script.loginRegister.LoginSucces.tokens + "&curpage=" + m_index;
        }
        else if (mType == AttrType.backWater)
        {
            url = IUrl._instance.goods_by_cate + 242 + "&token=" + script.loginRegister.LoginSucces.tokens + "&curpage=" + m_index;
        }
        else if (mType == AttrType.dingxian)
        {
            url = IUrl._instance.goods_by_cate + 243 + "&token=" + script.loginRegister.LoginSucces.tokens + "&curpage=" + m_index;
        }
        else if (mType == AttrType.jiaoxian)
        {
            url = IUrl._instance.goods_by_cate + 244 + "&token=" + script.loginRegister.LoginSucces.tokens + "&curpage=" + m_index;
        }
        else if (mType == AttrType.floorTileMaterial)
        {
            url = IUrl._instance.goods_by_cate + 15 + $"&token={script.loginRegister.LoginSucces.tokens}" +
                  "&curpage=" + m_index;
        }

        // Uses UnityWebRequest with headers from CommonUtils.SendHead, unlike the WWW-based
        // loaders.
        UnityWebRequest www = UnityWebRequest.Get(url);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        if (www.error == null && www.isDone)
        {
            JsonData completeValue = JsonMapper.ToObject(www.downloadHandler.text);
            if (completeValue["code"].ToString() == "200")
            {
                JsonData data = completeValue["data"];

                jsonData = data;
                // The page total is read from extend_data.page_total in the whole response rather
                // than from data.
                CommonUtils.SetPageCount(pageItemObj, int.Parse(completeValue["extend_data"]["page_total"].ToString()));
                int mCount = data.Count;
                if (wrapContent)
                {
                    wrapContent.Init(mCount);
                }
            }
            else
            {
                Debug.LogError("Error:" + completeValue["data"].ToString() + "\n" + url);
            }
        }
    }


    /// <summary>
    /// 获取材质列表 整屋
    /// </summary>
    /// <param name="m_index"></param>
    /// <returns></returns>
    private IEnumerator MaterialList(string url, int m_index = 1, bool ison = true, string _fanyeId = "")
    {
        // Sends the request with SendHead headers. With ison false it builds category buttons;
        // otherwise it fills the list from data.
        UnityWebRequest www = UnityWebRequest.Get(url);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        if (www.error == null && www.isDone)
        {
            JsonData completeValue = JsonMapper.ToObject(www.downloadHandler.text);
            if (completeValue["code"].ToString() == "200")
            {
                // Stored only on success, so a failed request leaves paging on the previous
                // category.
                fanyeID = _fanyeId;
                JsonData data = completeValue["data"];

                int mCount = data.Count;
                // With ison false, each entry becomes a "commonBtns" button under materialListObj,
                // named by its id, whose click runs OnMaterial.
                if (!ison)
                {
                    if (materialListObj)
                    {
                        // When materialListObj exists, waits one frame before adding the buttons.
                        yield return null;
                    }

                    for (int i = 0; i < mCount; i++)
                    {
                        GameObject one = Singleton<UIManager>.Instance.AddPrefabs(materialListObj.transform, "commonBtns", Vector3.one);//BtnItem
                        one.transform.Find("Text").GetComponent<Text>().text = data[i]["name"].ToString();
                        one.name = data[i]["id"].ToString();
                        UIEventTriggerListener.Get(one).onClick = OnMaterial;
                    }
                }
                else
                {
                    jsonData = data;
                    // A page argument of 0, used by the root breadcrumb and the payProject loads,
                    // hides the pager; otherwise the total comes from extend_data.page_total.
                    if (m_index > 0)
                    {
                        CommonUtils.SetPageCount(pageItemObj,
                            int.Parse(completeValue["extend_data"]["page_total"].ToString()));
                        wrapContent.Init(mCount);
                    }
                    else
                    {
                        CommonUtils.SetPageCount(pageItemObj, 0);
                        wrapContent.Init(mCount);
                    }
                }
            }
            else
            {
                CommonUtils.SetTips(true, completeValue["data"].ToString(), false);
            }
        }
    }

    /// <summary>
    /// 材质列表
    /// </summary>
    /// <param name="m_index"></param>
    /// <returns></returns>
    public IEnumerator CaiZhiList(int m_index)
    {
        // Appends the page to yigui_material and reads the page total from
        // data.extend_data.page_total.
        string url = IUrl._instance.yigui_material + m_index;

        WWW www = new WWW(url);
        yield return www;
        if (www.error == null && www.isDone)
        {
            JsonData completeValue = JsonMapper.ToObject(www.text);
            JsonData data = completeValue["data"];

            jsonData = data;
            CommonUtils.SetPageCount(pageItemObj, int.Parse(data["extend_data"]["page_total"].ToString()));
            int mCount = data.Count;
            wrapContent.Init(mCount - 1);
        }
    }


    /// <summary>
    /// 下载图片
    /// </summary>
    /// <param name="imgUrl"></param>
    /// <returns></returns>
    private IEnumerator DownTexture(string imgUrl, RawImage img, string id)
    {
        // A null URL shows the placeholder immediately instead of downloading.
        if (imgUrl != null)
        {
            WWW www = new WWW(imgUrl);
            yield return www;

            // A row reused for another item while downloading keeps that item's picture.
            if (www.isDone && www.error == null && img && img.transform.parent.name == id)
            {
                yield return SetParent(www, img);
            }
        }
        else
        {
            // The line-mode click handler checks for this texture name and does not apply the
            // placeholder.
            img.texture = CommonUtils.LoadTexture(CommonUtils.ImageType.DefaultIcon, "m_materialBg");
        }
    }


    /// <summary>
    /// 显示图片
    /// </summary>
    /// <param name="www"></param>
    /// <param name="img"></param>
    /// <returns></returns>
    private IEnumerator SetParent(WWW www, RawImage img)
    {
        if (img)
        {
            // The downloaded texture is assigned before the WWW is disposed.
            img.texture = www.texture;

            www.Dispose();
        }
        yield return true;
    }

    /// <summary>
    /// 设置背景材质
    /// </summary>
    /// <param name="currImg"></param>
    private void SetModelTexture(RawImage currImg, string nameLab, int m_matID = 0)
    {
        // Paints one of two targets. With c_obj, every MeshRenderer under it is painted.
        // Otherwise, with m_obj, the target is the scene object found by the text of its
        // UIStyleCotent label minus the last character. Renderer.material gives each renderer its
        // own material instance, so the shared material is not changed.
        if (currImg != null && _mMyData.img != null && _mMyData.c_obj != null)
        {
            m_argTexture = currImg.texture;
            _mMyData.img.texture = m_argTexture;

            foreach (var item in _mMyData.c_obj.GetComponentsInChildren<MeshRenderer>())
            {
                item.material.mainTexture = m_argTexture;
            }
            MessageInterface<OnMatModif>.Dispatch(new OnMatModif()
            {
                arg_texture = m_argTexture,
                arg_matID = m_matID
            });
        }
        else if (currImg != null && _mMyData.img != null && _mMyData.m_obj != null)
        {
            m_argTexture = currImg.texture;
            _mMyData.img.texture = m_argTexture;
            string k_name =
                   GameObject.Find(_mMyData.m_obj.name).GetComponent<UIStyleCotent>().nameLab.text;
            // Example: a label reading "Door1" leads to a lookup of the object named "Door".
            foreach (var item in GameObject.Find(k_name.Substring(0, k_name.Length - 1))
                .GetComponentsInChildren<MeshRenderer>())
            {
                item.material.mainTexture = m_argTexture;
            }

            MessageInterface<OnMatModif>.Dispatch(new OnMatModif()
            {
                arg_texture = m_argTexture,
                arg_matID = m_matID
            });
        }
        // The caller's label is updated even when neither branch applied the texture.
        if (_mMyData.nameText != null)
        {
            _mMyData.nameText.text = nameLab;
        }
    }

    #region 样?修改会话代码,单独拿出来


    /// <summary>
    /// Collects submodels from SetAllSubModels that have a texture available, share the edited
    /// model's textureObsBrandGoodId and whose first sub-model has modelTypeId 3. A submodel with
    /// an empty subModels list throws here.
    /// </summary>
    private void ChangeModelTex(OneSubModels submodel, UIMaterialItem item, string id)
    {
        List<OneSubModels> getTextures = new List<OneSubModels>();

        foreach (OneSubModels subs in Singleton<ReadJson>.Instance.SetAllSubModels(submodel))
        {
            if (subs.textureAvailable && subs.textureObsBrandGoodId == submodel.textureObsBrandGoodId &&
                subs.subModels[0].modelTypeId == 3)
            {
                getTextures.Add(subs);
            }
        }
        SetSubModelTex(getTextures, item.img);
    }

    /// <summary>
    /// Looks up each submodel's object in ClosetTools.ClosetStringDic, where a missing key throws.
    /// It then sets the texture on the first MeshRenderer under that object and updates the preview
    /// image.
    /// </summary>
    private void SetSubModelTex(List<OneSubModels> subs, RawImage img)
    {
        List<GameObject> tempSmallObjs = new List<GameObject>();

        foreach (var item in subs)
        {
            GameObject tempObj = ClosetTools.ClosetStringDic[item];
            tempSmallObjs.Add(tempObj);
        }

        foreach (var item in tempSmallObjs)
        {
            MeshRenderer mr = item.GetComponentInChildren<MeshRenderer>();
            if (mr)
            {
                mr.material.mainTexture = img.texture;
            }
        }
        _mMyData.img.texture = img.texture;
    }
    #endregion 

    #region 创建分类列表
    //添加行
    void AddItem(int id, string m_text, int m_currID)
    {
        // Breadcrumb entries are named by their position. Clicking position 0 reloads the root
        // type list with page argument 0, which hides the pager, and position 1 reloads category
        // id at page 1. Every click then trims the entries after the clicked one.
        GameObject obj = Singleton<UIManager>.Instance.AddPrefabs(m_allItemObj.transform, "commonTexts", Vector3.one);
        obj.GetComponent<Text>().text = m_text;
        obj.name = m_currID.ToString();
        obj.GetComponent<Button>().onClick.AddListener(() =>
        {
            int nameIndex = int.Parse(obj.name);
            if (nameIndex == 0) SystemEvt.StartCoroutineAction(MaterialList(IUrl._instance.material_Type, 0));
            else if (nameIndex == 1) SystemEvt.StartCoroutineAction(MaterialList(IUrl._instance.material_Class + id + "&token=" + script.loginRegister.LoginSucces.tokens + "&curpage=1"));
            OnDelInit(nameIndex);
        });
    }

    void OnAddInit(int id, string m_text)
    {
        // The new entry's position is the current child count; for example, with only the root
        // present the new entry gets 1.
        int mCount = m_allItemObj.transform.childCount;
        m_currID = mCount;
        AddItem(id, m_text, mCount);
        // Disables the first Button found from m_allItemObj downward.
        m_allItemObj.GetComponentInChildren<Button>().interactable = false;
    }


    //移除行
    void OnDelInit(int m_id)
    {
        // Keeps entries 0 through m_id and destroys the rest; for example, three entries and m_id
        // 0 destroy entries 1 and 2. Destroy takes effect at the end of the frame, so childCount
        // read again in the same frame still counts them.
        int currID = m_id + 1;
        int mCount = m_allItemObj.transform.childCount;
        m_currID = m_id;
        for (int i = currID; i < mCount; i++)
        {
            Destroy(m_allItemObj.transform.GetChild(i).gameObject);
        }
    }
    #endregion

}
