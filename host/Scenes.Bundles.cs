// The engine's part for the resource bundles: the bundle browser on the desktop screen, the showcase menu and
// loader, the additive scene loader and the bundle updater scene, built as the editor would have saved them. The bundle
// manager itself is made by ViewerImport.
using System.Globalization;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Called after ViewerImport: the showcase menu (one entry a bundle of persistentDataPath/showcase) that its button
    /// opens, the showcase loader with its loading text, the additive scene loader and the start-point picker that they hand
    /// the scene on to.</summary>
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

        var showcaseMenu = Ui("ShowcaseMenu", canvas, 300f, false);
        var loading = Ui("ShowcaseLoading", canvas, 30f, false);
        Add<S_ZENRILIO_LOAD_SHOWCASE>(Make("S_ZENRILIO_LOAD_SHOWCASE"), l =>
        {
            l.ImageSlideshow = slideshow; l.Menu = menu; l.Settings = settings; l.WaitingRoom = waitingRoom;
            l.Showcase_Menu_UI = showcaseMenu; l.loading_UI = loading; l.loading_Text = Add<Text>(loading);
        });
        Add<S_ZENRILIO_SHOWCASE_MENU_UI>(Make("S_ZENRILIO_SHOWCASE_MENU_UI"), m =>
        {
            m.showcase_menu_button = UiButton("ShowcaseButton", canvas, "Showcase", () => showcaseMenu.SetActive(true)).gameObject;
            m.content = Ui("Content", showcaseMenu.transform, 260f);
            m.showcase_item_menu = Resources.Load<GameObject>("showcase_item_menu");
        });
        Add<S_ZENRILIO_LOAD_SCENE_ADDITIVE_MANAGER>(Make("S_ZENRILIO_LOAD_SCENE_ADDITIVE_MANAGER"), a =>
        {
            a.ImageSlideshow = slideshow; a.Menu = menu; a.Settings = settings; a.WaitingRoom = waitingRoom;
        });
        ScreenBrowser();
    }

    /// <summary>The desktop screen (ScreenUI): the bundle browser's folders and pages, the buttons that pick an object in the
    /// image with the screen's camera, and the selected material's panel. The tablet's browser, when the headset part made
    /// one, shows its content here.</summary>
    static void ScreenBrowser()
    {
        var screen = Ui("ScreenUI", null, 1080f);
        Add<Canvas>(screen);
        var s = screen.transform;
        GameObject Grid(string name, Transform parent) { var g = Ui(name, parent, 300f); Add<GridLayoutGroup>(g); return g; }
        var panel = Ui("AssetBrowser", s, 400f).transform;
        var browse = Object.FindObjectOfType<S_ZENRILIO_BROWSE_ASSETBUNDLE>() ?? Add<S_ZENRILIO_BROWSE_ASSETBUNDLE>(Make("S_ZENRILIO_BROWSE_ASSETBUNDLE"));
        var changeMatMenu = Ui("ChangeMatMenu", s, 100f, false);
        var identical = Add<Toggle>(Ui("ChangeAllIdenticalMaterials", changeMatMenu.transform));
        Ui("On", identical.transform); Ui("Off", identical.transform);
        identical.onValueChanged.AddListener(on => browse.changeAllIdenticalMaterialsToggleFunction());
        browse.scrollviewContentMaterial = Grid("MaterialsContent", panel);
        browse.scrollviewContentPrefab = Grid("ObjectsContent", panel);
        browse.currentPathUI = Label("CurrentPath", panel, "");
        browse.pageNumberTxt = Label("PageNumber", panel, "");
        browse.nextButton = UiButton("NextButton", panel, ">", browse.NextPage);
        browse.prevButton = UiButton("PreviousButton", panel, "<", browse.PreviousPage);
        browse.changeAllIdenticalMaterialsToggle = identical;
        UiButton("ParentFolder", panel, "..", browse.goBackInPath);
        Have("P_ZENRILIO_PLAYER_VR_MENU_NONAVMESH");

        var camera = Make("PickCamera", s, false);
        var select = Add<S_ZENRILIO_SELECT_OBJECT_SCREEN_FOR_ASSETBUNDLEEXPLORER>(screen, p =>
        {
            p.mainCamera = GameObject.Find("SimulatorCamera")?.GetComponent<Camera>();
            p.targetCamera = Add<Camera>(camera);
            p.S_ZENRILIO_BROWSE_ASSETBUNDLE = browse;
            p.selectObjectUIText = Label("SelectObjectText", s, "Sélectionnez un objet").gameObject;
            p.PickMaterialOnImageText = Label("PickMaterialOnImage", s, "");
            p.PickMaterialOnImage = p.PickMaterialOnImageText.gameObject;
            p.ChangeMatMenu = changeMatMenu;
            p.selectedMaterialPreview = Add<Image>(Ui("SelectedMaterialPreview", changeMatMenu.transform)).gameObject;
            p.selectedMaterialNameTextUI = Label("SelectedMaterialName", changeMatMenu.transform, "");
            p.AddObjectMenu = Ui("AddObjectMenu", s, 100f, false);
            p.S_ZENRILIO_MEASURE_MANAGER = Object.FindObjectOfType<S_ZENRILIO_MEASURE_MANAGER>();
            p.S_ZENRILIO_GET_VIVE_STATUS = Object.FindObjectOfType<S_ZENRILIO_GET_VIVE_STATUS>();
            p.ButtonClearExistingMeasures = UiButton("ButtonClearExistingMeasures", s, "Effacer les mesures",
                () => p.S_ZENRILIO_MEASURE_MANAGER.deleteAllMeasures()).gameObject;
        });
        UiButton("ChangeMaterialButton", s, "Changer une matière", () => { browse.SetBrowserModeMaterial(); browse.createUI(); select.activeSelection(); });
        UiButton("AddObjectButton", s, "Ajouter un objet", () => { browse.SetBrowserModePrefab(); browse.createUI(); select.selectObject(); });
        UiButton("MeasureButton", s, "Mesurer", select.activeSelectionMeasure);
        UiButton("CancelButton", s, "Annuler", select.cancelSelection);
    }

    /// <summary>ab_updater: the progress text of the bundle download and the button that restarts the viewer.</summary>
    public static void AbUpdaterScene()
    {
        var c = Ui("Canvas", null, 540f).transform;
        Add<Canvas>(c.gameObject);
        var text = Label("AbUpdateText", c, "");
        var restart = UiButton("RestartApp", c, "Redémarrer");
        var updater = Add<S_ZENRILIO_AB_UPDATER>(Make("S_ZENRILIO_AB_UPDATER"), u => { u.abUpdateText = text; u.restartAppButton = restart.gameObject; });
        restart.onClick.AddListener(updater.restartApp);
    }

    /// <summary>Instant-VR_updater: the vendor's application updater, none of whose scripts are in src; an empty canvas.</summary>
    public static void AppUpdaterScene()
    {
        Add<Canvas>(Ui("Canvas", null, 540f));
    }
}

/// <summary>Plays the desktop user from --call: a left click at a screen point ("x,y" in pixels), seen by the next frame, or
/// on a button by its object path (whose names may hold "/", as the browser's cells do).</summary>
public class HostMouse : MonoBehaviour
{
    public void Press(string path)
    {
        foreach (var b in Resources.FindObjectsOfTypeAll<Button>())
            if (Path(b.transform) == path) { b.OnPointerClick(null); return; }
        Debug.LogError("Host: no button " + path);
    }
    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

    public void Click(string xy)
    {
        var v = xy.Split(',');
        var point = new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), 0f);
        // Called during a frame's Update: posted twice, the press lands at the start of the next frame, before its Updates,
        // and the button is up again after them.
        var loop = SynchronizationContext.Current;
        loop.Post(_ => loop.Post(__ => { Input.mousePosition = point; Input.Press("Fire1"); loop.Post(___ => Input.Release("Fire1"), null); }, null), null);
    }
}
