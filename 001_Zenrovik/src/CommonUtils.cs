/*
 * Static helpers shared by the UI: they build signed web requests, show tips and delete prompts,
 * open and close named panels through CommInter, load sprites from Resources folders chosen by
 * ImageType, and size or stack RectTransforms from their children or grid settings. Most panel
 * lookups go through UIManager's UI canvas or top canvas, so those canvases must exist before
 * these calls. State sits in public static fields, such as the two input field lists, the last
 * progress-bar object and the camera colours, and every caller shares it. The two coroutines send
 * a GET whose headers come from SendHead, so the IUrl instance must be set up before either runs.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CommonUtils
{    
    public static string menuPic = "png/m_menu/"; 
    public static string commonPic = "png/m_common//";
    public static string brickPic = "png/m_brick/";
    public static string huxingPic = "png/m_huxing/";
    public static string cleanIcon = "CleanScene/Clean_Icon/";
    public static string defaultIcon = "png/common/";
    public static string ToolsIcon = "Textures/Main/m_menu/";
    public static Texture2D CADtex = null;
    public static GameObject commonSlidePanel;
    private static Texture2D m_texture;
    public static Transform IsImportObj()
    {
        // Returns null when the UI canvas has no direct child named "m_import", since Find with a
        // plain name checks only direct children.
        return Singleton<UIManager>.Instance.GetUIcanvasTrans().Find("m_import");
    }
    public static void OnInputAllDestroy()
    {
        // Each field in InputCountList is destroyed and also dropped from InputList, so neither
        // list keeps it; Destroy takes effect at the end of the frame, and the list is cleared
        // after the loop rather than inside it so the indices stay valid.
        for (int i = 0; i < InputCountList.Count; i++)
        {
            UnityEngine.Object.Destroy(InputCountList[i].gameObject);
            InputList.Remove(InputCountList[i]);
        }
        InputCountList.Clear();
    }
   
    public enum ImageType
    {
        none,
        menu,
        common,
        brick,
        huxing,        
        CleanIcon,
        DefaultIcon,
        ToolsIcon
    }
    public static bool isSave()
    {
        // FindObjectOfType only finds active objects, so this is true only while a UISave
        // component sits on an active object.
        if (GameObject.FindObjectOfType<UISave>() == null)
            return false;
        return true;
    }

    private static void OnChildClicked(GameObject obj)
    {
        // Focuses the field so typing goes to it and makes its background opaque white;
        // OnChildExit sets that colour back to fully transparent.
        obj.GetComponent<InputField>().ActivateInputField();
        obj.GetComponent<Image>().color = new Color32(255, 255, 255,255);//Input框点击变白        
    }

    /// <summary>
    /// 发送请求头信息
    /// </summary>
    public static void SendHead(UnityWebRequest www)
    {
        // The timestamp is read once and used both in the "time" header and inside the signature,
        // so the two always match; reading the clock twice could let them differ across a second
        // boundary.
        string timestamp = GetTimeStamp(true).ToString();
        www.SetRequestHeader("time", timestamp);
        www.SetRequestHeader("appkey", IUrl._instance.appKey);
        // The signature is the MD5 hex of the timestamp, then the app secret, then the app key,
        // joined in that order with no separators; changing the order changes the hash.
        www.SetRequestHeader("sign", EncryptString(timestamp + IUrl._instance.appSecret + IUrl._instance.appKey));
    }

    /// <summary>
    /// 获取时间戳
    /// </summary>
    public static long GetTimeStamp(bool bflag = true)
    {
        // The result counts seconds (bflag true) or milliseconds since the Unix epoch;
        // Convert.ToInt64 rounds to the nearest whole value with halves going to the even one,
        // e.g. 2.5 gives 2 and 3.5 gives 4, rather than truncating.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        if (bflag)
        {
            return Convert.ToInt64(ts.TotalSeconds);
        }
        else
        {
            return Convert.ToInt64(ts.TotalMilliseconds);
        }
    }
    /// <summary>
    /// 加密字符串MD5
    /// </summary>
    public static string EncryptString(string str)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] get = Encoding.UTF8.GetBytes(str);
        byte[] result = md5.ComputeHash(get);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < result.Length; i++)
        {
            // Each byte becomes lower-case hex padded to two digits, e.g. 10 gives "a" and then
            // "0a", so the 16-byte hash always yields a 32-character string.
            sb.Append(Convert.ToString(result[i], 16).PadLeft(2, '0'));
        }
        return sb.ToString();

    }
    private static void OnChildExit(GameObject obj)
    {        
        obj.GetComponent<Image>().color = new Color32(0, 0, 0,0);
    }
    /// <summary>
    /// Unity打开文件选择窗口
    /// </summary>
    /// <returns></returns>
    public static string LoadFile()
    {
        OpenFileName openfilename = new OpenFileName();
        // structSize must hold the marshalled size of the struct, and the file and fileTitle
        // strings are buffers of 256 and 64 characters whose lengths are passed as maxFile and
        // maxFileTitle.
        openfilename.structSize = Marshal.SizeOf(openfilename);
        openfilename.filter = "Image Files(*.JPG;*.BMP;*.PNG)|*.JPG;*.BMP;*.PNG|All files (*.*)|*.*";
        openfilename.file = new string(new char[256]);
        openfilename.maxFile = openfilename.file.Length;
        openfilename.fileTitle = new string(new char[64]);
        openfilename.maxFileTitle = openfilename.fileTitle.Length;
        // The dialog starts in StreamingAssets, with forward slashes turned into backslashes to
        // form a Windows path.
        openfilename.initialDir = Application.streamingAssetsPath.Replace('/', '\\');//默认路径            
        openfilename.title = "保存项目";
        //窗口模式标志设置 OFN_EXPLORER | OFN_FILEMUSTEXIST | OFN_PATHMUSTEXIST | OFN_NOCHANGEDIR
        openfilename.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;
        // When the dialog call succeeds the chosen path is read back from the file buffer;
        // otherwise the method returns null.
        if (LocalDialog.GetSaveFileName(openfilename))
        {
            return openfilename.file;
        }
        return null;
    }


    /// <summary>
    /// Cleared each time LoadProgressbar runs.
    /// </summary>
    public static List<GameObject> objlist = new List<GameObject>();

    /// <summary>
    /// 家具新加载模型进度条
    /// </summary>
    public static GameObject LoadProgressbar(int id, string name, string m_layer = "0")
    {
        // An id of 0 returns null before anything is cleared or created.
        if (id == 0)
        {
            return null;
        }
        objlist.Clear();        
        
        // The prefab is created under the model parent from ShareFunction and kept in the static
        // obj field, which each call overwrites; it starts inactive, at a fixed large position on
        // all three axes, with scale 1 and the caller's name.
        obj = Singleton<UIManager>.Instance.AddPrefabs(ShareFunction.CreateModelParent(), "modelProgress", Vector3.one);
        ReceiveMessage.SetLayer(obj, m_layer);
        obj.SetActive(false);
        obj.transform.position = new Vector3(2.147484E+09f, 2.147484E+09f, 2.147484E+09f);
        obj.transform.localScale = Vector3.one;
        obj.name = name;
        return obj;
 
            
    }
    public static GameObject obj;
    /// <summary>
    /// 自动铺设Gird大小
    /// </summary>
    public static void GridToSizeData(Transform m_trans, int m_count)
    {
        GridLayoutGroup grid = m_trans.GetComponent<GridLayoutGroup>();
        RectTransform rect = m_trans.GetComponent<RectTransform>();
        float cellsizeX = grid.cellSize.x;
        float cellsizeY = grid.cellSize.y;
        float cellSpaceX = grid.spacing.x;
        float cellSpaceY = grid.spacing.y;
        // colum is how many cells fit across, kept as a fraction and not rounded; e.g. a width of
        // 500 with cell 100 and spacing 20 gives about 4.17.
        float colum = rect.sizeDelta.x / (cellsizeX + cellSpaceX);
        // With 10 items and 4 columns this gives row 2. A partly filled last row adds one more
        // row, so 3 rows. A count of 0 gives height 0.
        float row = Mathf.Floor(m_count / colum);
        // Because colum can be fractional, the remainder test uses float %: 10 items over 4.17
        // columns give a floor of 2 and a remainder of about 1.67, so 3 rows.
        if ((m_count % colum) != 0)
            row++;
        // The height is rows times cell height plus vertical spacing, so it includes one trailing
        // gap; e.g. 3 rows of 80 with spacing 10 give 270, while the width stays unchanged.
        float aa = row * (cellsizeY + cellSpaceY);
        m_trans.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.sizeDelta.x, aa);
    }

    /// <summary>
    /// 设置错误日志
    /// </summary>
    public static void SetErrorLog(string str)
    {
    }
    public static void SetLog(string str)
    {
        Debug.Log(str);
    }
    /// <summary>
    /// 设置是否绘制户型图提示
    /// </summary>
    public static bool SetHouseTips(bool m_ison = false)
    {
        bool m_flag = true;
        //判断是否有户型图(有)
        if (DrawHouseUnit.Instance.allEdges.Count == 0)
        {
            m_flag = false;
            if (m_ison)
            {
                SetTips(true, "<color='red'>请绘制一个闭合户型图</color>");
            }
        }
        return m_flag;
    }
    public static void SetDel(bool ison, Action OnDel = null, EnumList.IsDel m_type = EnumList.IsDel.none)
    {
        // The delete type is stored in EnumList.m_isDel on every call, also when closing, so later
        // readers see the last type passed.
        EnumList.m_isDel = m_type;
        if (ison)
        {
            // OnDel is wrapped with a null check, so a null callback makes the confirm action do
            // nothing.
            CommInter.OnOpenWindow(EnumList.PanelName.UIDel, new UIDelData(Vector3.zero, () => { OnDel?.Invoke(); }));
        }
        else
        {
            CommInter.OnCloseWindow(EnumList.PanelName.UIDel);
        }
    }
    /// <summary>
    /// 关闭属性面板
    /// </summary>
    public static void CloseAttr(EnumList.AttrNameType m_type)
    {
        // The regional setting panel is closed for every type; the three struct_ types also close
        // UIAttrParts, wallpaper also closes UIAttrWallpaper, and any other type closes nothing
        // more.
        CommInter.OnCloseWindow(EnumList.PanelName.UIRegionalSetting);
        if (m_type == EnumList.AttrNameType.struct_hengliang || m_type == EnumList.AttrNameType.struct_zhuzi || m_type == EnumList.AttrNameType.struct_ditai)
        {
            CommInter.OnCloseWindow(EnumList.PanelName.UIAttrParts);
        }
        else if (m_type == EnumList.AttrNameType.wallpaper)
        {
            CommInter.OnCloseWindow(EnumList.PanelName.UIAttrWallpaper);
        }       
    }
    /// <summary>
    /// 设置Tips提示
    /// </summary>
    /// <param name="ison"></param>
    /// <param name="m_str"></param>
    public static GameObject SetTips(bool ison, string m_str = "", bool m_flag = false)
    {
         
        // Two exact server messages are special-cased: the first is replaced by a shorter prompt,
        // and the second opens the UINull window and returns null without showing the tip panel.
        if (m_str == "不存在该token，请登录")
        {
            m_str = "请重新登录";
        }
        if (m_str == "暂无绑定分类的商品")
        {            
            CommInter.OnOpenWindow(EnumList.PanelName.UINull);
            return null;
        }
        
        // The tip is the "tipsPanel" child of the top canvas with its text in the "Instruction"
        // child; one object is reused for every tip, so a new call replaces the text of a tip
        // still showing.
        Transform parent = SetTopCanvas().Find("tipsPanel");
        GameObject m_obj = parent.gameObject;
        Text m_text = parent.Find("Instruction").GetComponent<Text>();
        m_text.text = m_str;
        m_obj.SetActive(ison);
        if (ison && !m_flag)
        {
            // When shown without m_flag, the text colour tweens to slate (120,133,161) over 0.8
            // seconds after a 0.3 second delay and the panel hides on completion, about 1.1
            // seconds in all; with m_flag true the tip stays until SetTips is called with ison
            // false.
            m_text.DOColor(new Color32(120, 133, 161, 255), 0.8f).SetDelay(0.3f).OnComplete(delegate
            {
                m_obj.SetActive(false);
            });
        }              
        return m_obj;
    }
    public static void SetEditorButton(bool ison,Action m_funClick =null)
    {
        GameObject m_imgObj = Singleton<UIManager>.Instance.GetTopCanvas().Find("EditorBtn").gameObject;
        Button m_btn = m_imgObj.GetComponent<Button>();        
        m_imgObj.SetActive(ison);
        if (ison)
        {
            // Old listeners are removed before the new one is added, so repeated calls keep a
            // single click handler; hiding the button leaves the last handler attached.
            m_btn.onClick.RemoveAllListeners();
            m_btn.onClick.AddListener(delegate {
                m_funClick();
            });
        }       
        
    }
    /// <summary>
    /// 获取产品工具栏
    /// </summary>
    public static Transform SetProductTool()
    {
        // Returns null when the UI canvas is missing; otherwise Find returns the object at that
        // path, or null if the path isn't there.
        if (SetCanvas())
        {            
            return SetCanvas().Find("UIComm/ProductTool");
        }
        return null;
    }
    /// <summary>
    /// 获取新产品工具栏菜单
    /// </summary>
    public static Transform SetProductToolNew()
    {
        if (SetCanvas())
            return SetCanvas().Find("UIYiGUI/menu");
        return null;
    }
    /// <summary>
    /// 设置PageItem翻页的委托类型
    /// </summary>
    /// <param name="id"></param>
    public delegate void OnJumpBtn(int id);
    public OnJumpBtn mFunc { get; private set; }
    /// <summary>
    /// 设置PageItem的值
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="currPage">当前页数</param>
    /// <param name="countPage">总页数</param>
    /// <param name="jumpBtn">翻页的委托</param>
    public static void SetPageData(GameObject obj, int currPage, int countPage, OnJumpBtn jumpBtn = null)
    {
        // Nothing happens when obj is null or has no PageItem; the pager's jump callback passes
        // the page id to jumpBtn only when one was given.
        if (obj != null)
        {
            PageItem m_itemPage = obj.GetComponent<PageItem>();
            if (m_itemPage)
                m_itemPage.Init(new PageItemData(currPage, countPage, (int id) =>
                {
                    if (jumpBtn != null)
                        jumpBtn(id);
                }));
        }
    }
    /// <summary>
    /// 翻页
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="m_count"></param>
    public static void SetPageCount(GameObject obj, int m_count)
    {
        if (obj)
        {
            PageItem m_itemPage = obj.GetComponent<PageItem>();
            if (m_itemPage)
                m_itemPage.PageDataCount(m_count);
        }
    }
    public static IEnumerator WaitTakeSequenceScreenShot(Texture2D tex)
    {
        // Apply uploads pending pixel changes, and the PNG bytes are built before the save dialog
        // opens.
        tex.Apply();

        var data = tex.EncodeToPNG();

        string path = SFB.StandaloneFileBrowser.SaveFilePanel("Save png File", "", "", "jpg");
        if (path.Length > 1)
            CommonUtils.SetTips(true, "导出成功");

        if (!string.IsNullOrEmpty(path))
        {
            File.WriteAllBytes(path, data);
        }
        // All the work runs in the coroutine's first step; the single yield only ends it a frame
        // later.
        yield return null;
    }

    /// <summary>
    /// 翻页
    /// </summary>
    /// <param name="itemPage"></param>
    /// <param name="m_count"></param>
    public static void SetPageItemCount(PageItem itemPage, int m_count)
    {
        if (itemPage)
            itemPage.PageDataCount(m_count);
    }
    /// <summary>
    /// 设置UISave界面
    /// </summary>
    /// <param name="edit"></param>
    /// <param name="build_upArea"></param>
    /// <param name="inArea"></param>
    /// <param name="m_shi"></param>
    /// <param name="m_ting"></param>
    /// <param name="m_wei"></param>
    /// <param name="m_chu"></param>
    public static void UISave(bool edit, string build_upArea = "", string inArea = "", string m_shi = "0", string m_ting = "0", string m_wei = "0", string m_chu = "0")
    {
        // The areas and room counts are written to PlaneUIMgr.PlaneInfo and also passed to the
        // UISave window, so both hold the same values; the regional panel is closed, the tool
        // cleared with null and the top CAD built before the window opens.
        PlaneUIMgr.PlaneInfo.text_build = build_upArea;
        PlaneUIMgr.PlaneInfo.text_taonei = inArea;
        PlaneUIMgr.PlaneInfo.shi = m_shi;
        PlaneUIMgr.PlaneInfo.ting = m_ting;
        PlaneUIMgr.PlaneInfo.wei = m_wei;
        PlaneUIMgr.PlaneInfo.chu = m_chu;
        CommInter.OnCloseWindow(EnumList.PanelName.UIRegionalSetting);
        OperateTool.UpdateTool(null);
        OrderMgr.CreatTopCAD();
        CommInter.OnOpenWindow(EnumList.PanelName.UISave, new UISaveData(build_upArea, inArea, m_shi, m_ting, m_wei, m_chu, edit));
    }
    /// <summary>
    /// 刷新Toggle的状态
    /// </summary>
    /// <param name="toggle"></param>
    public static void SetTagTogg(Toggle toggle)
    {
        // The toggle needs "bg" and "Label" children; when on, bg shows and the label turns white,
        // and when off, bg hides and the label turns dark grey (39,39,40).
        GameObject m_toggle = toggle.transform.Find("bg").gameObject;
        Text m_text = toggle.transform.Find("Label").GetComponent<Text>();
        m_toggle.SetActive(toggle.isOn);
        SetText(m_text, toggle.isOn);
    }
    /// <summary>
    /// Text文本颜色是否开启状态
    /// </summary>
    public static void SetText(Text text, bool mFlag)
    {
        if (mFlag)
        {
            text.color = Color.white;
        }
        else
        {
            text.color = new Color32(39, 39, 40, 255);
        }
    }

    /// <summary>
    /// 刷新UI位置
    /// </summary>
    /// <param name="m_trans">需要刷新的父物体</param>
    public static void SortUI(Transform m_trans, int hegihtY = 0)
    {
        float heigh = 0;
        if (m_trans.childCount == 0)
        {
            return;
        }
        // The first child is never moved and is used even when inactive; its y minus its height
        // minus the gap is where the next active child goes.
        Transform m_1t = m_trans.GetChild(0);
        heigh = m_1t.localPosition.y - m_1t.GetComponent<RectTransform>().rect.height - hegihtY;

        // Active children stack downward at x 0 and inactive ones take no space; e.g. a first
        // child at y 0 with height 50 and a gap of 10 puts the next at -60, and if that one is 40
        // high the one after goes to -110.
        for (int i = 1; i < m_trans.childCount; i++)
        {
            Transform m_child = m_trans.GetChild(i);
            if (m_child.gameObject.activeSelf)
            {
                m_child.localPosition = new Vector3(0, heigh, 0);
                heigh -= m_child.GetComponent<RectTransform>().rect.height + hegihtY;
            }
        }
        lastCount = m_trans.childCount;
    }
    static int lastCount;
    /// <summary>
    /// 设置SizeData大小
    /// </summary>
    public static void SizeDataUI(Transform m_trans)
    {
        RectTransform m_parent = m_trans.GetComponent<RectTransform>();
        float heigh = 0;
        if (m_trans.childCount == 0)
        {
            return;
        }
        // The sum of the active children's heights is added to the parent's current height rather
        // than replacing it; e.g. height 100 with active children of 30 and 40 becomes 170, and a
        // second call gives 240.
        heigh = m_parent.sizeDelta.y;
        for (int i = 0; i < m_trans.childCount; i++)
        {
            Transform m_child = m_trans.GetChild(i);
            if (m_child.gameObject.activeSelf)
            {
                heigh += m_child.GetComponent<RectTransform>().rect.height;
            }
        }
        m_parent.sizeDelta = new Vector2(m_parent.sizeDelta.x, heigh);
    }
    /// <summary>
    ///设置带文本的点击UI 
    /// </summary>
    /// <param name="m_parent">点击点的父物体</param>
    /// <param name="m_Obj">是否设置当前主物体</param>
    public static void SetTextColor(Transform m_parent, GameObject m_Obj = null)
    {
        // Every child must carry a Text; the child whose name equals m_Obj's name turns blue and
        // the rest gray, with no m_Obj all turn gray, and several children sharing that name all
        // turn blue.
        for (int i = 0; i < m_parent.childCount; i++)
        {
            Transform m_t = m_parent.GetChild(i);
            Text m_text = m_t.gameObject.GetComponent<Text>();
            //有值进来        
            if (m_Obj != null)
            {
                //筛选物体是否是当前物体(相同)
                if (m_t.name == m_Obj.name)
                {
                    m_text.color = Color.blue;
                }
                else
                {
                    m_text.color = Color.gray;
                }
            }
            else
            {
                m_text.color = Color.gray;
            }
        }
    }

    public enum SetColorType
    {
        none,           //无
        SetWhite_Black,    //白->黑
        SetBlue_Black,     //蓝->黑
        SetBlue_White,     //蓝->白
        SetYellow_RoyalBlue,    //黄色->蓝
        SetRoyalBlue_Black,    //蓝-黑色(未赋值)
        SetBlue_Plain,    //蓝->浅灰
    }    
    /// <summary>
    /// 关于UI颜色
    /// </summary>    
    public static Color GetColor(bool mFlag, SetColorType type)
    {
        // White is the fallback, so none, SetRoyalBlue_Black and any type without a branch for the
        // given flag give white; on return the Color32 becomes a Color by dividing each byte by
        // 255.
        Color32 m_color32 = Color.white;
        if (mFlag)
        {
            if (type == SetColorType.SetWhite_Black)
            {
                m_color32 = Color.white;
            }
            else if (type == SetColorType.SetBlue_Black || type == SetColorType.SetBlue_White || type == SetColorType.SetBlue_Plain)
            {
                m_color32 = new Color32(120, 133, 161, 255);
            }
            else if (type == SetColorType.SetYellow_RoyalBlue)
            {
                m_color32 = new Color32(252, 195, 0, 255);
            }            
        }
        else if (!mFlag)
        {
            // Off state: dark grey (50,50,50) for the two _Black types, blue (71,139,255) for
            // SetYellow_RoyalBlue, white for SetBlue_White and light grey (245,245,245) for
            // SetBlue_Plain.
            if (type == SetColorType.SetWhite_Black || type == SetColorType.SetBlue_Black)
            {
                m_color32 = new Color32(50, 50, 50, 255);
            }
            else if (type == SetColorType.SetYellow_RoyalBlue)
            {
                m_color32 = new Color32(71, 139, 255, 255);
            }
            else if (type == SetColorType.SetBlue_White)
            {
                m_color32 = new Color32(255, 255, 255, 255);
            }
            else if (type == SetColorType.SetBlue_Plain)     //家装判组灰色
            {
                m_color32 = new Color32(245, 245, 245, 255);
            }
        }
        return m_color32;

    }
    public static Color32 GetColor()
    {
        // The same slate colour that GetColor uses for the on state of the blue types.
        return new Color32(120, 133, 161, 255);

    }
    public static string GetString(string _strname, bool mFlag = true)
    {
        string m_str = "";
        if (mFlag)
        {
            // Wraps the text in a rich-text colour tag with one leading space inside it; e.g. "A"
            // gives "<color=#ffffff> A</color>", and with mFlag false the colour is #202020.
            m_str = "<color=#ffffff> " + _strname + "</color>";
        }
        else
        {
            m_str = "<color=#202020> " + _strname + "</color>";
        }
        return m_str;
    }



    /// <summary>
    /// 设置img下的图片
    /// </summary>
    public static void LoadSprite(Image img, ImageType type, string _name)
    {
        // The path is PicPath's folder for the type plus the name; when Resources.Load finds
        // nothing, or the asset is not a Sprite, the image gets a null sprite, and LoadTexture
        // returns null in the same cases.
        img.sprite = Resources.Load(PicPath(type) + _name, typeof(Sprite)) as Sprite;
    }
    public static Texture LoadTexture(ImageType type, string _name)
    {        
        return Resources.Load(PicPath(type) + _name, typeof(Texture)) as Texture;
    }
    /// <summary>
    /// 设置路径下的名称
    /// </summary>
    public static string SetPicName(string _name, ImageType type)
    {
        return PicPath(type) + _name;
    }
    /// <summary>
    /// 图片路径设置
    /// </summary>
    public static string PicPath(ImageType type)
    {
        // ImageType.none, and any value without a branch, gives an empty prefix, so the name is
        // then looked up at the Resources root.
        string m_str = "";
        if (type == ImageType.menu)
        {
            m_str = menuPic;
        }
        else if (type == ImageType.common)
        {
            m_str = commonPic;
        }
        else if (type == ImageType.brick)
        {
            m_str = brickPic;
        }
        else if (type == ImageType.huxing)
        {
            m_str = huxingPic; 
        }
        else if (type == ImageType.CleanIcon)
        {
            m_str = cleanIcon;
        }
        else if (type == ImageType.DefaultIcon)
        {
            m_str = defaultIcon;
        }
        else if (type == ImageType.ToolsIcon)
        {
            m_str = ToolsIcon;
        }
        return m_str;
    }
    /// <summary>
    /// 获取Canvas
    /// </summary>
    /// <returns></returns>
    public static Transform SetCanvas()
    {        
        return Singleton<UIManager>.Instance.GetUIcanvasTrans();
    }
    /// <summary>
    /// 获取Canvas
    /// </summary>
    /// <returns></returns>
    public static Transform SetTopCanvas()
    {
        return Singleton<UIManager>.Instance.GetTopCanvas();
    }
    public static void SetTips_Data(string str)
    {
    }

    /// <summary>
    /// 根据属性类型转名称
    /// </summary>
    /// <returns></returns>
    public static string ByAttrTypeToName(EnumList.AttrNameType m_type)
    {
        // Only the three struct_ types and wallpaper have names; any other type returns an empty
        // string.
        string m_str = "";
        if (m_type == EnumList.AttrNameType.struct_hengliang)
        {
            m_str = "横梁";
        }
        else if (m_type == EnumList.AttrNameType.struct_zhuzi)
        {
            m_str = "柱子";
        }
        else if (m_type == EnumList.AttrNameType.struct_ditai)
        {
            m_str = "地台";
        }
        else if (m_type == EnumList.AttrNameType.wallpaper)
        {
            m_str = "墙纸";
        }
        return m_str;
    }

    /// <summary>
    /// 获取UI摄像机
    /// </summary>
    /// <returns></returns>
    public static Camera GetUICamera()
    {
        return Singleton<UIManager>.Instance.GetUICamera();
    }
    /// <summary>
    /// 商品详情添加商品收藏
    /// </summary>
    /// <returns></returns>
    public static IEnumerator OnAddCollection(string url)
    {
        // The GET carries the signed headers from SendHead; the "show" field of the JSON reply is
        // shown as a tip only when the request ends with no error.
        UnityWebRequest www = UnityWebRequest.Get(url);
        SendHead(www);
        yield return www.SendWebRequest();
        if (www.isDone)
        {
            if (www.error == null)
            {
                LitJson.JsonData ret = LitJson.JsonMapper.ToObject(www.downloadHandler.text);                
                www.Dispose();
                LitJson.JsonData m_showT = ret["show"];
                CommonUtils.SetTips(true, m_showT.ToString());
            }
        }
        SystemEvt.StopCorouttineAction(OnAddCollection(url));
    }
    /// <summary>
    /// 添加商品点击记录
    /// </summary>
    public static IEnumerator OnAddJilu(string url)
    {
        // Sends the record request with signed headers; the reply body is never read.
        UnityWebRequest www = UnityWebRequest.Get(url);
        SendHead(www);
        yield return www.SendWebRequest();
        if (www.isDone)
        {
            if (www.error == null)
            {
                www.Dispose();
            }
        }
        SystemEvt.StopCorouttineAction(OnAddJilu(url));
    }

    /// <summary>
    /// 生产预制体
    /// </summary>
    public static GameObject InitObj(GameObject m_parent, Vector2 m_sizeData, bool m_Editor = false)
    {
        // With m_Editor true, the given parent object itself is resized and returned instead of a
        // new "leftWrapContentBtn" prefab made under it.
        GameObject m_obj;
        if (m_Editor)
        {
            m_obj = m_parent;
        }
        else
        {
            m_obj = Singleton<UIManager>.Instance.AddPrefabs(m_parent.transform, "leftWrapContentBtn", Vector3.one);
        }
        m_obj.GetComponent<RectTransform>().sizeDelta = m_sizeData;
        // The "frame" child is 2 smaller in each dimension, e.g. 120×80 gives 118×78; the result
        // is deactivated so it can serve as a hidden template.
        Vector2 m_fSData = new Vector2(m_sizeData.x - 2, m_sizeData.y - 2);
        m_obj.transform.Find("frame").GetComponent<RectTransform>().sizeDelta = m_fSData;
        m_obj.SetActive(false);
        return m_obj;
    }

    /// <summary>
    /// 是否关闭GameObject Pnl--Pnl中的gameObject---清单的物件sprite
    /// </summary>
    public static void ClosePnl(GameObject m_obj)
    {
        GameObject m_pnl = null;
        // Looks for an object named "Pnl" only at the parent and then the grandparent; the first
        // match is hidden, and when neither has that name nothing changes.
        GameObject m_bg = m_obj.transform.parent.gameObject;
        if (m_bg.name != "Pnl")
        {
            m_bg = m_bg.transform.parent.gameObject;
            if (m_bg.name == "Pnl")
            {
                m_pnl = m_bg;
            }
        }
        else
        {
            m_pnl = m_bg;
        }
        if (m_pnl)
        {
            m_pnl.SetActive(false);
        }
    }

    /// <summary>
    /// 放置位置名称
    /// </summary>
    public static string ISPutPo(int m_id)
    {
        string m_str = "";
        if (m_id == 0)
        {
            m_str = "地面上";
        }
        else if (m_id == 1)
        {
            m_str = "物体上";
        }
        return m_str;
    }

    /// <summary>
    /// 自动铺设Height
    /// </summary>
    public static void SetHeight(GameObject _parent)
    {
        // column is the grid's constraintCount and must be above zero, since the integer division
        // throws on 0; rows round up, e.g. 7 children in 3 columns with cell 100 and spacing 10
        // give 3 rows and height 330, and the width is fixed at 280.
        Vector2 _parentSize = _parent.GetComponent<GridLayoutGroup>().cellSize;
        Vector2 _parnetSpeace = _parent.GetComponent<GridLayoutGroup>().spacing;
        int column = _parent.GetComponent<GridLayoutGroup>().constraintCount;
        int childCount = _parent.transform.childCount;
        if ((childCount % column) == 0)
        {
            _parent.GetComponent<RectTransform>().sizeDelta =
            new Vector2(280, (childCount / column) * (_parentSize.y + _parnetSpeace.y));
        }
        else
        {
            _parent.GetComponent<RectTransform>().sizeDelta =
                  new Vector2(280, ((childCount / column) + 1) * (_parentSize.y + _parnetSpeace.y));
        }
        // The grid's grandparent gets the same size and the object one level above that is
        // restacked by the GameObject overload of SortUI, so the grid needs at least three
        // ancestors.
        _parent.transform.parent.parent.GetComponent<RectTransform>().sizeDelta = _parent.GetComponent<RectTransform>().sizeDelta;
        SortUI(_parent.transform.parent.parent.parent.gameObject, true);
    }
    /// <summary>
    /// 根据SizeData大小来重新排列
    /// </summary>
    public static void SortUI(GameObject obj, bool m_isParent = true)
    {
        float _sizeHeightCache = 0;
        // All children, active or not, stack from y 0 downward with a 5 unit gap, keeping x and z,
        // and obj takes width 0 and the running height; e.g. heights 100 and 50 go to 0 and -105,
        // giving a total of 160.
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            Vector3 pos = obj.transform.GetChild(i).localPosition;
            Vector2 size = obj.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta;
            obj.transform.GetChild(i).localPosition = new Vector3(pos.x, _sizeHeightCache, pos.z);
            _sizeHeightCache = _sizeHeightCache - size.y - 5;
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, -_sizeHeightCache);
        }
        // The grandparent's height becomes the total plus 5, e.g. 165, but only while the total
        // stays under 500.
        if (m_isParent && Mathf.Abs(_sizeHeightCache) < 500)           //设置父物体
        {
            RectTransform parentRect = obj.transform.parent.parent.GetComponent<RectTransform>();
            parentRect.sizeDelta = new Vector2(parentRect.sizeDelta.x, -_sizeHeightCache + 5);
        }
    }

    /// <summary>
    /// UI切换(显示隐藏面板)
    /// </summary>
    public static void SmallPanelState(string m_name, bool m_flag = false)
    {
        // The UI canvas is searched first, and the top canvas only when nothing is found there; a
        // name found in neither is ignored.
        Transform m_trans = SetCanvas().Find(m_name);
        if (m_trans != null)
        {
            m_trans.gameObject.SetActive(m_flag);
        }
        else
        {
            Transform m_top = SetTopCanvas().Find(m_name);
            if (m_top != null)
            {
                m_top.gameObject.SetActive(m_flag);
            }
        }
    }

    /// <summary>
    /// UI设置
    /// </summary>
    public static void m_textColor(string m_name, Button[] m_btn, SetColorType m_type = SetColorType.SetBlue_Black)
    {
        for (int i = 0; i < m_btn.Length; i++)
        {
            // Each button needs an "isOn" child; only the button whose name equals m_name shows
            // it, and all others hide it.
            GameObject m_obj = m_btn[i].transform.Find("isOn").gameObject;
            if (m_name == m_btn[i].name)
            {
                m_obj.SetActive(true);
                CommonUtils.GetColor(true, m_type);
            }
            else
            {
                m_obj.SetActive(false);
                CommonUtils.GetColor(false, m_type);
            }
        }
    }
    public static Texture2D ConvertPictures(Texture2D tex)
    {
        return tex;
    }
    /// <summary>
    /// 刷新下拉菜单列表
    /// </summary>
    public static void UpdateDropDownItem(Dropdown dropDownItem, List<string> showNames, int m_value)
    {
        // The options are rebuilt from showNames, and the caption is set straight from
        // showNames[m_value], which must be a valid index; the dropdown's value is left unchanged.
        dropDownItem.options.Clear();
        for (int i = 0; i < showNames.Count; i++)
        {
            Dropdown.OptionData tempData = new Dropdown.OptionData();
            tempData.text = showNames[i];
            dropDownItem.options.Add(tempData);
        }
        dropDownItem.captionText.text = showNames[m_value];
    }

    /// <summary>
    /// 设置本地化Key
    /// </summary>
    public static void OnLangua(GameObject m_obj, string m_key)
    {
        // The key goes on the existing LocalizationLab, or on a new one added when the object has
        // none.
        LocalizationLab m_local = m_obj.GetComponent<LocalizationLab>();
        if (m_local)
        {
            m_local.key = m_key;
        }
        else
        {
            m_local = m_obj.AddComponent<LocalizationLab>();
            m_local.key = m_key;
        }
    }
    public static List<InputField> InputList = new List<InputField>();
    /// <summary>
    /// Holds the fields that OnInputAllDestroy destroys; each is also removed from InputList there.
    /// </summary>
    public static List<InputField> InputCountList = new List<InputField>();
    public static Color32 m_normalColor = new Color32(242, 242, 242, 255);
    public static Color32 m_tihuanColor = new Color32(221, 221, 221, 255);
    /// <summary>
    /// 设置相机背景颜色
    /// </summary>
    public static void GetMainCameraColor(EnumList.IsCameraColor m_type)
    {        
        Camera m_cam = Camera.main;
        // Only IsCameraColor.tihuan uses the darker grey (221); every other value uses the lighter
        // grey (242).
        if (m_type == EnumList.IsCameraColor.tihuan)
        {
            m_cam.backgroundColor = m_tihuanColor;
        }
        else
        {
            m_cam.backgroundColor = m_normalColor;
        }
    }
}
