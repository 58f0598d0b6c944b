/*
 * Lays patterned tile textures on a house's walls, floors and ceilings in the hard-decoration
 * mode, edits them, and saves or restores them with an order. A pattern is chosen in two steps:
 * OnItemClick turns the pattern type into fixed ids, looks each one up on the server and asks
 * DownAssetController to load the goods, and OnTexItemClick gathers each arriving or dragged
 * texture into the shared static Ids and textures lists. A left click then goes through
 * _LeftMouseButtonDown to ClickOnObj, which packs those lists and texType into a MatInfoEx, hands
 * it to MatsUtil and records an undo command. CreareTileTex turns a MatInfoEx into one texture by
 * calling the FloorTiledMgr generator for its pattern. SaveMatInfo writes every MatsUtil entry
 * into OrderMgr.upload, and RestoreMat reads those entries back and reloads their goods onto the
 * named objects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenrovik.EditPloy;
using Alchemy;
using DG.Tweening;
using LitJson;
using ShaderType = BRAMENIA.ShaderType;

/// <summary>
/// Every member is static, so all state is shared by the whole scene and lasts across surfaces and
/// clicks until one of these methods resets it.
/// </summary>
public class HouseDeco : MonoBehaviour {
    /// <summary>
    /// Passed by ref to every FloorTiledMgr generator, so a generator can assign it and the next
    /// pattern built sees that image.
    /// </summary>
    private static Texture2D noBorderImage;
    #region LeftButton
    public static bool selecFlag = false;//判断鼠标是否选中物体了
    /// <summary>
    /// OnItemClick sets it to true, and CreateYingZhuangUI sets it back to false whenever a surface
    /// is clicked while no texture is being laid.
    /// </summary>
    public static bool flag = false;
    /// <summary>
    /// OnItemClick sets this to ProgramTex when a pattern is picked from the list.
    /// </summary>
    public static EnumList.LMClickType clickType = EnumList.LMClickType.None;
    /// <summary>
    /// Server ids collected by _LoadGood, one per request that succeeds, in the order the requests
    /// are sent; the list is emptied at the start of each load.
    /// </summary>
    private static List<string> IdsStr = new List<string>();
    /// <summary>
    /// Textures waiting to be laid by the next click: OnTexItemClick appends to it, ClickOnObj
    /// copies it, and _LeftMouseButtonDown empties it after a ray hits a surface.
    /// </summary>
    private static List<Texture> textures = new List<Texture>();
    /// <summary>
    /// Goods ids for the textures in the list above; ClickOnObj stores a copy of them as the
    /// surface's mainTexIds.
    /// </summary>
    private static List<string> Ids = new List<string>();
    //只有一个贴图不需要物体随机贴
    public static Texture tmpTex = null;

    /// <summary>
    /// Pattern type for the next click. Both OnItemClick and OnTexItemClick overwrite it, so the
    /// type from the most recent event wins.
    /// </summary>
    private static EnumList.ProgramMapType texType = EnumList.ProgramMapType.ZhiPu;

    /// <summary>
    /// Tile size given to each new MatInfoEx by ClickOnObj; x goes to height and y to width, and
    /// both are 0.6.
    /// </summary>
    private static Vector2 size = new Vector2(0.6f, 0.6f);

    public static bool aterialReplace = false;
    /// <summary>
    /// 鼠标选中后按计划排布贴图
    /// </summary>
    /// <param name="arg"></param>
    public static IEnumerator OnItemClick(MessageDef.OnProgrammeType arg)
    {
        // The mode flags are set on the coroutine's first step, before any request is sent, so
        // they are in effect while the ids are still loading.
        clickType = EnumList.LMClickType.ProgramTex;
        flag = true;
        selecFlag = true;
        texType = arg.arg_type;
        // Waits for every request in turn. Failed lookups add nothing, so Ids can end up shorter
        // than the array GetIDs returned.
        yield return _LoadGood(GetIDs(texType));
        Ids = new List<string>(IdsStr);
        // Emptied so that OnTexItemClick counts the textures that arrive for these ids against Ids
        // from zero.
        textures.Clear();
        foreach (string id in Ids)
        {
            //贴图id获取贴图，获取后传入贴图按计划排布
            DownAssetController.Instance.LoadGood(id, true, null, null, texType);
        }
        // Set only after all requests have finished, because the loop above yields to the web
        // requests first.
        tmpTex = arg.arg_texrure;
    }

    public static void Initialize()
    {
        // Only switches when another mode is active, so calling this again while already in
        // YingZhuang does not restart the editor.
        if (EnumList.payProject != EnumList.PayProjec.YingZhuang)
        {
            EnumList.payProject = EnumList.PayProjec.YingZhuang;
            Debug.Log("初始化");
            UModelerEditor.Instance.Start();
        }
    }
    /// <summary>
    /// Leaving hard decoration ends the current modelling tool, so the plan's clicks and drags no
    /// longer go to it.
    /// </summary>
    public static void UnInitialize()
    {
        UModelerEditor.Instance.UnInitial();
    }
    //根据类型获取接口id
    static string[] GetIDs(EnumList.ProgramMapType type)
    {

        // Several pattern types share the same id list. Any type without its own case falls
        // through to the default list of seven ids, including types that CreareTileTex knows how
        // to draw. For example, JianGePu yields two ids, so _LoadGood sends two requests.
        switch (type)
        {
            case EnumList.ProgramMapType.ZhiPu: return new string[1] { "4754" };
            case EnumList.ProgramMapType.JianGePu: return new string[2] { "4253", "4257" };
            case EnumList.ProgramMapType.SanLiuJiuPu: return new string[1] { "4253" };
            case EnumList.ProgramMapType.FengChePu: return new string[2] { "4763", "4764" };
            case EnumList.ProgramMapType.SanJiaoPu: return new string[2] { "4253", "4257" };
            case EnumList.ProgramMapType.SanJiaoPu_2: return new string[2] { "4253", "4257" };
            case EnumList.ProgramMapType.JiaoCuoPu: return new string[2] { "4253", "4257" };
            case EnumList.ProgramMapType.XuanFengPu: return new string[1] { "4429" };
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan: return new string[2] { "4663", "4662" };
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_201: return new string[3] { "4264", "4297", "4293" };
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_202: return new string[3] { "4267", "4297", "4293" };
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_301: return new string[3] { "4270", "4297", "4293" };
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_302: return new string[3] { "4273", "4297", "4293" };
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_303: return new string[3] { "4276", "4297", "4293" };
            case EnumList.ProgramMapType.LiTiPu: return new string[3] { "4276", "4297", "4293" };
            case EnumList.ProgramMapType.SanWeiYiTi: return new string[3] { "4276", "4297", "4293" };
            case EnumList.ProgramMapType.GongZiPu: return new string[1] { "4763" };
            case EnumList.ProgramMapType.CuoWeiPu: return new string[2] { "4380", "4381" };
            case EnumList.ProgramMapType.BianZhiPu: return new string[2] { "4253", "4257" };
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_304: return new string[2] { "4253", "4257" };
            case EnumList.ProgramMapType.XingGuangCuiCan: return new string[2] { "4253", "4257" };
            case EnumList.ProgramMapType.FengChePu_2: return new string[2] { "4253", "4257" };
            case EnumList.ProgramMapType.BoDao_WuJiaoZhuan: return new string[1] { "5668" };
            default: return new string[7] { "4276", "4297", "4293", "4253", "4257", "4267", "4662" };
        }
    }
    /// <summary>
    /// 获取货品
    /// </summary>
    /// <param name="strings"></param>
    /// <returns></returns>
    static IEnumerator _LoadGood(string[] strings)
    {
        // Cleared first so that ids from an earlier pattern never mix with the ones for this
        // pattern.
        IdsStr.Clear();
        foreach (string id in strings)
        {
            // Parsing before use means a non-numeric id throws FormatException here instead of
            // producing a bad URL; every id GetIDs returns is numeric.
            int number = int.Parse(id);
            // The request URL is the getguid base from IUrl with the number appended;
            // CommonUtils.SendHead adds the headers before the request is sent.
            UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(IUrl._instance.getguid + number);
            CommonUtils.SendHead(www);
            // Requests run one after another, not in parallel, which keeps IdsStr in the same
            // order as the input ids.
            yield return www.SendWebRequest();
            // On a network error the request is aborted and no id is added; the loop goes on with
            // the next id.
            if (www.error != null)
            {
                www.Abort();
            }
            else
            {
                if (www.isDone)
                {
                    Debug.Log(www.downloadHandler.text);
                    JsonData Data = JsonMapper.ToObject(www.downloadHandler.text);
                    // An HTTP success is not enough: the JSON body must carry code "200" as well,
                    // and only then is its data.id string kept.
                    if (Data["code"].ToString() == "200")
                    {
                        string name = Data["data"]["id"].ToString();
                        IdsStr.Add(name);
                    }
                    www.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Builds the texture for a MatInfoEx's pattern type. Each case first cuts info.texs down to
    /// the number of textures that pattern uses, which changes the caller's object as well. It then
    /// passes those textures, cast to Texture2D, to the matching FloorTiledMgr generator, together
    /// with the target object, the shared noBorderImage and the grout width truncated to an int, so
    /// 2.7 becomes 2. The caller must supply at least as many textures as the pattern needs: too
    /// few throws ArgumentOutOfRangeException, and a texture that is not a Texture2D throws
    /// InvalidCastException.
    /// </summary>
    public static Texture CreareTileTex(MatInfoEx info)
    {
        switch (info.matUVInfo.programMapType)
        {
            // This type has no generator: the list keeps only its first texture, and that texture
            // is returned as it is.
            case EnumList.ProgramMapType.WuFengZhiPu:
                info.texs = new List<Texture>() { info.texs[0] };
                return info.texs[0];
            case EnumList.ProgramMapType.JiaoCuoPu:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.JiaoCuoPu((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage,
                    (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.SanJiaoPu:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.SanJiaoPu((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage,
                    (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.SanLiuJiuPu:
                info.texs = new List<Texture>() { info.texs[0] };
                return FloorTiledMgr.SanLiuJiuPu((Texture2D)info.texs[0], info.obj, ref noBorderImage,
                    (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.SanJiaoPu_2:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.SanJiaoPu_2((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage,
                    (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.JianGePu:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.JianGePu((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage,
                    (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.ZhiPu:
                info.texs = new List<Texture>() { info.texs[0] };
                return FloorTiledMgr.ZhiPu((Texture2D)info.texs[0], info.obj, ref noBorderImage,
                   (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.FengChePu:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.FengChePu((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage,
                   (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.XuanFengPu:
                info.texs = new List<Texture>() { info.texs[0] };
                return FloorTiledMgr.XuanFengPu((Texture2D)info.texs[0], info.obj, ref noBorderImage,
                   (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.DaZhuanQianXiaoZhuan((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage,
                 (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_201:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.DaZhuanQianXiaoZhuan_201((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage,
                 (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_202:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.DaZhuanQianXiaoZhuan_202((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage,
                 (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_301:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.DaZhuanQianXiaoZhuan_301((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage,
                 (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_302:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.DaZhuanQianXiaoZhuan_302((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage,
                 (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_303:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.DaZhuanQianXiaoZhuan_303((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage,
                 (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.GongZiPu:
                info.texs = new List<Texture>() { info.texs[0] };
                return FloorTiledMgr.GongZiPu((Texture2D)info.texs[0], info.obj, ref noBorderImage,
                   (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.CuoWeiPu:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.CuoWeiPu((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage,
                 (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.BianZhiPu:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.BianZhiPu((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage,
                    (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.LiTiPu:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.LiTiPu((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage,
                    (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.SanWeiYiTi:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.SanWeiYiTi((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage,
                    (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.DaZhuanQianXiaoZhuan_304:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.DaZhuanQianXiaoZhuan_304((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage,
                (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.XingGuangCuiCan:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.XingGuangCuiCan((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage,
                (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.FengChePu_2:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.FengChePu_2((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage,
                  (int)info.matUVInfo.lineWidth);
            // From here on, several cases call generators whose names differ from the enum member
            // names; the mapping given in each case is the one used.
            case EnumList.ProgramMapType.pxcw_2_1:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.PingXingCuoWei21((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.jingzipu_2_1:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.JingZiPu21((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.jjxy:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.JinJinXiangYi((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.LiuJiaoPu:
                info.texs = new List<Texture>() { info.texs[0] };
                return FloorTiledMgr.LiuBianPu((Texture2D)info.texs[0], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.pingxingpu_1_1:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.PingXingPu1((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.tizipu_3:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.TiZiPu3((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.PingXingPu41111:
                // This pattern uses four textures, so info.texs must hold at least four entries.
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2], info.texs[3] };
                return FloorTiledMgr.PingXingPu41111((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], (Texture2D)info.texs[3], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.JiaoCuoPu282:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.JiaoCuoPu282((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.JiaoCuoPu3222:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.JiaoCuoPu3222((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.yugupin:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.YuGuPin((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.fengchepu_3_1:
                // Five textures are kept and passed, in list order.
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2], info.texs[3], info.texs[4] };
                return FloorTiledMgr.FengChePu31((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], (Texture2D)info.texs[3], (Texture2D)info.texs[4], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.fengchepu_3_2:
                // Seven textures are kept and passed, in list order; with fewer than seven this
                // throws before the generator runs.
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2], info.texs[3], info.texs[4], info.texs[5], info.texs[6] };
                return FloorTiledMgr.FengChePu32((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], (Texture2D)info.texs[3], (Texture2D)info.texs[4], (Texture2D)info.texs[5], (Texture2D)info.texs[6], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.fengchepu_3:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.FengChePu3((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.fengchepu_4:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.FengChePu4((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.fengchepu_7:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.FengChePu7((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.fengchepu_8:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2], info.texs[3] };
                return FloorTiledMgr.FengChePu8((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], (Texture2D)info.texs[3], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.MoFang211:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.MoFangPu211((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.MoFang241:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.MoFangPu241((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.MoFang246:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.MoFangPu246((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.MoFang253:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.MoFangPu253((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.MoFang3184:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.MoFangPu3184((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.MoFang38122:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.MoFangPu38122((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.MoFang3984:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.MoFangPu3984((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.spgzp_1:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.ShuangPinGongZi1((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.spgzp_2:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.ShuangPinGongZi2((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.hsp_1:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.HengShuPin1((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.tizipu_2:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.TiZiPu2((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.TiZiPu4:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.TiZiPu4((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.TiZiPu5:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.TiZiPu5((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.TiZiPu7:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.TiZiPu7((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.TiZiPu8:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2], info.texs[3] };
                return FloorTiledMgr.TiZiPu8((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], (Texture2D)info.texs[3], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.JiaoCuoPu211:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.JiaoCuoPu211((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.JiaoCuoPu222:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.JiaoCuoPu222((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.JiaoCuoPu242:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.JiaoCuoPu242((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.JiaoCuoPu281:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.JiaoCuoPu281((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.jinzipu:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.JingZiPu31((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.hsp_2:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2], info.texs[3] };
                return FloorTiledMgr.HengShuPu25((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], (Texture2D)info.texs[3], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.hsp_3:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.HengShuPu32((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.hsp_4:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.HengShuPu43((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.SanWeiYiTi_2:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.SanWeiYiTi2((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.pingxingpu_7_1:
                // Also takes seven textures, like fengchepu_3_2, and passes them in list order.
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2], info.texs[3], info.texs[4], info.texs[5], info.texs[6] };
                return FloorTiledMgr.PingXing71((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], (Texture2D)info.texs[3], (Texture2D)info.texs[4], (Texture2D)info.texs[5], (Texture2D)info.texs[6], info.obj, ref noBorderImage
                    , (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.SanJiaoXingPuFa3:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.SanJiaoXingPuFa3((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.FengChePuQianXiaoZhuan304:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.FengCheQianXiaoZhuan3448((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.tizipu_shuang:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.TiZiPuShuang((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.PingXingPu223:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.PingXingPu223((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.PingXingPu3511:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.PingXingPu3511((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.PingXingPu221:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1] };
                return FloorTiledMgr.PingXingPu221((Texture2D)info.texs[0], (Texture2D)info.texs[1], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.DaZhuanQianXiaoSanJiaoZhuan:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.DaZhuanQianXiaoSanJiaoZhuan((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.XingGuangCuiCan_2:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2] };
                return FloorTiledMgr.XingGuangCuiCan2((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.MoFang_JuXing_1:
                // Four textures for the first rectangular variant; the second variant below uses
                // three.
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2],info.texs[3] };
                return FloorTiledMgr.MoFangJuXing1((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2],(Texture2D)info.texs[3], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            case EnumList.ProgramMapType.MoFang_JuXing_2:
                info.texs = new List<Texture>() { info.texs[0], info.texs[1], info.texs[2]};
                return FloorTiledMgr.MoFangJuXing2((Texture2D)info.texs[0], (Texture2D)info.texs[1], (Texture2D)info.texs[2], info.obj, ref noBorderImage, (int)info.matUVInfo.lineWidth);
            
            // Types not listed above keep info.texs unchanged and return its first texture, or
            // null when the list is null or empty.
            default:
                if (info.texs != null && info.texs.Count != 0)
                    return info.texs[0];
                else return null;
        }
    }

    /// <summary>
    /// 鼠标拖动后按计划排布贴图
    /// </summary>
    /// <param name="arg"></param>
    public static void OnTexItemClick(MessageDef.IsCommTexture arg)
    {
        // Events that do not ask for the mouse icon are ignored completely, so textures, Ids and
        // the cursor stay as they are.
        if (arg.showMouseIcon)
        {
            tmpTex = arg.arg_texture;
            // A texture of the pattern that OnItemClick is loading joins the others (a pattern
            // takes 2-7); any other texture resets Ids and textures to the single dragged item.
            if (!Ids.Contains(arg.arg_id) || textures.Count >= Ids.Count)
            {
                Ids.Clear();
                Ids.Add(arg.arg_id);
                textures.Clear();
            }
            // Taken from each event, so the pattern type always follows the last texture added.
            texType = arg.programType;
            textures.Add(arg.arg_texture);
            // The cursor change runs as a coroutine through SystemEvt, not inline in this handler.
            SystemEvt.StartCoroutineAction(DownTex(arg.arg_texture as Texture2D));
        }
    }
    static IEnumerator DownTex(Texture2D tex)
    {
        // Both cursor changes happen in the same frame: the wait cursor is set and then replaced
        // right away by an image made from the texture.
        CursorCtr.Apply(EnumList.CursorStyle.Wait);
        CursorCtr.Apply(CommonUtils.ConvertPictures(tex));
        yield return null;
    }

    /// <summary>
    /// 选中按计划排布处理
    /// </summary>
    public static void _LeftMouseButtonDown()
    {
        // A click over the GUI, or a click with no collected texture, does nothing, and the
        // collected textures are kept.
        if (ShareFunction.CursorOnGUI || textures.Count < 1)
            return;
        RaycastHit hit;
        int layer = Camera.main.cullingMask;
        // Clears the bits for the LyMgr L_Jiaju_wall, L_Jiaju_floor and L_Jiaju_roof layers from
        // the camera mask, so the ray passes through objects on those layers and reaches the
        // surface behind them.
        layer = layer & (~((1 << LyMgr.L_Jiaju_wall) | (1 << LyMgr.L_Jiaju_floor) | (1 << LyMgr.L_Jiaju_roof)));
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, layer))
        {
            ClickOnObj(hit);
            // Cleared only after a hit. A click that misses keeps the textures for another try; a
            // hit, even on earth, uses them up.
            textures.Clear();
        }
    }

    /// <summary>
    /// 未选中时弹出编辑框
    /// </summary>
    public static void _LeftMouseButtonUp()
    {
        // The edit box is not shown while the GUI has the cursor, while any poly elements are
        // selected or a modelling tool takes the clicks, or while the camera is animating.
        if (ShareFunction.CursorOnGUI || EditPolyEx.SelectedElements.Count != 0 || EditPolyEx.CurrentTool != null || Cam.InAnimation)
            return;
        // The box only appears in the YingZhuang mode that Initialize switches on.
        if (EnumList.payProject != EnumList.PayProjec.YingZhuang)
            return;
        RaycastHit hit;
        // Unlike the mouse-down ray, this one uses the full camera mask, so objects on the three
        // furniture layers can be hit here.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, Camera.main.cullingMask))
        {
            CreateYingZhuangUI(hit);
        }
    }

    /// <summary>
    /// 选中进行贴图
    /// </summary>
    /// <param name="hit"></param>
    private static void ClickOnObj(RaycastHit hit)
    {
        // Objects tagged earth get no texture: only the cursor is reset.
        if (hit.collider.CompareTag("earth"))
        {
            CursorCtr.Apply();
            return;
        }
        //贴图
        GameObject obj = hit.collider.gameObject;
        // The MatInfoEx receives a copy of the textures list, so clearing the shared list after
        // this call does not touch it.
        MatInfoEx info = new MatInfoEx(new List<Texture>(textures), obj, EnumList.YZ_type.ProgramTex, EnumList.AlignmentType.LeftUp, 0f, 0f, 0f,1f, 0.6f, 0.6f);
        // The surface's current entry, looked up by collider name, is kept as the undo state; it
        // can be null if the surface has none yet.
        MatInfoEx oldMap = MatsUtil.Instance.Get(hit.collider.name);
        info.origTex = MatsUtil.Instance.Get(hit.collider.name)?.origTex;
        // The caller returns when no texture is collected, so this condition holds on every path
        // that reaches here, and the first collected texture replaces any origTex taken from the
        // old entry.
        if (textures.Count > 0)
            info.origTex = textures[0];
        // A copy, so later changes to the shared Ids list do not change the ids stored with this
        // surface.
        info.matUVInfo.mainTexIds = new List<string>(Ids);
        info.matUVInfo.programMapType = texType;
        info.matUVInfo.height = size.x;
        info.matUVInfo.width = size.y;

        // Runs before SetMat, so whatever the Bezier edge step does to info is already in place
        // when the material is set.
        BezierDHEdge.BezierDHEdgesMat(info);
        // When SetMat returns null, the user is told that this pattern is not available yet.
        if (MatsUtil.Instance.SetMat(info) == null)
            CommonUtils.SetTips(true, "暂未实现此拼法", false);
        // Holding Left Ctrl keeps the texture cursor on screen; otherwise it returns to the
        // default.
        if (!Input.GetKey(KeyCode.LeftControl))
            CursorCtr.Apply();
        // The undo command is recorded whether or not SetMat succeeded, pairing the old entry with
        // the new info.
        CollectCommandManager.ForwardCommand(new MatChangeComm(oldMap, info));
    }


    /// <summary>
    /// 弹出编辑框
    /// </summary>
    /// <param name="hit"></param>
    private static void CreateYingZhuangUI(RaycastHit hit)
    {
        // Tiles on the L_Tile layer never open the box.
        if (hit.collider.gameObject.layer == LyMgr.L_Tile)
            return;
        flag = false;
        PolygonInfo polygonInfo = hit.collider.GetComponent<PolygonInfo>();
        //地面房间或者铺砖
        Dictionary<ToolTypes, Action> actionDic;
        // Only surfaces with a PolygonInfo get the box; a click on any other object does nothing.
        if (polygonInfo)
        {
            actionDic = new Dictionary<ToolTypes, Action>();
            // In an orthographic view the box offers only the way back to 3D. In perspective it
            // offers the 2D edit and MaterialReplace instead.
            if (Camera.main.orthographic)
            {
                actionDic.Add(ToolTypes.m_3d, () =>
                {
                    UModelerEditor.Switch3D(EnumList.ViewType.ThreeD);
                    CommInter.OnCloseWindow(EnumList.PanelName.UITools, true);
                });
            }
            else
            {
                actionDic.Add(ToolTypes.m_2d, () =>
                {
                    UModelerEditor.SwichView(polygonInfo);
                    // A floor or ceiling is split into regions in its own top-down edit; a region's
                    // plane reopens the regions of the surface it lies on.
                    PlaneEditor planeEditor = polygonInfo.GetComponent<PlaneEditor>();
                    GameObject surface = planeEditor != null ? planeEditor.editRegion.parent.parent.gameObject : polygonInfo.gameObject;
                    if (surface.CompareTag("FLOOR") || surface.CompareTag("roof"))
                    {
                        EditRegion.Edit(surface);
                    }
                    CommInter.OnCloseWindow(EnumList.PanelName.UITools, true);
                });
                actionDic.Add(ToolTypes.MaterialReplace, delegate
                {
                    // MaterialReplace builds a SimplePolygon from this surface's polygon, calls
                    // Invert on it, and then closes the box.
                    SimplePolygon poly = new SimplePolygon(polygonInfo);
                    poly.Invert();
                    CommInter.OnCloseWindow(EnumList.PanelName.UITools, true);
                });
            }
            // speed is captured by the Rotation button's closure, so each press on this box sends
            // the next angle: 90, 180, 270, 360, then 0, 90 and so on. A newly opened box starts
            // again at 90.
            float speed = 90f;
            actionDic.Add(ToolTypes.Rotation, delegate
            {
                // The message carries the clicked object and the current global alignment, so
                // OnTilePropertyChange treats it like any other tile edit.
                MessageInterface<MessageDef.OnEditorFloorTile>.Dispatch(new MessageDef.OnEditorFloorTile()
                {
                    arg_ison = false,
                    arg_angle = speed,
                    arg_obj = hit.collider.gameObject,
                    arg_alignMent = EnumList.m_IsAlignment
                });
                if (speed >= 360)
                    speed = 0;
                else speed += 90;
            });

            actionDic.Add(ToolTypes.Cleans, delegate
            {
                // The reset depends on the tag. FLOOR, WALL and roof get DHConfig.wallMat3D, and
                // FLOOR also gets that material's main texture set again. Earth only closes the
                // tool box, and any other tag does nothing.
                switch (hit.collider.gameObject.tag)
                {
                    case "FLOOR":hit.collider.gameObject.GetComponent<MeshRenderer>().material = DHConfig.wallMat3D;
                        hit.collider.gameObject.GetComponent<MeshRenderer>().material.mainTexture = DHConfig.wallMat3D.mainTexture;
                        CommInter.OnCloseWindow(EnumList.PanelName.UIRegionalSetting, true);
                        break;
                    case "WALL":hit.collider.gameObject.GetComponent<MeshRenderer>().material = DHConfig.wallMat3D;
                        CommInter.OnCloseWindow(EnumList.PanelName.UIRegionalSetting, true);
                        break;
                    case "roof":hit.collider.gameObject.GetComponent<MeshRenderer>().material = DHConfig.wallMat3D;
                        CommInter.OnCloseWindow(EnumList.PanelName.UIRegionalSetting, true);
                        break;
                    case "Earth":
                        CommInter.OnCloseWindow(EnumList.PanelName.UITools, true);
                        break;
                    default:break;
                }
            });
            // The box opens 100 px to the right of and 30 px above the cursor in screen space,
            // converted to UGUI coordinates. A box still open for another surface goes first: an
            // open box is only shown again, with its buttons bound to that surface.
            CommInter.OnCloseWindow(EnumList.PanelName.UITools, true);
            CommInter.OnOpenWindow(EnumList.PanelName.UITools, new UIToolsData(actionDic, ShareFunction.TurnToUGUI(Input.mousePosition + new Vector3(100, 30, 0))), true, null, UIManager.UITrasType.DefUI);
            return;
        }
    }
    #endregion

    /// <summary>
    /// Appends one order entry per MatsUtil record to OrderMgr.upload and never clears that list.
    /// Each record must have at least one mainTexIds entry, because only the first id is saved as
    /// goodId.
    /// </summary>
    public static void SaveMatInfo()
    {
        var enumerator = MatsUtil.GetEnumerator();
        while (enumerator.MoveNext())
        {
            GoodsInfo info = new GoodsInfo();
            string good_name = enumerator.Current.Key;
            // The pattern type is saved as its integer value, which RestoreMat casts back to
            // ProgramMapType.
            string typeId = ((int)enumerator.Current.Value.matUVInfo.programMapType).ToString();
            string goods_id = enumerator.Current.Value.matUVInfo.mainTexIds[0].ToString();
            // Stays empty unless the object has a MeshShaderType whose first entry is non-zero;
            // RestoreMat reads an empty value back as ShaderType.None_0.
            string shaderType = "";
            GameObject obj = enumerator.Current.Value.obj;
            if (obj)
            {
                MeshShaderType meshshdty = obj.GetComponent<MeshShaderType>();
                if (meshshdty && meshshdty.shaderType[0] != 0)
                    shaderType = Convert.ToInt32(meshshdty.shaderType[0]).ToString();
            }

            // Seven numbers in a fixed order: alignment, width, height, grout width, offset x,
            // offset y, angle. RestoreMat reads them back in this order as floats, so a width of
            // 0.6 is stored as "0.6".
            List<string> other = new List<string>();
            other.Add(((int)enumerator.Current.Value.matUVInfo.aliType).ToString());
            other.Add(enumerator.Current.Value.matUVInfo.width.ToString());
            other.Add(enumerator.Current.Value.matUVInfo.height.ToString());
            other.Add(enumerator.Current.Value.matUVInfo.lineWidth.ToString());
            other.Add(enumerator.Current.Value.matUVInfo.ofstX.ToString());
            other.Add(enumerator.Current.Value.matUVInfo.ofstY.ToString());
            other.Add(enumerator.Current.Value.matUVInfo.angle.ToString());

            info.good_name = good_name;
            info.goods_id = goods_id;
            info.typeId = typeId;
            info.shaderType = shaderType;
            info.otherInfo = other;
            Dictionary<string, object> goodDic = new Dictionary<string, object>();
            goodDic.Add("isDW", false);
            goodDic.Add("goodName", info.good_name);
            goodDic.Add("goodId", info.goods_id);
            goodDic.Add("goodNum", info.num);
            goodDic.Add("typeId", info.typeId);
            goodDic.Add("catgoryId", info.catgoryId);
            goodDic.Add("brandName", info.brandName);
            goodDic.Add("brandId", info.brandId);
            goodDic.Add("roomName", "未命名");
            goodDic.Add("roomId", "qazxswed");
            goodDic.Add("MultipleModels", info.multipleGoods);
            goodDic.Add("heightFG", null);
            goodDic.Add("height", null);
            goodDic.Add("halfLentgh", null);
            goodDic.Add("layer", info.Layer);
            goodDic.Add("groupId", info.groupid);
            goodDic.Add("currentFace", info.currentFace);
            goodDic.Add("size", info.size);
            goodDic.Add("qiangID", info.qiangID);
            goodDic.Add("floorTexIndex", info.floorTexIndex);
            goodDic.Add("floorTexTiledType", info.floorTexTiledType);
            goodDic.Add("floorId", OrderMgr.floorID);
            goodDic.Add("shaderType", info.shaderType);
            goodDic.Add("otherInfo", info.otherInfo);

            OrderMgr.upload.Add(goodDic);
        }
    }
    /// <summary>
    /// Rebuilds surface textures from saved order entries. Entries without goodName are skipped.
    /// typeId and otherInfo must be present, because they are read without any check. A goodName
    /// written as JSON text with braces gives the object name and a material id:
    /// {"name":"A","id":"3"} becomes matName A with matID 3.
    /// </summary>
    public static void RestoreMat(List<JsonData> jsons)
    {
        for (int i = 0; i < jsons.Count; i++)
        {
            JsonData mat = jsons[i];
            if (!ReadJSON.ContainsKey(mat, "goodName"))
                continue;
            string matName = mat["goodName"].ToString();
            EnumList.ProgramMapType programMapType = (EnumList.ProgramMapType)int.Parse(mat["typeId"].ToString());
            string goodId = null;
            if (ReadJSON.ContainsKey(mat, "goodId"))
                goodId = mat["goodId"].ToString();
            // Every otherInfo value is parsed as a float; a value that is not numeric throws, and
            // RestoreMat stops at that entry.
            float[] floats = new float[mat["otherInfo"].Count];
            for (int j = 0; j < floats.Length; j++)
                floats[j] = float.Parse(mat["otherInfo"][j].ToString());

            int matID = 0;
            if (matName.Contains("{") && matName.Contains("}"))
            {
                JsonData groundJson = JsonMapper.ToObject(matName);
                matName = groundJson["name"].ToString();
                matID = int.Parse(groundJson["id"].ToString());
            }
            ShaderType shadert = ShaderType.None_0;
            if (ReadJSON.ContainsKey(mat, "shaderType"))
            {
                string shaderT = mat["shaderType"].ToString();
                // An empty or missing shader type leaves None_0, which matches what SaveMatInfo
                // writes for objects without a shader type.
                if (shaderT != null && shaderT != "")
                    shadert = (ShaderType)int.Parse(shaderT);
            }
            List<Transform> t = new List<Transform>();
            // Looks for the saved name under the house root; if several objects match, only the
            // first found is restored, and if none match the entry is skipped.
            ShareFunction.FindChild(CreateHouse.Instance.Root, new HashSet<string>() { matName }, ref t);
            if (t.Count != 0)
                Restore(new TextureInfo()
                {
                    obj = t[0].gameObject,
                    tiledType = programMapType,
                    id = goodId,
                    propts = floats,
                    matID = matID,
                    shaderT = shadert
                });
        }

    }
    private static void Restore(TextureInfo textureInfo)
    {
        if (textureInfo.obj == null)
            return;
        // Unlike the pattern loads, this call passes false and the TextureInfo, so the restored
        // type, properties and shader go along with the goods load.
        DownAssetController.Instance.LoadGood(textureInfo.id, false, textureInfo);
    }

    #region 纹理事件
    /// <summary>
    /// 纹理放置
    /// </summary>
    /// <param name="arg"></param>
    public static void OnTexChangge(MessageDef.OnReMaterial arg)
    {
        // The object must already have a MatsUtil entry under its name; the texture list is
        // replaced and the stored ids become just this one id.
        MatInfoEx info = MatsUtil.Instance.Get(arg.arg_obj.name);
        info.texs = arg.arg_texture;
        info.matUVInfo.mainTexIds = new List<string> { arg.texId };
        // Bodaxian_WuJiao surfaces are not rebuilt through SetMat: every material on the renderer
        // simply gets the first texture.
        if (info.YZ_Type == EnumList.YZ_type.Bodaxian_WuJiao)
        {
            foreach (var item in info.obj.GetComponent<MeshRenderer>().materials)
            {
                item.mainTexture = info.texs[0];
            }
        }
        else
            MatsUtil.Instance.SetMat(info);
    }

    /// <summary>
    /// 平铺属性
    /// </summary>
    /// <param name="arg"></param>
    public static void OnTilePropertyChange(MessageDef.OnEditorFloorTile arg)
    {
        MatInfoEx info = MatsUtil.Instance.Get(arg.arg_obj.name);
        // An undo step is recorded only when x, y or angle moves by more than 9, or the alignment
        // changes. With ofstX at 100, moving to 105 records nothing, while moving to 110 records a
        // step; the values are applied either way.
        if (Math.Abs(info.matUVInfo.ofstX - arg.arg_x) > 9 || Math.Abs(info.matUVInfo.ofstY - arg.arg_y) > 9 || Math.Abs(info.matUVInfo.angle - arg.arg_angle) > 9 || info.matUVInfo.aliType != arg.arg_alignMent)
        {
            CollectCommandManager.ForwardCommand(new MatChangeComm(info.matUVInfo.ofstX, info.matUVInfo.ofstY, info.matUVInfo.angle, info.matUVInfo.aliType, arg));
        }

        // For Bodaxian_WuJiao surfaces the undo step above may still be recorded, but the stored
        // values and UVs stay unchanged.
        if (info.YZ_Type == EnumList.YZ_type.Bodaxian_WuJiao)
            return;

        // Offsets are kept in thousandths of a UV unit, so 500 becomes 0.5 when the UVs are built
        // below.
        info.matUVInfo.ofstX = arg.arg_x;
        info.matUVInfo.ofstY = arg.arg_y;
        info.matUVInfo.angle = arg.arg_angle;
        info.matUVInfo.aliType = arg.arg_alignMent;
        // Wall UVs are built from a flattened copy of the polygon rather than from the mesh
        // itself: it is centred on its centre point, turned so its normal points up, and then
        // turned so its first edge points forward.
        if (arg.arg_obj.CompareTag("WALL"))
        {
            PolygonInfo regions = arg.arg_obj.GetComponent<PolygonInfo>();
            Quaternion rot = Quaternion.FromToRotation(regions.polyNormal, Vector3.up);
            List<Vector3> verts = new List<Vector3>(regions.polygon);
            Vector3 center = AnalyticGeometry3D.CalcCenter(verts.ToArray());
            for (int i = 0; i < verts.Count; i++)
                verts[i] = verts[i] - center;
            for (int i = 0; i < verts.Count; i++)
                verts[i] = rot * verts[i];
            Quaternion rot1;
            // FromToRotation between opposite vectors has no single answer, so a first edge that
            // points straight back gets a fixed 180 degree turn about Y instead.
            if ((verts[1] - verts[0]).normalized == -Vector3.forward)
                rot1 = new Quaternion(0, 1, 0, 0);
            else rot1 = Quaternion.FromToRotation(verts[1] - verts[0], Vector3.forward);
            for (int i = 0; i < verts.Count; i++)
                verts[i] = rot1 * verts[i];
            // A mesh made only to hold the flattened vertices and their bounds for T_BuildUV; the
            // resulting UVs go onto the wall's real mesh, so the vertex order must match it.
            Mesh msh = new Mesh { vertices = verts.ToArray() };
            msh.RecalculateBounds();
            arg.arg_obj.GetComponent<MeshFilter>().mesh.uv = MeshGenerator.T_BuildUV(msh, new Vector2(info.matUVInfo.width, info.matUVInfo.height), new Vector2(info.matUVInfo.ofstX / 1000f, info.matUVInfo.ofstY / 1000f), info.matUVInfo.angle, info.matUVInfo.aliType, false);
        }
        else
        {
            // Floors, roofs and other surfaces build their UVs from their own mesh as it is.
            arg.arg_obj.GetComponent<MeshFilter>().mesh.uv = MeshGenerator.T_BuildUV(arg.arg_obj.GetComponent<MeshFilter>().mesh, new Vector2(info.matUVInfo.width, info.matUVInfo.height), new Vector2(info.matUVInfo.ofstX / 1000f, info.matUVInfo.ofstY / 1000f), info.matUVInfo.angle, info.matUVInfo.aliType, false);
        }
    }

    /// <summary>
    /// 砖缝宽度: lays the tile texture again with the new grout width, as an undo step.
    /// </summary>
    /// <param name="arg"></param>
    public static void OnTileWidthChange(MessageDef.OnEditorWidthTile arg)
    {
        MatInfoEx info = MatsUtil.Instance.Get(arg.arg_obj.name);
        // Setting the same width again does nothing and records no undo step.
        if (info.matUVInfo.lineWidth == arg.arg_width)
            return;
        // The undo step keeps the old width, and then the texture is laid again through SetMat
        // with the new width.
        CollectCommandManager.ForwardCommand(new MatChangeComm(info.matUVInfo.lineWidth, arg));
        info.matUVInfo.lineWidth = arg.arg_width;
        MatsUtil.Instance.SetMat(info);
    }

    /// <summary>
    /// 腰线修改纹理
    /// </summary>
    /// <param name="info"></param>
    /// <param name="arg"></param>
    public static void OnReTexChangge(Texture info, MessageDef.OnReMaterial arg)
    {
        // Replaces the main texture of the object's MatsUtil entry. Bodaxian_WuJiao surfaces get
        // texs[0] on each material directly; every other surface is laid again through SetMat.
        MatInfoEx info1 = MatsUtil.Instance.Get(arg.arg_obj.name);
        info1.MainTex = info;
        if (info1.YZ_Type == EnumList.YZ_type.Bodaxian_WuJiao)
        {
            foreach (var item in info1.obj.GetComponent<MeshRenderer>().materials)
            {
                item.mainTexture = info1.texs[0];
            }
        }
        else
            MatsUtil.Instance.SetMat(info1);
    }
    #endregion
}
