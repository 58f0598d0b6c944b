// Stands in for TriLib's model loader (TriLibCore.Utils.RightHandToLeftHandConverter): plain stand-in, see README.
using UnityEngine;

namespace TriLibCore.Utils
{
    /// <summary>Mirrors points and rotations on the X axis.</summary>
    public static class RightHandToLeftHandConverter
    {
        public static Vector3 ConvertPoint(Vector3 point)
        {
            return new Vector3(-point.x, point.y, point.z);
        }

        public static Quaternion ConvertRotation(Quaternion rotation)
        {
            return new Quaternion(rotation.x, -rotation.y, -rotation.z, rotation.w);
        }
    }
}
