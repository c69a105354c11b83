// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase, KeyCode: no devices; the values are what a host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Return = 13 }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }

        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches == null ? 0 : touches.Length; } }

        // Buttons and keys pressed down this frame; the host adds them and clears them after the frame.
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            touches = new Touch[0];
            mouseButtonsDown.Clear();
            keysDown.Clear();
        }
    }
}
