namespace TriLibCore.Fbx
{
    /// <summary>How an animation layer mixes with the layers below it.</summary>
    public enum FBXAnimationLayerBlendMode
    {
        eBlendAdditive = 0,
        eBlendOverride = 1,
        eBlendOverridePassthrough = 2
    }
}
