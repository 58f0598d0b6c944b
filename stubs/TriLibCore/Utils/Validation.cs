// Stands in for TriLib's model loader (TriLibCore.Utils.Validation): plain stand-in, see README.
using System;
using UnityEngine;

namespace TriLibCore.Utils
{
    /// <summary>Checks a condition while reading a file.</summary>
    public static class Validation
    {
        /// <summary>A failed check throws when throwOnFail is set; otherwise it is only logged.</summary>
        public static void Validate(bool condition, string message, bool throwOnFail)
        {
            if (condition)
            {
                return;
            }
            if (throwOnFail)
            {
                throw new Exception(message);
            }
            Debug.LogWarning(message);
        }
    }
}
