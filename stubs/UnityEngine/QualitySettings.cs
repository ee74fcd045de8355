// Stand-in for UnityEngine.QualitySettings and ShadowQuality: they hold the values the scripts set; nothing is drawn.
namespace UnityEngine
{
    public enum ShadowQuality { Disable, HardOnly, All }

    public static class QualitySettings
    {
        static int level;

        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        /// <summary>Multisample count: 0 (off), 2, 4 or 8.</summary>
        public static int antiAliasing { get; set; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Max(0, index); }
        public static int GetQualityLevel() { return level; }
    }
}
