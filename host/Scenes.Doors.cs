// The engine's part for doors and furniture, ghost openings, player placement and the headset status scenes,
// built as the editor would have saved them.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    static Sprite StatusSprite(string name)
    {
        return Sprite.Create(new Texture2D(32, 32) { name = name }, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));
    }

    /// <summary>The headset status poller and its headset and controller icons on the canvas.</summary>
    static S_ZENRILIO_GET_VIVE_STATUS ViveStatus(Transform c)
    {
        var icons = Ui("HeadsetStatus", c, 40f);
        Image Icon(string name) { return Add<Image>(Ui(name, icons.transform, 32f)); }
        return Add<S_ZENRILIO_GET_VIVE_STATUS>(Make("S_ZENRILIO_GET_VIVE_STATUS"), v =>
        {
            v.headsetStatusPlaceholder = new[] { Icon("HeadsetIcon").gameObject };
            v.leftControllerStatusPlaceholder = new[] { Icon("LeftControllerIcon").gameObject };
            v.rightControllerStatusPlaceholder = new[] { Icon("RightControllerIcon").gameObject };
            v.headsetStatusNotConnected = StatusSprite("HeadsetNotConnected");
            v.headsetStatusNotDetected = StatusSprite("HeadsetNotDetected");
            v.headsetStatusDetected = StatusSprite("HeadsetDetected");
            v.controllerStatusNotDetected = StatusSprite("ControllerNotDetected");
            v.controllerStatusDetected = StatusSprite("ControllerDetected");
        });
    }

    static Transform StatusCanvas()
    {
        Add<EventSystem>(Make("EventSystem"));
        var canvas = Make("Canvas");
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(960f, 540f);
        Add<Canvas>(canvas); Add<GraphicRaycaster>(canvas);
        return canvas.transform;
    }

    /// <summary>Instant-VR_HeadsetCheck: the status line and the buttons to the viewer and to the initialisation scene.</summary>
    public static void HeadsetCheckScene()
    {
        var c = StatusCanvas();
        var status = ViveStatus(c);
        var check = Add<S_ZENRILIO_HeadsetCheck>(Make("S_ZENRILIO_HeadsetCheck"), h =>
        {
            h.debugUIText = Label("DebugText", c, "");
            h.S_ZENRILIO_GET_VIVE_STATUS = status;
        });
        UiButton("StartInstantVR", c, "Lancer Instant VR", check.loadInstantVR);
        UiButton("HeadsetInitialisation", c, "Initialisation du casque", check.loadHeadsetInitialisationScene);
        UiButton("CheckAgain", c, "Vérifier à nouveau", check.loadCheckHeadsetScene);
    }

    /// <summary>Instant-VR_HeadsetInitialisation: the panels of its steps (3 headset, 5 right controller, 4 ready), the
    /// status texts and the buttons that start or stop the headset software.</summary>
    public static void HeadsetInitialisationScene()
    {
        var c = StatusCanvas();
        var status = ViveStatus(c);
        var panels = new GameObject[6];
        for (int i = 0; i < panels.Length; i++) panels[i] = Ui("Panel" + i, c, 300f);
        var init = Add<S_ZENRILIO_HeadsetInitialisation>(Make("S_ZENRILIO_HeadsetInitialisation"), h =>
        {
            h.panels = panels;
            h.S_ZENRILIO_GET_VIVE_STATUS = status;
            h.scenarioStatusUI = Label("ScenarioStatus", c, "");
            h.debugText = Label("DebugText", c, "");
        });
        var buttons = Ui("Buttons", c, 300f).transform;
        UiButton("StartSteamVR", buttons, "Démarrer SteamVR", init.startSteamVR);
        UiButton("StartViveWireless", buttons, "Démarrer Vive Wireless", init.startViveWireless);
        UiButton("StartViveConsole", buttons, "Console Vive", init.startViveConsole);
        UiButton("RoomSetup", buttons, "Configurer la zone", init.startSteamVRzoneConfig);
        UiButton("KillSteamVR", buttons, "Arrêter SteamVR", init.killSteamVR);
        UiButton("KillViveWireless", buttons, "Arrêter Vive Wireless", init.killViveWireless);
        UiButton("KillViveConsole", buttons, "Arrêter la console Vive", init.killViveConsole);
        UiButton("EnableVR", buttons, "OpenVR", init.EnableVR);
        UiButton("EnableVR2", buttons, "SteamVR", init.EnableVR2);
        UiButton("DisableVR", buttons, "Désactiver la VR", init.DisableVR);
        UiButton("StartInstantVR", buttons, "Lancer Instant VR", init.loadInstantVR);
        UiButton("HeadsetCheck", buttons, "Vérifier le casque", init.loadCheckHeadsetScene);
        UiButton("Quit", buttons, "Quitter", init.applicationQuit);
    }

    /// <summary>The scene object of that name, inactive ones too (null if none).</summary>
    static GameObject SceneObject(string name)
    {
        return System.Array.Find(Resources.FindObjectsOfTypeAll<GameObject>(), g => g.name == name && g.scene.IsValid());
    }

    /// <summary>Called once the rig is made, before the bundles' part (which then takes this start point picker): the player's turn and height controls, the VR menu that follows
    /// the head (kept across scene loads), the start point picked on the map, the showroom's furniture and the button to
    /// the headset check.</summary>
    static void ViewerDoors(Transform c)
    {
        var rig = GameObject.Find("[VRTK_SDKManager]");
        var cameraRig = rig.transform.Find("CameraRig").gameObject;
        var eye = cameraRig.transform.Find("Camera (eye)").gameObject;
        var general = Ui("GeneralUI", c, 200f).transform;
        var playerPanel = Ui("PlayerPanel", general, 120f).transform;
        var rotate = Add<S_ZENRILIO_ROTATE_PLAYER>(rig, r => { r.cameraRig = cameraRig; r.playerEyes = eye; });
        var height = Add<S_ZENRILIO_PLAYER_HEIGHT_AJUSTEMENT>(cameraRig, h => h.UIvalue = Label("PlayerHeightValue", playerPanel, ""));
        UiButton("RotateLeft", playerPanel, "<", () => rotate.rotatePlayer(-45f));
        UiButton("RotateRight", playerPanel, ">", () => rotate.rotatePlayer(45f));
        var slider = UiSlider("PlayerHeightSlider", playerPanel, -50f, 50f, true);
        slider.onValueChanged.AddListener(v => height.updateHeight(slider.gameObject));
        // The VR menu sits in the rig in the editor; at start it leaves it, stays across scene loads and follows the
        // head's yaw smoothly. Back in this scene, it follows the new rig's eye.
        var vrMenu = GameObject.Find("VRMenu");
        if (vrMenu == null)
        {
            vrMenu = Make("VRMenu", cameraRig.transform);
            Add<S_ZENRILIO_UNPARENT_AT_START>(vrMenu);
            Add<S_ZENRILIO_PERSISTANT_PLAYER>(vrMenu);
            Add<S_ZENRILIO_FOLLOW_SMOOTH>(vrMenu, f => f.target = eye.transform);
        }
        else vrMenu.GetComponent<S_ZENRILIO_FOLLOW_SMOOTH>().target = eye.transform;
        // The player's light follows the eye's position and keeps its own rotation.
        var light = GameObject.Find("PlayerLight") ?? Make("PlayerLight");
        Add<S_ZENRILIO_FORCE_ROTATION_0>(light, f => f.objToFollow = eye);

        // The start point: a map camera looking down, the marker it places, and the panel of its buttons.
        var mapCamera = Make("MapCamera");
        mapCamera.transform.eulerAngles = new Vector3(90f, 0f, 0f);
        Add<Camera>(mapCamera, m => m.orthographic = true);
        var marker = Make("PlayerStartPosition", null, false);
        Add<Rigidbody>(marker);
        var select = Ui("SelectStartPoint", GameObject.Find("UI/Canvas").transform, 300f).transform;
        var click = Add<S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION>(Make("S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION"), p =>
        {
            p.targetCamera = mapCamera.GetComponent<Camera>(); p.playerStartPosition = marker;
            p.selectStartPointUI = select.gameObject; p.generalUI = general.gameObject;
            p.MovePointUI = Ui("MovePointUI", select, 200f).gameObject;
            p.ValideStartPoint = Ui("ValideStartPoint", select).gameObject;
            p.VeuillezPatienterUI = Label("VeuillezPatienterUI", select, "Veuillez patienter...").gameObject;
            p.cancelBtn = Ui("CancelStartPoint", select).gameObject;
            p.imageSlideshow = SceneObject("ImageSlideshowRoot"); p.settingsUI = SceneObject("Settings");
            p.headsetIcon = Ui("MapHeadsetIcon", select, 32f).gameObject;
        });
        var move = click.MovePointUI.transform;
        foreach (var (name, text, handler) in new (string, string, System.Action)[] {
            ("ZoomIn", "+", click.zoomIn), ("ZoomOut", "-", click.zoomOut), ("PanLeft", "<", click.panLeft), ("PanRight", ">", click.panRight),
            ("PanUp", "^", click.panUp), ("PanDown", "v", click.panDown), ("PanLeft2", "<<", click.panLeft2), ("PanRight2", ">>", click.panRight2),
            ("PanUp2", "^^", click.panUp2), ("PanDown2", "vv", click.panDown2), ("FloorUp", "Etage +", click.moveUp), ("FloorDown", "Etage -", click.moveDown) })
            UiButton(name, move, text, handler);
        UiButton("Validate", click.ValideStartPoint.transform, "Valider", click.validatePlayerStartPosition);
        UiButton("Cancel", click.cancelBtn.transform, "Annuler", click.cancelPlayerStartPosition);
        UiButton("StartPointButton", playerPanel, "Point de départ", click.selectStartPointPlayer);

        var menu = GameObject.Find("Menu").GetComponent<S_ZENDARIX_BASIC_FUNCTIONS>();
        UiButton("HeadsetCheckButton", general, "Vérifier le casque", () => menu.changeScene("Instant-VR_HeadsetCheck"));
        ViewerFurniture();
        GhostOpeningsNeighbours();
    }

    /// <summary>The ghost openings' button opens and closes them all; an opening finds the UI interactions on the first
    /// child of the player's prefab, where the headset part's UI interactions object is put.</summary>
    static void GhostOpeningsNeighbours()
    {
        var toggle = Object.FindObjectOfType<S_ZENRILIO_TOGGLE_GHOST_OPENINGS>();
        toggle.toggleButton.GetComponent<Button>().onClick.AddListener(toggle.toggleGhostOpenings);
        var player = GameObject.Find("P_ZENRILIO_PLAYER_VR_MENU_NONAVMESH") ?? Make("P_ZENRILIO_PLAYER_VR_MENU_NONAVMESH");
        var ui = Object.FindObjectOfType<S_ZENRILIO_UI_INTERACTIONS>().transform;
        ui.SetParent(player.transform, false);
        ui.SetAsFirstSibling();
    }

    /// <summary>The showroom's furniture: a cabinet whose door can't be worked while its drawer is open, their contents
    /// shown only while open, a lamp switched by a use and a sideboard opened by its animation.</summary>
    static void ViewerFurniture()
    {
        var showroom = Make("Showroom");
        showroom.transform.position = new Vector3(10f, 0f, -10f);
        GameObject Part(string name, Transform parent, Vector3 position, Vector3 size, bool active = true)
        {
            var go = Make(name, parent, active);
            go.transform.localPosition = position;
            Add<BoxCollider>(go, b => b.size = size);
            Add<MeshRenderer>(go);
            return go;
        }
        var cabinet = Part("Meuble", showroom.transform, Vector3.zero, new Vector3(0.6f, 0.9f, 0.6f));
        var inside = Make("Interieur", cabinet.transform);
        Part("Vaisselle", inside.transform, new Vector3(0f, 0.6f, 0f), new Vector3(0.3f, 0.1f, 0.3f));
        var drawer = Part("Tiroir", inside.transform, new Vector3(0f, 0.2f, 0f), new Vector3(0.5f, 0.15f, 0.5f));
        var cutlery = Part("Couverts", drawer.transform, Vector3.zero, new Vector3(0.3f, 0.05f, 0.3f));
        var drawerMove = Add<S_ZENRILIO_ROTATE_TRANSLATE>(drawer, r => { r.translate = new Vector3(0f, 0f, 0.4f); r.speed = 5f; });
        Add<S_ZENRILIO_HIDE_OBJECT_WHEN_CLOSED>(drawer, h => h.objectToHide = cutlery);
        var door = Part("Porte", cabinet.transform, new Vector3(0f, 0.45f, 0.3f), new Vector3(0.6f, 0.9f, 0.02f));
        Add<S_ZENRILIO_ROTATE_TRANSLATE>(door, r => r.rotate = new Vector3(0f, -100f, 0f));
        Add<S_ZENRILIO_DEPENDANCE_ROTATION_TRANSLATION>(door, d => d.objectsDependance = new[] { drawerMove });
        Add<S_ZENRILIO_HIDE_OBJECT_WHEN_CLOSED>(door, h => h.objectToHide = inside);

        var lamp = Part("Lampe", showroom.transform, new Vector3(1f, 0f, 0f), new Vector3(0.3f, 1.5f, 0.3f));
        var bulb = Make("Lumiere", lamp.transform, false);
        Add<Light>(bulb, l => l.type = LightType.Point);
        Add<S_ZENRILIO_TOGGLE_OBJECTS_WHEN_CLICKED>(lamp, t => t.gameObjectsToEnable = new[] { bulb });

        var sideboard = Part("Buffet", showroom.transform, new Vector3(-1.5f, 0f, 0f), new Vector3(1.2f, 0.8f, 0.5f));
        var animation = Add<Animation>(sideboard);
        var openClip = new AnimationClip { name = "Open", length = 1.5f };
        var closeClip = new AnimationClip { name = "Close", length = 1.5f };
        animation.AddClip(openClip, "Open");
        animation.AddClip(closeClip, "Close");
        Add<S_ZENRILIO_MEUBLE_ANIMATION>(sideboard, m => { m.animationParent = animation; m.openAnimationClip = openClip; m.closeAnimationClip = closeClip; });
    }
}
