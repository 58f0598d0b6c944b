using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Cabinet catalogue button of UIYigui. Its GameObject name is the goods id; picking a variant in
/// the "goodDrop" list (YiGui_GoodDrop) renames it. Hovering shows the variant list, a left click
/// loads the cabinet, which then follows the mouse until it is put down.
/// </summary>
public class DownDIYBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    private GameObject goodDrop;

    void Start()
    {
        Transform drop = transform.Find("goodDrop");
        if (drop != null)
        {
            goodDrop = drop.gameObject;
            goodDrop.SetActive(false);
        }
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (goodDrop != null)
        {
            goodDrop.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (goodDrop != null)
        {
            goodDrop.SetActive(false);
        }
    }

    /// <summary>
    /// Goods records of type "wardrobe" or "cupboard" go on to DiyAssetController in DownAssetController.
    /// </summary>
    public void OnPointerClick(PointerEventData data)
    {
        // UIYigui adds the component again each time a reused cell is filled; only the first one loads.
        if (data.button != PointerEventData.InputButton.Left || GetComponent<DownDIYBtn>() != this)
        {
            return;
        }
        Singleton<DownAssetController>.Instance.LoadGood(gameObject.name, true);
    }
}
