using System;

/// <summary>
/// Older view-state names kept by some callers; the state itself is EnumList.viewMode.
/// </summary>
public static class ViewMode
{
    public enum Type
    {
        Mode2D,
        Mode3D,
    }

    /// <summary>
    /// Looking straight down on the ceiling plan.
    /// </summary>
    public const EnumList.ViewType Vertical = EnumList.ViewType.Top;

    /// <summary>
    /// Mode2D in the plan and top views, Mode3D otherwise.
    /// </summary>
    public static Type ViewModeType
    {
        get
        {
            return EnumList.viewMode == EnumList.ViewType.TwoD || EnumList.viewMode == EnumList.ViewType.Top ? Type.Mode2D : Type.Mode3D;
        }
    }

    /// <summary>
    /// Cancels a placement that follows the mouse; raised when the view changes.
    /// </summary>
    public static event Action DelDowning;

    public static void OnDelDowning()
    {
        DelDowning?.Invoke();
    }
}
