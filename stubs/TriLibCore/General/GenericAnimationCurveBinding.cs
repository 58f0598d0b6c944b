// Stands in for TriLib's model loader (TriLibCore.General.GenericAnimationCurveBinding): plain stand-in, see README.
using System.Collections.Generic;
using TriLibCore.Interfaces;

namespace TriLibCore.General
{
    /// <summary>The animation curves of one model, by property path.</summary>
    public class GenericAnimationCurveBinding
    {
        public IModel Model;
        public Dictionary<string, GenericAnimationCurve> AnimationCurvesDictionary = new Dictionary<string, GenericAnimationCurve>();
    }
}
