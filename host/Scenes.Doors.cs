// The engine's part for doors and furniture, ghost openings, player placement and the headset status scenes (V21-V23, V25),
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

    /// <summary>The viewer's part: the player rig (kept across scene loads) with its turn and height controls, the menu that
    /// follows the head, and the button to the headset check.</summary>
    static void ViewerDoors(Transform c)
    {
        var rig = GameObject.Find("[VRTK_SDKManager]") ?? Make("[VRTK_SDKManager]");
        var cameraRig = rig.transform.Find("CameraRig")?.gameObject ?? Make("CameraRig", rig.transform);
        var eye = cameraRig.transform.Find("Camera (eye)")?.gameObject ?? Make("Camera (eye)", cameraRig.transform);
        var playerPanel = Ui("PlayerPanel", c, 120f).transform;
        var heightText = Label("PlayerHeightValue", playerPanel, "");
        var height = cameraRig.GetComponent<S_ZENRILIO_PLAYER_HEIGHT_AJUSTEMENT>();
        if (rig.GetComponent<S_ZENRILIO_PERSISTANT_PLAYER>() == null)
        {
            Add<S_ZENRILIO_PERSISTANT_PLAYER>(rig);
            Add<S_ZENRILIO_ROTATE_PLAYER>(rig, r => { r.cameraRig = cameraRig; r.playerEyes = eye; });
            height = Add<S_ZENRILIO_PLAYER_HEIGHT_AJUSTEMENT>(cameraRig, h => h.UIvalue = heightText);
            // The VR menu sits in the rig in the editor; at start it leaves it and follows the head's yaw smoothly.
            var vrMenu = Make("VRMenu", cameraRig.transform);
            Add<S_ZENRILIO_UNPARENT_AT_START>(vrMenu);
            Add<S_ZENRILIO_FOLLOW_SMOOTH>(vrMenu, f => f.target = eye.transform);
        }
        else height.UIvalue = heightText;
        var rotate = rig.GetComponent<S_ZENRILIO_ROTATE_PLAYER>();
        UiButton("RotateLeft", playerPanel, "<", () => rotate.rotatePlayer(-45f));
        UiButton("RotateRight", playerPanel, ">", () => rotate.rotatePlayer(45f));
        var slider = UiSlider("PlayerHeightSlider", playerPanel, -50f, 50f, true);
        slider.onValueChanged.AddListener(v => height.updateHeight(slider.gameObject));
        // The player's light follows the eye's position and keeps its own rotation.
        var light = GameObject.Find("PlayerLight") ?? Make("PlayerLight");
        Add<S_ZENRILIO_FORCE_ROTATION_0>(light, f => f.objToFollow = eye);

        var menu = GameObject.Find("Menu").GetComponent<S_ZENDARIX_BASIC_FUNCTIONS>();
        UiButton("HeadsetCheckButton", c, "Vérifier le casque", () => menu.changeScene("Instant-VR_HeadsetCheck"));
        ViewerFurniture();
    }

    /// <summary>The showroom's furniture: a sideboard opened and closed by its animation.</summary>
    static void ViewerFurniture()
    {
        var showroom = Make("Showroom");
        showroom.transform.position = new Vector3(0f, 0f, 2f);
        GameObject Part(string name, Transform parent, Vector3 position, Vector3 size)
        {
            var go = Make(name, parent);
            go.transform.localPosition = position;
            Add<BoxCollider>(go, b => b.size = size);
            Add<MeshRenderer>(go);
            return go;
        }
        var sideboard = Part("Buffet", showroom.transform, new Vector3(-1.5f, 0f, 0f), new Vector3(1.2f, 0.8f, 0.5f));
        var animation = Add<Animation>(sideboard);
        var openClip = new AnimationClip { name = "Open", length = 1.5f };
        var closeClip = new AnimationClip { name = "Close", length = 1.5f };
        animation.AddClip(openClip, "Open");
        animation.AddClip(closeClip, "Close");
        Add<S_ZENRILIO_MEUBLE_ANIMATION>(sideboard, m => { m.animationParent = animation; m.openAnimationClip = openClip; m.closeAnimationClip = closeClip; });
    }
}
