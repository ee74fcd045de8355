/*
 * Tests drive the viewer scene through a host VR user that turns devices on and raises controller
 * events, through a VRML house imported with the file dialog answered from console input, and
 * through a ghost-opening asset bundle written as a zip of JSON entries. They assert on doors,
 * drawers, lamps and animated furniture, on ghost openings and their twins, on start-point
 * placement from the map, on rig turning, height and the following menu, and on the headset check
 * and initialisation scenes. Several tests reach into static state, such as the UI interactions
 * singleton and XR and SteamVR fields, and set it back before they end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;
using Valve.VR;
using VRTK;
using Xunit;

/// <summary>Doors and furniture, ghost openings, player placement and the headset status scenes,
/// run through the host's viewer scene and its registered scenes.</summary>
public class DoorsPlayerTests
{
    static void Click(string name) { Engine.Find<Button>(name).OnPointerClick(new PointerEventData(EventSystem.current)); }
    static string Text(string name) { return Engine.Find<Text>(name).text; }
    /// <summary>
    /// True only for an active object, since GameObject.Find skips inactive ones.
    /// </summary>
    static bool Active(string name) { return GameObject.Find(name) != null; }
    /// <summary>
    /// Positions match within 1 mm; the message shows both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual); }

    /// <summary>A floor of 4 x 3 m, the player's marker on it and a door (Winner Design names an Anchor by its description).</summary>
    const string House = @"#VRML V2.0 utf8
DEF Sol Transform { children Shape { geometry IndexedFaceSet { coord Coordinate { point [ 0 0 0, 4 0 0, 4 0 3, 0 0 3 ] } coordIndex [ 0 1 2 3 -1 ] } } }
DEF HOMME Transform { translation 1 0 1 children Shape { geometry IndexedFaceSet { coord Coordinate { point [ 0 0 0, 0.1 0 0, 0 0.1 0 ] } coordIndex [ 0 1 2 -1 ] } } }
Transform { translation 3 0 3 children Anchor { description ""PORTE-90 Entree"" children Shape { geometry IndexedFaceSet {
  coord Coordinate { point [ 0 0 0, 0.9 0 0, 0.9 2 0, 0 2 0 ] } coordIndex [ 0 1 2 3 -1 ] } } } }
Transform { translation 0 1 1 children Anchor { description ""FENETRE-1V Salon"" children Shape { geometry IndexedFaceSet {
  coord Coordinate { point [ 0 0 0, 0 0 1, 0 1 1, 0 1 0 ] } coordIndex [ 0 1 2 3 -1 ] } } } }";

    /// <summary>The viewer, the text imported as a .wrl through its importer, the file dialog answered with its path.</summary>
    static S_ZENRILIO_VRML_IMPORTER ImportHouse(string root)
    {
        // The house goes under the root's Projets folder. The path plus a newline on console input
        // answers the file dialog. One step runs before the importer is found.
        string path = Path.Combine(root, "Projets", "Maison.wrl");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, House);
        Console.SetIn(new StringReader(path + "\n"));
        PlayerLoop.Step(0.02f);
        var importer = Engine.Find<S_ZENRILIO_VRML_IMPORTER>("S_ZENRILIO_VRML_IMPORTER");
        importer.openVrml();
        // Allows up to 600 s of loop time for the import to finish.
        Assert.True(PlayerLoop.StepUntil(() => importer.projectIsImported, 600f));
        return importer;
    }
    /// <summary>
    /// Unlike GameObject.Find this also returns inactive objects; requiring a valid scene drops
    /// prefab and asset objects, and null comes back when nothing matches.
    /// </summary>
    static GameObject SceneObject(string name) { return Array.Find(Resources.FindObjectsOfTypeAll<GameObject>(), g => g.name == name && g.scene.IsValid()); }
    static void ClickMap(float x, float y)
    {
        // The click lasts one 0.02 s step, then input is cleared so the press does not repeat on
        // later steps.
        Input.mousePosition = new Vector3(x, y, 0f);
        Input.Press("Fire1");
        PlayerLoop.Step(0.02f);
        Input.Clear();
    }

    [Fact]
    public void An_imported_model_puts_the_player_at_its_marker_and_a_click_on_the_map_sets_the_start_point()
    {
        // Without a login the statistics panel is skipped and the start point is asked at once.
        string root = Engine.Fresh();
        // Login switched off in the config.
        File.WriteAllText(Path.Combine(root, "Persistent", "config.cfg"), "[Others]\nlogin = False\n");
        Scenes.Start("viewer");
        ImportHouse(root);
        var player = GameObject.Find("[VRTK_SDKManager]").transform;
        // The marker at VRML (1, 0, 1) puts the player at (1, 0, -1), z changing sign on import,
        // and the marker itself is hidden.
        Near(new Vector3(1f, 0f, -1f), player.position);
        Assert.False(SceneObject("HOMME").activeSelf);
        PlayerLoop.Advance(0.2f);

        // The map looks down from 1.7 m over the middle of the model, the marker under it; the general UI gives way.
        var map = GameObject.Find("MapCamera").transform;
        var marker = GameObject.Find("PlayerStartPosition").transform;
        // The floor spans 0–4 by 0–3, so its middle (2, 1.5) becomes (2, -1.5) with z negated; the
        // camera sits 1.7 m above it.
        Near(new Vector3(2f, 1.7f, -1.5f), map.position);
        Near(new Vector3(2f, 0f, -1.5f), marker.position);
        Assert.True(Active("SelectStartPoint") && !Active("GeneralUI"));
        // A click at a quarter of the width right and a tenth of the height up from the middle: 3.5 m half height, 16:9.
        ClickMap(1200f, 648f);
        // 240 px right of 960 and 108 px up from 540 give x = 2 + 0.25 × 3.5 × 16/9 ≈ 3.56 and z =
        // -1.5 + 0.2 × 3.5 = -0.8; up on the screen is +z.
        Near(new Vector3(2f + 0.25f * 3.5f * 16f / 9f, 0f, -1.5f + 0.2f * 3.5f), marker.position);
        var picked = marker.position;
        // Beyond the floor and its margin the ray hits nothing: the marker stays; left of the map the click is the menu's.
        ClickMap(1900f, 540f);
        ClickMap(300f, 540f);
        Near(picked, marker.position);

        // Validate first shows the waiting UI. About a second later the player stands on the
        // picked point, the map and waiting UI are gone and the general UI is back.
        Click("Validate");
        PlayerLoop.Advance(0.5f);
        Assert.True(Active("VeuillezPatienterUI"));
        PlayerLoop.Advance(0.6f);
        Near(picked, player.position);
        Assert.False(Active("MapCamera") || Active("VeuillezPatienterUI") || Active("ValideStartPoint"));
        Assert.True(Active("GeneralUI"));
    }

    /// <summary>
    /// Looked up on every use instead of cached.
    /// </summary>
    static HostVrUser User { get { return Engine.Find<HostVrUser>("HostVrUser"); } }
    /// <summary>The viewer with both controllers on (the expert mode: the right one touches and uses).</summary>
    static void Controllers()
    {
        // Starts the viewer scene directly, then lets 3 s of loop pass before the test acts.
        Engine.Fresh("viewer");
        User.TurnOn("LeftHand");
        User.TurnOn("RightHand");
        PlayerLoop.Advance(3f);
    }
    /// <summary>The right controller touches the object and its trigger is pressed and released.</summary>
    static void Use(string name)
    {
        // Touch, press and release are raised with no loop step between them.
        User.Touch(name);
        User.Raise("RightController TriggerPressed");
        User.Raise("RightController TriggerReleased");
    }

    [Fact]
    public void A_use_opens_the_cabinet_door_over_the_frames_and_shows_its_contents_a_second_one_closes_it_and_the_lamp_switches()
    {
        // Using the door shows its contents at once. After 1 s it is still moving at 310 degrees,
        // which is -50, halfway to 260, which is -100; at 2.2 s it is open and idle.
        Controllers();
        var door = Engine.Find<S_ZENRILIO_ROTATE_TRANSLATE>("Porte");
        var inside = SceneObject("Interieur");
        Assert.False(inside.activeSelf);
        Use("Porte");
        Assert.True(inside.activeSelf);
        PlayerLoop.Advance(1f);
        Assert.True(door.IsMoving && !door.IsOpened);
        Assert.Equal(310f, door.transform.localEulerAngles.y, 0);
        PlayerLoop.Advance(1.2f);
        Assert.True(door.IsOpened && !door.IsMoving && !door.IsUsing());
        Assert.Equal(260f, door.transform.localEulerAngles.y, 2);

        // The drawer slides out by its translation and shows its cutlery.
        var drawer = Engine.Find<S_ZENRILIO_ROTATE_TRANSLATE>("Tiroir");
        Assert.False(SceneObject("Couverts").activeSelf);
        Use("Tiroir");
        Assert.True(Active("Couverts"));
        Assert.True(PlayerLoop.StepUntil(() => drawer.IsOpened, 10f));
        Near(new Vector3(0f, 0.2f, 0.4f), drawer.transform.localPosition);
        Use("Tiroir");
        Assert.True(PlayerLoop.StepUntil(() => !drawer.IsOpened && !drawer.IsMoving, 10f));
        Near(new Vector3(0f, 0.2f, 0f), drawer.transform.localPosition);
        Assert.False(SceneObject("Couverts").activeSelf);

        // A second door use swings it back to 0 within 2.2 s and hides the contents.
        Use("Porte");
        PlayerLoop.Advance(2.2f);
        Assert.Equal(0f, door.transform.localEulerAngles.y, 2);
        Assert.False(door.IsOpened || inside.activeSelf);

        // The lamp: each use switches its light; nothing moves.
        Use("Lampe");
        Assert.True(SceneObject("Lumiere").activeSelf);
        // A step between the two uses.
        PlayerLoop.Step(0.02f);
        Use("Lampe");
        Assert.False(SceneObject("Lumiere").activeSelf);
    }

    [Fact]
    public void An_open_door_cant_be_worked_while_its_drawer_is_open_and_no_use_while_the_pipette_is_on()
    {
        // Door opened first, then the drawer set moving.
        Controllers();
        var door = Engine.Find<S_ZENRILIO_ROTATE_TRANSLATE>("Porte");
        var drawer = SceneObject("Tiroir").GetComponent<S_ZENRILIO_ROTATE_TRANSLATE>();
        Use("Porte");
        PlayerLoop.Advance(2.5f);
        Use("Tiroir");
        PlayerLoop.Advance(0.2f);
        // Touched while the drawer moves out, the door drops the touch: the trigger does nothing.
        Use("Porte");
        Assert.Null(GameObject.Find("RightController").GetComponent<VRTK_InteractTouch>().GetTouchedObject());
        Assert.True(door.open);
        Assert.True(PlayerLoop.StepUntil(() => drawer.IsOpened, 10f));
        // With the drawer fully open, a door use changes nothing: the door stays opened at 260
        // degrees.
        User.Touch("Tiroir");
        Use("Porte");
        PlayerLoop.Advance(2.5f);
        Assert.True(door.IsOpened);
        Assert.Equal(260f, door.transform.localEulerAngles.y, 2);

        // Once the drawer is closed the door closes; a use while the pipette is on is no use.
        Use("Tiroir");
        Assert.True(PlayerLoop.StepUntil(() => !drawer.IsOpened && !drawer.IsMoving, 10f));
        // The singleton's pipette flag blocks a use; it is set back to false so the next use and
        // later tests see it off.
        S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.pipetteActivated = true;
        Use("Porte");
        Assert.True(door.open);
        S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.pipetteActivated = false;
        User.Touch("Tiroir");
        Use("Porte");
        Assert.False(door.open);
    }

    /// <summary>A ghost door and its inverted twin, each hiding the other while open, and a ghost window whose material
    /// follows its opening; both materials in the bundle.</summary>
    static void GhostBundle(string root)
    {
        // One opening node: a 0.9 × 2 × 0.05 collider, a ghost-opening component rotating by the
        // given y angle, its twin referenced by name, the two materials by resource name, and a
        // child leaf named "Vantail" plus the node name with a renderer.
        string Opening(string name, int angle, string twin) { return "{\"name\": \"" + name + "\", \"components\": [{\"type\": \"BoxCollider\", \"fields\": {\"size\": [0.9, 2, 0.05]}},"
            + " {\"type\": \"S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING\", \"fields\": {\"rotate\": [0, " + angle + ", 0], \"invertedOpeningReference\": {\"ref\": \"" + twin + "\"},"
            + " \"mat_invisible\": {\"resource\": \"invisible\"}, \"mat_ghost\": {\"resource\": \"ghost\"}}}], \"children\": [{\"name\": \"Vantail" + name + "\", \"components\": [{\"type\": \"MeshRenderer\"}]}]}"; }
        // Keys are the asset paths inside the bundle. The door prefab pairs two openings turning
        // -90 and +90 degrees under the component that shows one at a time. The window prefab
        // turns 80 degrees and swaps its leaf's material.
        var entries = new Dictionary<string, string>
        {
            ["assets/hol_wd/ghost.mat"] = "{\"shader\": \"Standard\", \"color\": [0.5, 0.8, 1, 0.3]}",
            ["assets/hol_wd/invisible.mat"] = "{\"shader\": \"Standard\", \"color\": [0, 0, 0, 0]}",
            ["assets/hol_wd/porte-90.prefab"] = "{\"name\": \"porte-90\", \"components\": [{\"type\": \"S_ZENRILIO_GHOST_OPENING_SHOW_ONLY_ONE_OPENED_AT_THE_TIME\","
                + " \"fields\": {\"opening\": {\"ref\": \"Opening\"}, \"opening_inverted\": {\"ref\": \"OpeningInverted\"}}}], \"children\": ["
                + Opening("Opening", -90, "OpeningInverted") + ", " + Opening("OpeningInverted", 90, "Opening") + "]}",
            ["assets/hol_wd/fenetre-1v.prefab"] = "{\"name\": \"fenetre-1v\", \"components\": [{\"type\": \"BoxCollider\", \"fields\": {\"size\": [0.05, 1, 1]}},"
                + " {\"type\": \"S_ZENRILIO_ROTATE_TRANSLATE\", \"fields\": {\"rotate\": [0, 80, 0]}}, {\"type\": \"S_ZENRILIO_GHOST_OPENING_SET_MATERIAL\","
                + " \"fields\": {\"mat_invisible\": {\"resource\": \"invisible\"}, \"mat_ghost\": {\"resource\": \"ghost\"}}}], \"children\": [{\"name\": \"Battant\", \"components\": [{\"type\": \"MeshRenderer\"}]}]}",
        };
        string dir = Path.Combine(root, "Persistent", "ab");
        Directory.CreateDirectory(dir);
        // In create mode only one entry can be open at a time, so each writer is disposed before
        // the next entry; the archive itself is written when the method ends and the using var
        // disposes it.
        using var zip = ZipFile.Open(Path.Combine(dir, "hol_wd_ouvertures"), ZipArchiveMode.Create);
        foreach (var e in entries) using (var w = new StreamWriter(zip.CreateEntry(e.Key).Open())) w.Write(e.Value);
    }
    /// <summary>
    /// Checks the shared material's name, the one the ghost components set.
    /// </summary>
    static string Material(string name) { return SceneObject(name).GetComponent<Renderer>().sharedMaterial.name; }

    [Fact]
    public void After_a_wrl_import_the_bundles_ghost_openings_sit_under_their_objects_a_use_or_the_button_opens_them_and_a_twin_hides()
    {
        string root = Engine.Fresh();
        // The bundle has to exist before the viewer starts.
        GhostBundle(root);
        Scenes.Start("viewer");
        User.TurnOn("LeftHand");
        User.TurnOn("RightHand");
        PlayerLoop.Advance(3f);
        var errors = new List<string>();
        // Only exceptions whose message contains "GHOST" are counted.
        Application.LogCallback log = (m, stack, t) => { if (t == LogType.Exception && m.Contains("GHOST")) errors.Add(m); };
        Application.logMessageReceived += log;
        ImportHouse(root);
        PlayerLoop.Advance(0.2f);

        // Each prefab clone, with the "_Hologram_Opening" suffix, is parented to the anchor named
        // by the VRML description and sits at its position; all three leaves start invisible.
        var door = SceneObject("porte-90(Clone)_Hologram_Opening").transform;
        var anchor = SceneObject("PORTE-90 Entree").transform;
        Assert.Same(anchor, door.parent);
        Near(anchor.position, door.position);
        Assert.Same(SceneObject("FENETRE-1V Salon").transform, SceneObject("fenetre-1v(Clone)_Hologram_Opening").transform.parent);
        Assert.True(Active("GhostOpeningsButton"));
        Assert.Equal(("invisible", "invisible", "invisible"), (Material("VantailOpening"), Material("VantailOpeningInverted"), Material("Battant")));

        // A use opens the door as a ghost, its twin hidden; a second use closes it and the twin comes back.
        var opening = SceneObject("Opening").GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>();
        // After one step the opening leaf turns ghost and the twin is deactivated. After 2.5 s the
        // opening stands at -90 degrees, read as 270.
        Use("Opening");
        PlayerLoop.Step(0.02f);
        Assert.Equal("ghost", Material("VantailOpening"));
        Assert.False(Active("OpeningInverted"));
        PlayerLoop.Advance(2.5f);
        Assert.True(opening.IsOpened);
        Assert.Equal(270f, opening.transform.localEulerAngles.y, 2);
        Use("Opening");
        PlayerLoop.Advance(2.5f);
        Assert.False(opening.IsOpened);
        Assert.True(Active("OpeningInverted"));
        Assert.Equal("invisible", Material("VantailOpening"));

        // The window's material follows its opening.
        Use("Battant");
        PlayerLoop.Advance(0.2f);
        Assert.Equal("ghost", Material("Battant"));
        PlayerLoop.Advance(2f);
        Use("Battant");
        PlayerLoop.Advance(2.5f);
        Assert.Equal("invisible", Material("Battant"));

        // The button opens every ghost opening and its twin: one of each pair stays shown; a second press closes them.
        Click("GhostOpeningsButton");
        var inverted = SceneObject("OpeningInverted").GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>();
        PlayerLoop.Advance(3f);
        Assert.True(opening.IsOpened);
        Assert.True(Active("Opening") && !Active("OpeningInverted"));
        Click("GhostOpeningsButton");
        PlayerLoop.Advance(6f);
        Assert.True(Active("Opening") && Active("OpeningInverted"));
        Assert.False(opening.IsOpened || inverted.IsOpened);
        // While the long pointer is on, the openings let its ray through.
        S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.longPointerIsOn = true;
        PlayerLoop.Advance(0.2f);
        Assert.False(opening.GetComponent<BoxCollider>().enabled);
        // Unhooked before the final assertion.
        Application.logMessageReceived -= log;
        Assert.Empty(errors);
    }

    [Fact]
    public void A_furniture_animation_settles_on_its_last_frame_once_past_98_percent_and_a_use_meanwhile_is_ignored()
    {
        // Starts the viewer scene and takes the sideboard's animation component.
        Engine.Fresh("viewer");
        var sideboard = Engine.Find<S_ZENRILIO_MEUBLE_ANIMATION>("Buffet");
        var animation = sideboard.animationParent;
        PlayerLoop.Step(0.02f);
        // A second StartUsing during the opening is ignored: the clip keeps playing after 1.2 s
        // more. After 0.28 s more it sits exactly on its last frame, stopped and no longer moving.
        sideboard.StartUsing(null);
        PlayerLoop.Step(0.02f);
        Assert.True(animation.IsPlaying("Open") && sideboard.IsMoving);
        sideboard.StartUsing(null);
        PlayerLoop.Step(1.2f);
        Assert.True(animation.isPlaying);
        PlayerLoop.Step(0.28f);
        Assert.Equal(1f, animation["Open"].normalizedTime);
        Assert.False(animation.isPlaying || sideboard.IsMoving);
        PlayerLoop.Step(0.02f);
        Assert.False(animation.isPlaying);

        // The next use plays "Close", which also ends stopped on its last frame after 1.49 s.
        sideboard.StartUsing(null);
        PlayerLoop.Step(0.02f);
        Assert.True(animation.IsPlaying("Close"));
        PlayerLoop.Step(1.49f);
        Assert.Equal((1f, false), (animation["Close"].normalizedTime, animation.isPlaying));
    }

    [Fact]
    public void The_teleport_ring_hides_under_the_beam_the_player_turns_about_the_eyes_rises_with_the_slider_and_the_menu_and_light_follow()
    {
        // With the right controller alone it teleports: its ring hides while the beam's cursor shows.
        Engine.Fresh("viewer");
        // Right controller alone.
        User.TurnOn("RightHand");
        PlayerLoop.Advance(3f);
        var ring = SceneObject("TeleportRing");
        Assert.True(ring.activeSelf);
        // The ring hides one step after the trigger click and shows again one step after the
        // unclick.
        User.Raise("RightController TriggerClicked");
        PlayerLoop.Step(0.02f);
        Assert.False(ring.activeSelf);
        User.Raise("RightController TriggerUnclicked");
        PlayerLoop.Step(0.02f);
        Assert.True(ring.activeSelf);

        var rig = GameObject.Find("[VRTK_SDKManager]");
        var cameraRig = rig.transform.Find("CameraRig");
        var eye = cameraRig.Find("Camera (eye)");
        // Eye 1 m to the side of the rig. After 0.1 s the menu has no parent.
        eye.localPosition = new Vector3(1f, 1.6f, 0f);
        PlayerLoop.Advance(0.1f);
        Assert.Null(GameObject.Find("VRMenu").transform.parent);

        // Two clicks make 90 degrees about the eye: rotating the eye's offset (1, 0, 0) gives (0,
        // 0, -1), so the rig moves to (1, 0, 1) while the eye stays at (1, 1.6, 0).
        Click("RotateRight");
        Click("RotateRight");
        Assert.Equal(90f, cameraRig.eulerAngles.y, 3);
        Near(new Vector3(1f, 0f, 1f), cameraRig.position);
        Near(new Vector3(1f, 1.6f, 0f), eye.position);

        // The slider is in centimetres: -12 lowers the rig by 0.12 m. Positive values are labelled
        // with a "+ " prefix.
        Engine.Find<Slider>("PlayerHeightSlider").value = -12f;
        Assert.Equal(-0.12f, cameraRig.position.y, 4);
        Assert.Equal("-12 cm", Text("PlayerHeightValue"));
        Engine.Find<Slider>("PlayerHeightSlider").value = 20f;
        Assert.Equal("+ 20 cm", Text("PlayerHeightValue"));

        // After 10 s the menu and the player light have reached the eye, the menu facing the rig's
        // 90 degrees.
        PlayerLoop.Advance(10f);
        var menu = GameObject.Find("VRMenu").transform;
        Near(eye.position, menu.position);
        Assert.Equal(90f, menu.eulerAngles.y, 0);
        Near(eye.position, GameObject.Find("PlayerLight").transform.position);

        // The menu is kept when the viewer's scene loads again, and follows the new rig's eye.
        SceneManager.LoadScene(0);
        PlayerLoop.Advance(0.1f);
        // Exactly one live persistent-player object remains, destroyed ones being filtered out,
        // and it is the same menu; its follow target is now the reloaded rig's eye.
        Assert.Same(menu.gameObject, Assert.Single(Array.FindAll(Resources.FindObjectsOfTypeAll<S_ZENRILIO_PERSISTANT_PLAYER>(), p => p != null)).gameObject);
        Assert.Equal(GameObject.Find("[VRTK_SDKManager]/CameraRig/Camera (eye)").transform, menu.GetComponent<S_ZENRILIO_FOLLOW_SMOOTH>().target);
    }

    [Fact]
    public void The_menu_turns_the_short_way_when_the_eye_turns_past_north()
    {
        Engine.Fresh("viewer");
        PlayerLoop.Advance(0.1f);
        // An eye yaw of -20 degrees is 340 in euler form.
        GameObject.Find("[VRTK_SDKManager]/CameraRig/Camera (eye)").transform.localRotation = Quaternion.Euler(0f, -20f, 0f);
        PlayerLoop.Advance(1f);
        // DeltaAngle from 0 must fall between -20 and -1, so the menu turned through north rather
        // than the long way.
        Assert.InRange(Mathf.DeltaAngle(0f, GameObject.Find("VRMenu").transform.eulerAngles.y), -20f, -1f);
    }

    [Fact]
    public void The_headset_check_shows_no_device_its_buttons_load_the_scenes_and_the_initialisation_stops_where_this_machine_does()
    {
        Engine.Fresh("viewer");
        // The check scene opens in a 960 × 540 window; with no device, every status flag is false
        // and the icons show nothing connected.
        Click("HeadsetCheckButton");
        PlayerLoop.Advance(1.1f);
        Assert.Equal("Instant-VR_HeadsetCheck", SceneManager.GetActiveScene().name);
        Assert.Equal((960, 540), (Screen.width, Screen.height));
        var status = Engine.Find<S_ZENRILIO_GET_VIVE_STATUS>("S_ZENRILIO_GET_VIVE_STATUS");
        Assert.False(status.isHeadsetConnected || status.isHeadsetDetected || status.isFirstLightHouseDetected
            || status.isSecondLightHouseDetected || status.isLeftControllerDetected || status.isRightControllerDetected);
        Assert.Equal("isPresent : False --- loaded Device Name :  --- is device active : False --- is headset detected : False"
            + " --- is left controller detected : False --- is right controller detected : False", Text("DebugText"));
        Assert.Equal(new[] { "HeadsetNotConnected", "ControllerNotDetected", "ControllerNotDetected" },
            Array.ConvertAll(new[] { "HeadsetIcon", "LeftControllerIcon", "RightControllerIcon" }, n => Engine.Find<Image>(n).sprite.name));

        // Log entries are stored as type, then message.
        Click("HeadsetInitialisation");
        var logs = new List<string>();
        Application.LogCallback log = (m, s, t) => logs.Add(t + " " + m);
        Application.logMessageReceived += log;
        try
        {
            PlayerLoop.Advance(0.5f);
            Assert.Equal("Instant-VR_HeadsetInitialisation", SceneManager.GetActiveScene().name);
            // Only Panel3 is active here, alongside a logged exception naming user32.dll.
            Assert.True(Active("Panel3"));
            Assert.False(Active("Panel0") || Active("Panel4") || Active("Panel5"));
            Assert.Contains(logs, l => l.StartsWith("Exception") && l.Contains("user32.dll"));
            Click("StartSteamVR");
            // The last log entry after the start button is a failed process start.
            Assert.Contains("Error Failed to start process: ", logs[logs.Count - 1]);
            // Enabling VR loads no device and the debug text reports this.
            Click("EnableVR");
            PlayerLoop.Advance(0.1f);
            Assert.Equal(("", false), (XRSettings.loadedDeviceName, XRSettings.enabled));
            Assert.Equal("XRSettings.enabled : False - XRSettings.loadedDeviceName : ", Text("DebugText"));
        }
        finally { Application.logMessageReceived -= log; }

        Click("HeadsetCheck");
        PlayerLoop.Advance(0.1f);
        Assert.Equal("Instant-VR_HeadsetCheck", SceneManager.GetActiveScene().name);
        // The user turns the headset on: SteamVR runs and sees it connected, and it is tracked; turned off, it is not connected.
        User.TurnOn("Head");
        PlayerLoop.Advance(2f);
        Assert.Equal("HeadsetDetected", Engine.Find<Image>("HeadsetIcon").sprite.name);
        User.TurnOff("Head");
        PlayerLoop.Advance(2f);
        Assert.Equal("HeadsetNotConnected", Engine.Find<Image>("HeadsetIcon").sprite.name);
        // Back in the main scene at width 1920, fullscreen.
        Click("StartInstantVR");
        PlayerLoop.Advance(0.1f);
        Assert.Equal(("Instant-VR", 1920, true), (SceneManager.GetActiveScene().name, Screen.width, Screen.fullScreen));
    }
    [Fact]
    public void A_headset_that_appears_is_detected_and_the_initialisation_goes_on_to_the_right_controller_then_to_ready()
    {
        Engine.Fresh("viewer");
        // The initialisation scene is loaded directly, starting on Panel3.
        SceneManager.LoadScene("Instant-VR_HeadsetInitialisation");
        PlayerLoop.Advance(0.5f);
        Assert.True(Active("Panel3"));
        string Icon(string name) { return Engine.Find<Image>(name).sprite.name; }
        try
        {
            // A headset is present (SteamVR runs and sees it connected) with one base station, the headset not yet tracked.
            SteamVR.connected[1] = true;
            XRDevice.isPresent = true;
            PlayerLoop.Advance(2f);
            var status = Engine.Find<S_ZENRILIO_GET_VIVE_STATUS>("S_ZENRILIO_GET_VIVE_STATUS");
            Assert.True(status.isHeadsetConnected && status.isFirstLightHouseDetected);
            Assert.False(status.isSecondLightHouseDetected || status.isHeadsetDetected);
            Assert.Equal("HeadsetNotDetected", Icon("HeadsetIcon"));
            Assert.True(Active("Panel3"));

            // A tracked head position moves from Panel3 to Panel5; a tracked right hand then moves
            // to Panel4, the left controller staying undetected.
            InputTracking.SetLocalPosition(XRNode.Head, new Vector3(0f, 1.7f, 0f));
            PlayerLoop.Advance(2f);
            Assert.Equal("HeadsetDetected", Icon("HeadsetIcon"));
            Assert.True(Active("Panel5") && !Active("Panel3"));
            InputTracking.SetLocalPosition(XRNode.RightHand, new Vector3(0.3f, 1f, 0.2f));
            PlayerLoop.Advance(2f);
            Assert.Equal(("ControllerDetected", "ControllerNotDetected"), (Icon("RightControllerIcon"), Icon("LeftControllerIcon")));
            Assert.True(Active("Panel4") && !Active("Panel5"));

            // 0.04 s after EnableVR2 the debug text reports VR enabled with the SteamVR device;
            // DisableVR turns it off at once.
            Click("EnableVR2");
            PlayerLoop.Advance(0.04f);
            Assert.Equal("XRSettings.enabled : True - XRSettings.loadedDeviceName : SteamVR", Text("DebugText"));
            Click("DisableVR");
            Assert.False(XRSettings.enabled);
        }
        finally
        {
            XRDevice.isPresent = XRSettings.enabled = false;
            Array.Clear(SteamVR.connected);
            XRSettings.loadedDeviceName = "";
        }
    }
}
