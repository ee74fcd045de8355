// The engine's part for the resource bundles (V13-V16): the showcase menu and loader, the additive scene loader and the
// bundle updater scene, built as the editor would have saved them. The bundle manager itself is made by ViewerImport.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Called after ViewerImport: the showcase menu (one entry a bundle of persistentDataPath/showcase), the showcase
    /// loader with its loading text, the additive scene loader and the start-point picker that they hand the scene on to.</summary>
    static void ViewerBundles()
    {
        var canvas = GameObject.Find("UI/Canvas").transform;
        var slideshow = canvas.Find("ImageSlideshowRoot").gameObject;
        var settings = canvas.Find("Settings").gameObject;
        var menu = GameObject.Find("Menu");
        var waitingRoom = Have("WaitingRoom");
        if (GameObject.Find("S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION") == null)
        {
            var picker = Make("S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION");
            var mapCamera = Add<Camera>(Make("StartPointCamera", picker.transform), cam => cam.orthographic = true);
            var marker = Make("PlayerStartPosition", null, false);
            Add<Rigidbody>(marker);
            var pickerUi = Ui("SelectStartPoint", canvas);
            Add<S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION>(picker, p =>
            {
                p.targetCamera = mapCamera; p.playerStartPosition = marker; p.selectStartPointUI = pickerUi;
                p.generalUI = menu; p.imageSlideshow = slideshow; p.settingsUI = settings;
                p.ValideStartPoint = Ui("ValidateStartPoint", pickerUi.transform); p.MovePointUI = Ui("MovePoint", pickerUi.transform);
                p.VeuillezPatienterUI = Ui("PleaseWait", pickerUi.transform); p.cancelBtn = Ui("Cancel", pickerUi.transform);
                p.headsetIcon = Ui("HeadsetIcon", pickerUi.transform);
            });
        }

        var showcaseMenu = Ui("ShowcaseMenu", canvas, 300f);
        var loading = Ui("ShowcaseLoading", canvas, 30f, false);
        Add<S_ZENRILIO_LOAD_SHOWCASE>(Make("S_ZENRILIO_LOAD_SHOWCASE"), l =>
        {
            l.ImageSlideshow = slideshow; l.Menu = menu; l.Settings = settings; l.WaitingRoom = waitingRoom;
            l.Showcase_Menu_UI = showcaseMenu; l.loading_UI = loading; l.loading_Text = Add<Text>(loading);
        });
        Add<S_ZENRILIO_SHOWCASE_MENU_UI>(showcaseMenu, m =>
        {
            m.showcase_menu_button = UiButton("ShowcaseButton", canvas, "Showcase").gameObject;
            m.content = Ui("Content", showcaseMenu.transform, 260f);
            m.showcase_item_menu = Resources.Load<GameObject>("showcase_item_menu");
        });
        Add<S_ZENRILIO_LOAD_SCENE_ADDITIVE_MANAGER>(Make("S_ZENRILIO_LOAD_SCENE_ADDITIVE_MANAGER"), a =>
        {
            a.ImageSlideshow = slideshow; a.Menu = menu; a.Settings = settings; a.WaitingRoom = waitingRoom;
        });
    }

    /// <summary>ab_updater: the progress text of the bundle download and the button that restarts the viewer.</summary>
    public static void AbUpdaterScene()
    {
        var c = Ui("Canvas", null, 540f).transform;
        var text = Label("AbUpdateText", c, "");
        var restart = UiButton("RestartApp", c, "Redémarrer");
        var updater = Add<S_ZENRILIO_AB_UPDATER>(Make("S_ZENRILIO_AB_UPDATER"), u => { u.abUpdateText = text; u.restartAppButton = restart.gameObject; });
        restart.onClick.AddListener(updater.restartApp);
    }

    /// <summary>Instant-VR_updater: the vendor's application updater, none of whose scripts are in src; an empty canvas.</summary>
    public static void AppUpdaterScene()
    {
        Ui("Canvas", null, 540f);
    }
}
