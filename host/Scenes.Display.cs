// The engine's part for display, environment, screensaver, survey and 2020 custom materials: cameras, lights, sky, probes, panels, built as the editor would have saved them.
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Wilberforce.VAO;
using ZenFulcrum.EmbeddedBrowser;

public static partial class Scenes
{
    static Toggle UiToggle(string name, Transform parent, string text, ToggleGroup group = null)
    {
        var toggle = Add<Toggle>(Ui(name, parent), t => t.group = group);
        Label("Label", toggle.transform, text);
        return toggle;
    }
    static Slider UiSlider(string name, Transform parent, float min, float max, bool whole, Action<float> changed = null)
    {
        var slider = Add<Slider>(Ui(name, parent), s => { s.minValue = min; s.maxValue = max; s.wholeNumbers = whole; });
        if (changed != null) slider.onValueChanged.AddListener(v => changed(v));
        return slider;
    }

    /// <summary>The viewer's display and environment: cameras, lights, sky dome, panorama, probe, and their panels on the canvas.</summary>
    static void ViewerDisplay(Transform c)
    {
        // The simulator's and the headset's cameras in the rig, which the player's placement and teleports carry, each with
        // ambient occlusion and post-processing; the player's light.
        GameObject ViewCamera(string name)
        {
            var go = Make(name, Have("CameraRig", Have("[VRTK_SDKManager]").transform).transform);
            Add<Camera>(go); Add<VAOEffectCommandBuffer>(go); Add<PostProcessLayer>(go);
            return go;
        }
        var simulator = ViewCamera("SimulatorCamera");
        var headset = ViewCamera("HeadsetCamera");
        var cameras = new[] { simulator, headset };
        // The global volume's profile: bloom (switched on, as the editor adds an effect) and colour grading.
        var profile = new PostProcessProfile();
        profile.settings.Add(new Bloom { enabled = new BoolParameter { value = true } });
        profile.settings.Add(new ColorGrading());
        Add<PostProcessVolume>(Make("PostProcessVolume"), v => { v.isGlobal = true; v.profile = profile; });
        var playerLight = Make("PlayerLight");
        Add<Light>(playerLight, l => l.type = LightType.Point);
        var sceneLight = Add<Light>(Make("SceneLight"), l => l.type = LightType.Directional);
        Add<S_ZENRILIO_SET_SCREEN_RESOLUTION>(Make("ScreenResolution"));
        var probe = Make("ReflectionProbe");
        Add<ReflectionProbe>(probe, p => p.mode = UnityEngine.Rendering.ReflectionProbeMode.Realtime);
        Add<S_ZENRILIO_UPDATE_REFLECTION_PROBE_AFTER_TIME>(probe);
        // The right controller re-renders the probe on every second trigger press (teleport beam shown, then used).
        var controller = Make("RightController");
        Add<VRTK.VRTK_ControllerEvents>(controller);
        Add<S_ZENRILIO_UPDATE_REFLECTION_PROBE>(controller, u => u.reflectionProbe = probe.GetComponent<ReflectionProbe>());
        // The 2020 custom materials, unpacked and moved to the user's textures at start.
        var xml = Make("XMLParsing");
        Add<XMLParsing>(xml, x => x.fileDataTextbox = xml.AddComponent<TextMesh>());

        // Quality: levels 1 to 3 and auto in one group, the frame rate beside them.
        var quality = Ui("QualityPanel", c, 150f);
        var group = Add<ToggleGroup>(quality);
        var levels = new Toggle[4];
        for (int i = 0; i < 4; i++) levels[i] = UiToggle("QualityLevel" + (i + 1), quality.transform, i < 3 ? (i + 1).ToString() : "Auto", group);
        var fps = Label("FpsText", quality.transform, "");
        Add<S_ZENRILIO_VISUAL_QUALITY_MANAGER>(quality, q =>
        {
            q.cameras = cameras; q.playerLight = playerLight;
            q.qualityLevel1Toggle = levels[0]; q.qualityLevel2Toggle = levels[1]; q.qualityLevel3Toggle = levels[2]; q.qualityLevel4Toggle = levels[3];
            q.fpsText = fps; q.autoLevelText = levels[3].transform.Find("Label").GetComponent<Text>();
        });

        // Advanced parameters: their controls wired to their handlers, the licence lines and the help page.
        var advanced = Ui("AdvancedParameters", c, 400f);
        var a = advanced.transform;
        S_ZENRILIO_ADVANCED_PARAMETERS ap = null;
        ap = Add<S_ZENRILIO_ADVANCED_PARAMETERS>(advanced, p =>
        {
            p.aaSlider = UiSlider("AaSlider", a, 0f, 8f, true, v => ap.updateAA()); p.aaTxt = Label("AaText", a, "AA");
            p.taaToggle = UiToggle("TaaToggle", a, "TAA"); p.taaToggle.onValueChanged.AddListener(on => ap.toggleTAA());
            p.rsSlider = UiSlider("RsSlider", a, 0.5f, 2f, false, v => ap.updateRS()); p.rsTxt = Label("RsText", a, "RS");
            p.saturationSlider = UiSlider("SaturationSlider", a, -100f, 100f, true, v => ap.setSaturation()); p.saturationTxt = Label("SaturationText", a, "");
            p.aoToggle = UiToggle("AoToggle", a, "AO"); p.aoToggle.onValueChanged.AddListener(on => ap.toggleAO());
            p.shadowsToggle = UiToggle("ShadowsToggle", a, "Ombres"); p.shadowsToggle.onValueChanged.AddListener(on => ap.toggleShadows());
            p.bloomToggle = UiToggle("BloomToggle", a, "Bloom"); p.bloomToggle.onValueChanged.AddListener(on => ap.toggleBloom());
            var intensity = UiSlider("PlayerLightIntensity", a, 0f, 3f, false);
            intensity.onValueChanged.AddListener(v => ap.setPlayerLightIntensity(intensity.gameObject));
            p.VAOEffectCommandBufferScripts = cameras; p.playerLight = playerLight;
            p.fpsText = Label("FpsText", a, "");
            p.licenceKeyText = Label("LicenceKey", a, ""); p.licenceKeyNameText = Label("LicenceKeyName", a, "");
            p.clientText = Label("Client", a, ""); p.importDefaultPathText = Label("ImportDefaultPath", a, "");
            UiButton("HelpPageButton", a, "Aide", () => ap.openHelpPage());
        });

        // The sun's light: orientation and intensity scrollbars with their step buttons, and the background's name.
        var environment = Ui("EnvironmentPanel", c, 200f);
        var e = environment.transform;
        Add<S_ZENRILIO_EnvironmentControl>(environment, env =>
        {
            env.sceneLight = sceneLight;
            env.textBakcground = Label("BackgroundName", e, "Campagne");
            env.lightOrientation = Add<Scrollbar>(Ui("LightOrientation", e), s => s.value = 0.5f);
            env.lightIntensity = Add<Scrollbar>(Ui("LightIntensity", e), s => s.value = 0.5f);
            env.orientationLeft = (Image)UiButton("OrientationLess", e, "<", env.LesOrientation).targetGraphic;
            env.orientationRight = (Image)UiButton("OrientationMore", e, ">", env.MoreOrientation).targetGraphic;
            env.intensityLeft = (Image)UiButton("IntensityLess", e, "-", env.LessIntensity).targetGraphic;
            env.intensityRight = (Image)UiButton("IntensityMore", e, "+", env.MoreIntensity).targetGraphic;
            UiButton("BackgroundPrevious", e, "<", env.PreviousBackground);
            UiButton("BackgroundNext", e, ">", env.NextBackground);
        });

        // The sky dome and its sliders: north, hour, month and day of the year.
        var dome = Make("SkyDome");
        Add<TOD_Sky>(dome);
        var sky = Ui("SkyPanel", c, 200f);
        var s = sky.transform;
        S_ZENRILIO_IVR_MANAGE_SKYDOME manager = null;
        manager = Add<S_ZENRILIO_IVR_MANAGE_SKYDOME>(sky, m =>
        {
            m.SkyDome = dome;
            m.sunNorthSlider = UiSlider("SunNorth", s, 0f, 360f, false); m.sunNorthTxt = Label("SunNorthText", s, "");
            m.sunNorthSlider.onValueChanged.AddListener(v => manager.updateSunNorth(m.sunNorthSlider.gameObject));
            m.sunTimeSlider = UiSlider("SunTime", s, 0f, 24f, false, v => manager.updateSunTime()); m.sunTimeTxt = Label("SunTimeText", s, "");
            m.sunMonthSlider = UiSlider("SunMonth", s, 1f, 12f, true, v => manager.updateSunMonth()); m.sunMonthTxt = Label("SunMonthText", s, "");
            m.sunDaySlider = UiSlider("SunDay", s, 1f, 365f, true, v => manager.updateSunDay()); m.sunDayTxt = Label("SunDayText", s, "");
        });

        // 360° panoramas on their sphere, chosen from a list or stepped through, with a preview.
        var names = new[] { "Campagne", "Ville", "Bord de mer" };
        var pano = Make("Pano360");
        Add<MeshRenderer>(pano);
        var panoPanel = Ui("Pano360Panel", c, 150f);
        var dropdown = Add<Dropdown>(Ui("Pano360Dropdown", panoPanel.transform));
        dropdown.AddOptions(new System.Collections.Generic.List<string>(names));
        var panoManager = Add<S_ZENRILIO_IVR_PANO_360_MANAGER>(pano, p =>
        {
            p.pano360Dropdown = dropdown;
            p.pano360Materials = Array.ConvertAll(names, n => new Material(Shader.Find("Skybox/Panoramic")) { name = "Pano360 " + n });
            p.pano360previewSprites = Array.ConvertAll(names, n => Sprite.Create(new Texture2D(64, 32) { name = "Preview " + n }, new Rect(0, 0, 64, 32), new Vector2(0.5f, 0.5f)));
            p.pano360NamesFrench = names; p.pano360NamesEnglish = new[] { "Countryside", "City", "Seaside" };
            p.pano360NamesGerman = new[] { "Land", "Stadt", "Meer" }; p.pano360NamesSpanish = new[] { "Campo", "Ciudad", "Mar" };
            p.pano360NameText = Label("Pano360Name", panoPanel.transform, "");
            p.pano360preview = Ui("Pano360Preview", panoPanel.transform, 80f);
            Add<Image>(p.pano360preview);
        });
        dropdown.onValueChanged.AddListener(v => panoManager.updatePano360());
        UiButton("Pano360Previous", panoPanel.transform, "<", panoManager.previousPano360);
        UiButton("Pano360Next", panoPanel.transform, ">", panoManager.nextPano360);

        // Windowed (simulator view beside the UI) or full-screen view, each with the button that switches to the other.
        var windowed = Ui("WindowedUI", c);
        var fullscreen = Ui("FullscreenUI", c);
        var mode = Add<S_ZENRILIO_FullScreenMode>(Make("FullScreenMode"), f =>
        {
            f.windowedUI = windowed; f.fullscreenUI = fullscreen;
            f.simulatorCamera = simulator.GetComponent<Camera>(); f.headsetCamera = headset.GetComponent<Camera>();
        });
        UiButton("FullscreenButton", windowed.transform, "Plein écran", mode.goFullscreenUI);
        UiButton("WindowedButton", fullscreen.transform, "Fenêtré", mode.goWindowedUI);

        // The screensaver's idle counter and its warning.
        var warning = Label("ScreensaverMessage", c, "");
        Add<S_ZENRILIO_DETECT_INACTIVITY>(Make("Screensaver"), d => { d.screensaverMessageGo = warning.gameObject; d.screensaverMessageText = warning; });

        // The survey: a button that opens it, and its panel (closed) holding the embedded browser.
        var survey = Ui("Survey", c, 600f, false);
        var browser = Ui("Browser", survey.transform, 600f);
        Add<Browser>(browser);
        Add<S_ZENRILIO_SURVEY_BROWSER_MANAGER>(survey, m => m.browser = browser);
        var showSurvey = Add<S_ZENRILIO_SHOW_SURVEY>(Make("ShowSurvey"), m => { m.survey = survey; m.browser = browser.GetComponent<Browser>(); });
        UiButton("SurveyButton", c, "Questionnaire", showSurvey.showSurvey);
    }

    /// <summary>The screensaver's video scene: the media player playing the configured video until the user comes back.</summary>
    public static void ScreensaverScene()
    {
        var video = Make("ScreensaverVideo");
        Add<UniversalMediaPlayer>(video, p => p.enabled = false);
        Add<S_ZENRILIO_SET_UMP_VIDEO_PATH>(video);
        Add<S_ZENRILIO_DETECT_ACTIVITY>(Make("DetectActivity"));
    }
}
