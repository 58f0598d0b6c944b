/// <summary>
/// Buttons of the hard-decoration tool strip (UITools).
/// </summary>
public enum ToolTypes
{
    m_2d,
    m_3d,
    MaterialReplace,
    Rotation,
    Cleans,
    Tips,
    Del,
    Move,
    Copy,
    Bodaoxian,
    Yaoxian,
}
