/// <summary>
/// 主光源类型: how RenderLights lights the rooms for a render, one directional light over all
/// rooms or one spot light under each room's ceiling.
/// </summary>
public enum MainSunType
{
    Directional,
    Spot,
}
