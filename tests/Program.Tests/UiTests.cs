/*
 * Drives the viewer scene frame by frame and checks its language toggles, translation lookups, UI
 * event rules, popup and message zone, slider step buttons, timed show and hide parts, and panel
 * and hover styling. Each test starts from Engine.Fresh. Where a test needs the config file, that
 * call returns the root whose Persistent folder holds config.cfg. The test then moves time forward
 * with PlayerLoop so that startup delays and timers have run before it asserts. Static fields of
 * the scene's scripts, such as the project name, are set and read directly.
 */
using System.IO;
using I2.Loc;
using SharpConfig;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Languages and the small UI parts, run through the host's viewer scene.</summary>
public class UiTests
{
    /// <summary>
    /// Names used to build toggle object names, not the names the manager reports: Dutch comes back
    /// as "Dutch (Netherlands)".
    /// </summary>
    static readonly string[] Languages = { "English", "French", "German", "Spanish", "Dutch" };
    /// <summary>
    /// Toggles are named "Toggle" plus the language, so "German" finds "ToggleGerman".
    /// </summary>
    static Toggle LanguageToggle(string language) { return Engine.Find<Toggle>("Toggle" + language); }

    [Fact]
    public void At_start_the_toggles_follow_the_configured_language()
    {
        string root = Engine.Fresh();
        // The file is written before the scene starts so that startup reads German instead of the
        // default language.
        File.WriteAllText(Path.Combine(root, "Persistent", "config.cfg"), "[Language]\nlanguage = German\n");
        Scenes.Start("viewer");
        PlayerLoop.Advance(1f);
        // At 1 s no toggle is on yet, so the configured language is applied somewhere between 1 s
        // and 3.6 s (1 + 2.6).
        Assert.All(Languages, l => Assert.False(LanguageToggle(l).isOn));
        PlayerLoop.Advance(2.6f);
        Assert.Equal("German", LocalizationManager.CurrentLanguage);
        Assert.All(Languages, l => Assert.Equal(l == "German", LanguageToggle(l).isOn));
    }

    [Fact]
    public void A_toggle_switched_by_the_user_sets_the_language_and_saves_it()
    {
        string root = Engine.Fresh("viewer");
        PlayerLoop.Advance(3.6f);
        Assert.True(LanguageToggle("French").isOn);
        LanguageToggle("Dutch").isOn = true;
        // The toggle's handler changes the language at once, without a frame step.
        Assert.Equal("Dutch (Netherlands)", LocalizationManager.CurrentLanguage);
        // French turns off because the language toggles share a group.
        Assert.False(LanguageToggle("French").isOn);
        var cfg = Configuration.LoadFromFile(Path.Combine(root, "Persistent", "config.cfg"));
        // The change is saved to the file and also kept in the settings static.
        Assert.Equal("Dutch (Netherlands)", cfg["Language"]["language"].StringValue);
        Assert.Equal("Dutch (Netherlands)", S_ZENRILIO_IVR_CFG.language);
    }

    [Fact]
    public void Translations_answer_known_keys_and_give_unknown_keys_back()
    {
        Engine.Fresh("viewer");
        // One 0.02 s step is enough for the translation table to answer.
        PlayerLoop.Step(0.02f);
        var loc = Engine.Find<ZENRILIOLocalizationManager>("ZENRILIOLocalizationManager");
        Assert.Equal("BETON", loc.GetTranslation("BETONS", "French"));
        // Both the key and the language name match whatever their case: "bois" with "DUTCH
        // (NETHERLANDS)" still finds its entry.
        Assert.Equal("HOUT", loc.GetTranslation("bois", "DUTCH (NETHERLANDS)"));
        // The trailing space of the key is kept in the answer.
        Assert.Equal("RAL 7015 Leigrijs ", loc.GetTranslation("RAL 7015 Gris ardoise ", "Dutch (Netherlands)"));
        // For these languages the key has no entry, so it comes back unchanged.
        foreach (var language in new[] { "English", "German", "Spanish" }) Assert.Equal("BOIS", loc.GetTranslation("BOIS", language));
        Assert.Equal("NO SUCH KEY", loc.GetTranslation("NO SUCH KEY", "Dutch (Netherlands)"));
    }

    [Fact]
    public void Rules_an_event_on_a_change_only_and_a_group_keeps_one_toggle_on()
    {
        Engine.Fresh("viewer");
        PlayerLoop.Advance(3.6f);
        var slider = Engine.Find<Slider>("HeightSlider");
        int raised = 0;
        slider.onValueChanged.AddListener(v => raised++);
        // A Unity Slider raises onValueChanged only when the value differs, so 1.75 must be the
        // starting height and no event fires.
        slider.value = 1.75f;
        Assert.Equal(0, raised);
        slider.value = 1.5f;
        Assert.Equal(1, raised);

        var french = LanguageToggle("French");
        french.onValueChanged.AddListener(on => raised++);
        // French is already on, so this sets nothing and raises nothing; the count stays at 1.
        french.isOn = true;
        Assert.Equal(1, raised);
        // The group lets no toggle switch off on its own, so French stays on.
        french.isOn = false;
        Assert.True(french.isOn);
        // Turning English on switches French off through the group, which raises French's listener
        // once (count 2).
        LanguageToggle("English").isOn = true;
        Assert.Equal(2, raised);
        Assert.Single(french.group.ActiveToggles());
    }

    [Fact]
    public void Popup_hides_after_its_delay_and_the_zone_adds_messages()
    {
        Engine.Fresh("viewer");
        PlayerLoop.Advance(0.1f);
        var container = GameObject.Find("S_ZENRILIO_POPUP_MESSAGE").transform.GetChild(0).gameObject;
        Assert.False(container.activeSelf);
        // The message is shown at once. It is still visible at 4.8 s and hidden by 5.2 s, so its
        // delay lies between the two.
        S_ZENRILIO_POPUP_MESSAGE.displayMessage("Veuillez d'abord lacher l'objet en cours");
        Assert.True(container.activeSelf);
        Assert.Equal("Veuillez d'abord lacher l'objet en cours", container.transform.Find("Message").GetComponent<Text>().text);
        PlayerLoop.Advance(4.8f);
        Assert.True(container.activeSelf);
        PlayerLoop.Advance(0.4f);
        Assert.False(container.activeSelf);

        var zone = Engine.Find<S_ZENRILIO_IVR_MESSAGE_ZONE>("MessageZone");
        zone.addMessage("Projet chargé");
        zone.addMessage("Photo envoyée");
        // The zone starts empty, so two messages give exactly two children, the second being the
        // prefab clone.
        Assert.Equal(2, zone.transform.childCount);
        Assert.Equal("P_MESSAGE(Clone)", zone.transform.GetChild(1).name);
        Assert.IsType<RectTransform>(zone.transform.GetChild(1).Find("MessageContent"));
        Assert.Equal("Photo envoyée", zone.transform.GetChild(1).Find("MessageContent").GetComponent<Text>().text);
    }

    [Fact]
    public void Slider_buttons_clamp_or_loop()
    {
        Engine.Fresh("viewer");
        PlayerLoop.Advance(0.1f);
        // Clicks go through Button.OnPointerClick, which, unlike onClick.Invoke, does nothing
        // while the button is not interactable.
        void Click(string path) { GameObject.Find("Canvas/" + path).GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current)); }
        var height = Engine.Find<Slider>("HeightSlider");
        // From the starting height 1.75, two Plus clicks stop at 2, and three Minus clicks from 2
        // stop at 1.5: extra clicks hold at the bounds.
        Click("HeightSlider/Plus"); Click("HeightSlider/Plus");
        Assert.Equal(2f, height.value);
        Click("HeightSlider/Minus"); Click("HeightSlider/Minus"); Click("HeightSlider/Minus");
        Assert.Equal(1.5f, height.value);
        var rotation = Engine.Find<Slider>("RotationSlider");
        // Rotation wraps instead of clamping: Minus from 0 gives 270, then Plus goes 270 → 0 → 90.
        Click("RotationSlider/Minus");
        Assert.Equal(270f, rotation.value);
        Click("RotationSlider/Plus");
        Assert.Equal(0f, rotation.value);
        Click("RotationSlider/Plus");
        Assert.Equal(90f, rotation.value);
    }

    [Fact]
    public void Timed_parts_disable_show_then_hide_show_after_and_please_wait()
    {
        Engine.Fresh("viewer");
        PlayerLoop.Advance(0.1f);
        var load = Engine.Find<Button>("LoadButton");
        var hint = load.transform.Find("Hint").gameObject;
        var skip = load.transform.parent.Find("SkipButton").gameObject;
        var waitNormal = GameObject.Find("Canvas/PleaseWait").transform.Find("PleaseWaitNormal").gameObject;
        var waitProblem = GameObject.Find("Canvas/PleaseWait").transform.Find("PleaseWaitProblem").gameObject;
        Assert.False(hint.activeSelf);
        Assert.False(skip.activeSelf);
        Assert.False(waitNormal.activeSelf);

        var showHint = load.GetComponent<S_ZENRILIO_ShowGameObjectThenHideAfterSeconds>();
        // Called while the load button is still interactable, it leaves the hint hidden.
        showHint.showObjectThenHide();
        Assert.False(hint.activeSelf);
        load.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.False(load.interactable);
        // After the click has disabled the load button, the same call shows the hint.
        showHint.showObjectThenHide();
        Assert.True(hint.activeSelf);
        // Timeline from the click: the skip button at 2 s, the load button usable again by 3.1 s,
        // the hint hidden and the normal wait shown by 5.1 s.
        PlayerLoop.Advance(2f);
        Assert.True(skip.activeSelf);
        PlayerLoop.Advance(1.1f);
        Assert.True(load.interactable);
        PlayerLoop.Advance(2f);
        Assert.False(hint.activeSelf);
        Assert.True(waitNormal.activeSelf);
        Assert.False(waitProblem.activeSelf);
        // After 25 more seconds in 0.1 s steps, the normal wait gives way to the problem message.
        PlayerLoop.Advance(25f, 0.1f);
        Assert.False(waitNormal.activeSelf);
        Assert.True(waitProblem.activeSelf);
    }

    [Fact]
    public void Panel_hover_on_off_text_list_height_and_project_name()
    {
        Engine.Fresh("viewer");
        PlayerLoop.Advance(0.2f);
        var panel = GameObject.Find("Canvas/Panel").GetComponent<Animation>();
        var panelButton = Engine.Find<Button>("PanelButton");
        // These handlers accept null event data. The panel starts open, so the first click plays
        // the close clip, and 0.6 s later the next click plays the open clip.
        panelButton.OnPointerClick(null);
        Assert.True(panel.IsPlaying("Panel_Close"));
        PlayerLoop.Advance(0.6f);
        panelButton.OnPointerClick(null);
        Assert.True(panel.IsPlaying("Panel_Open"));

        var design = Engine.Find<S_ZENRILIO_MENU_BUTTON_DESIGN>("MenuButtonProjects");
        var text = design.transform.Find("Text").GetComponent<Text>();
        var underline = design.transform.Find("Underline").GetComponent<Text>();
        // Hover swaps the font and draws the underline; leaving restores black text and clears it.
        design.OnPointerEnter(null);
        Assert.Equal(design.onPointerEnterFont, text.font);
        Assert.Equal("________", underline.text);
        design.OnPointerExit(null);
        Assert.Equal(Color.black, text.color);
        Assert.Equal("", underline.text);
        // Once forced to selected, leaving keeps the underline.
        design.forceStyleSelected();
        design.OnPointerExit(null);
        Assert.Equal("________", underline.text);
        var help = Engine.Find<S_ZENRILIO_FontColorHover>("HelpButton");
        help.OnPointerEnter(null);
        Assert.Equal((Color)new Color32(21, 170, 227, 255), help.theText.color);
        help.OnPointerExit(null);
        Assert.Equal(Color.black, help.theText.color);

        var ceiling = Engine.Find<Toggle>("CeilingToggle");
        var state = ceiling.transform.Find("State").GetComponent<Text>();
        Assert.Equal("ON", state.text);
        ceiling.isOn = false;
        // The ON/OFF label follows the toggle only after a frame step.
        PlayerLoop.Step(0.02f);
        Assert.Equal("OFF", state.text);

        Assert.Equal(100f, GameObject.Find("ModelList").GetComponent<RectTransform>().sizeDelta.y);
        S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = "Cuisine Dupont";
        // The project name label picks up the static within 1 s.
        PlayerLoop.Advance(1f);
        Assert.Equal("Cuisine Dupont", Engine.Find<Text>("ProjectName").text);
    }
}
