// Stand-in for Unity's post-processing stack: plain components that hold their settings, and the volume's profile holding its effects' values.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }
        public Antialiasing antialiasingMode;
    }

    public class PostProcessVolume : MonoBehaviour
    {
        public bool isGlobal;
        public float weight = 1f;
        public float priority;
        public PostProcessProfile profile;
    }

    public class PostProcessProfile
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.Find(s => s is T) as T;
            return outSetting != null;
        }
    }

    /// <summary>
    /// Holds only the value; Unity's class also has overrideState, which must be true for the value
    /// to apply.
    /// </summary>
    public class ParameterOverride<T>
    {
        public T value;
    }

    public class BoolParameter : ParameterOverride<bool> { }

    public class FloatParameter : ParameterOverride<float> { }

    public class PostProcessEffectSettings
    {
        public BoolParameter enabled = new BoolParameter();
    }

    public class Bloom : PostProcessEffectSettings { }

    public class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter saturation = new FloatParameter();
    }
}
