// Stand-in for UnityEngine.UI's Graphic and Text: plain components that hold what they show.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        static Material defaultMaterial;
        Material assigned;
        /// <summary>The material set, else the shared default UI material, as the engine gives.</summary>
        public virtual Material material
        {
            get { return assigned != null ? assigned : defaultMaterial != null ? defaultMaterial : (defaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); }
            set { assigned = value; }
        }
        public RectTransform rectTransform { get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); } }
        /// <summary>
        /// Sets the alpha at once and stores it in color, ignoring duration and time scale. Unity
        /// instead fades the canvas renderer's colour over time and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { color = targetColor; }
        public virtual void SetAllDirty() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public float lineSpacing { get; set; } = 1f;
    }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class Font : Object { public Font() { } public Font(string name) { this.name = name; } }
}
