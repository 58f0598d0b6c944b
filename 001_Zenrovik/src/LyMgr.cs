/// <summary>
/// Layer indices and camera/raycast masks. The indices are those of EnumList.Layer; EditRegion,
/// Tile and TuzhiBack take the free indices 23 to 25.
/// </summary>
public static class LyMgr
{
    public const int L_Default = (int)EnumList.Layer.Default;
    public const int L_IgnoreRaycast = (int)EnumList.Layer.IgnoreRaycast;
    public const int L_WallLayer = (int)EnumList.Layer.WallLayer;
    public const int L_FloorLayer = (int)EnumList.Layer.FloorLayer;
    public const int L_RoofLayer = (int)EnumList.Layer.RoofLayer;
    public const int L_Jiaju_wall = (int)EnumList.Layer.Jiaju_wall;
    public const int L_Jiaju_floor = (int)EnumList.Layer.Jiaju_floor;
    public const int L_Jiaju_roof = (int)EnumList.Layer.Jiaju_roof;
    public const int L_Tihuan_material = (int)EnumList.Layer.Tihuan_material;
    public const int L_Auxiliary = (int)EnumList.Layer.Auxiliary;
    public const int L_Board = (int)EnumList.Layer.Board;
    public const int L_JieGou = (int)EnumList.Layer.JieGou;
    /// <summary>
    /// 区域编辑
    /// </summary>
    public const int L_EditRegion = 23;
    /// <summary>
    /// 瓷砖
    /// </summary>
    public const int L_Tile = 24;
    /// <summary>
    /// 图纸背景, seen only by the drawing camera.
    /// </summary>
    public const int L_TuzhiBack = 25;

    /// <summary>
    /// Every scene layer the main camera shows in the room; the UI, material-replacement,
    /// region-edit and drawing-background layers are left out.
    /// </summary>
    public const int Mask_All = (1 << L_Default) | (1 << (int)EnumList.Layer.TransparentFX) | (1 << L_IgnoreRaycast)
        | (1 << (int)EnumList.Layer.Water) | (1 << L_WallLayer) | (1 << L_FloorLayer) | (1 << L_RoofLayer)
        | (1 << L_Jiaju_wall) | (1 << L_Jiaju_floor) | (1 << L_Jiaju_roof) | (1 << L_Auxiliary)
        | (1 << (int)EnumList.Layer.Tool) | (1 << (int)EnumList.Layer.Closet) | (1 << (int)EnumList.Layer.Frame)
        | (1 << L_Board) | (1 << (int)EnumList.Layer.JiaoXian) | (1 << L_JieGou) | (1 << (int)EnumList.Layer.Point)
        | (1 << L_Tile);
    /// <summary>
    /// Plan view: everything but the ceiling and what hangs from it.
    /// </summary>
    public const int Mask_2D = Mask_All & ~((1 << L_RoofLayer) | (1 << L_Jiaju_roof));
    /// <summary>
    /// Plan view while a ceiling item is placed.
    /// </summary>
    public const int Mask_2DHasRoof = Mask_2D | (1 << L_Jiaju_roof);
    /// <summary>
    /// 3D camera above the walls: the ceiling is hidden so the rooms show.
    /// </summary>
    public const int Mask_3D = Mask_All & ~((1 << L_RoofLayer) | (1 << L_Jiaju_roof));
    /// <summary>
    /// 3D camera below the floor: the floor is hidden.
    /// </summary>
    public const int Mask_Bottom = Mask_All & ~(1 << L_FloorLayer);
    /// <summary>
    /// Top capture for the CAD drawing: walls, floors and structural parts.
    /// </summary>
    public const int Mask_CAD = (1 << L_WallLayer) | (1 << L_FloorLayer) | (1 << L_JieGou);
    /// <summary>
    /// Top capture of the plan picture, without furniture.
    /// </summary>
    public const int Mask_Capture = (1 << L_WallLayer) | (1 << L_FloorLayer) | (1 << L_JieGou) | (1 << L_Tile);
    /// <summary>
    /// Furniture and cabinet layers, added to Mask_Capture when furniture is wanted.
    /// </summary>
    public const int Mask_Furniture = (1 << L_Jiaju_wall) | (1 << L_Jiaju_floor) | (1 << (int)EnumList.Layer.Closet)
        | (1 << (int)EnumList.Layer.Frame) | (1 << L_Board) | (1 << (int)EnumList.Layer.JiaoXian);
    /// <summary>
    /// What a cabinet's distance rays stop at: walls and other floor furniture.
    /// </summary>
    public const int Mask_FZX = (1 << L_WallLayer) | (1 << L_Jiaju_floor) | (1 << (int)EnumList.Layer.Closet);
    /// <summary>
    /// Material replacement: only the copy being re-textured.
    /// </summary>
    public const int Mask_TiHuan = 1 << L_Tihuan_material;
}
