/// <summary>
/// Handle mounting values of the wardrobe system: where on the door a handle sits and which way it runs.
/// </summary>
public static class YiGuiSystem
{
    /// <summary>
    /// Handle position on the door; the value is the index of the position toggle (UIStyleBaShouItem.positionTogg).
    /// </summary>
    public enum AnZhuangPosition
    {
        Shang,
        Zhong,
        Xia,
    }

    /// <summary>
    /// Handle direction; the value is the index of the direction toggle (0: 0/180 degrees, 1: 90/270 degrees).
    /// </summary>
    public enum AnZhuangStyle
    {
        HengXiang,
        ShuXiang,
    }
}
