// Stands in for TriLib's model loader (TriLibCore.Extensions.MatrixExtensions): plain stand-in, see README.
using UnityEngine;

namespace TriLibCore.Extensions
{
    /// <summary>Reads position, rotation and scale out of a TRS matrix.</summary>
    public static class MatrixExtensions
    {
        public static Vector3 GetMatrixPosition(this Matrix4x4 matrix)
        {
            return new Vector3(matrix.m03, matrix.m13, matrix.m23);
        }

        public static Quaternion GetMatrixRotation(this Matrix4x4 matrix)
        {
            return matrix.rotation;
        }

        public static Vector3 GetMatrixScale(this Matrix4x4 matrix)
        {
            return matrix.lossyScale;
        }
    }
}
