namespace BRAMENIA
{
    /// <summary>
    /// Render shader tag of a surface (MeshShaderType.shaderType), saved as its number. Every name
    /// is "Name_Layer": RenderColickModel keys the layers by the part after the underscore, and
    /// RenderMaterials loads Render/RendValue/{name} for any tag but None_0.
    /// </summary>
    public enum ShaderType
    {
        None_0,
    }
}
