/*
 * Gizmo callbacks: an offset processor taking move, rotation and scale, plus start and end hooks.
 */
using UnityEngine;

namespace Zenrovik.EditPloy
{
    public delegate void GizmoTransformProcessor(Vector3 moveOffset, Quaternion rotOffset, Vector3 scaleOffset);

    public delegate void GizmoTransformStarter();

    public delegate void GizmoTransformTerminator();
}
