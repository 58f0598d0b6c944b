/// <summary>
/// Delegate types shared by the placement code.
/// </summary>
public static class DelegateFunc
{
    /// <summary>
    /// True while a newly loaded object follows the mouse.
    /// </summary>
    public delegate bool FllowMouse();
}
