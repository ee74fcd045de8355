// Stand-in for UnityEngine.XR: plain values; no headset is present unless a test says so or a run feeds the head's position.
namespace UnityEngine.XR
{
    public enum XRNode { LeftEye, RightEye, CenterEye, Head, LeftHand, RightHand, GameController, TrackingReference, HardwareTracker }
    public enum UserPresenceState { Unsupported = -1, NotPresent = 0, Present = 1, Unknown = 2 }

    public static class XRSettings
    {
        static bool on;
        /// <summary>XR turns on only with a loaded device.</summary>
        public static bool enabled { get { return on; } set { on = value && loadedDeviceName != ""; } }
        public static string loadedDeviceName { get; set; } = "";
        public static bool isDeviceActive { get; set; }
        public static float eyeTextureResolutionScale { get; set; } = 1f;
        /// <summary>The device loads only when a headset is present; otherwise none is loaded and a warning says so.</summary>
        public static void LoadDeviceByName(string deviceName)
        {
            loadedDeviceName = XRDevice.isPresent ? deviceName : "";
            if (loadedDeviceName == "") Debug.LogWarning("XR: " + deviceName + " could not start: no headset present");
        }
    }

    public static class XRDevice
    {
        static bool present;
        /// <summary>Set by a test, or a headset whose position is fed (InputTracking.SetLocalPosition of the Head node).</summary>
        public static bool isPresent { get { return present || InputTracking.GetLocalPosition(XRNode.Head) != Vector3.zero; } set { present = value; } }
        public static UserPresenceState userPresence { get; set; } = UserPresenceState.NotPresent;
    }

    /// <summary>A node is tracked once a test or a run feeds its position (SetLocalPosition); every other node stays at the origin.</summary>
    public static class InputTracking
    {
        static readonly System.Collections.Generic.Dictionary<XRNode, Vector3> positions = new System.Collections.Generic.Dictionary<XRNode, Vector3>();
        public static void SetLocalPosition(XRNode node, Vector3 position) { positions[node] = position; }
        internal static void Reset() { positions.Clear(); }
        public static Vector3 GetLocalPosition(XRNode node) { return positions.TryGetValue(node, out var p) ? p : Vector3.zero; }
        public static Quaternion GetLocalRotation(XRNode node) { return Quaternion.identity; }
    }
}
