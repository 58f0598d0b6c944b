using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A one-line tooltip on the UI canvas, made the first time Show is called.
/// </summary>
public class UITip : MonoBehaviour
{
    public static UITip Instance;

    private Text text;

    /// <summary>
    /// Shows tip at pos, a local position on the UI canvas (see ShareFunction.TurnToUGUI).
    /// </summary>
    public static void Show(string tip, Vector3 pos)
    {
        if (Instance == null)
        {
            GameObject go = new GameObject("UITip", typeof(RectTransform));
            go.transform.SetParent(Singleton<UIManager>.Instance.GetUIcanvasTrans(), false);
            Instance = go.AddComponent<UITip>();
            Instance.text = go.AddComponent<Text>();
            Instance.text.raycastTarget = false;
        }
        Instance.text.text = tip;
        Instance.transform.localPosition = pos;
        Instance.transform.SetAsLastSibling();
        Instance.gameObject.SetActive(true);
    }
}
