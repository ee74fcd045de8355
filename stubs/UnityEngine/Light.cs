// Stand-in for UnityEngine.Light, written from the scripts' calls: a component that holds its settings (nothing is lit headless).
namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    /// <summary>A light added by AddComponent starts as Unity's: a white point light, intensity 1, range 10, no shadows.</summary>
    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; } = LightShadows.None;
    }
}
