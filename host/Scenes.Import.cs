// The engine's part for the model import: the menu with its file-dialog handlers, the objects that the
// importer finds by name, the view options and the shipped StreamingAssets, built as the editor would have saved them.
using System.IO;
using Michsky.UI.ModernUIPack;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The object of that name (a path under parent, else anywhere in the scene), made when no other part of
    /// the scene made it.</summary>
    static GameObject Have(string name, Transform parent = null, bool active = true)
    {
        var found = parent != null ? parent.Find(name)?.gameObject : GameObject.Find(name);
        return found != null ? found : Make(name, parent, active);
    }
    static Toggle ImportToggle(string name, Transform parent) { return Add<Toggle>(Make(name, parent)); }

    /// <summary>Called after the other parts of the viewer: it only makes the shared objects (bundle manager, rig) that
    /// they did not make.</summary>
    static void ViewerImport()
    {
        // A Unity build carries its StreamingAssets beside the data: copy the shipped ones into the root.
        string shipped = Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets");
        if (Directory.Exists(shipped))
            foreach (var file in Directory.GetFiles(shipped))
            {
                string target = Path.Combine(Application.streamingAssetsPath, Path.GetFileName(file));
                if (!File.Exists(target)) File.Copy(file, target);
            }

        var canvas = Have("Canvas", Have("UI").transform);
        var slideshow = Have("ImageSlideshowRoot", canvas.transform);
        Make("Loading3DM", canvas.transform);
        var settings = Make("Settings", canvas.transform, false);
        var waitingRoom = Make("WaitingRoom");

        var menu = GameObject.Find("Menu");
        Add<S_ZENRILIO_IVR_LOAD_3D_MODEL>(menu, m => m.menuUI = menu);
        Add<S_ZENRILIO_LOAD_NEW_PROJECT>(Make("NewProject", settings.transform), n =>
        {
            n.imageSlideshow = slideshow; n.menu = menu; n.settings = settings; n.WaitingRoom = waitingRoom;
        });

        // View options: ceiling, floor, inverted model, doors, the loaded-model list and one model's options.
        Add<S_ZENRILIO_SHOW_OR_HIDE_CEILING>(Make("Ceiling", settings.transform));
        var floorToggle = Make("Floor", settings.transform);
        Add<Toggle>(floorToggle, t => t.SetIsOnWithoutNotify(true));
        Add<S_ZENRILIO_SHOW_OR_HIDE_FLOOR>(floorToggle);
        var invertedSwitch = Add<SwitchManager>(Make("DoubleSided", settings.transform));
        Add<S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL>(Make("S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL"), s => s.SwitchManager = invertedSwitch);
        var doors = Make("FendazaDoors", settings.transform);
        var hideDoors = Make("HideDoors", doors.transform);
        var showDoors = Make("ShowDoors", doors.transform);
        Add<S_ZENRILIO_FENDAZA_HIDE_DOORS>(Make("S_ZENRILIO_FENDAZA_HIDE_DOORS"), f =>
        {
            f.fendazaDoorsButtons = doors; f.hideDoorsButton = hideDoors; f.showDoorsButton = showDoors;
        });
        var list = Make("LoadedM3D", canvas.transform);
        Add<S_ZENRILIO_LOADED_3D_MODEL_UI>(list, l => l.UIContainer = Make("List", list.transform));
        var options = Make("individualViewOptions", canvas.transform);
        var window = Make("Window", options.transform);
        Add<S_ZENRILIO_IVR_LOADED_3D_MODEL_UI_INDIVIDUAL_OPTIONS>(options, o =>
        {
            o.WindowUI = window;
            o.currentLoaded3DModelReferenceNameText = Add<Text>(Make("ProjectName", window.transform));
            o.ceilingToggle = ImportToggle("CeilingToggle", window.transform);
            o.floorToggle = ImportToggle("FloorToggle", window.transform);
        });
        Add<errorCatcher>(Make("errorCatcher"));

        // The helpers that the importer finds by name.
        Add<S_ZENRILIO_READ_2020_DAE_VALUES>(Make("S_ZENRILIO_READ_2020_DAE_VALUES"));
        Add<S_ZENRILIO_READ_MTL_VALUES>(Make("S_ZENRILIO_READ_MTL_VALUES"));
        Add<S_ZENRILIO_READ_MTL_VALUES_SKP>(Make("S_ZENRILIO_READ_MTL_VALUES_SKP"));
        Add<S_ZENRILIO_READ_MATERIAL_VALUES_FROM_WINNER_VRML_FILE>(Make("S_ZENRILIO_READ_MATERIAL_VALUES_FROM_WINNER_VRML_FILE"));
        Add<S_ZENRILIO_AUTO_OPTIMIZE_2020_DAE_MATERIALS>(Make("S_ZENRILIO_AUTO_OPTIMIZE_2020_DAE_MATERIALS"));
        Add<S_ZENRILIO_GENERATE_VIRTUAL_FLOOR>(Make("S_ZENRILIO_GENERATE_VIRTUAL_FLOOR"),
            g => g.virtualFloorMat = new Material(Shader.Find("Standard")) { name = "VirtualFloor" });
        Add<S_ZENRILIO_UPDATE_USER_TEXTURES_FROM_HDD>(Make("S_ZENRILIO_UPDATE_USER_TEXTURES_FROM_HDD"));

        // Shared with other parts of the scene: made here only when missing.
        var ab = Have("S_ZENRILIO_AB_MANAGER");
        if (ab.GetComponent<S_ZENRILIO_AB_MANAGER>() == null) Add<S_ZENRILIO_AB_MANAGER>(ab);
        var rig = Have("[VRTK_SDKManager]");
        var cameraRig = Have("CameraRig", rig.transform);
        if (rig.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER>() == null)
            Add<S_ZENRILIO_IVR_SET_PLAYER_CENTER>(rig, p =>
            {
                p.player = rig; p.CameraRig = cameraRig; p.SteamCameraEye = Have("Camera (eye)", cameraRig.transform);
            });
    }
}
