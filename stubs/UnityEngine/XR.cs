// Stand-in for UnityEngine.XR: plain values; no headset is present unless a test or a run says so.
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
        public static bool isPresent { get; set; }
        public static UserPresenceState userPresence { get; set; } = UserPresenceState.NotPresent;
    }

    public static class InputTracking
    {
        public static Vector3 GetLocalPosition(XRNode node) { return Vector3.zero; }
        public static Quaternion GetLocalRotation(XRNode node) { return Quaternion.identity; }
    }
}
