using UnityEngine;

/// <summary>
/// 吸附结构类
/// </summary>
public class AttachPoint
{
    /// <summary>
    /// 点
    /// </summary>      
    public RegPoint p;

    /// <summary>
    /// 标记是否对应墙，True:首点 False:尾点
    /// </summary>
    public bool flag;

    /// <summary>
    /// 轴向
    /// </summary>
    public EnumList.Axis Axis;
}
