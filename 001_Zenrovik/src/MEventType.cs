/*
 * Shared enums for the event hub: panel groups, mouse and bound-check event kinds, and the
 * line-drawing mode kept in the static gLType.
 */
using UnityEngine;

public class MEventType
{
    #region 事件中心的枚举类型定义

    /// <summary> 标志 </summary>
    public enum EngineType
    {
        DOOR_WINDOW, JIEGOU, HOLE, NONE
    }
    public enum EventType
    {
        MOUSE_DOWN, MOUSE_DRAG, MOUSE_UP,
        NUM_TWO,//允许有拖动范围，范围为最大长度值减去模型长度值 
        NUM_FOUR,//此位置的模型被占用
        NUM_SIX//范围值允许被替换掉（即目前使用中的位置，此时拖动的模型比划分的格子区域大，允许替换目前挨着的元素，或者一个几）
    }
    public enum GLType
    {
        NONE, STROKE/*墙体描边*/, RAY_DIS//比例尺
    };


    #endregion 事件中心的枚举类型定义
    public static GLType gLType = GLType.NONE;


}
