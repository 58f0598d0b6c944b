using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A goods cell of a catalogue list. The cell is named after its goods id; a left click loads that
/// goods and the new model then follows the mouse until it is put down (DowningMoveCtr).
/// </summary>
public class DownOBJBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// The goods record of the cell, where the list has it.
    /// </summary>
    public JsonData jsonData;
    /// <summary>
    /// Shows the drag cursor while the pointer is over the cell.
    /// </summary>
    public bool showCurs;
    /// <summary>
    /// False for a cell of the recommended goods.
    /// </summary>
    public bool m_ison = true;

    public void OnPointerClick(PointerEventData data)
    {
        if (data.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        if (showCurs)
        {
            CursorCtr.Apply();
        }
        Singleton<DownAssetController>.Instance.LoadGood(gameObject.name, true);
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (showCurs)
        {
            CursorCtr.Apply(EnumList.CursorStyle.Drag);
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (showCurs)
        {
            CursorCtr.Apply();
        }
    }
}
