using System.Collections.Generic;

/// <summary>
/// 设备外侧与内侧的墙体点
/// </summary>
public class DevOutVsInPoint
{
    /// <summary>
    /// 外侧墙体点
    /// </summary>
    public List<DHPoint> outWalls = new List<DHPoint>();
    /// <summary>
    /// 内侧墙体点
    /// </summary>
    public List<DHPoint> inWalls = new List<DHPoint>();
}
