using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Owns the one gizmo shown for the current selection, sized to look the same at any camera
    /// distance.
    /// </summary>
    public static class GizmoHandler
    {
        public static Gizmo gizmo;

        /// <summary>
        /// Shows a gizmo of the type at pos with its up axis along normal, calling the handlers
        /// when it is dragged. Only the translation gizmo exists; other types show none.
        /// </summary>
        public static void Create(EGizmoType type, Vector3 pos, Vector3 normal, GizmoTransformStarter starter, GizmoTransformProcessor processor, GizmoTransformTerminator terminator)
        {
            if (type != EGizmoType.Translation)
            {
                Destroy();
                return;
            }
            if (gizmo == null || gizmo.GetType() != type)
                gizmo = new TranslationGizmo();

            gizmo.position = pos;
            gizmo.gizmoStarter = starter;
            gizmo.gizmoProcessor = processor;
            gizmo.gizmoTerminator = terminator;
            UpdateFrame(normal);
        }

        public static void Destroy()
        {
            gizmo = null;
        }

        /// <summary>
        /// Turns the gizmo so its Y axis follows normal (a zero normal keeps the world axes), and
        /// resizes it to a tenth of the camera distance.
        /// </summary>
        public static void UpdateFrame(Vector3 normal)
        {
            if (gizmo == null)
                return;
            gizmo.rotation = normal.sqrMagnitude > 1e-12f ? Quaternion.FromToRotation(Vector3.up, normal.normalized) : Quaternion.identity;
            if (EditPolyEx.Context != null && EditPolyEx.CurrentCamera != null)
                gizmo.size = DrawingUtil.GetAdaptedVertexSize(EditorUtil.GetLocalCameraPos(), gizmo.position) * 10.0f;
        }
    }
}
