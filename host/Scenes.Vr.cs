// The engine's part for the headset: the VRTK rig with its two controllers, the tablet's menus, the measuring
// tool and the PC menu that find them, built as the editor would have saved them. No headset or controller is present
// until a run or a test feeds XR positions (HostVrUser below plays that user from --call).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using VRTK;

public static partial class Scenes
{
    static Button VrButton(string name, Transform parent, Action click = null, bool active = true)
    {
        var button = Add<Button>(Make(name, parent, active), b => b.targetGraphic = Add<Image>(b.gameObject));
        if (click != null) button.onClick.AddListener(() => click());
        return button;
    }
    static Toggle VrToggle(string name, Transform parent, bool on = false)
    {
        return Add<Toggle>(Make(name, parent), t => t.SetIsOnWithoutNotify(on));
    }
    /// <summary>A controller's tooltips (UI layer): the controller's texts with the object tooltip as their first child.</summary>
    static GameObject Tooltips(Transform controller)
    {
        var tips = Make("ControllerTooltips", controller);
        tips.layer = LayerMask.NameToLayer("UI");
        Add<VRTK_ObjectTooltip>(Make("ObjectTooltip", tips.transform));
        Add<VRTK_ControllerTooltips>(tips);
        return tips;
    }

    static void ViewerVr()
    {
        var status = Add<S_ZENRILIO_GET_VIVE_STATUS>(Make("S_ZENRILIO_GET_VIVE_STATUS"));
        Material Mat(string name) { return new Material(Shader.Find("Standard")) { name = name }; }

        // The rig (the display part made it, with its cameras): the play area that teleports carry, the policy lists, and the
        // two controllers built inactive until set.
        var rig = Have("[VRTK_SDKManager]");
        var cameraRig = Have("CameraRig", rig.transform);
        var teleport = Add<VRTK_HeightAdjustTeleport>(cameraRig);
        var uiPolicy = Add<VRTK_PolicyList>(Make("UIPolicyList", rig.transform));
        var pinPolicy = Add<VRTK_PolicyList>(Make("PinPolicyList", rig.transform));
        var interactablePolicy = Add<VRTK_PolicyList>(Make("InteractablePolicyList", rig.transform));
        Add<VRTK_PolicyList>(Make("TeleporterPolicyList", rig.transform));
        Add<S_ZENRILIO_VRTK_NAVMESH_DEBUGER>(rig, d => { d.VRTK_HeightAdjustTeleport = teleport; d.VRTK_NavMeshData = Add<VRTK_NavMeshData>(Make("NavMeshData", rig.transform)); });
        var ring = Make("TeleportRing", cameraRig.transform);
        Make("ObjectsContainer");

        // Left hand: the tablet (UI layer) first, its tooltips second, then the camera screen and the carrying zones.
        var left = Make("LeftController", cameraRig.transform, false);
        var tablet = Make("Tablet", left.transform);
        tablet.layer = LayerMask.NameToLayer("UI");
        Tooltips(left.transform);
        var screen = Make("EcranAppareilPhoto", left.transform, false);
        var zone = Make("ParentZone", left.transform);
        Add<BoxCollider>(zone, c => c.isTrigger = true);
        Add<S_ZENRILIO_PARENT_ZONE>(zone);
        var constrain = Make("ParentConstrainZone", left.transform);
        Add<BoxCollider>(constrain, c => c.isTrigger = true);
        Add<S_ZENRILIO_PARENT_CONSTRAIN_ZONE>(constrain);
        Add<VRTK_ControllerEvents>(left);
        var leftBezier = Add<VRTK_BezierPointerRenderer>(left);
        Add<VRTK_Pointer>(left, p => { p.pointerRenderer = leftBezier; p.activationButton = VRTK_ControllerEvents.ButtonAlias.TriggerClick; });

        // Right hand: tooltips first, the custom cursor, and the pointer, interactions and listeners that the modes switch.
        // The display part may have made it already (its trigger re-renders the reflection probe): it joins the rig.
        var right = Have("RightController");
        right.SetActive(false);
        right.transform.SetParent(cameraRig.transform, false);
        Tooltips(right.transform);
        var cursor = Make("CustomCursor", right.transform);
        Add<SphereCollider>(cursor, c => c.isTrigger = true);
        if (right.GetComponent<VRTK_ControllerEvents>() == null) Add<VRTK_ControllerEvents>(right);
        var straight = Add<VRTK_StraightPointerRenderer>(right);
        Add<VRTK_BezierPointerRenderer>(right, b => b.enabled = false);
        var pointer = Add<VRTK_Pointer>(right, p =>
        {
            p.pointerRenderer = straight; p.activationButton = VRTK_ControllerEvents.ButtonAlias.Undefined;
            p.activateOnEnable = true; p.enableTeleport = false; p.targetListPolicy = uiPolicy;
        });
        Add<VRTK_InteractTouch>(right); Add<VRTK_InteractGrab>(right); Add<VRTK_InteractUse>(right);
        Add<VRTK_UIPointer>(right); Add<VRTK_ControllerHighlighter>(right);
        Add<VRTK_ObjectAutoGrab>(right, a => a.enabled = false);
        Add<S_ZENRILIO_CONTROLLER_POINTER_EVENTS_LISTENER>(right);
        Add<S_ZENRILIO_CONTROLLER_UI_POINTER_EVENTS_LISTENER>(right);
        Add<S_ZENRILIO_CONTROLLER_EVENTS>(right);
        if (right.GetComponent<S_ZENRILIO_UPDATE_REFLECTION_PROBE>() == null) Add<S_ZENRILIO_UPDATE_REFLECTION_PROBE>(right);
        Add<S_ZENRILIO_TELEPORT_RING_INTERACTION>(right, t => t.teleportRing = ring);

        // The tablet's menus, each shown by its principal button; the start menu is the third.
        var t = tablet.transform;
        var menus = new[] { "MenuPlayer", "MenuMode", "MenuHome", "MenuMaterials", "MenuObjects", "MenuMeasure" }.Select(n => Make(n, t)).ToArray();
        var buttons = new GameObject[menus.Length];
        S_ZENRILIO_UI_INTERACTIONS ui = null;
        for (int i = 0; i < menus.Length; i++)
        {
            var menu = menus[i];
            var b = VrButton("Button" + menu.name.Substring(4), t);
            Make("TriangleIcone", b.transform);
            buttons[i] = b.gameObject;
            b.onClick.AddListener(() => { ui.ShowMenu(menu); ui.SelectThePrincipalButton(b.gameObject); });
        }
        var home = menus[2].transform;
        var allowMaterials = VrToggle("AllowChangeOfMaterials", home);
        var allowObjects = VrToggle("AllowAddObjects", home);

        var measure = menus[5].transform;
        S_ZENRILIO_MEASURE_MANAGER measureManager = null;
        var start = VrButton("StartMeasureButton", measure, () => ui.StartMeasureButton());
        var delete = VrButton("DeleteMeasureButton", measure, () => measureManager.deleteAllMeasures());
        var info = Add<Text>(Make("InfoMeasure", measure));

        var materials = menus[3].transform;
        var leftMatMenu = Make("LeftMatMenu", materials, false);
        var pages = Make("Pages", leftMatMenu.transform);
        var infosPipette = Add<Text>(Make("InfosPipette", materials));
        var big = VrButton("BigPipetteButton", materials, () => ui.Pipette());
        var little = VrButton("LittlePipetteButton", materials, () => ui.Pipette(), false);
        VrButton("ResetSelectionButton", materials, () => ui.ResetSelectionMat());
        var selected = Make("MatObjSelected", materials);
        Add<MeshFilter>(selected);
        var objects = menus[4].transform;
        var objectPages = Make("Pages", objects);
        VrButton("MoveObjectButton", objects, () => ui.SelectObjectToMoveButton());
        VrButton("DropObjectButton", objects, () => ui.UnSelectObject());

        // The tablet's bundle browser, made here when no other part of the scene made it.
        var browse = UnityEngine.Object.FindObjectOfType<S_ZENRILIO_BROWSE_ASSETBUNDLE>();
        if (browse == null)
        {
            var identical = Add<Toggle>(Make("ChangeAllIdenticalMaterials", leftMatMenu.transform));
            Make("On", identical.transform);
            Make("Off", identical.transform);
            GameObject Grid(string name, Transform parent) { var g = Make(name, parent); g.AddComponent<RectTransform>(); Add<GridLayoutGroup>(g); return g; }
            browse = Add<S_ZENRILIO_BROWSE_ASSETBUNDLE>(Make("S_ZENRILIO_BROWSE_ASSETBUNDLE"), b =>
            {
                b.changeAllIdenticalMaterialsToggle = identical;
                b.scrollviewContentMaterial = Grid("MaterialsContent", leftMatMenu.transform);
                b.scrollviewContentPrefab = Grid("ObjectsContent", objects);
                b.currentPathUI = Add<Text>(Make("CurrentPath", leftMatMenu.transform));
            });
            identical.onValueChanged.AddListener(on => browse.changeAllIdenticalMaterialsToggleFunction());
        }

        ui = Add<S_ZENRILIO_UI_INTERACTIONS>(Make("S_ZENRILIO_UI_INTERACTIONS"), u =>
        {
            u.browseAssetBundle = browse;
            u.pointer = pointer; u.rightController = right; u.menus = menus; u.buttonsPrincipal = buttons;
            u.infoMeasure = info; u.startMeasureButton = start.gameObject;
            u.pinPolicyList = pinPolicy; u.uiPolicyList = uiPolicy; u.interactablePolicyList = interactablePolicy;
            u.LeftMatMenu = leftMatMenu; u.infosPipette = infosPipette.gameObject;
            u.bigPipetteButton = big.gameObject; u.littlePipetteButton = little.gameObject;
            u.previousFolderIconMat = Make("PreviousFolderIconMat", leftMatMenu.transform);
            u.previousFolderIconPrefab = Make("PreviousFolderIconPrefab", objects);
            u.nbPagesMat = Add<Text>(Make("NbPagesMat", pages.transform));
            u.nbPagesObj = Add<Text>(Make("NbPagesObj", objectPages.transform));
            foreach (var p in new[] { pages.transform, objectPages.transform }) { VrButton("NextButton", p); VrButton("PreviousButton", p); }
            u.allowChangeOfMaterialsToggle = allowMaterials; u.allowAddObjectsToggle = allowObjects;
            u.matObjSelected = Add<MeshRenderer>(selected);
            u.nullSelectionMat = Mat("NullSelection"); u.outlineMaterial = Mat("Outline");
        });
        measureManager = Add<S_ZENRILIO_MEASURE_MANAGER>(Make("S_ZENRILIO_MEASURE_MANAGER"), m =>
        {
            m.startMeasureButton = start.gameObject; m.deleteMeasureButton = delete.gameObject;
            m.pinPrefab = Resources.Load<GameObject>("MeasurePin");
            m.measureLineMat = Mat("MeasureLine"); m.textMeshMaterial = Mat("MeasureText"); m.textMeshMaterialFont = new Font("Arial");
            m.S_ZENRILIO_GET_VIVE_STATUS = status;
        });
        Add<S_ZENRILIO_CUSTOM_CURSOR_POINTER>(cursor);

        // The controller's mode: teleport, photo or neutral, from the tablet's buttons and arrows.
        var mode = menus[1].transform;
        var modeUi = Add<S_ZENRILIO_ControlerMode>(mode.gameObject, c =>
        {
            c.textMode = Add<Text>(Make("TextMode", mode));
            c.iconeTp = Add<Image>(Make("IconeTp", mode)); c.iconePhoto = Add<Image>(Make("IconePhoto", mode)); c.iconeBase = Add<Image>(Make("IconeBase", mode));
        });
        S_ZENRILIO_CONTROLLER_FUNCTIONS_MODE functions = null;
        modeUi.arrowRight = VrButton("ArrowRight", mode, () => modeUi.ArrowRightClick()).image;
        modeUi.arrowLeft = VrButton("ArrowLeft", mode, () => modeUi.ArrowLeftClick()).image;
        var tp = VrButton("ButtonTeleport", mode, () => { functions.controllerModeTeleport(); modeUi.IconeTpOn(); });
        var apn = VrButton("ButtonAPN", mode, () => { functions.controllerModeAPN(); modeUi.IconePhotoOn(); });
        var neutral = VrButton("ButtonNeutral", mode, () => { functions.controllerModeNeutral(); modeUi.IconeBaseOn(); });
        functions = Add<S_ZENRILIO_CONTROLLER_FUNCTIONS_MODE>(left, f =>
        {
            f.ecranAppareilPhoto = screen; f.buttonTeleport = tp; f.buttonAPN = apn; f.buttonNeutral = neutral;
            f.tooltipTeleport = Make("TooltipTeleport", mode); f.tooltipAPN = Make("TooltipAPN", mode, false);
        });
        left.SetActive(true);
        right.SetActive(true);

        // A sample whose use cycles its colours.
        var sample = GameObject.CreatePrimitive(PrimitiveType.Cube);
        sample.name = "MaterialSample";
        sample.transform.position = new Vector3(0f, 1f, 1.5f);
        Add<S_ZENRILIO_CHANGE_MATERIAL_BY_LIST>(sample, s => { s.isUsable = true; s.materials = new[] { Mat("Blanc"), Mat("Chêne"), Mat("Noyer") }; });
        sample.GetComponent<Renderer>().sharedMaterial = sample.GetComponent<S_ZENRILIO_CHANGE_MATERIAL_BY_LIST>().materials[0];

        // The PC menu: the project's name and the hidden menu listing the other scenes, with the tablet's switches.
        var canvas = GameObject.Find("Canvas").transform;
        var hidden = Make("HiddenMenu", canvas);
        var content = Make("Content", Make("ScrollViewScenes", hidden.transform).transform);
        var menuPc = Add<S_ZENRILIO_MENU_PC>(Make("S_ZENRILIO_MENU_PC"), m =>
        {
            m.hiddenMenu = hidden; m.scrollViewContentScenes = content; m.S_ZENRILIO_GET_VIVE_STATUS = status;
            m.loadedProjectNameUI = Add<Text>(Make("LoadedProjectName", canvas));
        });
        VrButton("HiddenMenuButton", canvas, () => menuPc.HiddenMenuVisibility());
        var showTablet = VrToggle("ShowTablet", hidden.transform);
        var leftHanded = VrToggle("LeftHanded", hidden.transform);
        var rightHanded = VrToggle("RightHanded", hidden.transform, true);
        var tabletManager = Add<S_ZENRILIO_CONTROLLER_TABLET_MANAGER>(Make("S_ZENRILIO_CONTROLLER_TABLET_MANAGER"), m =>
        {
            m.Tablet = tablet; m.showTabletToggle = showTablet; m.leftHandedToggle = leftHanded; m.rightHandedToggle = rightHanded;
            m.S_ZENRILIO_GET_VIVE_STATUS = status; m.S_ZENRILIO_MENU_PC = menuPc;
        });
        showTablet.onValueChanged.AddListener(on => tabletManager.toggleTablet());
        leftHanded.onValueChanged.AddListener(on => tabletManager.switchSide());
    }
}

/// <summary>Plays the headset's user from --call: turns a tracked device on, points the right controller at an object,
/// touches one and presses the trigger, as the toolkit would report them.</summary>
public class HostVrUser : MonoBehaviour
{
    static GameObject Right { get { return GameObject.Find("RightController"); } }

    /// <summary>"LeftHand", "RightHand" or "Head": the device is tracked, one metre above the floor.</summary>
    public void TurnOn(string node) { InputTracking.SetLocalPosition((XRNode)Enum.Parse(typeof(XRNode), node), new Vector3(0f, 1f, 0f)); }
    public void TurnOff(string node) { InputTracking.SetLocalPosition((XRNode)Enum.Parse(typeof(XRNode), node), Vector3.zero); }

    /// <summary>"Name" or "Name x,y,z": the right pointer's destination is set on that object, at its position or at the point.</summary>
    public void PointAt(string spec)
    {
        var parts = spec.Split(' ');
        var target = GameObject.Find(parts[0]);
        var point = target.transform.position;
        if (parts.Length > 1)
        {
            var v = parts[1].Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            point = new Vector3(v[0], v[1], v[2]);
        }
        var hit = new RaycastHit { point = point, normal = Vector3.up, collider = target.GetComponent<Collider>(), distance = Vector3.Distance(Right.transform.position, point) };
        Right.GetComponent<VRTK_Pointer>().OnDestinationMarkerSet(new DestinationMarkerEventArgs { target = target.transform, raycastHit = hit, destinationPosition = point, distance = hit.distance });
    }

    /// <summary>"Name x,y,z": the user carries the object (a controller, or an object in hand) to that world point.</summary>
    public void Carry(string spec)
    {
        var parts = spec.Split(' ');
        var v = parts[1].Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        GameObject.Find(parts[0]).transform.position = new Vector3(v[0], v[1], v[2]);
    }

    /// <summary>Prints the object's tree with what the user would read there: texts, line ends, materials, pointer colours
    /// (valid/invalid), active state.</summary>
    public void Show(string name) { Print(Resources.FindObjectsOfTypeAll<Transform>().First(t => t.name == name), ""); }
    static void Print(Transform t, string indent)
    {
        var text = t.GetComponent<TextMesh>()?.text ?? t.GetComponent<Text>()?.text;
        var line = t.GetComponent<LineRenderer>();
        var renderer = t.GetComponent<Renderer>();
        var pointer = t.GetComponent<VRTK_StraightPointerRenderer>();
        Debug.Log(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + (text != null ? " \"" + text + "\"" : "")
            + (line != null ? " from " + line.GetPosition(0) + " to " + line.GetPosition(1) : "")
            + (pointer != null ? " pointer " + pointer.validCollisionColor + "/" + pointer.invalidCollisionColor : "")
            + (renderer != null && renderer.sharedMaterial != null ? " [" + renderer.sharedMaterial.name + "]" : ""));
        foreach (Transform child in t) Print(child, indent + "  ");
    }

    public void Touch(string name) { Right.GetComponent<VRTK_InteractTouch>().ForceTouch(GameObject.Find(name)); }
    /// <summary>"LeftController TriggerClicked": that controller reports the button event (OnTriggerClicked...).</summary>
    public void Raise(string spec)
    {
        var parts = spec.Split(' ');
        var events = GameObject.Find(parts[0]).GetComponent<VRTK_ControllerEvents>();
        events.GetType().GetMethod("On" + parts[1]).Invoke(events, new object[] { new ControllerInteractionEventArgs { buttonPressure = 1f } });
    }
}
