// Stand-in for UnityEngine.Input and Cursor: no device here; a run or a test feeds keys, buttons, axes and the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Input
    {
        static readonly Dictionary<string, int> buttonsDown = new Dictionary<string, int>();
        static readonly HashSet<string> buttonsHeld = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static int anyKeyFrame = -1;

        public static Vector3 mousePosition { get; set; }
        public static bool anyKey { get { return buttonsHeld.Count > 0; } }
        public static bool anyKeyDown { get { return anyKeyFrame == Time.frameCount; } }
        public static bool mousePresent { get { return true; } }

        /// <summary>Feeds the input: presses (down this frame, or the next one when fed between frames, and held) or releases a button or key by name.</summary>
        public static void Press(string button)
        {
            int frame = PlayerLoop.inFrame ? Time.frameCount : Time.frameCount + 1;
            buttonsDown[button] = frame; buttonsHeld.Add(button); anyKeyFrame = frame;
        }
        public static void Release(string button) { buttonsHeld.Remove(button); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void Clear() { buttonsDown.Clear(); buttonsHeld.Clear(); axes.Clear(); anyKeyFrame = -1; }

        static bool DownNow(string name) { return buttonsDown.TryGetValue(name, out int f) && f == Time.frameCount; }
        /// <summary>
        /// Unknown names read as unpressed here, and unknown axes as 0, whereas Unity throws an
        /// ArgumentException for a button or axis not set up in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return DownNow(buttonName); }
        public static bool GetButton(string buttonName) { return buttonsHeld.Contains(buttonName); }
        /// <summary>
        /// The Up queries always return false here; Unity returns true in the frame of release.
        /// </summary>
        public static bool GetButtonUp(string buttonName) { return false; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetKeyDown(KeyCode key) { return DownNow(key.ToString()); }
        public static bool GetKey(KeyCode key) { return buttonsHeld.Contains(key.ToString()); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return DownNow("Mouse" + button); }
        public static bool GetMouseButton(int button) { return buttonsHeld.Contains("Mouse" + button); }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
