// Stand-in for UnityEngine.UI's controls (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, ScrollRect, InputField,
// Dropdown), images, canvas and layout components: they hold their values, and a value change raises the event as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, selectedColor = Color.white, disabledColor = Color.white, colorMultiplier = 1f, fadeDuration = 0.1f }; } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public bool IsInteractable() { return interactable; }
        public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
    }

    /// <summary>
    /// The click handler below reacts to any pointer button, whereas Unity's Button ignores every
    /// button but the left one.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>A click: the listeners run when the button is active and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        ToggleGroup toggleGroup;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic { get; set; }
        public ToggleGroup group
        {
            get { return toggleGroup; }
            set { toggleGroup?.UnregisterToggle(this); toggleGroup = value; toggleGroup?.RegisterToggle(this); if (on) toggleGroup?.NotifyToggleOn(this); }
        }
        /// <summary>Setting a new value raises onValueChanged; in a group, turning one on turns the others off.</summary>
        public bool isOn { get { return on; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }
        void Set(bool value, bool notify)
        {
            if (on == value) return;
            if (!value && toggleGroup != null && !toggleGroup.allowSwitchOff && toggleGroup.ActiveToggles().All(t => t == this)) return;
            on = value;
            // The graphic is shown or hidden by enabling it, whereas Unity leaves it enabled and
            // fades its alpha instead.
            if (graphic != null) graphic.enabled = value;
            if (on) toggleGroup?.NotifyToggleOn(this, notify);
            if (notify) onValueChanged.Invoke(on);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in toggles.Where(t => t != toggle && t.isOn).ToList())
            {
                bool keep = allowSwitchOff; allowSwitchOff = true;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
                allowSwitchOff = keep;
            }
        }
        public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn); }
        public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool keep = allowSwitchOff; allowSwitchOff = true;
            foreach (var t in toggles.ToList()) if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            allowSwitchOff = keep;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float current, min, max = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Turning wholeNumbers on does not round the stored value in this stub; Unity rounds the
        /// value when it is read and applies it again when the flag changes.
        /// </summary>
        public bool wholeNumbers { get; set; }
        public float minValue { get { return min; } set { min = value; Set(current, true); } }
        public float maxValue { get { return max; } set { max = value; Set(current, true); } }
        public float normalizedValue { get { return max == min ? 0f : (current - min) / (max - min); } set { this.value = Mathf.Lerp(min, max, value); } }
        /// <summary>Clamped to the range (rounded with wholeNumbers); a change raises onValueChanged.</summary>
        public float value { get { return current; } set { Set(value, true); } }
        public void SetValueWithoutNotify(float input) { Set(input, false); }
        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, Math.Min(min, max), Math.Max(min, max));
            if (wholeNumbers) v = (float)Math.Round(v);
            if (v == current) return;
            current = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        float current;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float size { get; set; } = 0.2f;
        /// <summary>
        /// numberOfSteps is stored but ignored, so the value is never snapped to steps, unlike
        /// Unity, which snaps it when the count is above 1.
        /// </summary>
        public int numberOfSteps { get; set; }
        public float value { get { return current; } set { float v = Mathf.Clamp01(value); if (v == current) return; current = v; onValueChanged.Invoke(v); } }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Scrollbar verticalScrollbar { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        /// <summary>
        /// Setting the position only stores it: the content does not move and onValueChanged is not
        /// raised, unlike Unity.
        /// </summary>
        public Vector2 normalizedPosition { get; set; }
        public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition = new Vector2(normalizedPosition.x, value); } }
        public float horizontalNormalizedPosition { get { return normalizedPosition.x; } set { normalizedPosition = new Vector2(value, normalizedPosition.y); } }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        string current = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public ContentType contentType { get; set; }
        public int characterLimit { get; set; }
        public Graphic placeholder { get; set; }
        public Text textComponent { get; set; }
        public bool isFocused { get; private set; }
        public bool readOnly { get; set; }
        /// <summary>A new text (cut to the character limit) is shown in the text component and raises onValueChanged.</summary>
        public string text
        {
            get { return current; }
            set
            {
                string v = value ?? "";
                // Only the character limit is applied; the content type does not filter the
                // characters as Unity's validation does.
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == current) return;
                current = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        public void SetTextWithoutNotify(string input) { current = input ?? ""; if (textComponent != null) textComponent.text = current; }
        public override void Select() { base.Select(); isFocused = true; }
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { if (isFocused) { isFocused = false; onEndEdit.Invoke(current); } }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }
        int current;
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public Text captionText { get; set; }
        /// <summary>Clamped to the options; a change shows the caption and raises onValueChanged.</summary>
        public int value
        {
            get { return current; }
            set { int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1); if (v == current) return; current = v; RefreshShownValue(); onValueChanged.Invoke(v); }
        }
        /// <summary>
        /// The index is not clamped here, so an index past the options is kept and the caption goes
        /// empty; Unity clamps it to the options.
        /// </summary>
        public void SetValueWithoutNotify(int input) { current = input; RefreshShownValue(); }
        public void AddOptions(List<string> texts) { options.AddRange(texts.Select(t => new OptionData(t))); RefreshShownValue(); }
        public void AddOptions(List<OptionData> data) { options.AddRange(data); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); current = 0; RefreshShownValue(); }
        public void RefreshShownValue() { if (captionText != null) captionText.text = current < options.Count ? options[current].text : ""; }
    }


    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite { get; set; }
        Sprite overrideValue;
        public Sprite overrideSprite { get { return overrideValue != null ? overrideValue : sprite; } set { overrideValue = value; } }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }
        /// <summary>
        /// Only sprite is read, never overrideSprite, and with no sprite this gives null; Unity
        /// uses the override sprite first and falls back to a white texture.
        /// </summary>
        public Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }
        /// <summary>
        /// Empty in this stub; Unity resizes the RectTransform to match the sprite.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Empty in this stub; Unity resizes the RectTransform to match the texture and uvRect.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
    public class RectMask2D : UIBehaviour { }
    public class Shadow : UIBehaviour { public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f); public Vector2 effectDistance { get; set; } = new Vector2(1, -1); }
    public class Outline : Shadow { }
    public class GraphicRaycaster : UIBehaviour { }
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float scaleFactor { get; set; } = 1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
    }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }
    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public bool ignoreLayout { get; set; }
    }
    public static class LayoutRebuilder
    {
        /// <summary>
        /// Both calls do nothing here, whereas Unity recomputes, or marks for recomputing, the
        /// layout under the given RectTransform.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}

namespace UnityEngine
{
    public class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public bool overrideSorting { get; set; }
        /// <summary>
        /// Does nothing here; Unity brings every canvas up to date.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>
        /// The bounds are centred on zero whatever the pivot, whereas in Unity the centre shifts
        /// with the pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // As in Unity, a rect beyond the texture makes no sprite.
            if (texture != null && (rect.xMax > texture.width || rect.yMax > texture.height))
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }
}
