using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
/// <summary>
/// 继承ScrollRect 重写拖拽方法，屏蔽拖拽
/// </summary>
public class UIScrollRect_Ext : ScrollRect
{
    //开始拖拽
    public override void OnBeginDrag(PointerEventData eventData)
    {
    }
    //结束拖拽
    public override void OnEndDrag(PointerEventData eventData)
    {
    }
    //拖拽中
    public override void OnDrag(PointerEventData eventData)
    {
    }
}
