/// <summary>
/// Floor-plan tool tabs.
/// </summary>
public enum HuXingType
{
    draw,
    shapeDraw,
    structureDraw,
    doorsAndwindowsDraw,
}
