/// <summary>
/// 渲染材质类型: the render class of one material slot, picked by RenderMaterials from the
/// material name; the name with ToString() is also the RendValue asset under Render/RendValue/Modle.
/// none comes first, so the slots of a new MeshShaderType read as none until set.
/// </summary>
public enum ModelShaderType
{
    none,
    mirror_ixvovik,
    glass_ixvovik,
    metal_ixvovik,
    plastic_ixvovik,
    ceramics_ixvovik,
    paint_ixvovik,
    lightglow_ixvovik,
}
