/// <summary>
/// Which buttons UICommonTips shows.
/// </summary>
public enum TipsType
{
    sureAndCancel,
    softUpdate,
    saveAndQuit,
}
