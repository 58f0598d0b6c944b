namespace TriLibCore.Fbx
{
    /// <summary>The kinds of geometry layer element.</summary>
    public enum FBXLayerType
    {
        Material,
        Normals,
        UV,
        UV2,
        UV3,
        UV4,
        Colors
    }
}
