using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 工具栏的列表
/// </summary>
public class ToggleHistory : MonoBehaviour
{
    /// <summary>
    /// Holds one number per toolbar list entry.
    /// </summary>
    public int currNumber;
}
