// Stands in for TriLib's model loader (TriLibCore.Utils.BoneWeightLimiter): plain stand-in, see README.
using System.Collections.Generic;
using System.Linq;
using TriLibCore.General;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Utils
{
    /// <summary>Turns the bone weights per vertex into Unity's four-bone form.</summary>
    public static class BoneWeightLimiter
    {
        /// <summary>Keeps the four strongest weights of each vertex, scaled to sum to one.</summary>
        public static void ProcessGeometryGroup(IGeometryGroup geometryGroup)
        {
            int count = geometryGroup.Vertices == null ? 0 : geometryGroup.Vertices.Count;
            BoneWeight[] result = new BoneWeight[count];
            foreach (KeyValuePair<int, IList<BoneWeight1>> pair in geometryGroup.BoneWeightsDictionary)
            {
                if (pair.Key < 0 || pair.Key >= count)
                {
                    continue;
                }
                BoneWeight1[] best = pair.Value.OrderByDescending(w => w.Weight).Take(4).ToArray();
                float sum = best.Sum(w => w.Weight);
                float scale = sum > 0f ? 1f / sum : 0f;
                BoneWeight weight = new BoneWeight();
                for (int i = 0; i < best.Length; i++)
                {
                    float value = best[i].Weight * scale;
                    switch (i)
                    {
                        case 0: weight.boneIndex0 = best[i].Index; weight.weight0 = value; break;
                        case 1: weight.boneIndex1 = best[i].Index; weight.weight1 = value; break;
                        case 2: weight.boneIndex2 = best[i].Index; weight.weight2 = value; break;
                        default: weight.boneIndex3 = best[i].Index; weight.weight3 = value; break;
                    }
                }
                result[pair.Key] = weight;
            }
            geometryGroup.BoneWeights = result;
        }
    }
}
