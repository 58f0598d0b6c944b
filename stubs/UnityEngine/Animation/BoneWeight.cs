// Stands in for the Unity engine (UnityEngine.BoneWeight): plain stand-in, see README.
namespace UnityEngine
{
    /// <summary>Up to four bones and their weights on one vertex.</summary>
    public struct BoneWeight
    {
        public int boneIndex0;
        public int boneIndex1;
        public int boneIndex2;
        public int boneIndex3;
        public float weight0;
        public float weight1;
        public float weight2;
        public float weight3;
    }
}
