#region 引用
#endregion

/// <summary>
/// 枚举类
/// </summary>
public class EnumList
{
    #region 参数


    /// <summary>
    /// 渲染是否是彩户
    /// </summary>
    public static bool isCZTH = false;
    /// <summary>
    /// 视角模式
    /// </summary>
    public static CommIngType m_commType = CommIngType.huxing;
    /// <summary>
    /// 场景状态
    /// </summary>
    public static EngineType m_EngineState = EngineType.LOGIN;
    /// <summary>
    /// 当前操作系列
    /// </summary>
    public static OnGoodsClass onGoodsClss = OnGoodsClass.getPipai;
    /// <summary>
    /// 类型描述
    /// </summary>
    public static PanelType mPanelType = PanelType.none;
    /// <summary>
    /// 主状态
    /// </summary>
    public static MainState m_mainState = MainState.General;
    /// <summary>
    /// 当前按钮状态
    /// </summary>
    public static BtnStatus mBtnStatus = BtnStatus.none;
    /// <summary>
    /// 是否为离物
    /// </summary>
    public static Model_m model_M = Model_m.NO;
    /// <summary>
    /// 八大品牌按钮加载方式
    /// </summary>
    public static BranBtnLoadMode _branBtnLoadMode = BranBtnLoadMode.Brand;
    /// <summary>
    /// 视角模式
    /// </summary>
    public static ViewType viewMode = ViewType.TwoD;
    /// <summary>
    /// 绘制边数
    /// </summary>
    public static Shannumber m_Shannumber = Shannumber.two;
    /// <summary>
    /// 是否开启显示
    /// </summary>
    public static IsXian OnIsXian = IsXian.none;
    /// <summary>
    /// 支付系统 从哪里进入支付系统
    /// </summary>
    public static EnumList.PayProjec payProject = EnumList.PayProjec.NONE;
    /// <summary>
    /// 截图渲染模式
    /// </summary>
    public static EnumList.IsCameraColor m_IsCameraColor = EnumList.IsCameraColor.none;
    /// <summary>
    /// 截图模式
    /// </summary>
    public static EnumList.TiHuanMaterial tihuan = EnumList.TiHuanMaterial.NO;
    /// <summary>
    /// 灯光模式
    /// </summary>
    public static EnumList.RenderLightMode _renderLightMode = EnumList.RenderLightMode.Day_6500K;
    /// <summary>
    /// 是否是提高尺寸品质
    /// </summary>
    public static EnumList.IsJiSuSize mIsJiSuSize = EnumList.IsJiSuSize.M800_450;
    /// <summary>
    /// 是否是对齐方式
    /// </summary>
    public static EnumList.AlignmentType m_IsAlignment = EnumList.AlignmentType.LeftUp;
    /// <summary>
    /// 是否是一键生成
    /// </summary>
    public static EnumList.IsDel m_isDel = EnumList.IsDel.huxing_jiegou;
    /// <summary>
    /// 当前展示模式
    /// </summary>
    public static EnumList.YiGuiView yiGuiView = EnumList.YiGuiView.SanD;
    /// <summary>
    /// 自定义板材模式
    /// </summary>
    public static EnumList.DIYType diyType = DIYType.closet;
    #endregion
    #region 数据类
    /// <summary>
    /// tip跳转数据
    /// </summary>
    public class TipsData
    {
        /// <summary>
        /// modelid
        /// </summary>
        public string m_id = "";
        /// <summary>
        /// model的名称
        /// </summary>
        public string m_name = "";
        /// <summary>
        /// model厂商
        /// </summary>
        public string m_business = "";
        /// <summary>
        /// model尺寸
        /// </summary>
        public string m_size = "";
        /// <summary>
        /// model价格
        /// </summary>
        public string m_price = "";
        /// <summary>
        /// model图片
        /// </summary>
        public string m_img;
        /// <summary>
        /// tips数据集合
        /// </summary>
        /// <param name="m_jsonData"></param>
        public TipsData(LitJson.JsonData m_jsonData)
        {
            // A null argument leaves every field at its default: empty strings, and null for
            // m_img, which has no initializer. m_business and m_price are never filled from the
            // JSON.
            if (m_jsonData != null)
            {
                // Values are read through ToString, so a numeric id or size comes back as its text
                // form.
                m_id = (m_jsonData["id"]).ToString();
                m_name = (m_jsonData["name"]).ToString();
                m_size = (m_jsonData["size"]).ToString();
                m_img = (m_jsonData["img"]).ToString();
            }
        }
    }
    #endregion


    /// <summary>
    /// none is 0; the rest run column by column, left column 1 to 3 from top to bottom, centre
    /// column 4 to 6, right column 7 to 9.
    /// </summary>
    public enum AlignmentType
    {
        none = 0x00,
        LeftUp = 0x01,//左上
        LeftCenter = 0x02,//左中
        LeftBottom = 0x03,//左下
        CenterUp = 0x04,//中上
        CenterCenter = 0x05,//中中
        CenterBottom = 0x06,//中下
        RightUp = 0x07,//右上
        RightCenter = 0x08,//右中
        RightBottom = 0x09,//右下
    }
    /// <summary>
    /// 房屋属性类型
    /// </summary>
    public enum AttrNameType
    {
        /// <summary>
        /// none is 0; Clean.CleanScenes passes struct_zhuzi to CommonUtils.CloseAttr.
        /// </summary>
        none = 0x00,
        /// <summary>
        /// 墙纸
        /// </summary>
        wallpaper = 0x01,
        /// <summary>
        /// 柱子
        /// </summary>
        struct_zhuzi = 0x02,
        /// <summary>
        /// 横梁
        /// </summary>
        struct_hengliang =0x03,
        /// <summary>
        /// 地台
        /// </summary>
        struct_ditai=0x04,

    }
    /// <summary>
    /// 属性编辑界面样式
    /// </summary>
    public enum AttributeEditType
    {
        /// <summary>
        /// 滑动条样式
        /// </summary>
        AttributeEditType_Slider = 0x00,
        /// <summary>
        /// 输入框样式
        /// </summary>
        AttributeEditType_InputEdit=0x01,
    };
    /// <summary>
    /// 家具属性面板类型
    /// </summary>
    public enum AttributeModelType
    {
        Model=0x00,//模型
        DW=0x01,//点位
    };
    /// <summary>
    /// 自适应类型
    /// </summary>
    public enum AutoAdaptAxis
    {
        /// <summary>
        /// The single axes take 0 to 2, the pairs 3 to 5 and all three 6.
        /// </summary>
        x_Axis = 0x00,
        y_Axis = 0x01,
        z_Axis = 0x02,
        //2D
        xy_Axis = 0x03,
        //3D
        xz_Axis = 0x04,
        yz_Axis = 0x05,
        xyz_Axis = 0x06,
        /// <summary>
        /// None has no explicit value and follows xyz_Axis, so it is 7.
        /// </summary>
        None,
    }; 
    /// <summary>
    /// 轴
    /// </summary>
    public enum Axis
    {
        /// <summary>
        /// Implicit values: X 0, Y 1, Z 2, XY 3.
        /// </summary>
        X, Y, Z, XY,
    }
    /// <summary>
    /// 轴向平面
    /// </summary>
    public enum AxisPlane
    {
        /// <summary>
        /// Implicit values: XY 0, XZ 1, YZ 2.
        /// </summary>
        XY, XZ, YZ,
    }
    /// <summary>
    /// 品牌按钮的四种加载方式
    /// </summary>
    public enum BranBtnLoadMode
    {
        /// <summary>
        /// Three members: Brand 0, Goods 1, search 2; Brand is the default of _branBtnLoadMode.
        /// </summary>
        Brand,//品牌列表
        Goods,//商品列表

        search, //搜索列表
        /// <summary>
        /// The plain brand list, the same as Brand.
        /// </summary>
        Normal = Brand,
    }
    /// <summary>
    /// 按钮的状态
    /// </summary>
    public enum BtnStatus
    {
        /// <summary>
        /// none is 0, the value a BtnStatus field holds before it is set.
        /// </summary>
        none = 0x00,//无状态
        normal = 0x01,//正常
        enter = 0x02,//进入
        exit = 0x03,//离开
        disable = 0x04,//禁用状态
    }
    /// <summary>
    /// 场景摄像机默认状态
    /// </summary>
    public enum CameraState
    {
        Top = 0x00,//顶视角
        Mid = 0x01,//中视角
        Bottom = 0x02,//底视角
    }
    /// <summary>
    /// 点击模式
    /// </summary>
    public enum ClickModeType
    {
        /// <summary>
        /// 还原
        /// </summary>
        None,
        /// <summary>
        /// 水模道
        /// </summary>
        ShuiMoDao,
        /// <summary>
        /// 结构
        /// </summary>
        JieGou,
        /// <summary>
        /// 吊顶
        /// </summary>
        DiaoDing,
    };
    /// <summary>
    /// 设备相对于墙壁的状态
    /// 外：门窗设备朝外     内：门窗设备朝内
    /// </summary>
    public enum OutInWallDev
    {
        /// <summary>
        /// 距离没有墙壁最近
        /// </summary>
        None,
        /// <summary>
        /// 朝外
        /// </summary>
        OutDev,
        /// <summary>
        /// 朝内
        /// </summary>
        InDev
    }
    /// <summary>
    /// 点击数
    /// LM功能栏材质加载的几种情况
    /// </summary>
    public enum ClickTimes
    {
        /// <summary>
        /// Implicit values: zero 0, once 1, twice 2.
        /// </summary>
        zero,
        once,
        twice
    }

    /// <summary>
    /// 通用界面类型
    /// </summary>
    public enum CommIngType
    {
        /// <summary>
        /// The first group takes implicit values 0 to 5; huxing is 0 and the default of m_commType.
        /// </summary>
        huxing,//户型界面
        yangbanjian,//样板间
        modelLibrary,//模型库
        CombinatorialLibrary,//组合库
        brandHall,//品牌馆
        myRecord,//我的记录
        myCollect,//我的收藏
        /// <summary>
        /// 户型, the same tab as huxing.
        /// </summary>
        Home = huxing,

        /// <summary>
        /// Hard-fitting members restart at 50 and lighting at 200, so new members of a group need
        /// unused values inside its range.
        /// </summary>
        yz_programme= 50,//硬装方案
        yz_ceramicTile = 51,//瓷砖
        yz_Carpet = 52,//地毯
        yz_Floor = 53,//地板
        yz_wallpaper=54,//墙纸
        yz_WallCloth = 55,//墙布
        cell_tuliao=56,//细胞涂料
        cell_youqi=57,//细胞油漆
        yz_DecoratingLine =58,//装饰线
        yz_KickingLine  = 59,//踢脚线
        yz_grindingKnife = 60,//门槛石
        yz_Bodaxian = 61,//波打线

        hy_Lamps =200,//灯具
        /// <summary>
        /// none is 201, not 0, so default(CommIngType) is huxing rather than none.
        /// </summary>
        none =201,//没有界面

}
    /// <summary>
    /// 光标样式 很多类型以后可以拿去用      用来区分设备光标
    /// </summary>
    public enum CursorStyle
    {
        /// <summary>
        /// None is 0; the rest count up in order, Offset being 9.
        /// </summary>
        None,
        Wait,
        Drag,
        Draw,
        DrawMini,
        Ruler,
        Brush,
        Straw,
        Extrude,
        Offset,
    }
    /// <summary>
    /// 7个不能放置在吊顶上，吊顶床
    /// </summary>
    public enum CustomVariables_mask
    {
        /// <summary>
        /// Implicit values: None 0, W 1, D 2, H 3, CZ 4.
        /// </summary>
        None,
        W,
        D,
        H,
        CZ
    }
    
    /// <summary>
    /// DIY定制类型
    /// </summary>
    public enum DIYType
    {  
        /// <summary>
        /// 全屋定制
        /// </summary>
        closet,
        /// <summary>
        /// 一键成景
        /// </summary>
        originalBoard,
        /// <summary>
        /// 新建板件
        /// </summary>
        newBoard,
        /// <summary>
        /// 门定制
        /// </summary>
        door,
        /// <summary>
        /// 抽屉定制
        /// </summary>
        drawer,    
    }
    /// <summary>
    /// Offset基准点
    /// </summary>
    public enum DatumPoint
    {
        /// <summary>
        /// 模型左上角123
        /// </summary>
        UpLeftForward,
        /// <summary>
        /// 模型右上角143
        /// </summary>
        UpRightForward,
        /// <summary>
        /// 模型左上角423
        /// </summary>
        UpLeftBack,
        /// <summary>
        /// 模型右上角443
        /// </summary>
        UpRightBack,
        /// <summary>
        /// 模型左下角321
        /// </summary>
        DownLeftForward,
        /// <summary>
        /// 模型右下角341
        /// </summary>
        DownRihtForward,
        /// <summary>
        /// 模型左下角421
        /// </summary>
        DownLeftBack,
        /// <summary>
        /// 模型右下角441
        /// </summary>
        DownRightBack,
        /// <summary>
        /// The eight corners take 0 to 7, so None is 8 and default(DatumPoint) is UpLeftForward.
        /// </summary>
        None,
    }
    /// <summary>
    /// 绘制类型
    /// </summary>
    public enum DrawType
    {
        /// <summary>
        /// None is 0, so a DrawType field starts as None.
        /// </summary>
        None,
        /// <summary>
        /// 矩形
        /// </summary>
        Rect,
        /// <summary>
        /// 任意
        /// </summary>
        Free,
        /// <summary>
        /// 圆形
        /// </summary>
        Circle,
        none = None,
    }   
    public enum EdgeDir
    {
        /// <summary>
        /// Only Up is set; Down is 1, Right 2, Left 3 and Tilted 4.
        /// </summary>
        Up = 0,
        Down,
        Right,
        Left,
        Tilted,
    }
    /// <summary>
    /// 边类型
    /// </summary>
    public enum EdgeType
    {
        /// <summary>
        /// 普通
        /// </summary>
        normal=0,
        /// <summary>
        /// 外框
        /// </summary>
        outLine,
        /// <summary>
        /// 波打线
        /// </summary>
        bodaLine,
        /// <summary>
        /// 腰线
        /// </summary>
        yaoLine,
        /// <summary>
        /// A plain geometric edge, the same as normal.
        /// </summary>
        geometry = normal,
    }
    /// <summary>
    /// 编辑属性类型
    /// </summary>
    public enum EditorAttrType
    {
        /// <summary>
        /// 高度
        /// </summary>
        Hegiht,
        /// <summary>
        /// 宽度
        /// </summary>
        Width,
        /// <summary>
        /// 深度
        /// </summary>
        Depth,
        /// <summary>
        /// 位置X
        /// </summary>
        PoX,
        /// <summary>
        /// 位置Y
        /// </summary>
        PoY,
        /// <summary>
        /// 位置Z
        /// </summary>
        PoZ,
        /// <summary>
        /// 旋转X
        /// </summary>
        RoX,
        /// <summary>
        /// 旋转Y
        /// </summary>
        RoY,
        /// <summary>
        /// 旋转Z
        /// </summary>
        RoZ,
    }
    /// <summary>
    /// 游戏进入类型
    /// </summary>
    public enum EngineType
    {
        /// <summary>
        /// m_EngineState starts at LOGIN, value 0.
        /// </summary>
        LOGIN=0x00,
        REGISTER=0x01,
        Main=0x02
    }
    /// <summary>
    /// 家具撤销 
    /// </summary>
    public enum FunitureRedoUndo
    {
        /// <summary>
        /// 删除
        /// </summary>
        FunitureRedoUndo_Delete = 0x00,
        /// <summary>
        /// 添加
        /// </summary>
        FunitureRedoUndo_Add = 0x01,
        /// <summary>
        /// 移动
        /// </summary>
        FunitureRedoUndo_Move = 0x02,
        /// <summary>
        /// 旋转
        /// </summary>
        FunitureRedoUndo_Rotate = 0x03,
        /// <summary>
        /// 上下
        /// </summary>
        FunitureRedoUndo_UpDown = 0x04,
        /// <summary>
        /// 缩放
        /// </summary>
        FunitureRedoUndo_Scale = 0x05,
        /// <summary>
        /// 移动旋转
        /// </summary>
        FunitureRedoUndo_MoveOrRotate = 0x06,

        /// <summary>
        /// The roof and wall moves carry on from 7 to 9, then values go on in decimal from 10.
        /// </summary>
        FunitureRedoUndo_Move_Roof = 0x07,
        FunitureRedoUndo_MoveOrRotate_Roof = 0x08,

        FunitureRedoUndo_Move_Wall = 0x09,

        FunitureRedoUndo_TihuanModel = 10,

        /// <summary>
        /// Group edits take 11 to 16 and whole-group adds and removes 17 and 18.
        /// </summary>
        FunitureRedoUndo_CombinaryDelete = 11,
        FunitureRedoUndo_CombinaryAdd = 12,
        FunitureRedoUndo_CombinaryMove = 13,
        FunitureRedoUndo_CombinaryRotate = 14,
        FunitureRedoUndo_CombinaryUpDown = 15,
        FunitureRedoUndo_CombinaryMoveOrRotate = 16,

        FunitureRedoUndo_AddGroup = 17,//新增整组
        FunitureRedoUndo_RemoveGroup = 18,//删除整组
        /// <summary>
        /// AllDelete is what Clean.RedeleteAllFuniture records when it deletes every placed model
        /// in one step.
        /// </summary>
        FunitureRedoUndo_AllDelete = 19,
    }
    /// <summary>
    /// 光类型
    /// </summary>
    public enum GLType
    {
        /// <summary>
        /// 线
        /// </summary>
        LINES = 0x01,
        /// <summary>
        /// 线条
        /// </summary>
        LINE_STRIP = 0x02,
        /// <summary>
        /// 三角形
        /// </summary>
        TRIANGLES = 0x04,
        /// <summary>
        /// 三角形带
        /// </summary>
        TRIANGLES_STRIP = 0x05,
        /// <summary>
        /// 四边形
        /// </summary>
        QUADS = 0x07,
    }
    /// <summary>
    /// 省市区匹配搜索
    /// </summary>
    public enum GetRegion
    {
        /// <summary>
        /// Uses the same numbers as OnDataInterface: province 1, city 2, area 3.
        /// </summary>
        none = 0x00,
        province = 0x01,
       city = 0x02,
       area = 0x03
    };
    /// <summary>
    /// 点击数据点的方向
    /// </summary>
    public enum HitPoint
    {
        /// <summary>
        /// 右下角
        /// </summary>
        RightForward,

        /// <summary>
        /// 左下角
        /// </summary>
        LeftForward,

        /// <summary>
        /// 右上
        /// </summary>
        RightBack,

        /// <summary>
        /// 左上
        /// </summary>
        LeftBack,
        /// <summary>
        /// The four corners take 0 to 3, so None is 4 and default(HitPoint) is RightForward.
        /// </summary>
        None
    }
    
    public enum IsCameraColor
    { 
       /// <summary>
       /// none is 0; normal 1 and tihuan 2, the values m_IsCameraColor can take.
       /// </summary>
       none,
        /// <summary>
        /// 截图渲染彩图
        /// </summary>
       normal,
        /// <summary>
        /// 替换渲染色块图
        /// </summary>
       tihuan
};
    /// <summary>
    /// 是否为一键生成
    /// </summary>
    public enum IsDel
    {
        /// <summary>
        /// 未知
        /// </summary>
        none = 0x00,
        /// <summary>
        /// 户型设计位一键生成
        /// </summary>
        huxing_jiegou = 0x01,
        /// <summary>
        /// 硬装随机生成
        /// </summary>
        yingzhuan_del = 0x02,
        /// <summary>
        /// 一柜soho随机生成
        /// </summary>
        yg_shengcheng = 0x03
    };
    /// <summary>
    /// 方向
    /// </summary>
    public enum IsDirection
    {
        /// <summary>
        /// 上
        /// </summary>
        Top,
        /// <summary>
        /// Top is 0, so Bottom is 1, Left 2, Right 3, forward 4, after 5.
        /// </summary>
        Bottom,
        Left,
        Right,
        /// <summary>
        /// 向前
        /// </summary>
        forward,
        after
    };
    /// <summary>
    /// 是否极速改变
    /// </summary>
    public enum IsJiSuSize
    {
        /// <summary>
        /// Each name gives width then height; M800_450 is 0 and the default of mIsJiSuSize.
        /// </summary>
        M800_450=0x00,
        M1920_1080=0x01,
        M2560_1440=0x02,
        M3840_2140=0x03
    };
    /// <summary>
    /// 是否开启了绘制墙
    /// 关闭绘制墙的时候要判断的
    /// </summary>
    public enum IsWall
    {
        /// <summary>
        /// commWall is 0, so an unset IsWall is an ordinary wall.
        /// </summary>
        commWall=0x00,
        //承重墙
        bearingWall=0x01,
       //低矮承重
        lowWall=0x02
    };
    /// <summary>
    /// 显示标志
    /// </summary>
    public enum IsXian
    {
        /// <summary>
        /// 没有显示
        /// </summary>
        none,
        /// <summary>
        /// 角线 
        /// </summary>
        jiaoxian,
        /// <summary>
        /// 顶线
        /// </summary>
        dingxian,
        /// <summary>
        /// 水池
        /// </summary>
        waterTank,
        /// <summary>
        /// 灶台
        /// </summary>
        cookingBench,
        /// <summary>
        /// 台面
        /// </summary>
        TaiMian,
        /// <summary>
        /// 衣柜门
        /// </summary>
        YiMen,
        /// <summary>
        /// 降粉
        /// </summary>
        JunFen,
        /// <summary>
        /// 线条 (kicking line, wave line)
        /// </summary>
        ToLine,
    };
    /// <summary>
    /// 投射物体，鼠标检测左键时候的标志
    /// </summary>
    public enum LMClickType
    {
        /// <summary>
        /// None is 0; DiaoDing ends the list at 8.
        /// </summary>
        None,
        /// <summary>
        /// 方案材质
        /// </summary>
        ProgramTex,
        /// <summary>
        /// 踢脚线
        /// </summary>
        KickingLine,
        /// <summary>
        /// 装饰线
        /// </summary>
        DecoratingLine,
        /// <summary>
        /// 细胞漆的装饰线
        /// </summary>
        cell_DecoratingLine,//细胞漆的装饰线
        /// <summary>
        /// 顶角线
        /// </summary>
        dingjiaoxian,
        /// <summary>
        /// 波打线
        /// </summary>
        Bodaxian,
        /// <summary>
        /// 门槛石
        /// </summary>
        GrindingKnife,
        /// <summary>
        /// 吊顶
        /// </summary>
        DiaoDing,
    };
    /// <summary>
    /// 图层
    /// </summary>
    public enum Layer
    {
        /// <summary>
        /// Values are layer indices from 0 to 31 and must match the project's layer settings; a
        /// mask is 1 &lt;&lt; value, e.g. Point 22 gives 4194304.
        /// </summary>
        Default = 0,
        /// <summary>
        /// 透明特效
        /// </summary>
        TransparentFX = 1,
        /// <summary>
        /// 忽略射线
        /// </summary>
        IgnoreRaycast = 2,
        /// <summary>
        /// 水面
        /// </summary>
        Water = 4,
        /// <summary>
        /// UI
        /// </summary>
        UI = 5,

        /// <summary>
        /// Indices 3, 6 and 7 have no member here; the scene layers start at 8.
        /// </summary>
        WallLayer = 8,
        FloorLayer = 9,

        RoofLayer = 10,

        Jiaju_wall=11,
        Jiaju_floor=12,
        Jiaju_roof=13,

        /// <summary>
        /// Layers 14 to 22 follow one after another with no gap.
        /// </summary>
        Tihuan_material = 14,
        Auxiliary=15,
        Tool = 16,
        Closet = 17,
        Frame = 18,
        Board = 19,
        JiaoXian = 20,
        JieGou = 21,
        Point = 22
    }
    /// <summary>
    /// 场景状态
    /// </summary>
    public enum MainState
    {
        /// <summary>
        /// 漫游
        /// </summary>
        General = 0x00,
        /// <summary>
        /// States step by five or ten, so values between them are free; none is 51.
        /// </summary>
        YingZhuang = 0x05,//硬装界面
        Ceiling = 10,//吊顶章节
        YiGui = 15,//衣柜章节
        ChuGui = 20,//橱柜章节
        VR = 25,//VR漫游
        Rending = 30,//渲染
        ReplacementModel = 40,//替换设备
        HyModule = 50,//厨卫模块
        none=51,
        /// <summary>
        /// The main design screen, the same state as General.
        /// </summary>
        Home = General,
        Design = General,
    };
    public enum Model_m
    {
        /// <summary>
        /// YES is 0, so default(Model_m) is YES; model_M is set to NO explicitly.
        /// </summary>
        YES =0x00,
        NO = 0x01
    }
    /// <summary>
    /// 读取省市区数据，接口有区别
    /// </summary>
    public enum OnDataInterface
    {
        /// <summary>
        /// Shares numbering with GetRegion: province 1, city 2, area 3.
        /// </summary>
        none = 0,
        ProvinceData = 1,
        CityData = 2,
        AreaData = 3,
    };
    /// <summary>
    /// 家具分类
    /// </summary>
    public enum OnGoodsClass
    {
        /// <summary>
        /// getPipai is 1, the default of onGoodsClss; none is 0.
        /// </summary>
        none = 0x00,
        getPipai = 0x01,//获取品牌
        getColor = 0x02,//获取颜色
        getRoomStyle =0x03,//获取风格
        getRoomType = 0x04,//获取户型
        getCity = 0x05,//获取城市
        getChoiceEstate = 0x06,//获取楼盘
        getSearch = 0x07//搜索获取
    }
    /// <summary>
    /// 设置窗口结构
    /// </summary>
    public enum PanelName
    {
        /// <summary>
        /// Member names are used as window keys through ToString in CommInter, so a rename changes
        /// which window is found.
        /// </summary>
        none = 0x00,
        UIMain = 0x01,//主界面
        UIWaitFor = 0x02,//等待界面
        UIMenu = 0x03,//常规功能
        UIProperty = 0x04,//模型属性
        UIEditorWall = 0x05,//墙体编辑
        UISave = 0x06,//保持
        UIDel = 0x07,//清理画布
        UILogin = 0x08,//登录
        UISearchBuild = 0x09,//楼盘搜索
        UIApartmentGrid = 10,//户型库
        UISearchUnit = 11,//查找窗体
        UICommonTips = 12,//人口联网
        UIRecharge = 13,//充值功能
        UICeiling = 14,//吊顶功能
        UIHydroelectricModule = 15,//厨卫功能
        UICommEditor = 16,//通用编辑界面
        UIWelcomePanel = 17,//欢迎界面
        UITihuanMaterial = 18,//替换当前材质
        UIAttrParts = 19,//属性界面通用界面
        UIRender = 20,//渲染
        UIProduct = 21,//产品界面
        UIComm = 22,
        UIDoorAttr = 23,
        UICommMaterial = 24,
        UIStyleMaterial = 25,
        UILlighting = 26,
        UITaiMian = 27,
        UIDingXian = 28,
        UIWaterTank = 29,
        UISureAndCancle = 30,
        UIFloorSetting = 31,
        UIFloor = 32,
        UIFeedback = 33,
        UIFrontPlane = 34,
        UIRegionalSetting = 35,
        UIAttrWallpaper = 36,
        UILineSection = 37,//线段的编辑
        UICommonAttribute = 38,
        UIRoomPanel = 39,
        UIWall = 40,
        UIStyleType = 41,
        UICommTips = 42,
        UICommSliderPanel = 43,
        CommOneTips = 44,//1号提示面板
        UIHardFitting = 45,//硬装属性
        UIProgramme = 46,//方案
        UILMTBtnPanel = 47,//LM硬装功能栏面板
        UIWallAttr = 48,
        UITuZhi= 49,
        UITitle = 50,
        UIProgress = 51,//小进度面板
        UISliderPanel = 52,
        UIYiGUI = 53,
        UIYiMen = 54,
        UILightSetting = 55,
        UICustomLightSource = 56,//自定义光源
        UIHoleAtt = 57,//孔洞属性
        UISunSetting = 58,
        UITools = 59,//工具面板
        UIRenderAlbum = 60,//渲染相册面板
        UIFloorMatInfoSetting = 61,//地板样式信息面板
        UIStateConfirm = 62,//功能确认对话框
        UILoginConfirm= 63,//登录对话框
        /// <summary>
        /// UINull has no value and follows 63, so it is 64, filling the gap before UIHistory = 65.
        /// </summary>
        UINull,//空
        UIHistory = 65,
        UIRenderAlbumContent = 66,
        /// <summary>
        /// These take implicit values after 66: UICalPlanDrawing 67, UILoftMaterial 68, UILoftStyle
        /// 69, UIJunFen 70.
        /// </summary>
        UICalPlanDrawing,
        UILoftMaterial,//阁楼主材
        UILoftStyle,
        UIJunFen//降噪面板
    }
    /// <summary>
    /// 绘图类型
    /// </summary>
    public enum PanelType
    {
        /// <summary>
        /// none is 0, the default of mPanelType.
        /// </summary>
        none=0x00,
        /// <summary>
        /// 手绘图
        /// </summary>
        linmoTu=0x01,
        /// <summary>
        /// CAD图
        /// </summary>
        CAD=0x02,
    }

    /// <summary>
    /// 铺装方式
    /// </summary>
    public enum PavingMethodType
    {
        none=0x00,
        /// <summary>
        /// 自由铺装
        /// </summary>
        freeMethod=0x01,
    }
    /// <summary>
    /// 支付系统项目
    /// </summary>
    public enum PayProjec
    {
        /// <summary>
        /// NONE is 0, the default of payProject; MVR is 4.
        /// </summary>
        NONE,
        YiGui,//衣柜
        YingZhuang,//硬装
        ChuGui,//橱柜
        MVR,//MVR
        ObnodexHouse,
        JIAJU,//家具
    }
    
    /// <summary>
    /// 水模道的时候数据点的状态
    /// </summary>
    public enum PointState
    {
        /// <summary>
        /// none is 0 before a point is placed on ground or wall.
        /// </summary>
        none=0x00,
        /// <summary>
        /// 地面
        /// </summary>
        IsGround=0x01 ,
        /// <summary>
        /// 墙体
        /// </summary>
        IsWall=0x02,
    }
    /// <summary>
    /// 铺设板材品名
    /// </summary>
    public enum ProgramMapType
    {
        none = 0x00,
        /// <summary>
        /// Patterns come in blocks of 1 to 6, 101 to 124, 201 to 262 and 301 to 302; new members
        /// need a value not taken in these blocks.
        /// </summary>
        ZhiPu = 0x01,//直铺
        GongZiPu = 0x02,//工字铺
        XuanFengPu = 0x03,//旋风铺
        LiuJiaoPu = 0x04,//6角铺
        SanLiuJiuPu = 0x05,//369铺
        WuFengZhiPu = 0x06,//5风直铺

        FengChePu = 101,
        DaZhuanQianXiaoZhuan = 102,
        BianZhiPu = 103,
        SanJiaoPu = 104,
        JianGePu = 105,
        JiaoCuoPu = 106,
        CuoWeiPu = 107,
        SanJiaoPu_2 = 108,
        FengChePu_2 = 109,
        DaZhuanQianXiaoZhuan_201 = 110,
        XingGuangCuiCan = 111,
        tizipu_shuang = 112,
        DaZhuanQianXiaoZhuan_202 = 113,
        pxcw_2_1 = 114,
        jingzipu_2_1 = 115,
        jjxy = 116,
        pingxingpu_1_1 = 117,
        tizipu_3 = 118,
        renzipin_2 = 119,
        renzipin_4 = 120,
        hsp_1 = 121,
        spgzp_1 = 122,
        spgzp_2 = 123,
        XingXinZhan_YuanJiaoZhuan = 124,

        DaZhuanQianXiaoZhuan_301 = 201,
        DaZhuanQianXiaoZhuan_302 = 202,
        DaZhuanQianXiaoZhuan_303 = 203,
        DaZhuanQianXiaoZhuan_304 = 204,
        LiTiPu = 205,
        PingXingPu3511 = 206,
        yugupin = 207,
        fengchepu_3_1 = 208,
        fengchepu_3_2 = 209,
        jinzipu = 210,
        tizipu_2 = 211,
        jjxy_2 = 212,
        renzipin_3 = 213,
        hsp_2 = 214,
        pingxingpu_7_1 = 215,
        jjxy_3 = 216,
        renzipin_1 = 217,
        hsp_3 = 218,
        fengchepu_8 = 219,
        hsp_4 = 220,
        DaZhuanQianXiaoSanJiaoZhuan = 221,

        fengchepu_3 = 222,
        fengchepu_4 = 223,
        fengchepu_7 = 224,
        FengChePuQianXiaoZhuan304 = 225,
        JiaoCuoPu211 = 226,
        JiaoCuoPu222 = 227,
        JiaoCuoPu242 = 228,
        JiaoCuoPu281 = 229,
        JiaoCuoPu282 = 230,
        JiaoCuoPu3222 = 231,
        jjxy_4 = 232,
        XingGuangCuiCan_2 = 233,
        MoFang211 = 234,
        MoFang241 = 235,
        MoFang246 = 236,
        MoFang253 = 237,
        MoFang3111 = 238,
        MoFang3184 = 239,
        MoFang3221 = 240,
        MoFang3411 = 241,
        MoFang38122 = 242,
        MoFang3984 = 243,
        MoFang41111 = 244,
        MoFang_JuXing_1 = 245,
        MoFang_JuXing_2 = 246,
        PingXingPu221 = 247,
        PingXingPu41111 = 248,
        SanJiaoXingPuFa3 = 249,
        SanJiaoXingQianXiaoZhuan3122 = 250,
        SanJiaoXingQianXiaoZhuan3221 = 251,
        SanJiaoXingQianXiaoZhuan3442 = 252,
        SanWeiYiTi = 253,
        SanWeiYiTi_2 = 254,
        TiZiPu4 = 255,
        TiZiPu5 = 256,
        TiZiPu6 = 257,
        TiZiPu7 = 258,
        TiZiPu8 = 259,
        TiZiPu9 = 260,
        TiZiPu10 = 261,
        PingXingPu223 = 262,


        BoDao_WuJiaoZhuan = 301,
        YouJiaoZhuan = 302,
        Sys = 400,
        ZhuCheng = 401,
       

    }
    /// <summary>
    /// 灯具类型: AddPhysicsLight maps the fixture codes "61" to "64" to the names ending in them. The
    /// name is also the resource name of the light (BOCSRender/RendValue/Light/{name}_Light) and of
    /// its glow material (Render/RendValue/Modle/{name}). Used bare through a using alias as well.
    /// </summary>
    public enum RendLightType
    {
        Ceilinglight_16,
        Ceilinglight_32,
        Ceilinglight_48,
        CraneLight_61,
        WallLight_62,
        FloorLight_63,
        Spotlight_64,
    };
    /// <summary>
    /// 灯光模式
    /// </summary>
    public enum RenderLightMode
    {
        /// <summary>
        /// Day_6500K is 0 and the default of _renderLightMode; custom is 5.
        /// </summary>
        Day_6500K,
        Day_5500K,
        Day_4000K,
        Night_6500K,
        Night_4000K,
        custom,
    };
    /// <summary>
    /// 渲染类型
    /// </summary>
    public enum RenderType
    {
        /// <summary>
        /// 常规渲染
        /// </summary>
        Normal,
        /// <summary>
        /// 顶视图渲染
        /// </summary>
        Top,
        /// <summary>
        /// VR模式渲染
        /// </summary>
        VR
    };
    /// <summary>
    /// 枚举类型
    /// </summary>
    public enum Shannumber
    {
        /// <summary>
        /// 绘制一个边ring
        /// </summary>
        two=0x00,
        /// <summary>
        /// 绘制三个边ring
        /// </summary>
        three=0x01,
        /// <summary>
        /// 绘制四个边ring
        /// </summary>
        four=0x02,
        /// <summary>
        /// 绘制五个边ring
        /// </summary>
        five=0x03,
        /// <summary>
        /// 绘制六个边ring
        /// </summary>
        six=0x04
    };
    /// <summary>
    /// 模板房间类型
    /// </summary>
    public enum TemplateRoomType
    {
        /// <summary>
        /// 空  
        /// </summary>
        none,
        /// <summary>
        ///分类
        /// </summary>
        sort,
        /// <summary>
        ///整套类型
        /// </summary>
        WholeType,
        /// <summary>
        ///户型
        /// </summary>
        roomType,
        /// <summary>
        ///风格     *
        /// </summary>
        roomStyle,
    };
    
    /// <summary>
    /// 替换材质状态
    /// </summary>
    public enum TiHuanMaterial
    {
        /// <summary>
        /// YES is 0, so default(TiHuanMaterial) is YES; tihuan is set to NO explicitly.
        /// </summary>
        YES =0x00,
        NO = 0x01
    }
    /// <summary>
    /// 视角模式
    /// </summary>
    public enum ViewType
    {
        /// <summary>
        /// 2D
        /// </summary>
        TwoD,
        /// <summary>
        /// 俯视
        /// </summary>
        Top,
        /// <summary>
        /// 3D
        /// </summary>
        ThreeD,
        /// <summary>
        /// 自由图模式
        /// </summary>
        Free,
        /// <summary>
        /// Older names used by some callers for the same views.
        /// </summary>
        Plan = TwoD,
        Plane = TwoD,
        Mode2D = TwoD,
        front = TwoD,
        TuZhiView = TwoD,
        View3D = ThreeD,
        Tourists = Free,
        /// <summary>
        /// Views no code switches to yet.
        /// </summary>
        Main = 4,
    }
    /// <summary>
    /// 硬装类型类型
    /// </summary>
    public enum YZ_type
    {
       /// <summary>
       /// 配色方案
       /// </summary>
       ProgramTex=0x00,
       /// <summary>
       /// Values step by five, with Bodaxian_YouJiao as 16 next to Bodaxian_WuJiao at 15.
       /// </summary>
       Tile = 0x05,
       /// <summary>
       /// 踢脚线
       /// </summary>
       KickingLine =10,
       /// <summary>
       /// 无角波打线
       /// </summary>
       Bodaxian_WuJiao =15,
       /// <summary>
       /// 右角波打线
       /// </summary>
       Bodaxian_YouJiao = 16,
       /// <summary>
       /// 装饰线
       /// </summary>
       DecoratingLine=20,
       /// <summary>
       /// 顶角线
       /// </summary>
       DingJiaoXian=25
    };
    /// <summary>
    /// 衣柜的撤销类型
    /// </summary>
    public enum YiGuiCXHFType
    {
        /// <summary>
        /// 删除
        /// </summary>
        YiGuiRedoUndo_Delete = 0x00,
        /// <summary>
        /// 添加
        /// </summary>
        YiGuiRedoUndo_Add = 0x01,
        /// <summary>
        /// 移动
        /// </summary>
        YiGuiRedoUndo_Move = 0x02,
        /// <summary>
        /// 旋转
        /// </summary>
        YiGuiRedoUndo_Rotate = 0x03,
        /// <summary>
        /// 销毁; a delete, recorded by hiding the cabinet
        /// </summary>
        YiGuiUndoRedo_Destory = YiGuiRedoUndo_Delete,
    };
    /// <summary>
    /// 衣柜的视角模式
    /// </summary>
    public enum YiGuiView
    {
        /// <summary>
        /// none is 0; yiGuiView starts at SanD, value 1.
        /// </summary>
        none = 0x00,
        SanD = 0x01,//3D 场景
        Top = 0x02,//顶视角 2D平面场景
        Front=0x03,//front平面场景
    };
}
