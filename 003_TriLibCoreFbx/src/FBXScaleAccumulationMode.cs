namespace TriLibCore.Fbx
{
    /// <summary>How an animation layer accumulates scales.</summary>
    public enum FBXScaleAccumulationMode
    {
        eScaleMultiply = 0,
        eScaleAdditive = 1
    }
}
