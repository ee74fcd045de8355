// Stand-in for SteamVR (Valve.VR), written from the scripts' calls: no runtime and no device unless a test or a run sets them.
namespace Valve.VR
{
    public class SteamVR
    {
        /// <summary>True while the SteamVR runtime is up.</summary>
        public static bool active;
        /// <summary>Connected state per tracked device index (0 the headset, then base stations and controllers).</summary>
        public static bool[] connected = new bool[64];
    }
}
