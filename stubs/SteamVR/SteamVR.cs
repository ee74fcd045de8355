// Stand-in for SteamVR (Valve.VR), written from the scripts' calls: the runtime is up while the viewer runs, the headset connected
// while the XR stand-in has a headset (XRDevice.isPresent); other devices only when a test sets them.
using UnityEngine.XR;

namespace Valve.VR
{
    public class SteamVR
    {
        static readonly bool[] devices = new bool[64];
        /// <summary>True while the SteamVR runtime is up: all the time the viewer runs, with or without a headset.</summary>
        public static bool active { get { return true; } }
        /// <summary>Connected state per tracked device index (0 the headset, then base stations and controllers).</summary>
        public static bool[] connected { get { devices[0] = XRDevice.isPresent; return devices; } }
    }
}
