// Stand-in for UnityEngine.Input: mouse, keys and gyro as set through Engine; edges last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static bool s_Held, s_PendingDown, s_PendingUp, s_Down, s_Up;
        static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Gyroscope gyro { get; } = new Gyroscope();

        /// <summary>
        /// Only button 0 is ever seen; buttons 1 and 2 always read false here, while Unity reports
        /// them too.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);

        internal static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            if (pressed == s_Held) return;
            s_Held = pressed;
            if (pressed) s_PendingDown = true;
            else s_PendingUp = true;
        }

        internal static void PressKey(KeyCode key) => s_PendingKeys.Add(key);

        internal static void NextFrame()
        {
            s_Down = s_PendingDown;
            s_Up = s_PendingUp;
            s_PendingDown = s_PendingUp = false;
            s_Keys.Clear();
            s_Keys.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
        }

        internal static void Reset()
        {
            s_Held = s_PendingDown = s_PendingUp = s_Down = s_Up = false;
            s_PendingKeys.Clear();
            s_Keys.Clear();
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
            gyro.enabled = false;
        }
    }
}
