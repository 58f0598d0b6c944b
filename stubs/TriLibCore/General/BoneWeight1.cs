// Stands in for TriLib's model loader (TriLibCore.General.BoneWeight1): plain stand-in, see README.
namespace TriLibCore.General
{
    /// <summary>The weight of one bone on one vertex.</summary>
    public struct BoneWeight1
    {
        public int Index;
        public float Weight;
    }
}
