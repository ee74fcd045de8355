// Stand-in for UnityEngine.XR: plain values; no headset is present unless a test or a run says so.
namespace UnityEngine.XR
{
    public enum XRNode { LeftEye, RightEye, CenterEye, Head, LeftHand, RightHand, GameController, TrackingReference, HardwareTracker }
    public enum UserPresenceState { Unsupported = -1, NotPresent = 0, Present = 1, Unknown = 2 }

    public static class XRSettings
    {
        public static bool enabled { get; set; }
        public static string loadedDeviceName { get; set; } = "";
        public static bool isDeviceActive { get; set; }
        public static float eyeTextureResolutionScale { get; set; } = 1f;
        public static void LoadDeviceByName(string deviceName) { loadedDeviceName = deviceName; }
    }

    public static class XRDevice
    {
        public static bool isPresent { get; set; }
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
