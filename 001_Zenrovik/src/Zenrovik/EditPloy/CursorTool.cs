using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The 3D cursor: a point in the edited object's space that tools can move to or pivot on.
    /// </summary>
    public static class CursorTool
    {
        public static Vector3 cursorPos = Vector3.zero;
    }
}
