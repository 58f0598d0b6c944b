/// <summary>
/// Carries the callback run when UITaiMian closes, as UIXianData does for UIDingXian.
/// </summary>
public class UITaiMianData : UIData
{
    public delegate void OnCancelBtn();
    public UITaiMianData(OnCancelBtn _onCancel)
    {
        OnCancel = _onCancel;
    }
    /// <summary>
    /// Set only through the constructor, so the callback is fixed per instance.
    /// </summary>
    public OnCancelBtn OnCancel { get; private set; }
}
