/*
 * Settings read by TransformTool: distance is written after each move and read back to replay it,
 * and the flags choose snapping, T-junction vertex insertion and the cursor pivot.
 */
using UnityEngine;

namespace Zenrovik.EditPloy
{
    public class TransformToolProperties : BaseToolProperties
    {
        [Tooltip("How distant the selected elements move. This is only available as translation gizmo is enabled.")]
        public float distance = 0.0f;

        [Tooltip("An edge is snapped to a close polygon within a specific distance. This is only available as the edge is being translated.")]
        public bool snapToPolygon = true;

        [Tooltip("A vertex is snapped to the other close vertex within a specific distance. This is only available as the vertex is being translated.")]
        public bool snapToVertex = false;

        [Tooltip("Rotates the selected elements around the 3D cursor.")]
        public bool cursorAsPivot = false;

        [Tooltip("Inserts a vertex to an adjacent edge to avoid T-junction.")]
        public bool insertVertex = false;
    }
}
