/// <summary>
/// 灯光阴影: the shadow mode a fixture's RendLightValue gives its render light; RenderLights maps
/// it to LightShadows None, Soft and Hard.
/// </summary>
public enum PhysicsLightShadowType
{
    NoShadows,
    SoftShadows,
    HardShadows,
}
