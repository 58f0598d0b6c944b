using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Lays tile textures out in a named pattern (拼法) and returns one repeat cell of it as a texture.
/// Each pattern is a list of placements in a cell measured in tiles (1 = the size of t1):
/// "i x y w h [r]" puts tile i on the rectangle (x, y, w, h) turned r quarter turns;
/// "P|T i ox oy ux uy vx vy" puts it on the parallelogram (or its lower triangle) spanned by U and V
/// from O; "H i x y w h" puts it on the flat-top hexagon in that box. Placements may run over the
/// cell edge: they wrap, as the cell repeats. Later placements cover earlier ones.
/// Grout lines of lineWidth pixels are drawn where two placements meet; noBorderImage gets the
/// same cell without them. The obj's material is scaled so one cell spans cellW x cellH tiles of
/// the UVs that MatsUtil builds.
/// </summary>
public static class FloorTiledMgr
{
    /// <summary>
    /// Colour of the grout lines.
    /// </summary>
    static readonly Color groutColor = new Color(0.85f, 0.85f, 0.85f, 1f);
    /// <summary>
    /// Placements reach this far (in tile lengths) past their edges, so that pixels on a shared edge are not lost.
    /// </summary>
    const float Eps = 0.001f;

    #region 单砖
    /// <summary>直铺: square tiles in a plain grid.</summary>
    public static Texture ZhiPu(Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 1");
    /// <summary>工字铺: half-height bricks, every second row shifted by half a brick.</summary>
    public static Texture GongZiPu(Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 .5;0 .5 .5 1 .5");
    /// <summary>369铺: planks, each row shifted by a third.</summary>
    public static Texture SanLiuJiuPu(Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1 }, obj, ref noBorderImage, lineWidth, 1, 1.5f, "0 0 0 1 .5;0 .33333 .5 1 .5;0 .66667 1 1 .5");
    /// <summary>旋风铺: four planks turning round a small square.</summary>
    public static Texture XuanFengPu(Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1 }, obj, ref noBorderImage, lineWidth, 1.5f, 1.5f, Pin(1, .5f, "0000", '0', 0));
    /// <summary>六边铺: hexagons in offset columns.</summary>
    public static Texture LiuBianPu(Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1 }, obj, ref noBorderImage, lineWidth, 1.5f, .8660254f, "H 0 0 0 1 .8660254;H 0 .75 .4330127 1 .8660254");
    #endregion

    #region 双砖
    /// <summary>交错铺: checkerboard of the two tiles.</summary>
    public static Texture JiaoCuoPu(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 2, 2, Grid("01/10"));
    public static Texture JiaoCuoPu211(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 2, 1, "0 0 0 1 .5;1 1 0 1 .5;1 0 .5 1 .5;0 1 .5 1 .5");
    public static Texture JiaoCuoPu222(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 4, 4, Grid("0011/0011/1100/1100"));
    public static Texture JiaoCuoPu242(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 2, 2, Grid("01/00"));
    public static Texture JiaoCuoPu281(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 4, 2, Grid("0001/0000"));
    public static Texture JiaoCuoPu282(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 4, 2, Grid("0001/0100"));
    /// <summary>间隔铺: rows of the two tiles in turn.</summary>
    public static Texture JianGePu(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 2, Grid("0/1"));
    /// <summary>三角铺: each square cut on its diagonal into a triangle of each tile.</summary>
    public static Texture SanJiaoPu(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 1, "T 0 0 0 1 0 0 1;T 1 1 1 -1 0 0 -1");
    /// <summary>三角铺2: as SanJiaoPu with the diagonal turning from square to square.</summary>
    public static Texture SanJiaoPu_2(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 2, 2,
            "T 0 0 0 1 0 0 1;T 1 1 1 -1 0 0 -1;T 0 2 0 0 1 -1 0;T 1 1 1 0 -1 1 0;T 0 1 1 0 1 -1 0;T 1 0 2 0 -1 1 0;T 0 1 1 1 0 0 1;T 1 2 2 -1 0 0 -1");
    /// <summary>三角形铺法: equilateral triangles, t1 pointing up and t2 down.</summary>
    public static Texture SanJiaoXingPuFa3(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 1.7320508f,
            "T 0 0 0 1 0 .5 .8660254;T 1 .5 .8660254 1 0 .5 -.8660254;T 0 .5 .8660254 1 0 .5 .8660254;T 1 1 1.7320508 1 0 .5 -.8660254");
    /// <summary>风车铺: big t1 squares with small t2 squares between them (hopscotch).</summary>
    public static Texture FengChePu(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 2.5f, 2.5f, Hop(2, "0", "1"));
    /// <summary>风车铺2: four t1 planks turning round a t2 square.</summary>
    public static Texture FengChePu_2(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1.5f, 1.5f, Pin(1, .5f, "0000", '1', 0));
    public static Texture FengChePu3(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1.5f, 1.5f, Pin(1, .5f, "0101", '0', 0));
    public static Texture FengChePu4(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 10 / 3f, 10 / 3f, Hop(3, "0", "1"));
    public static Texture FengChePu7(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 4 / 3f, 4 / 3f, Pin(1, 1 / 3f, "0000", '1', 0));
    /// <summary>大砖嵌小砖: big t1 squares with a small t2 diamond set in at the corners.</summary>
    public static Texture DaZhuanQianXiaoZhuan(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 1;P 1 0 -.2 .2 .2 -.2 .2");
    public static Texture DaZhuanQianXiaoZhuan_304(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 1;1 .3 .3 .4 .4");
    /// <summary>错位铺: rows of squares, every second row shifted by half and of t2.</summary>
    public static Texture CuoWeiPu(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 2, "0 0 0 1 1;1 .5 1 1 1");
    /// <summary>平行错位: rows of planks, t1 and t2 in turn, shifted by half.</summary>
    public static Texture PingXingCuoWei21(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 .5;1 .5 .5 1 .5");
    /// <summary>编织铺: basket weave, pairs of t1 planks across and t2 planks along.</summary>
    public static Texture BianZhiPu(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 2, 2, Checker(2, "0", "1"));
    /// <summary>横竖拼: whole tiles, t1 lying and t2 standing, as a checkerboard.</summary>
    public static Texture HengShuPin1(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 2, 2, Checker(1, "0", "1"));
    public static Texture HengShuPu32(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 2, 2, Checker(3, "0", "1"));
    public static Texture HengShuPu43(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 2, 2, Checker(4, "0", "1"));
    /// <summary>星光璀璨: a t2 diamond inside each t1 square.</summary>
    public static Texture XingGuangCuiCan(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 1;P 1 .5 0 .5 .5 -.5 .5");
    /// <summary>井字铺: t2 squares framed by t1 planks.</summary>
    public static Texture JingZiPu21(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1.5f, 1.5f, "1 0 0 1 1;0 0 1 1 .5;0 1 0 .5 1 1;0 1 1 .5 .5");
    /// <summary>紧紧相依: a t1 square beside two t2 planks, rows shifted.</summary>
    public static Texture JinJinXiangYi(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 2, 2, "0 0 0 1 1;1 1 0 1 .5;1 1 .5 1 .5;0 1 1 1 1;1 0 1 1 .5;1 0 1.5 1 .5");
    /// <summary>平行铺: rows of planks, t1 and t2 in turn.</summary>
    public static Texture PingXingPu1(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 1, Rows("01", .5f));
    public static Texture PingXingPu221(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, .75f, Rows("001", .25f));
    public static Texture PingXingPu223(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 1.25f, Rows("00111", .25f));
    /// <summary>梯子铺: a t1 rail with t2 rungs.</summary>
    public static Texture TiZiPu3(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 .25 1 1;1 .25 0 .75 .5;1 .25 .5 .75 .5");
    /// <summary>双梯子铺: t2 rungs between two t1 rails.</summary>
    public static Texture TiZiPuShuang(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1.5f, 1, "0 0 0 .25 1 1;0 1.25 0 .25 1 1;1 .25 0 1 .5;1 .25 .5 1 .5");
    /// <summary>双拼工字: pairs of planks, t1 pairs and t2 pairs shifted by half.</summary>
    public static Texture ShuangPinGongZi1(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 .25;0 0 .25 1 .25;1 .5 .5 1 .25;1 .5 .75 1 .25");
    public static Texture ShuangPinGongZi2(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 .25 1 1;0 .25 0 .25 1 1;1 .5 .5 .25 1 1;1 .75 .5 .25 1 1");
    /// <summary>魔方铺: 3 x 3 blocks of the two tiles.</summary>
    public static Texture MoFangPu211(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 3, 3, Grid("010/101/010"));
    public static Texture MoFangPu241(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 3, 3, Grid("000/010/000"));
    public static Texture MoFangPu246(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 4, 4, Grid("0011/0110/1100/1001"));
    public static Texture MoFangPu253(Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2 }, obj, ref noBorderImage, lineWidth, 3, 3, Grid("011/101/110"));
    #endregion

    #region 三砖及以上
    /// <summary>大砖嵌小砖: big t1 squares, t2 diamonds at the corners, a small t3 square in the middle.</summary>
    public static Texture DaZhuanQianXiaoZhuan_201(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 1;P 1 0 -.2 .2 .2 -.2 .2;2 .4 .4 .2 .2");
    public static Texture DaZhuanQianXiaoZhuan_202(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 2, 2,
            Grid("00/00") + "1 -.15 -.15 .3 .3;2 .85 -.15 .3 .3;2 -.15 .85 .3 .3;1 .85 .85 .3 .3");
    public static Texture DaZhuanQianXiaoZhuan_301(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 1;1 -.15 -.15 .3 .3;2 .4 -.1 .2 .2;2 -.1 .4 .2 .2");
    public static Texture DaZhuanQianXiaoZhuan_302(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 2, 2,
            Grid("02/20") + "P 1 0 -.2 .2 .2 -.2 .2;P 1 1 -.2 .2 .2 -.2 .2;P 1 0 .8 .2 .2 -.2 .2;P 1 1 .8 .2 .2 -.2 .2");
    public static Texture DaZhuanQianXiaoZhuan_303(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 1;P 1 0 -.2 .2 .2 -.2 .2;P 2 .5 .3 .2 .2 -.2 .2");
    /// <summary>大砖嵌小三角砖: big t1 squares with t2 and t3 triangles at opposite corners.</summary>
    public static Texture DaZhuanQianXiaoSanJiaoZhuan(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 1;T 1 0 0 .3 0 0 .3;T 2 1 1 -.3 0 0 -.3");
    public static Texture XingGuangCuiCan2(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 1 1;P 1 .5 0 .5 .5 -.5 .5;2 -.1 -.1 .2 .2");
    /// <summary>立体铺: tumbling blocks, three diamonds (top t1, left t2, right t3) to a hexagon.</summary>
    public static Texture LiTiPu(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1.7320508f, 3, Cube(0, 0) + Cube(.8660254f, 1.5f));
    /// <summary>三位一体: blocks of three planks (t1, t2, t3), lying and standing as a checkerboard.</summary>
    public static Texture SanWeiYiTi(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 2, 2, Checker(3, "012", "012"));
    public static Texture SanWeiYiTi2(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1, 2, Planks(0, 0, 3, false, "012") + Planks(.5f, 1, 3, false, "012"));
    public static Texture JiaoCuoPu3222(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 3, 3, Grid("012/120/201"));
    /// <summary>鱼骨拼: herringbone of planks, lying t1 and t3 in turn, standing t2.</summary>
    public static Texture YuGuPin(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1, 1,
            "0 0 0 .5 .25;1 0 .25 .25 .5 1;2 .25 .25 .5 .25;1 .25 .5 .25 .5 1;0 .5 .5 .5 .25;1 .5 .75 .25 .5 1;2 .75 .75 .5 .25;1 .75 1 .25 .5 1");
    public static Texture MoFangPu3184(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 3, 3, Grid("012/121/210"));
    public static Texture MoFangPu38122(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 3, 3, Grid("010/212/010"));
    public static Texture MoFangPu3984(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 3, 3, Grid("012/201/120"));
    /// <summary>魔方矩形: standing planks t1, t2, t3, the next row turned round.</summary>
    public static Texture MoFangJuXing2(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1.5f, 2,
            "0 0 0 .5 1 1;1 .5 0 .5 1 1;2 1 0 .5 1 1;2 0 1 .5 1 1;0 .5 1 .5 1 1;1 1 1 .5 1 1");
    /// <summary>梯子铺: a t1 rail with t2 and t3 rungs.</summary>
    public static Texture TiZiPu2(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 .25 1 1;1 .25 0 .75 .5;2 .25 .5 .75 .5");
    public static Texture TiZiPu4(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1, 1, "0 0 0 .25 1 1;" + Rungs(.25f, .75f, "1212", .25f));
    public static Texture TiZiPu5(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 2, 1,
            "0 0 0 .25 1 1;" + Rungs(.25f, .75f, "11", .5f) + "2 1 0 .25 1 1;" + Rungs(1.25f, .75f, "11", .5f));
    public static Texture TiZiPu7(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 2, 1,
            "0 0 0 .25 1 1;" + Rungs(.25f, .75f, "11", .5f) + "0 1 0 .25 1 1;2 1.25 .25 .75 .5;2 1.25 .75 .75 .5");
    public static Texture TiZiPu8(Texture2D t1, Texture2D t2, Texture2D t3, Texture2D t4, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3, t4 }, obj, ref noBorderImage, lineWidth, 1, 1.5f, "0 0 0 .25 1.5 1;" + Rungs(.25f, .75f, "123", .5f));
    public static Texture JingZiPu31(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1.5f, 1.5f, "1 0 0 1 1;0 0 1 1 .5;0 1 0 .5 1 1;2 1 1 .5 .5");
    /// <summary>风车嵌小砖: t1 planks round a t2 square, a t3 diamond at the corners.</summary>
    public static Texture FengCheQianXiaoZhuan3448(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1.5f, 1.5f, Pin(1, .5f, "0000", '1', 0) + "P 2 0 -.15 .15 .15 -.15 .15");
    public static Texture PingXingPu3511(Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3 }, obj, ref noBorderImage, lineWidth, 1, 1.75f, Rows("0000012", .25f));
    public static Texture PingXingPu41111(Texture2D t1, Texture2D t2, Texture2D t3, Texture2D t4, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3, t4 }, obj, ref noBorderImage, lineWidth, 1, 1, Rows("0123", .25f));
    public static Texture HengShuPu25(Texture2D t1, Texture2D t2, Texture2D t3, Texture2D t4, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3, t4 }, obj, ref noBorderImage, lineWidth, 2, 2, Checker(2, "01", "23"));
    public static Texture MoFangJuXing1(Texture2D t1, Texture2D t2, Texture2D t3, Texture2D t4, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3, t4 }, obj, ref noBorderImage, lineWidth, 2, 1, "0 0 0 1 .5;1 0 .5 1 .5;2 1 0 .5 1 1;3 1.5 0 .5 1 1");
    /// <summary>风车铺: two pinwheels, t1 planks round t2 and t3 planks round t4.</summary>
    public static Texture FengChePu8(Texture2D t1, Texture2D t2, Texture2D t3, Texture2D t4, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3, t4 }, obj, ref noBorderImage, lineWidth, 3, 1.5f, Pin(1, .5f, "0000", '1', 0) + Pin(1, .5f, "2222", '3', 1.5f));
    public static Texture FengChePu31(Texture2D t1, Texture2D t2, Texture2D t3, Texture2D t4, Texture2D t5, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3, t4, t5 }, obj, ref noBorderImage, lineWidth, 1.5f, 1.5f, Pin(1, .5f, "0123", '4', 0));
    public static Texture FengChePu32(Texture2D t1, Texture2D t2, Texture2D t3, Texture2D t4, Texture2D t5, Texture2D t6, Texture2D t7, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3, t4, t5, t6, t7 }, obj, ref noBorderImage, lineWidth, 2.5f, 2.5f, Hop(2, "01234", "56"));
    public static Texture PingXing71(Texture2D t1, Texture2D t2, Texture2D t3, Texture2D t4, Texture2D t5, Texture2D t6, Texture2D t7, GameObject obj, ref Texture2D noBorderImage, int lineWidth)
        => Lay(new[] { t1, t2, t3, t4, t5, t6, t7 }, obj, ref noBorderImage, lineWidth, 1, 1.75f, Rows("0123456", .25f));
    #endregion

    #region 排布
    /// <summary>
    /// Square tiles by rows of digits ("01/10": first row 0 1, second row 1 0).
    /// </summary>
    static string Grid(string map)
    {
        string s = "";
        string[] rows = map.Split('/');
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
                s += Place(rows[y][x] - '0', x, y, 1, 1, 0);
        return s;
    }

    /// <summary>
    /// Full-width planks of height h, one a row, tile by the digits of texs.
    /// </summary>
    static string Rows(string texs, float h)
    {
        string s = "";
        for (int i = 0; i < texs.Length; i++)
            s += Place(texs[i] - '0', 0, i * h, 1, h, 0);
        return s;
    }

    /// <summary>
    /// Rungs of a ladder from x, each of width w and height h, tile by the digits of texs.
    /// </summary>
    static string Rungs(float x, float w, string texs, float h)
    {
        string s = "";
        for (int i = 0; i < texs.Length; i++)
            s += Place(texs[i] - '0', x, i * h, w, h, 0);
        return s;
    }

    /// <summary>
    /// The unit square at (x, y) cut into n planks, lying or standing, tiles by the digits of texs in turn.
    /// </summary>
    static string Planks(float x, float y, int n, bool standing, string texs)
    {
        string s = "";
        for (int i = 0; i < n; i++)
        {
            int t = texs[i % texs.Length] - '0';
            s += standing ? Place(t, x + i / (float)n, y, 1f / n, 1, 1) : Place(t, x, y + i / (float)n, 1, 1f / n, 0);
        }
        return s;
    }

    /// <summary>
    /// 2 x 2 cell of plank blocks: lying blocks (tiles from lying) and standing blocks as a checkerboard.
    /// </summary>
    static string Checker(int n, string lying, string standing)
    {
        return Planks(0, 0, n, false, lying) + Planks(1, 0, n, true, standing) + Planks(0, 1, n, true, standing) + Planks(1, 1, n, false, lying);
    }

    /// <summary>
    /// Pinwheel block at x = ox: four a x b planks (tiles from rects) turning round an (a - b) square.
    /// </summary>
    static string Pin(float a, float b, string rects, char centre, float ox)
    {
        return Place(rects[0] - '0', ox, 0, a, b, 0) + Place(rects[1] - '0', ox + a, 0, b, a, 1) + Place(rects[2] - '0', ox + b, a, a, b, 2)
            + Place(rects[3] - '0', ox, b, b, a, 3) + Place(centre - '0', ox + b, b, a - b, a - b, 0);
    }

    /// <summary>
    /// Hopscotch of unit squares and squares of side 1/k: the cell is k + 1/k wide and holds k*k + 1 of each.
    /// </summary>
    static string Hop(int k, string big, string small)
    {
        string s = "";
        float side = 1f / k, period = k + side;
        for (int i = 0; i < k * k + 1; i++)
        {
            float x = i % period, y = i * side % period;
            s += Place(big[i % big.Length] - '0', x, y, 1, 1, 0) + Place(small[i % small.Length] - '0', x + 1, y, side, side, 0);
        }
        return s;
    }

    /// <summary>
    /// Hexagon of radius 1 about (x, y) as three diamonds: top tile 0, left tile 1, right tile 2.
    /// </summary>
    static string Cube(float x, float y)
    {
        return Format("P 0", x, y, .8660254f, .5f, -.8660254f, .5f) + Format("P 1", x, y, -.8660254f, .5f, 0, -1) + Format("P 2", x, y, 0, -1, .8660254f, .5f);
    }

    static string Place(int tile, float x, float y, float w, float h, int turns)
    {
        return Format(tile.ToString(), x, y, w, h, turns);
    }

    static string Format(string head, params float[] values)
    {
        string s = head;
        foreach (float v in values)
            s += " " + v.ToString("R", CultureInfo.InvariantCulture);
        return s + ";";
    }
    #endregion

    #region 合成
    /// <summary>
    /// Composes one cell (cellW x cellH tiles) from the layout, with and without grout lines.
    /// One tile is drawn with as many pixels as t1 is wide, kept between 32 and 1024 over the cell.
    /// </summary>
    static Texture Lay(Texture2D[] tiles, GameObject obj, ref Texture2D noBorderImage, int lineWidth, float cellW, float cellH, string layout)
    {
        int unit = Mathf.Clamp(tiles[0] != null ? tiles[0].width : 256, 32, Mathf.Max(32, (int)(1024 / Mathf.Max(cellW, cellH))));
        int w = Mathf.Max(1, Mathf.RoundToInt(cellW * unit)), h = Mathf.Max(1, Mathf.RoundToInt(cellH * unit));
        Vector2 scale = new Vector2(w / cellW, h / cellH);
        // Placement drawn at each pixel and which repeat of the cell it was drawn from.
        int[] ids = new int[w * h], repX = new int[w * h], repY = new int[w * h];
        Color[] plain = new Color[w * h];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = -1;
            plain[i] = groutColor;
        }
        Color[][] pixels = new Color[tiles.Length][];
        for (int i = 0; i < tiles.Length; i++)
            pixels[i] = tiles[i] != null ? tiles[i].GetPixels() : null;

        string[] items = layout.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int k = 0; k < items.Length; k++)
        {
            float[] p = Parse(items[k], out char shape);
            int t = (int)p[0];
            // Scaled per axis so that the cell fills w x h exactly and repeats without a seam.
            Vector2 o = Vector2.Scale(new Vector2(p[1], p[2]), scale), u = Vector2.Scale(new Vector2(p[3], p[4]), scale), v = Vector2.Scale(new Vector2(p[5], p[6]), scale);
            float det = u.x * v.y - u.y * v.x;
            Vector2 min = Vector2.Min(Vector2.Min(o, o + u), Vector2.Min(o + v, o + u + v));
            Vector2 max = Vector2.Max(Vector2.Max(o, o + u), Vector2.Max(o + v, o + u + v));
            for (int py = Mathf.FloorToInt(min.y); py < Mathf.CeilToInt(max.y); py++)
            {
                for (int px = Mathf.FloorToInt(min.x); px < Mathf.CeilToInt(max.x); px++)
                {
                    // Pixel centre in the placement's own (a, b) coordinates, 0..1 over the tile.
                    float dx = px + .5f - o.x, dy = py + .5f - o.y;
                    float a = (dx * v.y - dy * v.x) / det, b = (u.x * dy - u.y * dx) / det;
                    if (a < -Eps || a >= 1 + Eps || b < -Eps || b >= 1 + Eps)
                        continue;
                    if (shape == 'T' && a + b > 1)
                        continue;
                    if (shape == 'H' && Math.Abs(b - .5f) > 1 - 2 * Math.Abs(a - .5f))
                        continue;
                    int index = Wrap(px, w) + Wrap(py, h) * w;
                    ids[index] = k;
                    repX[index] = Floor(px, w);
                    repY[index] = Floor(py, h);
                    plain[index] = Sample(tiles[t], pixels[t], a, b);
                }
            }
        }

        // A pixel is grout where another tile (or none) lies within lineWidth pixels to the right or
        // above; the same placement drawn from another repeat of the cell is another tile.
        Color[] lined = (Color[])plain.Clone();
        for (int y = 0; y < h; y++)
        {
            for (int x = 0; x < w; x++)
            {
                int i = x + y * w;
                bool grout = ids[i] < 0;
                for (int d = 1; d <= lineWidth && !grout; d++)
                {
                    int right = Wrap(x + d, w) + y * w, up = x + Wrap(y + d, h) * w;
                    grout = ids[right] != ids[i] || repX[right] - Floor(x + d, w) != repX[i] || repY[right] != repY[i]
                        || ids[up] != ids[i] || repX[up] != repX[i] || repY[up] - Floor(y + d, h) != repY[i];
                }
                if (grout)
                    lined[i] = groutColor;
            }
        }

        noBorderImage = MakeTexture(w, h, plain);
        Texture2D tex = MakeTexture(w, h, lined);
        Renderer renderer = obj != null ? obj.GetComponent<Renderer>() : null;
        if (renderer != null && renderer.material != null)
            renderer.material.mainTextureScale = new Vector2(1f / cellW, 1f / cellH);
        return tex;
    }

    /// <summary>
    /// One placement: tile, origin, U and V in tiles. A rectangle "i x y w h r" is turned into its
    /// origin and axes so that the tile's own x axis runs along the turned side.
    /// </summary>
    static float[] Parse(string item, out char shape)
    {
        string[] parts = item.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        shape = char.IsLetter(parts[0][0]) ? parts[0][0] : 'R';
        int first = shape == 'R' ? 0 : 1;
        float[] f = new float[parts.Length - first];
        for (int i = 0; i < f.Length; i++)
            f[i] = float.Parse(parts[i + first], CultureInfo.InvariantCulture);
        if (shape == 'P' || shape == 'T')
            return f;
        float x = f[1], y = f[2], w = f[3], h = f[4];
        int turns = f.Length > 5 ? (int)f[5] % 4 : 0;
        switch (turns)
        {
            case 1: return new[] { f[0], x + w, y, 0, h, -w, 0 };
            case 2: return new[] { f[0], x + w, y + h, -w, 0, 0, -h };
            case 3: return new[] { f[0], x, y + h, 0, -h, w, 0 };
            default: return new[] { f[0], x, y, w, 0, 0, h };
        }
    }

    static Color Sample(Texture2D tile, Color[] pixels, float a, float b)
    {
        if (tile == null || pixels == null || pixels.Length == 0)
            return Color.white;
        int x = Mathf.Clamp((int)(a * tile.width), 0, tile.width - 1);
        int y = Mathf.Clamp((int)(b * tile.height), 0, tile.height - 1);
        return pixels[x + y * tile.width];
    }

    static int Wrap(int i, int n)
    {
        return ((i % n) + n) % n;
    }

    static int Floor(int i, int n)
    {
        return (i - Wrap(i, n)) / n;
    }

    static Texture2D MakeTexture(int w, int h, Color[] colors)
    {
        Texture2D tex = new Texture2D(w, h);
        tex.wrapMode = TextureWrapMode.Repeat;
        tex.SetPixels(colors);
        tex.Apply();
        return tex;
    }
    #endregion
}
