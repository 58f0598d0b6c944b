/*
 * Holds the shared drawing settings for the house designer: wall height, line and wall materials,
 * highlight colours and the default floor texture. Most materials are static fields created when
 * the class is first used, and Initial then gives them their colours and builds the 3D wall
 * materials from the 2D one. Initial must run before wallMat3D, wallMat3DCut or matDragLine are
 * read, since they stay null until then. Changing WallHeight rebuilds the houses at once, and
 * Initial ends by starting an asynchronous load of the default floor texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 设计户型 配置
/// </summary>
public class DHConfig : Singleton<DHConfig>
{
    public string defaultFloorID = "8KKJ69QX5UMS";// 默认的通铺石材

    private int defaultYaoID = 4004;
    public Vector3 min = new Vector3(-99999f, -99999f, -99999f);

    /// <summary>
    /// Each field gets its own Instantiate copy of the Resources asset, so recolouring one copy
    /// leaves the asset and the other copies unchanged.
    /// </summary>
    public static Material matDrawLine = GameObject.Instantiate(Resources.Load("Materials/Gizm")) as Material;
    public static Material sizeLineMat = GameObject.Instantiate(Resources.Load("Materials/Gizm")) as Material;
    public static Material gridMat = GameObject.Instantiate(Resources.Load("Materials/gridMat")) as Material;

    public static readonly float wallWidth = 0.12f;// 墙厚度
    static float wallHeight = 2.9f; // 墙高度
    /// <summary>
    /// Sits just above the wall top, e.g. 2.9 + 0.005 = 2.905 with the default height.
    /// </summary>
    public static float PointHight
    {
        get
        {
            return WallHeight + 0.005f;
        }
    }
    public static float WallHeight
    {
        get
        {
            return wallHeight;
        }
        set
        {
            // The height is stored before RefreshHouses is called so the rebuild sees the new
            // value; afterwards the 3D house object is switched on, even if it was hidden.
            wallHeight = value;
            CreateHouse.Instance.RefreshHouses();
            GameObject houseObj = CreateHouse.Instance.House3D.gameObject;
            houseObj.SetActive(true);
        }
    }

    //默认材质球
    public static Material wallMat2D = MatsUtil.Instance.StdMat;// 平面图 墙材质
    public static Material wallMat3D;// 三维房屋 墙材质
    public static Material wallMat3DCut;// 三维房屋 剖面墙材质
    public static Material bearingWallMat2D = MatsUtil.Instance.StdMat;// 承重墙材质
    public static Material lowWallMat2D = MatsUtil.Instance.StdMat;// 矮墙材质
    public static Material selecteWallMat2D = MatsUtil.Instance.StdMat;// 选中墙材质
    public static Material floorMat = MatsUtil.Instance.StdMat;// 地板材质
    public static Material roofMat = MatsUtil.Instance.StdMat;// 天花材质
    public static Material matDragLine;

    public static Material matAttackLine = GameObject.Instantiate(Resources.Load("Materials/Gizm")) as Material;
    public static Material matEdAttackPoint = GameObject.Instantiate(Resources.Load("Materials/Gizm")) as Material;
    public static Material matEdAttackLine = GameObject.Instantiate(Resources.Load("Materials/Gizm")) as Material;
    public static Color32 pointWarrning = new Color32(225, 184, 50, 255);

    public static Material pointMat = GameObject.Instantiate(Resources.Load("Materials/point_center")) as Material;

    public static readonly float slOffset = 1.4f;
    public static readonly float slct1 = 0.15f;
    public static readonly float slct2 = 0.1f;
    public static readonly float InnerOutsideDis = 0.4f;

    public static Material Get2DWallMat(EnumList.IsWall walltype)
    {
        // bearingWall and lowWall get their own materials; any other wall type falls back to
        // wallMat2D.
        switch (walltype)
        {
            case EnumList.IsWall.bearingWall:
                return bearingWallMat2D;
            case EnumList.IsWall.lowWall:
                return lowWallMat2D;
            default:
                return wallMat2D;
        }
    }
    public Texture2D floorTex;
    public Texture2D bodaTex;
    public Texture2D yaoTex;
    /// <summary>
    /// 初始化颜色
    /// </summary>
    public void Initial()
    {
        wallMat2D.color = new Color32(150, 150, 150, 255);
        bearingWallMat2D.color = new Color32(50, 50, 50, 255);
        lowWallMat2D.color = new Color32(200, 200, 200, 255);
        selecteWallMat2D.color = new Color32(150, 165, 200, 220);

        // Copied after wallMat2D is coloured, then set to white; wallMat3DCut is copied from this
        // and set to light grey.
        wallMat3D = UnityEngine.Object.Instantiate(wallMat2D) as Material;
        wallMat3D.color = new Color32(255, 255, 255, 255);

        wallMat3DCut = UnityEngine.Object.Instantiate(wallMat3D) as Material;

        wallMat3DCut.color = new Color32(200, 200, 200, 255);

        floorMat.color = new Color32(230, 230, 230, 255);
        // Set through named shader properties, so these only take effect if roofMat's shader
        // defines _Color, _Metallic and _Glossiness.
        roofMat.SetColor("_Color", new Color32(200, 200, 200, 255));//天花板平面颜色
        roofMat.SetFloat("_Metallic", 0.05f);//材质金属度
        roofMat.SetFloat("_Glossiness", 0.01f);//材质光滑度

        sizeLineMat.color = new Color32(0, 0, 0, 255);

        //编辑状态下用到的
        matDragLine = new Material(Shader.Find("Hidden/Internal-Colored")) { hideFlags = HideFlags.HideAndDontSave };
        matDragLine.color = new Color32(100, 100, 100, 255);
        matDrawLine.color = new Color32(178, 194, 234, 255);

        matAttackLine.color = new Color32(0, 0, 0, 255);
        matEdAttackPoint.color = new Color32(49, 77, 121, 255);
        matEdAttackLine.color = new Color32(49, 77, 121, 230);
        Resources.UnloadUnusedAssets();
        // With no coroutine runner registered, the load never starts and floorTex stays unset.
        if (SystemEvt.StartCoroutineAction != null)
            SystemEvt.StartCoroutineAction(GetDefaultTex());
    }
    public IEnumerator GetDefaultTex()
    {
        // Waits until the end of the frame before requesting the item defaultFloorID; the callback
        // stores the returned texture in floorTex.
        yield return new WaitForEndOfFrame();
        DownAssetController.Instance.LoadGood(defaultFloorID, false, null, null, EnumList.ProgramMapType.WuFengZhiPu, new Action<Texture2D>((Texture2D texture2D) =>
          {
              floorTex = texture2D;
          }));
    }
}
