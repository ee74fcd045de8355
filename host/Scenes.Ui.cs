// The engine's part for the viewer's UI: languages, messages and small UI parts, built as the editor would have saved them.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>A UI object: a new object with a RectTransform of the given height.</summary>
    static GameObject Ui(string name, Transform parent, float height = 30f, bool active = true)
    {
        var go = Make(name, parent, active);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(160f, height);
        return go;
    }
    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        return Add<Text>(Ui(name, parent, 30f, active), t => t.text = text);
    }
    static Button UiButton(string name, Transform parent, string text, Action click = null)
    {
        var button = Add<Button>(Ui(name, parent));
        button.targetGraphic = Add<Image>(button.gameObject);
        Label("Text", button.transform, text);
        if (click != null) button.onClick.AddListener(() => click());
        return button;
    }

    /// <summary>The viewer's canvas: language toggles, pop-up, message zone and the small UI parts, their events wired as in the editor.</summary>
    static void ViewerUi(GameObject canvas)
    {
        Add<EventSystem>(Make("EventSystem"));
        Add<ZENRILIOLocalizationManager>(Make("ZENRILIOLocalizationManager"));
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        Add<Canvas>(canvas); Add<CanvasScaler>(canvas); Add<GraphicRaycaster>(canvas);
        var c = canvas.transform;

        // Languages: five toggles of one group, each calling its handler on a change.
        var languages = Ui("Languages", c);
        var group = Add<ToggleGroup>(languages);
        S_ZENRILIO_SET_LANGUAGE setLanguage = null;
        Toggle LanguageToggle(string name, string text, Action handler)
        {
            var toggle = Add<Toggle>(Ui(name, languages.transform), t => t.group = group);
            Label("Label", toggle.transform, text);
            toggle.onValueChanged.AddListener(on => handler());
            return toggle;
        }
        setLanguage = Add<S_ZENRILIO_SET_LANGUAGE>(languages, l =>
        {
            l.toggleEnglish = LanguageToggle("ToggleEnglish", "English", () => setLanguage.setLanguageEnglish());
            l.toggleFrench = LanguageToggle("ToggleFrench", "Français", () => setLanguage.setLanguageFrench());
            l.toggleGerman = LanguageToggle("ToggleGerman", "Deutsch", () => setLanguage.setLanguageGerman());
            l.toggleSpanish = LanguageToggle("ToggleSpanish", "Español", () => setLanguage.setLanguageSpanish());
            l.toggleDutch = LanguageToggle("ToggleDutch", "Nederlands", () => setLanguage.setLanguageDutch());
        });

        // Messages: the pop-up (container first, its text second) and the zone that P_MESSAGE entries are added to.
        var popup = Ui("S_ZENRILIO_POPUP_MESSAGE", c);
        var container = Ui("PopupContainer", popup.transform);
        Add<Image>(Ui("Icon", container.transform));
        Label("Message", container.transform, "");
        Add<S_ZENRILIO_POPUP_MESSAGE>(popup);
        var zone = Ui("MessageZone", c);
        Add<VerticalLayoutGroup>(zone);
        Add<S_ZENRILIO_IVR_MESSAGE_ZONE>(zone);

        // Sliders with their - and + buttons: the height stops at its ends, the rotation goes round.
        foreach (var (name, min, max, value, step, loop) in new[] { ("HeightSlider", 1.5f, 2f, 1.75f, 0.25f, false), ("RotationSlider", 0f, 270f, 0f, 90f, true) })
        {
            var go = Ui(name, c);
            var slider = Add<Slider>(go, s => { s.minValue = min; s.maxValue = max; s.value = value; });
            var manager = Add<S_ZENRILIO_SLIDER_MANAGER>(go, m => { m.incrementation = step; m.loop = loop; });
            UiButton("Minus", go.transform, "-", manager.removeSliderValue);
            UiButton("Plus", go.transform, "+", manager.addSliderValue);
        }

        // The load button greys out for a while once clicked; its hint, asked for while it is grey, shows for five seconds.
        var load = UiButton("LoadButton", c, "Charger");
        var hint = Label("Hint", load.transform, "Veuillez patienter...");
        var disable = Add<S_ZENRILIO_DISABLE_BUTTON_FOR_SECONDS>(load.gameObject, d => d.seconds = 3f);
        load.onClick.AddListener(disable.disableButtonForSeconds);
        Add<S_ZENRILIO_ShowGameObjectThenHideAfterSeconds>(load.gameObject, s => { s.objectToHide = hint.gameObject; s.showOnlyIfButtonIsDisabled = true; });
        var skip = UiButton("SkipButton", c, "Passer");
        Add<S_ZENRILIO_ShowGameObjectAfterXseconds>(Ui("ShowSkipButton", c), s => { s.target = skip.gameObject; s.delay = 2f; });

        // The please-wait screen: its normal text, then its problem text.
        var wait = Ui("PleaseWait", c);
        var normal = Label("PleaseWaitNormal", wait.transform, "Veuillez patienter...");
        var problem = Label("PleaseWaitProblem", wait.transform, "Le chargement prend plus de temps que prévu.");
        Add<S_ZENRILIO_PleaseWait>(wait, p => { p.pleaseWaitNormal = normal.gameObject; p.pleaseWaitProblem = problem.gameObject; });

        // The side panel, opened and closed by its animations from a button.
        var panel = Ui("Panel", c, 600f);
        var animation = Add<Animation>(panel);
        foreach (var clip in new[] { "Panel_Open", "Panel_Close" }) animation.AddClip(new AnimationClip { name = clip, length = 0.5f }, clip);
        UiButton("PanelButton", c, "Menu", Add<S_ZENRILIO_PanelControl>(panel).ActivatePanel);

        // Menu buttons: the designed one (text and underline) and one whose text turns blue on hover.
        var menuButton = UiButton("MenuButtonProjects", panel.transform, "Projets");
        Label("Underline", menuButton.transform, "");
        Add<S_ZENRILIO_MENU_BUTTON_DESIGN>(menuButton.gameObject, d =>
        {
            d.standardFont = new Font("Arial"); d.onPointerEnterFont = new Font("Arial Bold"); d.underlineFont = new Font("Arial");
            d.standardColor = Color.black; d.onPointerEnterColor = new Color(0.08f, 0.67f, 0.89f); d.underlineColor = new Color(0.08f, 0.67f, 0.89f);
        });
        var help = UiButton("HelpButton", panel.transform, "Aide");
        Add<S_ZENRILIO_FontColorHover>(help.gameObject, h => h.theText = help.transform.Find("Text").GetComponent<Text>());

        // A switch showing ON or OFF beside it.
        var ceiling = Add<Toggle>(Ui("CeilingToggle", panel.transform), t => t.isOn = true);
        var state = Label("State", ceiling.transform, "");
        Add<S_ZENRILIO_CHANGE_TEXT_BY_TOGGLE_STATUS>(ceiling.gameObject, s => s.text = state);

        // The loaded-model list, as high as its shown rows, and the project name.
        var list = Ui("ModelList", panel.transform, 0f);
        for (int i = 0; i < 3; i++) Label("Row" + i, list.transform, "Modèle " + i, i < 2).rectTransform.sizeDelta = new Vector2(160f, 40f);
        Add<S_ZENRILIO_UI_HEIGHT_DEPENDING_ON_CHILD_COUNT>(list, h => { h.childSpacing = 5f; h.bottomSpacing = 10f; });
        Add<S_ZENRILIO_WRITE_PROJECT_NAME>(Label("ProjectName", c, "").gameObject);
    }
}
