// The viewer scene's licence screens, licence info, menu pictures and update button, as the editor would have saved them.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// True for a run or a test that begins behind the licence check: the hardware-id readers are then left disabled.
    /// </summary>
    public static bool BehindLicence;

    /// <summary>
    /// The hardware-id readers (NEW_LICENCE_KEY, IVR_LICENCE_CHECK, getHDid, StartDialog) are enabled, as saved: here, where the
    /// Windows library is missing, their Start quits the program. A run or a test that begins behind the check (BehindLicence)
    /// has them disabled, and enables one or calls its own handler to take the code's own path. The licence manager, menu
    /// pictures, logo, style and licence info run at once.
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
            n.invalidLicenceKeyText = invalidText; n.licenceKeySaved = saved; n.enabled = !BehindLicence;
        });

        Add<getHDid>(Make("HDid"), h => h.enabled = !BehindLicence);

        // The main-scene licence and update watchdog (a hardware-id reader too), its messages hidden at first.
        var watchdog = Make("LicenceCheck", window.transform);
        GameObject Message(Transform parent, string name, string text, bool active = false) => Add<Text>(Make(name, parent, active), t => t.text = text).gameObject;
        var w = watchdog.transform;
        Add<S_ZENRILIO_IVR_LICENCE_CHECK>(watchdog, c =>
        {
            c.UI_Message_Licence_Valid = Message(w, "LicenceValid", "Licence valide");
            c.UI_Message_Licence_Error = Message(w, "LicenceError", "Licence non valide pour cet ordinateur");
            c.UI_Message_InternetError = Message(w, "InternetError", "Pas de connexion internet");
            c.UI_Message_Uptodate = Message(w, "Uptodate", "Instant VR est à jour");
            c.UI_Message_UpdateAvailable = Message(w, "UpdateAvailable", "Une mise à jour est disponible");
            c.UI_Message_RessourcesAreLoading = Message(w, "RessourcesAreLoading", "Chargement des ressources...");
            c.UI_Message_RessourcesAreLoaded = Message(w, "RessourcesAreLoaded", "Ressources chargées");
            c.UI_Message_RessourcesUptodate = Message(w, "RessourcesUptodate", "Ressources à jour");
            c.UI_Message_RessourcesUpdateAvailable = Message(w, "RessourcesUpdateAvailable", "Mise à jour des ressources disponible");
            c.UI_Message_RessourcesError = Message(w, "RessourcesError", "Erreur de chargement des ressources");
            c.appVersionUI = Add<Text>(Make("AppVersion", w));
            c.instantVRVersion = "5.3.0";
            c.enabled = !BehindLicence;
        });
        // The update button, on the message that the version check shows when a newer version exists.
        var update = Make("UpdateButton", w.Find("UpdateAvailable"));
        Add<Button>(update);
        update.GetComponent<Button>().onClick.AddListener(Add<S_ZENRILIO_INSTALL_IVR_LAST_VERSION>(update).startInstantVRUpdate);

        // The startup licence screen: it reads no hardware id, so it runs and checks the stored key against the server.
        var screen = Make("LicenceManager");
        var s = screen.transform;
        var enterKey = Make("EnterLicenceKey", s);
        var saveKey = Make("SaveLicenceKey", s);
        var invalidKey = Make("InvalidLicenceKey", s);
        var checkUi = Make("CheckLicence", s);
        Add<S_ZENRILIO_IVR_LICENCE_MANAGER>(screen, m =>
        {
            m.enterLicenceKeyUI = enterKey; m.licenceKeyInputField = Add<InputField>(Make("LicenceKeyInput", enterKey.transform));
            m.saveLicenceKeyUI = saveKey; m.saveLicenceKeyText = Add<Text>(saveKey); m.licenceKeyNameInputField = Add<InputField>(Make("LicenceKeyNameInput", saveKey.transform));
            m.invalidLicenceKeyUI = invalidKey; m.invalidLicenceKeyText = Add<Text>(invalidKey);
            m.licenceKeySaved = Message(s, "LicenceKeySaved", "Clé de licence enregistrée");
            m.checkLicenceUI = checkUi; m.checkLicenceText = Add<Text>(checkUi, t => t.text = "Vérification de la licence...");
            m.invalidLicenceUI = Message(s, "InvalidLicence", "Licence non valide");
            m.validLicenceUI = Message(s, "ValidLicence", "Licence valide");
            m.noInternetConnexionUI = Message(s, "NoInternetConnexion", "Pas de connexion internet");
            m.updateAppUI = Message(s, "UpdateApp", "Une mise à jour est disponible");
            m.appVersionUI = Add<Text>(Make("AppVersion", s));
            m.updateAbUI = Message(s, "UpdateAb", "Mise à jour des ressources disponible");
            m.dontUpdateAbUI = Message(s, "DontUpdateAb", "Ressources à jour");
            m.abLoadingUI = Message(s, "AbLoading", "Chargement des ressources...");
            m.abStatusText = Add<Text>(Make("AbStatus", s));
            m.instantVRVersion = "0.3.1.0";
        });

        // The licence asset's dialog: its game scene stays hidden until a valid key, with the asset's orbiting demo object.
        var dialog = Make("StartDialog");
        var gameScene = Make("GameScene", dialog.transform, false);
        var orbit = Make("Orbit", gameScene.transform);
        orbit.transform.localPosition = new Vector3(2, 0, 0);
        Add<move>(orbit);
        Add<StartDialog>(dialog, d => { d.GameScene = gameScene; d.FormName = "Licence"; d.enabled = !BehindLicence; });
    }
}
