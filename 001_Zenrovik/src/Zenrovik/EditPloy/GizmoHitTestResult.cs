using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Where a ray touched a gizmo handle: the ray parameter, the point and the handle's axis.
    /// </summary>
    public class GizmoHitTestResult
    {
        public float t;
        public Vector3 hitPos;
        public EGizmoAxis axis = EGizmoAxis.None;
    }
}
