using UnityEngine.EventSystems;

/// <summary>
/// Binds the structure toggles of the floor-plan panel to part creation, as
/// FunctionInterFace.CreatDoorWindow does for doors and windows.
/// </summary>
public static class CreateStruct
{
    /// <summary>
    /// Index 0 column, 1 beam, 2 platform, 3 wall hole (JieGouMgr.JieGouType order); any other
    /// index binds nothing.
    /// </summary>
    public static void CreatJieGou(UnityEngine.GameObject obj, int index)
    {
        if (index < 0 || index > (int)JieGouMgr.JieGouType.hole)
        {
            return;
        }
        JieGouMgr.JieGouType type = (JieGouMgr.JieGouType)index;
        ShareFunction.EventSelf(obj, EventTriggerType.PointerDown, (BaseEventData data) => JieGouMgr.CreateJieGou(type));
    }
}
