using System.Collections.Generic;
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents the transform parts of a FBX Model (or of one animation key of it), each a
    /// vector: translations and pivots, Euler rotations in degrees, scalings.
    /// </summary>
    public class FBXMatrices
    {
        /// <summary>The parts given so far; missing parts fall back (see GetMatrix).</summary>
        public readonly Dictionary<FBXMatrixType, Vector3> Values = new Dictionary<FBXMatrixType, Vector3>();

        private readonly FBXModel _model;

        public FBXMatrices(FBXModel model)
        {
            _model = model;
        }

        public void AddOrUpdate(FBXMatrixType matrixType, Vector3 value)
        {
            Values[matrixType] = value;
        }

        /// <summary>
        /// The value of a part. When it is missing: with useDefault the neutral value (zero, or
        /// one for scalings); otherwise the model's own value, then the neutral value.
        /// </summary>
        public Vector3 GetMatrix(FBXMatrixType matrixType, bool useDefault)
        {
            if (Values.TryGetValue(matrixType, out var value))
            {
                return value;
            }
            if (!useDefault && _model != null && _model.Matrices != this && _model.Matrices.Values.TryGetValue(matrixType, out value))
            {
                return value;
            }
            return matrixType == FBXMatrixType.LclScaling || matrixType == FBXMatrixType.GeometricScaling ? Vector3.one : Vector3.zero;
        }

        /// <summary>
        /// Composes the FBX transform T * Roff * Rp * Rpre * R * Rpost^-1 * Rp^-1 * Soff * Sp * S * Sp^-1
        /// and splits it into position, rotation and scale.
        /// </summary>
        public void TransformMatrices(out Vector3 position, out Quaternion rotation, out Vector3 scale)
        {
            var rotationOrder = _model != null ? _model.RotationOrder : FBXRotationOrder.OrderXYZ;
            var rotationPivot = Matrix4x4.Translate(GetMatrix(FBXMatrixType.RotationPivot, false));
            var scalingPivot = Matrix4x4.Translate(GetMatrix(FBXMatrixType.ScalingPivot, false));
            var rotationMatrix = ProcessRotationMatrix(GetMatrix(FBXMatrixType.PreRotation, false), FBXRotationOrder.OrderXYZ)
                * ProcessRotationMatrix(GetMatrix(FBXMatrixType.LclRotation, false), rotationOrder)
                * ProcessRotationMatrix(GetMatrix(FBXMatrixType.PostRotation, false), FBXRotationOrder.OrderXYZ).inverse;
            scale = GetMatrix(FBXMatrixType.LclScaling, false);
            var matrix = Matrix4x4.Translate(GetMatrix(FBXMatrixType.LclTranslation, false))
                * Matrix4x4.Translate(GetMatrix(FBXMatrixType.RotationOffset, false))
                * rotationPivot * rotationMatrix * rotationPivot.inverse
                * Matrix4x4.Translate(GetMatrix(FBXMatrixType.ScalingOffset, false))
                * scalingPivot * Matrix4x4.Scale(scale) * scalingPivot.inverse;
            position = matrix.GetColumn(3);
            rotation = rotationMatrix.rotation;
        }

        /// <summary>
        /// The rotation of Euler angles in degrees, applied in the given order (OrderXYZ: X first,
        /// then Y, then Z).
        /// </summary>
        public static Matrix4x4 ProcessRotationMatrix(Vector3 rotation, FBXRotationOrder rotationOrder)
        {
            var x = Quaternion.AngleAxis(rotation.x, Vector3.right);
            var y = Quaternion.AngleAxis(rotation.y, Vector3.up);
            var z = Quaternion.AngleAxis(rotation.z, Vector3.forward);
            Quaternion result;
            switch (rotationOrder)
            {
                case FBXRotationOrder.OrderXZY:
                    result = y * z * x;
                    break;
                case FBXRotationOrder.OrderYZX:
                    result = x * z * y;
                    break;
                case FBXRotationOrder.OrderYXZ:
                    result = z * x * y;
                    break;
                case FBXRotationOrder.OrderZXY:
                    result = y * x * z;
                    break;
                case FBXRotationOrder.OrderZYX:
                    result = x * y * z;
                    break;
                default:
                    result = z * y * x;
                    break;
            }
            return Matrix4x4.Rotate(result);
        }
    }
}
