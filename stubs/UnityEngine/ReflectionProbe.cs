// Stand-in for UnityEngine.ReflectionProbe and its UnityEngine.Rendering enums, written from the scripts' calls: the probe holds its settings, RenderProbe only counts.
namespace UnityEngine.Rendering
{
    public enum ReflectionProbeMode { Baked = 0, Realtime = 1, Custom = 2 }
    public enum ReflectionProbeRefreshMode { OnAwake = 0, EveryFrame = 1, ViaScripting = 2 }
    public enum ReflectionProbeTimeSlicingMode { AllFacesAtOnce = 0, IndividualFaces = 1, NoTimeSlicing = 2 }
    /// <summary>The values materials store in _SrcBlend/_DstBlend.</summary>
    public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }
    public enum RenderQueue { Geometry = 2000, Transparent = 3000 }
}

namespace UnityEngine
{
    /// <summary>Starts with Unity's defaults for a new probe. Nothing is drawn headless.</summary>
    public class ReflectionProbe : Behaviour
    {
        static int lastRenderId;

        public int resolution { get; set; } = 128;
        public Rendering.ReflectionProbeMode mode { get; set; } = Rendering.ReflectionProbeMode.Baked;
        public Rendering.ReflectionProbeRefreshMode refreshMode { get; set; } = Rendering.ReflectionProbeRefreshMode.OnAwake;
        public Rendering.ReflectionProbeTimeSlicingMode timeSlicingMode { get; set; } = Rendering.ReflectionProbeTimeSlicingMode.AllFacesAtOnce;
        public bool boxProjection { get; set; }
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public int importance { get; set; } = 1;
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask { get; set; } = -1;

        /// <summary>Asks for one render of the probe and returns its id, a new one each call.</summary>
        public int RenderProbe()
        {
            return ++lastRenderId;
        }
    }
}
