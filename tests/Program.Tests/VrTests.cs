/*
 * Runs the viewer scene with simulated VR controllers and checks measuring, the pipette, moving
 * objects, the beginner and expert modes, the tablet, the mode menu and the hand zones. Viewer
 * turns the wanted hands on and gives the status check and PC menu 3 s to react. Each test then
 * drives the user through HostVrUser (PointAt, Touch, Raise, TurnOn, TurnOff) or invokes buttons
 * directly, and reads the result back through the scripts' static instances
 * (S_ZENRILIO_UI_INTERACTIONS, S_ZENRILIO_MEASURE_MANAGER) and the scene objects. Where a result
 * depends on a Destroy or a timer, the test steps frames before asserting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;
using VRTK;
using VRTK.GrabAttachMechanics;
using Xunit;

/// <summary>Measuring and the controllers and VR menus, run through the host's viewer scene; the test turns
/// the controllers on (XR positions) and raises their events as the user would.</summary>
public class VrTests
{
    static HostVrUser User { get { return Engine.Find<HostVrUser>("HostVrUser"); } }
    /// <summary>
    /// Static instances kept by the scene scripts, read fresh on each access.
    /// </summary>
    static S_ZENRILIO_UI_INTERACTIONS Ui { get { return S_ZENRILIO_UI_INTERACTIONS.myUiInteractions; } }
    static S_ZENRILIO_MEASURE_MANAGER Measure { get { return S_ZENRILIO_MEASURE_MANAGER.measureManager; } }
    static S_ZENRILIO_MENU_PC MenuPc { get { return Engine.Find<S_ZENRILIO_MENU_PC>("S_ZENRILIO_MENU_PC"); } }
    static GameObject Right { get { return GameObject.Find("RightController"); } }
    /// <summary>
    /// GameObject.Find skips inactive objects, so the left controller, which may be off, is found
    /// among all loaded objects instead.
    /// </summary>
    static GameObject Left { get { return Resources.FindObjectsOfTypeAll<GameObject>().First(g => g.name == "LeftController"); } }
    /// <summary>
    /// Also finds inactive components, such as menus and toggles on a hidden tablet.
    /// </summary>
    static T Named<T>(string name) where T : Component { return Resources.FindObjectsOfTypeAll<T>().First(c => c.name == name); }
    /// <summary>
    /// onClick.Invoke runs the listeners even when the button is not interactable.
    /// </summary>
    static void Click(string button) { Named<Button>(button).onClick.Invoke(); }
    /// <summary>
    /// Includes inactive children, so a controller whose tooltips are hidden still yields its first
    /// tooltip set.
    /// </summary>
    static string Tooltip(GameObject controller) { return controller.GetComponentsInChildren<VRTK_ControllerTooltips>(true)[0].triggerText; }

    /// <summary>The viewer with these hands' controllers on, once the status check and the PC menu have seen them.</summary>
    static void Viewer(params string[] hands)
    {
        Engine.Fresh("viewer");
        foreach (var hand in hands) User.TurnOn(hand);
        PlayerLoop.Advance(3f);
    }

    [Fact]
    public void Two_points_through_the_pointer_make_a_line_with_its_distance_and_a_second_measure_keeps_the_first()
    {
        Viewer("LeftHand", "RightHand");
        var straight = Right.GetComponent<VRTK_StraightPointerRenderer>();
        // Outside measuring, the straight pointer reaches 0.3; measuring raises its reach to 100,
        // and it drops back to 0.3 once the line is done.
        Assert.Equal(0.3f, straight.maximumLength);

        Click("StartMeasureButton");
        Assert.Equal(100f, straight.maximumLength);
        Assert.Equal("Choisissez le premier point", Ui.infoMeasure.text);
        Assert.False(Ui.startMeasureButton.activeSelf);
        // The text after the name is the hit point: the two hits at x 0 and 1.25 are 1.25 apart,
        // and their midpoint (0.625, 1, 1.5) holds the centre point.
        User.PointAt("MaterialSample 0,1,1.5");
        Assert.Equal("Choisissez le second point", Ui.infoMeasure.text);
        User.PointAt("MaterialSample 1.25,1,1.5");

        var line = Measure.measureContainer.GetComponentInChildren<LineRenderer>();
        Assert.Equal(new Vector3(0f, 1f, 1.5f), line.GetPosition(0));
        Assert.Equal(new Vector3(1.25f, 1f, 1.5f), line.GetPosition(1));
        // Both labels show the same distance.
        Assert.Equal(new[] { "1.25", "1.25" }, Measure.measureContainer.GetComponentsInChildren<TextMesh>().Select(t => t.text));
        Assert.Equal(new Vector3(0.625f, 1f, 1.5f), Measure.measureContainer.transform.Find("centerPoint").position);
        Assert.Equal("", Ui.infoMeasure.text);
        Assert.False(Measure.CanCreateLine);
        Assert.True(Ui.startMeasureButton.activeSelf);
        Assert.Equal(0.3f, straight.maximumLength);

        // A second measure: the first one stays.
        Click("StartMeasureButton");
        User.PointAt("MaterialSample 0,0,0");
        User.PointAt("MaterialSample 0,0,2.5");
        // The first measure's line stays: two lines and two pins per measure give 4 pins, and the
        // newest label reads 2.5 for the hits at z 0 and 2.5.
        Assert.Equal(2, Measure.measureContainer.GetComponentsInChildren<LineRenderer>().Length);
        Assert.Equal(4, Measure.measureContainer.transform.Cast<Transform>().Count(t => t.name == "MeasurePin(Clone)"));
        Assert.Equal("2.5", Measure.measureContainer.GetComponentsInChildren<TextMesh>().Last().text);

        Click("DeleteMeasureButton");
        // The step lets the deferred Destroy finish. Only one container exists afterwards, and it
        // is empty.
        PlayerLoop.Step(0.02f);
        var containers = Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.name == "measureContainer").ToArray();
        Assert.Single(containers);
        Assert.Equal(0, containers[0].transform.childCount);
    }

    [Fact]
    public void A_measure_left_after_its_first_point_is_dropped_and_the_next_hit_goes_to_the_pipette()
    {
        Viewer("LeftHand", "RightHand");
        Click("StartMeasureButton");
        User.PointAt("MaterialSample 0,1,1.5");
        // Leaving for the materials menu after only the first point drops the half-made measure
        // and resets the prompt and start button.
        Click("ButtonMaterials");
        PlayerLoop.Step(0.02f);
        Assert.False(Measure.CanCreateLine);
        Assert.Equal(("", true), (Ui.infoMeasure.text, Ui.startMeasureButton.activeSelf));
        Assert.Equal(0, Measure.measureContainer.transform.childCount);

        Click("BigPipetteButton");
        // With the pipette on, this hit picks the sample's material and adds no measure pin.
        User.PointAt("MaterialSample");
        Assert.Equal("Blanc", Ui.matObjSelected.sharedMaterial.name);
        Assert.Equal(0, Measure.measureContainer.transform.childCount);

        // The next measure starts from its own first point.
        Click("StartMeasureButton");
        User.PointAt("MaterialSample 0,0,0");
        User.PointAt("MaterialSample 0,0,2");
        var line = Measure.measureContainer.GetComponentInChildren<LineRenderer>();
        // The line starts at the new first point, not at the dropped (0, 1, 1.5).
        Assert.Equal(Vector3.zero, line.GetPosition(0));
        Assert.Equal("2", Measure.measureContainer.GetComponentInChildren<TextMesh>().text);
    }

    [Fact]
    public void Both_controllers_give_the_expert_mode_with_its_tooltips_and_menus_and_the_PC_menu_lists_the_other_scenes()
    {
        Viewer("LeftHand", "RightHand");
        Assert.True(MenuPc.expertMode);
        var pointer = Right.GetComponent<VRTK_Pointer>();
        Assert.Same(Right.GetComponent<VRTK_StraightPointerRenderer>(), pointer.pointerRenderer);
        // With both hands, the right hand gets the straight pointer, always active, with teleport
        // off, and both pointer listeners are enabled.
        Assert.True(pointer.IsPointerActive());
        Assert.False(pointer.enableTeleport);
        Assert.True(Right.GetComponent<S_ZENRILIO_CONTROLLER_POINTER_EVENTS_LISTENER>().enabled);
        Assert.True(Right.GetComponent<S_ZENRILIO_CONTROLLER_UI_POINTER_EVENTS_LISTENER>().enabled);
        // Unity objects convert to bool, so this asserts the teleport ring does not exist.
        Assert.False(GameObject.Find("TeleportRing"));
        Assert.Equal("Téléportation", Tooltip(Left));
        Assert.Equal("Interagir", Tooltip(Right));
        // The expert tooltip box is 185 wide, against 100 in beginner mode.
        Assert.Equal(new Vector2(185, 30), MenuPc.objectTooltipRight.containerSize);
        // Menu 2 is the one open by default, and its principal button is white.
        Assert.Equal(new[] { false, false, true, false, false, false }, Ui.menus.Select(m => m.activeSelf));
        Assert.Equal(Color.white, Ui.buttonsPrincipal[2].GetComponent<Image>().color);

        Click("ButtonMeasure");
        Assert.True(Ui.menus[5].activeSelf);
        Assert.False(Ui.menus[2].activeSelf);

        Assert.Equal("Visite du projet : Instant-VR", Named<Text>("LoadedProjectName").text);
        // The hidden menu lists one button per other scene, named after the scene with underscores
        // shown as spaces; invoking it makes that scene active after a step.
        Click("HiddenMenuButton");
        var scene = GameObject.Find("quit_scene");
        Assert.Equal("quit scene", scene.GetComponentInChildren<Text>().text);
        scene.GetComponent<Button>().onClick.Invoke();
        PlayerLoop.Step(0.02f);
        Assert.Equal("quit_scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void One_controller_gives_the_beginner_mode_a_second_one_the_expert_mode_and_losing_it_the_beginner_mode_again()
    {
        Viewer("RightHand");
        Assert.False(MenuPc.expertMode);
        var pointer = Right.GetComponent<VRTK_Pointer>();
        // With one hand only, the right hand gets the bezier pointer on trigger click, and
        // grabbing and the pointer listener are off.
        Assert.Same(Right.GetComponent<VRTK_BezierPointerRenderer>(), pointer.pointerRenderer);
        Assert.Equal(VRTK_ControllerEvents.ButtonAlias.TriggerClick, pointer.activationButton);
        Assert.False(Right.GetComponent<S_ZENRILIO_CONTROLLER_POINTER_EVENTS_LISTENER>().enabled);
        Assert.False(Right.GetComponent<VRTK_InteractGrab>().enabled);
        Assert.True(GameObject.Find("TeleportRing"));
        Assert.Equal("Téléportation", Tooltip(Right));
        Assert.Equal(new Vector2(100, 30), MenuPc.objectTooltipRight.containerSize);

        // The right trigger now teleports the play area.
        Right.GetComponent<VRTK_ControllerEvents>().OnTriggerClicked(new ControllerInteractionEventArgs());
        Assert.True(pointer.IsPointerActive());
        // After the trigger activates the pointer, the hit point (2, 0, 3) becomes the camera
        // rig's position.
        User.PointAt("MaterialSample 2,0,3");
        Assert.Equal(new Vector3(2f, 0f, 3f), GameObject.Find("CameraRig").transform.position);

        User.TurnOn("LeftHand");
        PlayerLoop.Advance(3f);
        Assert.True(MenuPc.expertMode);
        // The new left hand switches to expert mode, and the right pointer to the straight
        // renderer, once the checks have run.
        Assert.Same(Right.GetComponent<VRTK_StraightPointerRenderer>(), pointer.pointerRenderer);
        Assert.Equal("Téléportation", Tooltip(Left));
        Assert.True(Left.transform.Find("ControllerTooltips").gameObject.activeSelf);

        // Without the left hand its UI (tooltips, tablet) is hidden; its other parts stay.
        User.TurnOff("LeftHand");
        PlayerLoop.Advance(3f);
        Assert.False(MenuPc.expertMode);
        // Losing the left hand hides its tooltips but keeps its parent zone active.
        Assert.False(Left.transform.Find("ControllerTooltips").gameObject.activeSelf);
        Assert.True(Left.transform.Find("ParentZone").gameObject.activeSelf);
    }

    [Fact]
    public void The_mode_buttons_set_the_chosen_mode_and_a_left_hand_seen_first_by_the_change_check_gets_the_expert_mode()
    {
        Viewer("RightHand");
        var pointer = Right.GetComponent<VRTK_Pointer>();
        // The mode buttons switch the pointer renderer immediately, without a frame step.
        MenuPc.ModeExpert();
        Assert.True(MenuPc.expertMode);
        Assert.Same(Right.GetComponent<VRTK_StraightPointerRenderer>(), pointer.pointerRenderer);
        MenuPc.ModeDebutant();
        Assert.False(MenuPc.expertMode);
        Assert.Same(Right.GetComponent<VRTK_BezierPointerRenderer>(), pointer.pointerRenderer);

        // The left hand comes on and the change check sees it before the player search has found its tooltips.
        User.TurnOn("LeftHand");
        // Setting the detected flag and calling the change check before any frame makes the check
        // see the hand before the player search does.
        MenuPc.S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected = true;
        MenuPc.checkChangeInController();
        PlayerLoop.Advance(3f);
        Assert.True(MenuPc.expertMode);
        Assert.Equal("Téléportation", Tooltip(Left));
    }

    [Fact]
    public void The_pipette_takes_the_material_of_a_plain_object_and_not_of_a_grabbable_one()
    {
        Viewer("LeftHand", "RightHand");
        // The project type is a static that outlives the test, so it is cleared here and again at
        // the end.
        S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE = "";
        var chair = GameObject.CreatePrimitive(PrimitiveType.Cube);
        chair.name = "Chair";
        chair.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
        Click("BigPipetteButton");
        Assert.True(Ui.pipetteActivated);
        // While the pipette is on, the right hand's touch is disabled.
        Assert.False(Right.GetComponent<VRTK_InteractTouch>().enabled);
        Assert.Equal("Sélectionnez un objet", Ui.infosPipette.GetComponent<Text>().text);

        User.PointAt("Chair");
        Assert.True(Ui.pipetteActivated);
        // A grabbable object is refused: the selection stays NullSelection and the pipette stays
        // on.
        Assert.Equal("NullSelection", Ui.matObjSelected.sharedMaterial.name);

        User.PointAt("MaterialSample");
        var sample = GameObject.Find("MaterialSample");
        // A plain object gives its own material and becomes the object to change. An outline copy
        // is added under it, and the pipette turns off.
        Assert.Same(sample.GetComponent<Renderer>().sharedMaterial, Ui.matObjSelected.sharedMaterial);
        Assert.Same(sample, Ui.browseAssetBundle.goToChangeMaterial);
        Assert.Equal("Outline", sample.transform.Find("MaterialSample_HighlightModel").GetComponent<Renderer>().sharedMaterial.name);
        Assert.False(Ui.pipetteActivated);
        Assert.True(Ui.LeftMatMenu.activeSelf);
        Assert.True(Right.GetComponent<VRTK_InteractTouch>().enabled);
        // Touch comes back on and the pointer returns to 0.3.
        Assert.Equal(0.3f, Right.GetComponent<VRTK_StraightPointerRenderer>().maximumLength);

        // A 2020 Design project's objects get no outline copy.
        Click("ResetSelectionButton");
        PlayerLoop.Step(0.02f);
        // With this project type the object is still selected, but no outline copy is made.
        S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE = "2020DesignDAE";
        Click("BigPipetteButton");
        User.PointAt("MaterialSample");
        Assert.Same(sample, Ui.browseAssetBundle.goToChangeMaterial);
        Assert.Null(sample.transform.Find("MaterialSample_HighlightModel"));
        S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE = "";
    }

    [Fact]
    public void An_object_pointed_at_while_moving_follows_the_right_controller_until_it_is_dropped()
    {
        Viewer("LeftHand", "RightHand");
        var sample = GameObject.Find("MaterialSample");
        Ui.canClick = false;
        Click("MoveObjectButton");
        // With canClick off, pointing does nothing and the sample keeps no parent.
        User.PointAt("MaterialSample");
        Assert.Null(sample.transform.parent);

        Ui.canClick = true;
        User.PointAt("MaterialSample");
        Assert.Same(Right.transform, sample.transform.parent);
        Right.transform.position += new Vector3(1f, 0f, 0f);
        // Parented to the right controller, the sample moves with it: a 1 m move in x takes it
        // from (0, 1, 1.5) to (1, 1, 1.5).
        Assert.Equal(new Vector3(1f, 1f, 1.5f), sample.transform.position);
        Assert.Single(sample.GetComponentsInChildren<Transform>().Where(t => t.name.EndsWith("_HighlightModel")));

        Click("DropObjectButton");
        // Dropping unparents it at once; the step lets the outline copy's Destroy finish.
        PlayerLoop.Step(0.02f);
        Assert.Null(sample.transform.parent);
        Assert.False(Ui.moveObject);
        Assert.Null(sample.transform.Find("MaterialSample_HighlightModel"));
    }

    [Fact]
    public void The_tablet_shows_only_with_both_controllers_and_goes_to_the_left_handed_side()
    {
        Viewer("RightHand");
        var tablet = Left.transform.Find("Tablet").gameObject;
        var show = Named<Toggle>("ShowTablet");
        // With one hand the toggle refuses to turn on and explains why in the popup.
        show.isOn = true;
        Assert.False(show.isOn);
        Assert.Equal("Veuillez allumer les deux manettes avant d'activer la tablette", GameObject.Find("S_ZENRILIO_POPUP_MESSAGE").GetComponentInChildren<Text>().text);

        User.TurnOn("LeftHand");
        PlayerLoop.Advance(3f);
        show.isOn = true;
        // With both hands on, the tablet shows 0.6 s after the toggle.
        PlayerLoop.Advance(0.6f);
        Assert.True(tablet.activeSelf);
        Assert.True(Named<Toggle>("LeftHanded").interactable);
        Named<Toggle>("LeftHanded").isOn = true;
        // Left-handed places the tablet at x -0.44 and moves the right tooltip to x 0.15.
        Assert.Equal(new Vector3(-0.44f, 0f, 0f), tablet.transform.localPosition);
        Assert.Equal(0.15f, MenuPc.objectTooltipRight.transform.localPosition.x);

        User.TurnOff("RightHand");
        // Losing a hand switches the tablet toggle off and hides the tablet within 2.6 s.
        PlayerLoop.Advance(2.6f);
        Assert.False(show.isOn);
        Assert.False(tablet.activeSelf);
    }

    [Fact]
    public void The_mode_buttons_switch_the_left_teleport_pointer_whose_showing_lends_the_navmesh_to_the_teleporter()
    {
        Viewer("LeftHand", "RightHand");
        var mode = Named<S_ZENRILIO_ControlerMode>("MenuMode");
        Named<Toggle>("ShowTablet").isOn = true;
        // The mode menu is on the tablet, which must be shown first.
        Click("ButtonMode");
        PlayerLoop.Step(0.02f);
        Assert.Equal("Mode Téléportation", mode.textMode.text);
        var teleport = GameObject.Find("CameraRig").GetComponent<VRTK_HeightAdjustTeleport>();
        var events = Left.GetComponent<VRTK_ControllerEvents>();
        events.OnTriggerClicked(new ControllerInteractionEventArgs());
        PlayerLoop.Advance(0.7f);
        // While the left trigger is held, the teleporter gets the scene's navmesh data after 0.7
        // s; 1.2 s after release it has none.
        Assert.Same(GameObject.Find("NavMeshData").GetComponent<VRTK_NavMeshData>(), teleport.navMeshData);
        events.OnTriggerUnclicked(new ControllerInteractionEventArgs());
        PlayerLoop.Advance(1.2f);
        Assert.Null(teleport.navMeshData);

        Click("ButtonAPN");
        PlayerLoop.Step(0.02f);
        // Photo mode turns the left pointer off, shows the camera screen and greys out its own
        // button; the right arrow moves on to neutral mode.
        Assert.False(Left.GetComponent<VRTK_Pointer>().enabled);
        Assert.True(Named<Transform>("EcranAppareilPhoto").gameObject.activeSelf);
        Assert.False(Named<Button>("ButtonAPN").interactable);
        Assert.Equal("Mode Photo", mode.textMode.text);
        Click("ArrowRight");
        PlayerLoop.Step(0.02f);
        Assert.Equal("Mode Neutre", mode.textMode.text);
    }

    [Fact]
    public void Touch_and_use_of_a_sample_cycle_its_materials_the_cursor_colours_the_pointer_and_zones_carry_grabbable_objects()
    {
        Viewer("LeftHand", "RightHand");
        var sample = GameObject.Find("MaterialSample");
        var highlighter = Right.GetComponent<VRTK_ControllerHighlighter>();
        User.Touch("MaterialSample");
        Assert.Equal(Color.cyan, highlighter.highlightTrigger);
        // Each trigger press and release moves the touched sample to the next material, in this
        // order.
        foreach (var expected in new[] { "Chêne", "Noyer", "Blanc" })
        {
            User.Raise("RightController TriggerPressed");
            User.Raise("RightController TriggerReleased");
            Assert.StartsWith(expected, sample.GetComponent<Renderer>().sharedMaterial.name);
        }
        Assert.True(Right.GetComponent<S_ZENRILIO_CONTROLLER_EVENTS>().ControllerToolTips.gameObject.activeSelf);

        // The pointer's cursor brought on an interactable (the sideboard, on its rigidbody) shows the valid colour, and the
        // invalid one again once it leaves.
        var straight = Right.GetComponent<VRTK_StraightPointerRenderer>();
        var hand = Right.transform.position;
        // Moving the hand onto the sideboard lets the pointer hit it. The colour asserted here is
        // the field the code sets, invalidCollisionColor.
        Right.transform.position = GameObject.Find("Buffet").transform.position;
        PlayerLoop.Step(0.02f);
        Assert.Equal(Color.green, straight.invalidCollisionColor);
        Right.transform.position = hand;
        PlayerLoop.Step(0.02f);
        Assert.Equal(Color.red, straight.invalidCollisionColor);

        // A grabbable object brought into the left hand's zones is parented there where it is and constrained there, kept
        // when back within two seconds of leaving, and let go once it stays out; the sideboard passing through stays put.
        Left.transform.position = new Vector3(2f, 1f, 0f);
        var box = GameObject.CreatePrimitive(PrimitiveType.Cube);
        box.AddComponent<Rigidbody>();
        box.AddComponent<VRTK_FixedJointGrabAttach>();
        box.AddComponent<VRTK_InteractableObject>().isGrabbable = true;
        box.transform.position = new Vector3(2.25f, 1f, 0f);
        PlayerLoop.Step(0.02f);
        var zone = Named<S_ZENRILIO_PARENT_ZONE>("ParentZone");
        Assert.Same(zone.transform, box.transform.parent);
        // Parenting keeps the box's world position.
        Assert.Equal(new Vector3(2.25f, 1f, 0f), box.transform.position);
        var constrain = Named<S_ZENRILIO_PARENT_CONSTRAIN_ZONE>("ParentConstrainZone");
        var constraint = box.GetComponent<ParentConstraint>();
        Assert.True(constraint.constraintActive);
        Assert.Same(constrain.transform, constraint.GetSource(0).sourceTransform);
        Assert.Equal(1f, constraint.GetSource(0).weight);
        var outside = Left.transform.position + new Vector3(3f, 0f, 0f);
        // 3 m away the box is outside the zones, and the constraint turns off at once.
        box.transform.position = outside;
        PlayerLoop.Step(0.02f);
        Assert.False(constraint.constraintActive);
        box.transform.position = Left.transform.position;
        // Back in the zone within the 2 s allowance, it is still parented to the zone after 2.1 s.
        PlayerLoop.Advance(2.1f);
        Assert.Same(zone.transform, box.transform.parent);
        var sideboard = GameObject.Find("Buffet").transform;
        var showroom = sideboard.parent;
        sideboard.position = Left.transform.position;
        PlayerLoop.Step(0.02f);
        // Both leave together. After 2.1 s out, the box goes to ObjectsContainer, and the
        // sideboard, which was never parented to the zone, keeps its showroom parent.
        box.transform.position = sideboard.position = outside;
        PlayerLoop.Advance(2.1f);
        Assert.Same(GameObject.Find("ObjectsContainer").transform, box.transform.parent);
        Assert.Same(showroom, sideboard.parent);
    }
}
