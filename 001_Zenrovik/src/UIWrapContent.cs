using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recycling grid for a ScrollRect: it keeps at most viewCount item objects made from
/// goItemPrefab under the scroll content and gives them new indices as the list scrolls.
/// maxPerLine items share a line; lines run down a vertical list and right in a horizontal one.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int index);

    public GameObject goItemPrefab;
    public OnInitializeItem onInitializeItem;
    public int maxPerLine = 1;
    public float cellWidth = 100f;
    public float cellHeight = 100f;
    /// <summary>
    /// Number of item objects kept alive; callers often set it to the data count.
    /// </summary>
    public int viewCount = 20;
    public ScrollRect scrollRect;

    private RectTransform content;
    private int dataCount;
    private int firstLine = -1;
    private readonly List<UIWarpContentItem> items = new List<UIWarpContentItem>();

    private bool Horizontal
    {
        get { return scrollRect != null && scrollRect.horizontal && !scrollRect.vertical; }
    }

    private void Awake()
    {
        Prepare();
    }

    private void Prepare()
    {
        if (content != null)
        {
            return;
        }
        if (scrollRect == null)
        {
            scrollRect = GetComponent<ScrollRect>();
        }
        if (scrollRect == null)
        {
            scrollRect = GetComponentInParent<ScrollRect>();
        }
        content = scrollRect != null && scrollRect.content != null ? scrollRect.content : (RectTransform)transform;
        if (scrollRect != null)
        {
            scrollRect.onValueChanged.AddListener(OnScroll);
        }
    }

    /// <summary>
    /// Sizes the content for count items without touching the item objects.
    /// </summary>
    public void setDataCount(int count)
    {
        Prepare();
        dataCount = Mathf.Max(0, count);
        int perLine = Mathf.Max(1, maxPerLine);
        int lines = (dataCount + perLine - 1) / perLine;
        Vector2 size = content.sizeDelta;
        if (Horizontal)
        {
            size.x = lines * cellWidth;
        }
        else
        {
            size.y = lines * cellHeight;
        }
        content.sizeDelta = size;
    }

    /// <summary>
    /// Rebuilds the list for count items from the top; Init(0) empties it.
    /// </summary>
    public void Init(int count)
    {
        Prepare();
        setDataCount(count);
        foreach (UIWarpContentItem item in items)
        {
            if (item != null)
            {
                // Out of the list at once (Destroy waits for the frame's end): a former cell is neither found nor clicked.
                item.gameObject.SetActive(false);
                item.transform.SetParent(null);
                Destroy(item.gameObject);
            }
        }
        items.Clear();
        content.anchoredPosition = Vector2.zero;
        firstLine = -1;
        if (goItemPrefab == null || dataCount == 0)
        {
            return;
        }
        int keep = Mathf.Min(Mathf.Max(1, viewCount), dataCount);
        for (int i = 0; i < keep; i++)
        {
            GameObject go = Instantiate(goItemPrefab, content);
            go.SetActive(true);
            go.transform.localScale = Vector3.one;
            UIWarpContentItem item = go.GetComponent<UIWarpContentItem>();
            if (item == null)
            {
                item = go.AddComponent<UIWarpContentItem>();
            }
            item.WarpContent = this;
            items.Add(item);
        }
        Refresh(0);
    }

    /// <summary>
    /// Top-left corner of the cell at index, in content space, with the cell centred in it.
    /// </summary>
    public Vector3 getLocalPositionByIndex(int index)
    {
        int perLine = Mathf.Max(1, maxPerLine);
        int line = index / perLine;
        int pos = index % perLine;
        if (Horizontal)
        {
            return new Vector3(line * cellWidth + cellWidth / 2f, -(pos * cellHeight + cellHeight / 2f), 0f);
        }
        return new Vector3(pos * cellWidth + cellWidth / 2f, -(line * cellHeight + cellHeight / 2f), 0f);
    }

    private void OnScroll(Vector2 value)
    {
        if (items.Count == 0)
        {
            return;
        }
        float offset = Horizontal ? -content.anchoredPosition.x / cellWidth : content.anchoredPosition.y / cellHeight;
        Refresh(Mathf.Max(0, (int)offset));
    }

    /// <summary>
    /// Gives the kept objects the indices from line on, clamped so the last data item stays
    /// reachable; objects past the data end are hidden.
    /// </summary>
    private void Refresh(int line)
    {
        int perLine = Mathf.Max(1, maxPerLine);
        int lastStart = Mathf.Max(0, (dataCount - items.Count + perLine - 1) / perLine);
        line = Mathf.Min(line, lastStart);
        if (line == firstLine)
        {
            return;
        }
        firstLine = line;
        for (int i = 0; i < items.Count; i++)
        {
            int index = line * perLine + i;
            bool inRange = index < dataCount;
            items[i].gameObject.SetActive(inRange);
            if (inRange)
            {
                items[i].Index = index;
            }
        }
    }
}
