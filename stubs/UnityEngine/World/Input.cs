// Stand-in for UnityEngine's Input, KeyCode and Touch (Unity does not run here): input state set
// by the host each frame; Down/Up come from the change since the last frame; Unity's OnMouse* messages.
using System.Collections.Generic;

namespace UnityEngine {
    public struct Touch {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public enum KeyCode {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Menu = 319
    }

    public static class Input {
        static Vector3 mouse;
        static readonly bool[] buttons = new bool[3], prevButtons = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];
        static GameObject mouseTarget;  // the object OnMouseDown went to, while the button is held

        public static Vector3 mousePosition => mouse;
        public static Vector3 acceleration { get; private set; }
        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int index) => touchList[index];

        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttons[button] && !prevButtons[button];
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && prevKeys.Contains(key);
        // Axes hold what the host set for this frame ("Mouse ScrollWheel", ...), 0 otherwise.
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        // Host side (player and tests). Position, buttons, keys, touches and acceleration stay as set;
        // axes last one frame.
        public static void HostSetMousePosition(Vector3 position) { mouse = position; }
        public static void HostSetMouseButton(int button, bool down) { buttons[button] = down; }
        public static void HostSetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void HostSetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void HostSetTouches(params Touch[] touches) { touchList = (Touch[])touches.Clone(); }
        public static void HostSetAcceleration(Vector3 value) { acceleration = value; }

        public static void Internal_Reset() {
            mouse = Vector3.zero; acceleration = Vector3.zero; mouseTarget = null;
            for (int i = 0; i < buttons.Length; i++) buttons[i] = prevButtons[i] = false;
            keys.Clear(); prevKeys.Clear(); axes.Clear();
            touchList = new Touch[0];
        }

        // Unity's mouse messages for the left button: OnMouseDown to the collider under the pointer,
        // OnMouseDrag to it each later frame while held, OnMouseUp on release.
        internal static void Internal_ProcessMouse() {
            if (GetMouseButtonDown(0)) {
                mouseTarget = null;
                Camera cam = Camera.main;
                if (cam != null && Physics.Raycast(cam.ScreenPointToRay(mouse), out RaycastHit hit,
                        cam.farClipPlane - cam.nearClipPlane, Physics.DefaultRaycastLayers & cam.cullingMask)) {
                    mouseTarget = hit.collider.gameObject;
                    mouseTarget.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
                }
            } else if (GetMouseButton(0)) {
                if (mouseTarget != null) mouseTarget.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
            } else if (prevButtons[0]) {   // released this frame
                if (mouseTarget != null) mouseTarget.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                mouseTarget = null;
            }
        }

        // This frame's state becomes the previous one; one-frame axes (scroll) end.
        internal static void Internal_EndFrame() {
            System.Array.Copy(buttons, prevButtons, buttons.Length);
            prevKeys.Clear(); prevKeys.UnionWith(keys);
            axes.Clear();
        }
    }
}
