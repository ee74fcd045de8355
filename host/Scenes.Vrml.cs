// The engine's part for the VRML importer: the importer object and what it finds by name, and the package's
// own file list, built as the editor would have saved them.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VRMLImporter.Core;
using VRMLImporter.UI;

public static partial class Scenes
{
    /// <summary>The scene object of that name, inactive ones too, or a new one when no other part of the scene made it.</summary>
    static GameObject VrmlHave(string name, Transform parent, bool active = true)
    {
        var found = Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(g => g.name == name && g.scene.IsValid());
        return found != null ? found : Make(name, parent, active);
    }
    /// <summary>A private [SerializeField], set as the inspector does.</summary>
    static void Serialized(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }

    /// <summary>Called after the import part: the objects it made (rig, floor, statistics, inverted-model switch) are found.</summary>
    static void ViewerVrml()
    {
        var canvas = GameObject.Find("Canvas").transform;
        var menu = GameObject.Find("Menu");
        var loading = Ui("LoadingVRML", canvas);
        var loadingTime = Label("LoadingTime", loading.transform, "");
        var manager = Add<Manager>(Make("VRMLImporter"));
        Add<S_ZENRILIO_VRML_IMPORTER>(Make("S_ZENRILIO_VRML_IMPORTER"), v =>
        {
            v.invisibleMaterial = new Material(Shader.Find("Standard")) { name = "Invisible", color = Color.clear };
            v.ImageSlideshow = VrmlHave("ImageSlideshowRoot", canvas);
            v.Menu = menu; v.menuUI = menu;
            v.Settings = VrmlHave("Settings", canvas, false);
            v.loadingGo = loading; v.loadingTimeTxt = loadingTime;
            v.Manager = manager;
        });
        // Ghost openings: placed from the loaded bundles after an import; their button shows when there are some.
        var place = VrmlHave("S_ZENRILIO_PLACE_GHOST_OPENINGS", null);
        if (place.GetComponent<S_ZENRILIO_PLACE_GHOST_OPENINGS>() == null) Add<S_ZENRILIO_PLACE_GHOST_OPENINGS>(place);
        var toggle = VrmlHave("S_ZENRILIO_TOGGLE_GHOST_OPENINGS", null);
        if (toggle.GetComponent<S_ZENRILIO_TOGGLE_GHOST_OPENINGS>() == null)
            Add<S_ZENRILIO_TOGGLE_GHOST_OPENINGS>(toggle, t => t.toggleButton = UiButton("GhostOpeningsButton", canvas, "Ouvertures").gameObject);

        // The package's file list, shown by its button: the folders and .wrl files of a folder, the sample folder of the desktop first.
        var list = Ui("VrmlFileList", canvas, 400f, false);
        ScrollRect View(string name)
        {
            var view = Add<ScrollRect>(Ui(name, list.transform));
            view.content = Ui("Content", view.transform).GetComponent<RectTransform>();
            return view;
        }
        var openFile = Add<OpenFile>(list, o =>
        {
            Serialized(o, "_pathField", Add<InputField>(Ui("Path", list.transform), i => i.textComponent = Label("Text", i.transform, "")));
            Serialized(o, "_filesScrollView", View("Files"));
            Serialized(o, "_resultView", View("Results"));
            Serialized(o, "_directoryPrefab", Resources.Load<GameObject>("DirectoryButton"));
            Serialized(o, "_filePrefab", Resources.Load<GameObject>("ImportItemButton"));
            Serialized(o, "_resultViewPrefab", Resources.Load<ResultField>("ResultField"));
        });
        UiButton("Up", list.transform, "..", openFile.OutFromDirectory);
        UiButton("VrmlFilesButton", canvas, "Fichiers VRML", () => list.SetActive(true));
    }
}
