using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every panel that UIManager opens. Init takes the panel data each time the panel is
/// opened; returning false makes UIManager destroy the new panel.
/// </summary>
public abstract class UIBase : MonoBehaviour
{
    /// <summary>
    /// When true, UIManager leaves the panel where the prefab put it instead of stretching it over
    /// its parent.
    /// </summary>
    public bool needBaseWindow;

    /// <summary>
    /// Optional; when set, clicking it closes the panel.
    /// </summary>
    public Button mCloseBtn;

    protected bool m_IsNull;

    public virtual bool Init(object data)
    {
        return true;
    }

    protected virtual void Start()
    {
        if (mCloseBtn != null)
        {
            mCloseBtn.onClick.AddListener(Close);
        }
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Closes by the GameObject name, which UIManager sets to the panel name.
    /// </summary>
    public virtual void Close()
    {
        Singleton<UIManager>.Instance.CloseWindow(gameObject.name);
    }
}
