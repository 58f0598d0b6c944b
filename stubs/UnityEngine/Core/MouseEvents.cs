// Stands in for the Unity engine (OnMouseDown/Drag/Up/Enter/Exit/Over sent to colliders): plain stand-in, see README.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each frame: the collider under the mouse gets the OnMouse messages. As in Unity, every
    /// enabled camera that draws on the screen (no target texture) and holds the mouse in its
    /// rectangle is tried, highest depth first (of equal depths the later made, as it draws last);
    /// the first hit wins, and a miss by a camera that clears the screen (skybox or solid colour)
    /// hides those below it.
    /// </summary>
    internal static class MouseEvents
    {
        private static GameObject hover;
        private static GameObject pressed;

        internal static void Run()
        {
            GameObject now = null;
            List<Camera> cams = new List<Camera>();
            foreach (Object o in Engine.FindAll(typeof(Camera), false))
            {
                Camera c = (Camera)o;
                if (c.enabled && c.targetTexture == null && c.pixelRect.Contains(Input.mousePosition))
                {
                    cams.Insert(0, c);
                }
            }
            // A stable sort keeps the later made first among equal depths.
            cams = cams.OrderByDescending(c => c.depth).ToList();
            foreach (Camera cam in cams)
            {
                RaycastHit hit;
                // As in Unity, objects on the Ignore Raycast layer (2) get no mouse messages.
                if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask & ~(1 << 2)))
                {
                    now = hit.collider.gameObject;
                    break;
                }
                if (cam.clearFlags == CameraClearFlags.Skybox || cam.clearFlags == CameraClearFlags.SolidColor)
                {
                    break;
                }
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
