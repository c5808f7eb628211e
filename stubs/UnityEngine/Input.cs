// Stand-in for the Unity engine: input. A host sets what a player does in the coming frame with
// the Set methods (the stand-in's own); it is cleared when the frame ends.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static bool mouseDown, mouseUp;
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Only button 0 is ever reported as pressed or released in this stub, while Unity also
        /// reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        public static void SetTouches(params Touch[] frameTouches) => touches = frameTouches;

        public static void SetMouseButton(bool down, bool up)
        {
            mouseDown = down;
            mouseUp = up;
        }

        public static void SetKeyUp(KeyCode key) => keysUp.Add(key);

        internal static void EndFrame()
        {
            touches = new Touch[0];
            mouseDown = false;
            mouseUp = false;
            keysUp.Clear();
        }
    }
}
