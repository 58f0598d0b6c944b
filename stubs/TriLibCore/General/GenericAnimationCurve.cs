// Stands in for TriLib's model loader (TriLibCore.General.GenericAnimationCurve): plain stand-in, see README.
using System.Collections.Generic;
using UnityEngine;

namespace TriLibCore.General
{
    /// <summary>The keys of one animated property (e.g. "localPosition.x").</summary>
    public class GenericAnimationCurve
    {
        public string Property;
        public List<Keyframe> KeyframesList = new List<Keyframe>();
    }
}
