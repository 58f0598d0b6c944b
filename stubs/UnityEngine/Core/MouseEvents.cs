// Stands in for the Unity engine (OnMouseDown/Drag/Up/Enter/Exit/Over sent to colliders): plain stand-in, see README.
namespace UnityEngine
{
    /// <summary>
    /// Each frame: the collider under the mouse (seen from Camera.main) gets the OnMouse messages.
    /// </summary>
    internal static class MouseEvents
    {
        private static GameObject hover;
        private static GameObject pressed;

        internal static void Run()
        {
            GameObject now = null;
            Camera cam = Camera.main;
            RaycastHit hit;
            // As in Unity, objects on the Ignore Raycast layer (2) get no mouse messages.
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, cam.farClipPlane, cam.cullingMask & ~(1 << 2)))
            {
                now = hit.collider.gameObject;
            }
            if (hover != now)
            {
                if (hover)
                {
                    Send(hover, "OnMouseExit");
                }
                hover = now;
                if (now != null)
                {
                    Send(now, "OnMouseEnter");
                }
            }
            if (now != null)
            {
                Send(now, "OnMouseOver");
            }
            if (Input.GetMouseButtonDown(0) && now != null)
            {
                pressed = now;
                Send(now, "OnMouseDown");
            }
            if (pressed && Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
            {
                Send(pressed, "OnMouseDrag");
            }
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                GameObject p = pressed;
                pressed = null;
                if (p)
                {
                    Send(p, "OnMouseUp");
                }
            }
        }

        private static void Send(GameObject go, string message)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.enabledState)
                {
                    Messages.SendIfAny(mb, message);
                }
            }
        }
    }
}
