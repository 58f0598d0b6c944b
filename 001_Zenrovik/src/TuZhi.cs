/*
 * Captures the floor plan top view and shows the title bar again afterwards.
 */
using UnityEngine;

/// <summary>
/// 图纸：导出图纸窗口（UITuZhi）打开前截取的户型俯视图。
/// </summary>
public static class TuZhi
{
    /// <summary>
    /// 户型俯视图（尺寸、家具、房间名和面积都显示）。OrderMgr.CreatTopCADPic 截完图会隐藏标题栏，
    /// 这里把它留给打开的窗口：窗口开始时自己隐藏标题栏，关闭时再显示。
    /// </summary>
    public static Texture2D CreatTopCADPic()
    {
        // Looked up before the capture because GameObject.Find returns only active objects, so a
        // hidden title could not be found afterwards.
        GameObject title = GameObject.Find("UITitle");
        Texture2D tex = OrderMgr.CreatTopCADPic(0);
        if (title != null)
        {
            title.SetActive(true);
        }
        return tex;
    }
}
