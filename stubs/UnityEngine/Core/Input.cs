// Stands in for the Unity engine (UnityEngine.Input, KeyCode): plain stand-in, see README.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Input as the host feeds it; "Down" and "Up" last one frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] buttonsDown = new bool[3];
        private static readonly bool[] buttonsUp = new bool[3];
        private static Vector3 mouse;
        private static Vector3 lastMouse;
        private static float scroll;

        public static Vector3 mousePosition
        {
            get { return mouse; }
            internal set { mouse = value; }
        }

        public static Vector2 mouseScrollDelta
        {
            get { return new Vector2(0f, scroll); }
        }

        public static bool anyKeyDown
        {
            get { return pressed.Count > 0 || buttonsDown[0] || buttonsDown[1] || buttonsDown[2]; }
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return buttons[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return buttonsDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return buttonsUp[button];
        }

        /// <summary>Mouse X/Y: the mouse move of this frame; Mouse ScrollWheel: the host's scroll.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X":
                    return (mouse.x - lastMouse.x) * 0.1f;
                case "Mouse Y":
                    return (mouse.y - lastMouse.y) * 0.1f;
                case "Mouse ScrollWheel":
                    return scroll;
                // Unity's default Horizontal and Vertical axes also read the arrow keys and ease
                // toward their target, while here WASD alone gives -1, 0 or 1 at once.
                case "Horizontal":
                    return (GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical":
                    return (GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.S) ? 1f : 0f);
                // An unknown axis name gives 0 here, where Unity throws an ArgumentException.
                default:
                    return 0f;
            }
        }

        public static float GetAxisRaw(string axisName)
        {
            float v = GetAxis(axisName);
            // Every axis, the mouse axes included, is cut to its sign here, while Unity's raw
            // mouse axes keep their size.
            return v > 0f ? 1f : v < 0f ? -1f : 0f;
        }

        internal static void SetButton(int b, bool down)
        {
            if (buttons[b] == down)
            {
                return;
            }
            buttons[b] = down;
            if (down)
            {
                buttonsDown[b] = true;
            }
            else
            {
                buttonsUp[b] = true;
            }
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down && held.Remove(key))
            {
                released.Add(key);
            }
        }

        internal static void SetScroll(float d)
        {
            scroll = d;
        }

        /// <summary>Clears the one-frame flags at the end of a frame.</summary>
        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
            for (int i = 0; i < 3; i++)
            {
                buttonsDown[i] = false;
                buttonsUp[i] = false;
            }
            scroll = 0f;
            lastMouse = mouse;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha1 = 49,
        A = 97,
        D = 100,
        I = 105,
        S = 115,
        W = 119,
        Y = 121,
        Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        F3 = 284,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        LeftAlt = 308
    }
}
