/*
 * Holds program-wide settings and state as static members of one class: resource and material IDs,
 * an image folder path, the current selection, numeric category codes, a list of command kinds and
 * option labels for cabinet panels. Every member is reached through the class name without an
 * instance, and any caller can reassign the non-const fields, so their values are shared across
 * the program.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only handleID is a const, so its value is fixed into each caller at compile time; the other
/// fields are writable statics, and a change made at runtime is seen by all later readers.
/// </summary>
public class CommData
{
    /// <summary>
    /// 图片存储路径
    /// </summary>
    public static string ImagePath = "Diy/Diy_Icon/";


    /// <summary>
    /// 把手ID
    /// </summary>
    public const int handleID = 6685;
    /// <summary>
    /// 前封水ID
    /// </summary>
    public static string FrontWaterID = "H9T5ZEW4ZTG8";
    /// <summary>
    /// 后封水ID
    /// </summary>
    public static string BackWaterID = "Q355CP8DB3R0";
    /// <summary>
    /// //普通地柜材料ID
    /// </summary>
    public static int ordinaryMaterialID = 373;
    /// <summary>
    /// 木纤地柜材料ID
    /// </summary>
    public static int MuzhiMaterialID = 184;
    //水龙头ID
    public static string WaterTapID = "6758AJWEDP3T";
    //台面ID
    public static int TaimianID = 53514;
    //顶线ID
    public static string DingXianID = "NV27MUM30A9C";
    //角线ID
    public static string JiaoxianID = "SC1HZZEW5SNB";
    /// <summary>
    /// 水槽ID
    /// </summary>
    public static string WaterTankID = "6758AJWEDP3T";
    //灶头ID
    public static string KitchenHeadID = "";
    //上横档ID
    public static string TopRailID = "WYCSCVW3KRJ3";
    //下横档ID
    public static string BottomRailID = "WYCSCVW3KRJ3";
    //趟门材质素材ID
    public static int SlidingDoorMat = 211;


    public static string key = "YOUR_16CHAR_KEY_";
    /// <summary>
    /// Unlike the int IDs nearby, this holds digits as a string, so compare it as text or parse it
    /// first.
    /// </summary>
    public static string curSpecies = "168";

    public static int m_vrCurrID = 0;

    /// <summary>
    /// Null until a caller assigns it, so readers must check for null before use.
    /// </summary>
    public static  GameObject m_seleObject = null;
    public static int m_yiguiID=299;
    public static int m_chuguiID = 169;




    /// <summary>
    /// Members carry explicit values, so a cast gives fixed numbers: for example,
    /// (int)CateGoryType.SkirtingLineID is 32. The values have gaps, so looping over a numeric
    /// range would miss members.
    /// </summary>
    public enum CateGoryType
    {

        CeramicTileID = 30,
        SkirtingLineID = 32,
        crownMouldingID = 71,
        decorativeLineID = 72,

    }

    public enum CountlyType
    {
        /// <summary>
        /// No member has an explicit value, so numbering follows position: none is 0, Register 1,
        /// Help 2 and so on up to Home. Adding or reordering members shifts every later number.
        /// </summary>
        none,
        //注册
        Register,
        //帮助
        Help,
        //平面模式
        PlaneMode,
        //平顶模式
        TopMode,
        //二维视图
        TwoDMode,
        //三维视图
        ThreeDMode,
        //漫游模式
        RoamMode,
        //衣柜
        Wardrobe,
        //橱柜
        Cupboard,
        //硬装
        HardClothing,
        //吊顶
        SuspendedCeiling,
        //水电
        Hydropower,
        //看房
        VR,
        //测量
        Measure,
        //显示
        Show,
        //撤销
        Revoke,
        //恢复
        Recovery,
        //保存
        Save,
        //清除
        Cleans,
        //搜索家装库
        SearchHouseholdLibrary,
        //导入上家图片
        ImportCopyMap,
        //导入上家CAD图纸
        ImportCADDiagram,
        //画线
        DrawLine,
        //Y_直线
        Y_StraightLine,
        //Y_矩形
        Y_Rectangle,
        //圆形
        Circle,
        //圆弧
        CircularArc,
        //Y_拉伸
        Y_Stretching,
        //Y_放样
        Y_Lofting,
        //Y_偏移
        Y_Deviation,
        //Y_灯带
        Y_LightBelt,
        //Y_测量
        Y_Measure,
        //Y_参考线
        Y_ReferenceLine,
        //Y_刷材质
        Y_Materialbrush,
        //Y_显示
        Y_Show,
        //Y_撤销
        Y_Revoke,
        //Y_恢复
        Y_Recovery,
        //Y_清除
        Y_Cleans,
        //Y_下载渲染
        Y_Download,
        //Y_绘制图纸
        Y_Drawing,
        //立即渲染
        Rendering,
        //户型切换
        HuXingRight,
        //台面
        Mesa,
        //顶线
        TopLine,
        //角线
        AngularLine,
        //趟门
        SlidingDoor,
        //水槽
        WaterTank,
        //灶台
        CookingBRn,
        //配电盒
        Distribution,
        //回路
        Loop,
        //灯控开关
        LampControl,
        //管线排布
        PipelineLayout,
        //主界面
        Home,
    }
    /// <summary>
    /// Entries are read by index, so position carries meaning: index 0 is the left panel and index
    /// 3 means no side panel.
    /// </summary>
    public static List<string> SideStateNames=new List<string> { "左侧板", "右侧板", "双侧板", "无侧板" };
    public static List<string> SideThicknessNames = new List<string> {"18", "25", "36" };
    public static List<string> CushionStructureNames = new List<string> { "垫板高18", "垫板高可调" };
    /// <summary>
    /// As in BackplaneNames, index 0 is the "without" option and index 1 the "with" option.
    /// </summary>
    public static List<string> AngularLineNames = new List<string> { "无角线", "有角线" };
    public static List<string> BackplaneNames = new List<string> { "无背板", "有背板" };
}
