/*
 * A list item positioned by its owning UIWrapContent. Setting Index moves it, renames it with a
 * zero-padded index, and notifies onInitializeItem. WarpContent must be set before Index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
[DisallowMultipleComponent]
// 单个列表项
public class UIWarpContentItem : MonoBehaviour
{
    private int index;
    private UIWrapContent wrapContent;

    void OnDestroy()
    {
        wrapContent = null;
    }

    public UIWrapContent WarpContent
    {
        set
        {
            wrapContent = value;
        }
    }
    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
            transform.localPosition = wrapContent.getLocalPositionByIndex(index);
            // Example: index 7 becomes "07" and index 12 stays "12".
            gameObject.name = index < 10 ? "0" + index : index.ToString();
            if (wrapContent.onInitializeItem != null && index >= 0) wrapContent.onInitializeItem(gameObject, index);
        }
    }
}
