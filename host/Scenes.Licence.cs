// The viewer scene's licence screens, licence info, menu pictures and update button, as the editor would have saved them.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The hardware-id readers (NEW_LICENCE_KEY, getHDid, StartDialog) quit the program from their Start here, where the
    /// Windows library is missing: they are in the scene disabled, so the viewer runs; a run or a test enables one, or
    /// calls its own handler, to take the code's own path. The menu pictures, logo, style and licence info run at once.
    /// </summary>
    public static void Licence()
    {
        var style = Make("S_ZENRILIO_UiStyle");
        Add<S_ZENRILIO_UiStyle>(style, s =>
        {
            s.background = new Color(0.12f, 0.14f, 0.18f, 1f);
            s.solidWindow = new Color(0.2f, 0.22f, 0.26f, 1f);
            s.transparentWindow = new Color(0.2f, 0.22f, 0.26f, 0.8f);
        });

        var canvas = Make("MenuCanvas");
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        Add<Canvas>(canvas);
        var slideshow = Make("BackgroundImages", canvas.transform);
        slideshow.AddComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        Add<Image>(slideshow);
        Add<S_ZENRILIO_UiStyleImageColor>(slideshow, c => c.background = true);
        Add<S_ZENRILIO_MENU_IMAGE_SLIDESHOW>(slideshow, s => s.timeBetweenImages = 5f);

        var slides = Make("BackgroundSlides", canvas.transform);
        var bgImages = new Image[6];
        for (int i = 0; i < bgImages.Length; i++) bgImages[i] = Add<Image>(Make("Background " + (i + 1), slides.transform));
        Add<S_ZENRILIO_BackgroundControl>(slides, b => b.bgImages = bgImages);

        var window = Make("MenuWindow", canvas.transform);
        Add<Image>(window);
        Add<S_ZENRILIO_UiStyleImageColor>(window, c => c.solidWindow = true);
        var logos = new[] { Make("ClientLogo", window.transform), Make("ClientLogoSmall", canvas.transform) };
        foreach (var logo in logos) Add<Image>(logo);
        Add<S_ZENRILIO_LOAD_CLIENT_LOGO>(window, l => l.clientLogos = logos);

        var info = Make("LicenceInfo", window.transform);
        Text Line(string name) => Add<Text>(Make(name, info.transform));
        Text key = Line("LicenceKey"), client = Line("Client"), keyName = Line("LicenceName"), place = Line("Location");
        Add<S_ZENRILIO_DISPLAY_LICENCE_INFO_UI>(info, d => { d.licenceKey = key; d.clientText = client; d.licenceNameText = keyName; d.licenceLocationText = place; });

        var update = Make("UpdateButton", window.transform);
        Add<Button>(update);
        Add<S_ZENRILIO_INSTALL_IVR_LAST_VERSION>(update);

        // The licence key entry: a canvas with the enter / save / invalid / saved panels.
        var entry = Make("NewLicenceKey");
        var licenceCanvas = Make("NewLicenceCanvas", entry.transform);
        var enter = Make("EnterLicenceKey", licenceCanvas.transform);
        var input = Add<InputField>(Make("LicenceKeyInput", enter.transform));
        var save = Make("SaveLicenceKey", licenceCanvas.transform, false);
        var saveText = Add<Text>(save);
        var invalid = Make("InvalidLicenceKey", licenceCanvas.transform, false);
        var invalidText = Add<Text>(invalid);
        var saved = Make("LicenceKeySaved", licenceCanvas.transform, false);
        Add<Text>(saved, t => t.text = "Clé de licence enregistrée");
        Add<S_ZENRILIO_NEW_LICENCE_KEY>(entry, n =>
        {
            n.NewLicenceCanvas = licenceCanvas; n.enterLicenceKeyUI = enter; n.licenceKeyInputField = input;
            n.saveLicenceKeyUI = save; n.saveLicenceKeyText = saveText; n.invalidLicenceKeyUI = invalid;
            n.invalidLicenceKeyText = invalidText; n.licenceKeySaved = saved; n.enabled = false;
        });

        Add<getHDid>(Make("HDid"), h => h.enabled = false);

        // The licence asset's dialog: its game scene stays hidden until a valid key, with the asset's orbiting demo object.
        var dialog = Make("StartDialog");
        var gameScene = Make("GameScene", dialog.transform, false);
        var orbit = Make("Orbit", gameScene.transform);
        orbit.transform.localPosition = new Vector3(2, 0, 0);
        Add<move>(orbit);
        Add<StartDialog>(dialog, d => { d.GameScene = gameScene; d.FormName = "Licence"; d.enabled = false; });
    }
}
