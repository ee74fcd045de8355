/*
 * Manages the in-headset setup of two hand controllers and a hidden PC menu that lists the other
 * build scenes as buttons. Once the status component reports each controller, FindVRPlayer looks
 * it up by name and applies a mode through AttributeModeToVRPlayer. Expert mode (both controllers)
 * turns the right controller into a straight UI pointer. Beginner mode (one controller, or the
 * ModeDebutant button) makes it a bezier teleport pointer. A 0.5 s poll in checkChangeInController
 * reapplies the mode whenever a controller's detection flag changes. The sceneLoaded subscription
 * runs the lookup, rebuilds the scene buttons and relabels the project name after each load.
 */
using UnityEngine;
using UnityEngine.UI;
using VRTK;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using I2.Loc;

/// <summary>
/// Script that controls the actions of the VR menu and the Automatic Controller Detection
/// </summary>
public class S_ZENRILIO_MENU_PC : MonoBehaviour {

    /// <summary>
    /// Controller objects are filled in by name lookup in FindVRPlayer and checkChangeInController.
    /// A null value simply skips that side in AttributeModeToVRPlayer.
    /// </summary>
    [HideInInspector]
    //VR Player
    public GameObject leftController;
    [HideInInspector]
    public GameObject rightController;
    /// <summary>
    /// Taken from fixed child indices of each controller: index 0 on the right one and index 1 on
    /// the left one. Each tooltip holder's own child 0 supplies the matching VRTK_ObjectTooltip
    /// below.
    /// </summary>
    [HideInInspector]
    public GameObject controllerToolTipsLeft;
    [HideInInspector]
    public GameObject controllerToolTipsRight;
    [HideInInspector]
    public VRTK_ObjectTooltip objectTooltipLeft;
    [HideInInspector]
    public VRTK_ObjectTooltip objectTooltipRight;


    //Hidden Menu (PC)
    [HideInInspector]
    public GameObject hiddenMenu;
    /// <summary>
    /// Parent of the generated scene buttons. InstantiateButtonScene destroys all of its children
    /// before adding new ones, so nothing else should be placed under it.
    /// </summary>
    public GameObject scrollViewContentScenes;
    public Text loadedProjectNameUI;


    /// <summary>
    /// expertMode is recomputed from the detection flags on automatic calls, but is taken as set by
    /// ModeDebutant and ModeExpert. playerFound is only reset here and never set elsewhere in this
    /// class.
    /// </summary>
    [HideInInspector]
    public bool expertMode = false, playerFound;


    private static S_ZENRILIO_MENU_PC instance;
    public S_ZENRILIO_GET_VIVE_STATUS S_ZENRILIO_GET_VIVE_STATUS;

    private void Awake()
    {
    }

    /// <summary>
    /// Subscribing in OnEnable and removing in OnDisable keeps the handler registered only while
    /// this component is active. A disabled or destroyed menu is then never called back on a scene
    /// load.
    /// </summary>
    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneFinishedLoading;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneFinishedLoading;
    }
    // Use this for initialization
    void Start()
    {
        // Underscores in the scene name are shown as spaces, so a scene named Salle_A is displayed
        // as "Salle A".
        loadedProjectNameUI.text = "Visite du projet : " + SceneManager.GetActiveScene().name.Replace("_", " ");
        hiddenMenu.SetActive(false);
        expertMode = false;
        playerFound = false;

        // Counting the 1 s delay inside startFunction, the first FindVRPlayer poll runs 1.5 s
        // after Start and then every 0.5 s until both controllers have been handled.
        Invoke("startFunction", 0.5f);
    }

    public void startFunction()
    {
        // The repeat keeps going until FindVRPlayer cancels it, which only happens after both
        // sides are marked applied.
        InvokeRepeating("FindVRPlayer", 1f, 0.5f);
    }

    /// <summary>
    /// Polled every 0.5 s once the right controller has been set up. It compares the current
    /// detection flags with the values seen on the previous poll and reapplies the mode on any
    /// difference.
    /// </summary>
    public void checkChangeInController()
    {
        // Re-finds a controller by name if the reference is null, for example after the object has
        // been destroyed. The tooltip references are not refreshed here.
        if (leftController == null)
        {
            leftController = GameObject.Find("LeftController");
        }

        if (rightController == null)
        {
            rightController = GameObject.Find("RightController");
        }

        // If both flags change in the same poll, AttributeModeToVRPlayer runs twice. Both runs
        // read the same flags, so they end in the same mode.
        if (leftControllerModeFoundLastTime != S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected)
        {
            AttributeModeToVRPlayer();
            Debug.Log("Change in Left Controller status");
        }

        if (rightControllerModeFoundLastTime != S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected)
        {
            AttributeModeToVRPlayer();
            Debug.Log("Change in Right Controller status");
        }

        // Stored only after the comparisons, so each change is seen exactly once. Example: left
        // goes false→true, one poll reapplies the mode, and the next poll sees no difference.
        leftControllerModeFoundLastTime = S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected;
        rightControllerModeFoundLastTime = S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected;
    }

    /// <summary>
    /// Calls FindVRPlayer once directly instead of relying on the repeating poll. The applied flags
    /// are not cleared here, so a side already marked applied is skipped.
    /// </summary>
    void OnSceneFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // Find player and controllers for specific scene after the scene has been loaded
        FindVRPlayer();
        // The button list is rebuilt here so the newly active scene drops out of it and the
        // previous one reappears.
        InstantiateButtonScene();
        loadedProjectNameUI.text = "Visite du projet : " + scene.name.Replace("_", " ");
    }

    /// <summary>
    /// The ModeApplied flags latch once each side has been set up, which makes FindVRPlayer handle
    /// each side only once. The FoundLastTime flags hold the detection state from the previous
    /// checkChangeInController poll.
    /// </summary>
    public bool rightControllerModeApplied;
    public bool leftControllerModeApplied;
    public bool leftControllerModeFoundLastTime;
    public bool rightControllerModeFoundLastTime;

    /// <summary>
    /// Each side is handled at most once, on the first poll where it is detected and not yet
    /// applied. If only one controller is ever detected, the poll keeps running for the other one.
    /// </summary>
    void FindVRPlayer()
    {
        if (S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected == true && rightControllerModeApplied == false)
        {
            rightController = GameObject.Find("RightController");
            if (rightController != null)
            {
                // The right controller needs at least one child, because GetChild throws when the
                // index is out of range.
                controllerToolTipsRight = rightController.transform.GetChild(0).gameObject;

                if (controllerToolTipsRight != null)
                {
                    objectTooltipRight = controllerToolTipsRight.transform.GetChild(0).GetComponent<VRTK_ObjectTooltip>();
                }
            }

            // Runs even if the name lookup returned null. AttributeModeToVRPlayer null-checks the
            // controllers, so the mode still updates expertMode.
            AttributeModeToVRPlayer();
            rightControllerModeApplied = true;
            // The change poll is started only from the right-controller branch, so it never runs
            // in a session where only the left controller is ever detected.
            InvokeRepeating("checkChangeInController", 0.5f, 0.5f);
        }

        if (S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected == true && leftControllerModeApplied == false)
        {
            leftController = GameObject.Find("LeftController");
            if (leftController != null)
            {
                // The left controller needs at least two children, since its tooltips are at index
                // 1.
                controllerToolTipsLeft = leftController.transform.GetChild(1).gameObject;

                if (controllerToolTipsLeft != null)
                {
                    objectTooltipLeft = controllerToolTipsLeft.transform.GetChild(0).GetComponent<VRTK_ObjectTooltip>();
                }
            }
            AttributeModeToVRPlayer();
            leftControllerModeApplied = true;
        }

        // Stops the poll only once both sides have latched.
        if (leftControllerModeApplied == true && rightControllerModeApplied == true)
        {
            CancelInvoke("FindVRPlayer");
        }
    }



    /// <summary>
    /// With the default argument, expertMode is derived from detection, and only two detected
    /// controllers give expert mode. Passing false keeps the value already set by ModeDebutant or
    /// ModeExpert. The chosen mode is then applied to the left controller's children and to the
    /// right controller's components.
    /// </summary>
    void AttributeModeToVRPlayer(bool fromDetectedControllers = true)
    {
        if (fromDetectedControllers)
        {
            // Example: left detected and right not → beginner mode. Both detected → expert mode.
            if (S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected == true && S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected == true)
            {
                Debug.Log("Both controllers detected, activating expert mode");
                expertMode = true;
            }
            else
            {
                Debug.Log("Only one controller detected, activating beginner mode");
                expertMode = false;
            }
        }





        // The left branch also requires its tooltips. The right branch only checks
        // rightController, so controllerToolTipsRight and objectTooltipRight must already be set
        // by FindVRPlayer.
        if (expertMode == true)
        {
            Debug.Log("Activating expert mode");

            if (leftController != null && controllerToolTipsLeft != null)
            {
                // Displaying controller tooltips
                foreach (Transform child in leftController.transform)
                {
                    // Activates every child, including any hidden by beginner mode's UI-layer
                    // filter.
                    child.gameObject.SetActive(true);
                }

                // Only these four languages change the label. Any other current language leaves
                // the previous trigger text in place.
                if (LocalizationManager.CurrentLanguage == "English") controllerToolTipsLeft.GetComponent<VRTK_ControllerTooltips>().triggerText = "Teleport";
                if (LocalizationManager.CurrentLanguage == "French") controllerToolTipsLeft.GetComponent<VRTK_ControllerTooltips>().triggerText = "Téléportation";
                if (LocalizationManager.CurrentLanguage == "German") controllerToolTipsLeft.GetComponent<VRTK_ControllerTooltips>().triggerText = "Teleportation";
                if (LocalizationManager.CurrentLanguage == "Spanish") controllerToolTipsLeft.GetComponent<VRTK_ControllerTooltips>().triggerText = "Teletransporte";


                // Left label box is 130×30 and tilted 50°. The right one below uses the same
                // placement with a wider 185-unit box.
                objectTooltipLeft.containerSize = new Vector2(130, 30);
                objectTooltipLeft.transform.localPosition = new Vector3(-0.15f, -0.017f, -0.0608f);
                objectTooltipLeft.transform.localEulerAngles = new Vector3(50, 0, 0);

                // Turning the object off and on after the new values are set makes its components
                // go through disable and enable with those values.
                controllerToolTipsLeft.SetActive(false);
                controllerToolTipsLeft.SetActive(true);
            }



            if (rightController != null)
            {
                // In expert mode the right controller draws a straight ray, and the teleport ring
                // and its interaction script are switched off.
                rightController.GetComponent<VRTK.VRTK_StraightPointerRenderer>().enabled = true;
                rightController.GetComponent<VRTK.VRTK_BezierPointerRenderer>().enabled = false;
                rightController.GetComponent<S_ZENRILIO_TELEPORT_RING_INTERACTION>().teleportRing.SetActive(false);
                rightController.GetComponent<S_ZENRILIO_TELEPORT_RING_INTERACTION>().enabled = false;


                if (LocalizationManager.CurrentLanguage == "English") controllerToolTipsRight.GetComponent<VRTK_ControllerTooltips>().triggerText = "Interact";
                if (LocalizationManager.CurrentLanguage == "French") controllerToolTipsRight.GetComponent<VRTK_ControllerTooltips>().triggerText = "Interagir";
                if (LocalizationManager.CurrentLanguage == "German") controllerToolTipsRight.GetComponent<VRTK_ControllerTooltips>().triggerText = "Interagieren";
                if (LocalizationManager.CurrentLanguage == "Spanish") controllerToolTipsRight.GetComponent<VRTK_ControllerTooltips>().triggerText = "Interactuar";


                objectTooltipRight.containerSize = new Vector2(185, 30);
                objectTooltipRight.transform.localPosition = new Vector3(-0.15f, -0.017f, -0.0608f);
                objectTooltipRight.transform.localEulerAngles = new Vector3(50, 0, 0);


                // Enable specific right-hand controller scipts
                rightController.GetComponent<S_ZENRILIO_CONTROLLER_POINTER_EVENTS_LISTENER>().enabled = true;
                rightController.GetComponent<S_ZENRILIO_CONTROLLER_UI_POINTER_EVENTS_LISTENER>().enabled = true;
                rightController.GetComponent<VRTK.VRTK_InteractTouch>().enabled = true;
                rightController.GetComponent<VRTK.VRTK_InteractGrab>().enabled = true;
                rightController.GetComponent<VRTK.VRTK_UIPointer>().enabled = true;
                rightController.GetComponent<S_ZENRILIO_CONTROLLER_EVENTS>().enabled = true;
                rightController.GetComponent<VRTK.VRTK_ControllerHighlighter>().enabled = true;

                rightController.GetComponent<VRTK.VRTK_InteractUse>().enabled = true;
                rightController.GetComponent<VRTK.VRTK_ObjectAutoGrab>().enabled = false;

                rightController.GetComponent<S_ZENRILIO_UPDATE_REFLECTION_PROBE>().enabled = false;

                // The pointer targets the UI policy list with no activation button and
                // activateOnEnable set. Toggle(true) then turns the ray on without a button press,
                // and teleport is off.
                rightController.GetComponent<VRTK_Pointer>().targetListPolicy = S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.uiPolicyList;
                rightController.GetComponent<VRTK_Pointer>().activationButton = VRTK_ControllerEvents.ButtonAlias.Undefined;

                rightController.GetComponent<VRTK_Pointer>().pointerRenderer = rightController.GetComponent<VRTK_StraightPointerRenderer>();
                rightController.GetComponent<VRTK_Pointer>().activateOnEnable = true;

                rightController.GetComponent<VRTK_Pointer>().enableTeleport = false;
                rightController.GetComponent<VRTK_Pointer>().Toggle(true);

                // Opens menu index 2 and selects principal button index 2, so both arrays on the
                // UI interactions instance need at least three entries.
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.ShowMenu(S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.menus[2]);
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.SelectThePrincipalButton(S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.buttonsPrincipal[2]);
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.ActivateUIPointer();

                // Do not display controller tooltips
                controllerToolTipsRight.SetActive(false);
            }

        }


        else if (expertMode == false)
        {
            // Beginner mode turns the right controller into a trigger-activated bezier teleport
            // pointer and switches off the interaction scripts.
            Debug.Log("Activating beginner mode");

            if (leftController != null)
            {
                foreach (Transform child in leftController.transform)
                {
                    // Only children on the UI layer are hidden, so any other children of the left
                    // controller stay as they are.
                    if (child.gameObject.layer == LayerMask.NameToLayer("UI")) child.gameObject.SetActive(false);
                }
            }

            if (rightController != null)
            {
                // Any object held through the controller events component is destroyed and the
                // reference cleared before those scripts are disabled.
                if (rightController.GetComponent<S_ZENRILIO_CONTROLLER_EVENTS>().ObjectAttached)
                {
                    Destroy(rightController.GetComponent<S_ZENRILIO_CONTROLLER_EVENTS>().ObjectAttached);
                    rightController.GetComponent<S_ZENRILIO_CONTROLLER_EVENTS>().ObjectAttached = null;
                }

                // The pointer stays disabled while its policy list, button and renderer are
                // swapped. It is enabled again only after the renderer components are switched.
                rightController.GetComponent<VRTK.VRTK_Pointer>().enabled = false;
                // Requires an object named TeleporterPolicyList with a VRTK_PolicyList in the
                // scene. Otherwise the lookup result is null and GetComponent throws.
                rightController.GetComponent<VRTK_Pointer>().targetListPolicy = GameObject.Find("TeleporterPolicyList").GetComponent<VRTK_PolicyList>();
                rightController.GetComponent<VRTK_Pointer>().activationButton = VRTK_ControllerEvents.ButtonAlias.TriggerClick;
                rightController.GetComponent<VRTK_Pointer>().activateOnEnable = false;
                rightController.GetComponent<VRTK_Pointer>().enableTeleport = true;
                rightController.GetComponent<VRTK_Pointer>().pointerRenderer = rightController.GetComponent<VRTK_BezierPointerRenderer>();

                // The reflection probe updater is enabled only in beginner mode. Expert mode
                // disables it.
                rightController.GetComponent<S_ZENRILIO_UPDATE_REFLECTION_PROBE>().enabled = true;

                // Disable specific controller scipts
                rightController.GetComponent<S_ZENRILIO_CONTROLLER_POINTER_EVENTS_LISTENER>().enabled = false;
                rightController.GetComponent<S_ZENRILIO_CONTROLLER_UI_POINTER_EVENTS_LISTENER>().enabled = false;
                rightController.GetComponent<VRTK.VRTK_InteractTouch>().enabled = false;
                rightController.GetComponent<VRTK.VRTK_InteractGrab>().enabled = false;
                rightController.GetComponent<VRTK.VRTK_UIPointer>().enabled = false;
                rightController.GetComponent<S_ZENRILIO_CONTROLLER_EVENTS>().enabled = false;
                rightController.GetComponent<VRTK.VRTK_ControllerHighlighter>().enabled = false;

                rightController.GetComponent<VRTK.VRTK_InteractUse>().enabled = false;
                rightController.GetComponent<VRTK.VRTK_ObjectAutoGrab>().enabled = false;


                rightController.GetComponent<VRTK.VRTK_StraightPointerRenderer>().enabled = false;
                rightController.GetComponent<VRTK.VRTK_BezierPointerRenderer>().enabled = true;

                // Re-enabled after the bezier renderer is on, so the pointer comes back with the
                // teleport configuration.
                rightController.GetComponent<VRTK.VRTK_Pointer>().enabled = true;

                rightController.GetComponent<S_ZENRILIO_TELEPORT_RING_INTERACTION>().enabled = true;
                // Shows the teleport ring that expert mode hid.
                rightController.GetComponent<S_ZENRILIO_TELEPORT_RING_INTERACTION>().teleportRing.SetActive(true);

                if (LocalizationManager.CurrentLanguage == "English") controllerToolTipsRight.GetComponent<VRTK_ControllerTooltips>().triggerText = "Teleport";
                if (LocalizationManager.CurrentLanguage == "French") controllerToolTipsRight.GetComponent<VRTK_ControllerTooltips>().triggerText = "Téléportation";
                if (LocalizationManager.CurrentLanguage == "German") controllerToolTipsRight.GetComponent<VRTK_ControllerTooltips>().triggerText = "Teleportation";
                if (LocalizationManager.CurrentLanguage == "Spanish") controllerToolTipsRight.GetComponent<VRTK_ControllerTooltips>().triggerText = "Teletransporte";


                // Beginner label uses a narrower 100×30 box, placed closer (x -0.1) and tilted 90°
                // instead of 50°.
                objectTooltipRight.containerSize = new Vector2(100, 30);
                objectTooltipRight.transform.localPosition = new Vector3(-0.1f, -0.017f, -0.0608f);
                objectTooltipRight.transform.localEulerAngles = new Vector3(90, 0, 0);

                // Display controller tooltips
                controllerToolTipsRight.SetActive(true);
            }
        }
    }




    // Quit function from UI Menu
    public void QuitTheApplication()
    {
        Debug.Log("Application fermée");
        Application.Quit();
    }

    public void OpenZENRILIOWebsite()
    {
        Debug.Log("Opening ZENRILIO Website");
        Application.OpenURL("http://www.vr-studio.example");
    }

    /// <summary>
    /// Rebuilds the scene list: it clears the container, then adds one button per build-settings
    /// scene except the active one. Example: 4 scenes in the build with the second one active gives
    /// 3 buttons.
    /// </summary>
    public void InstantiateButtonScene()
    {
        // We destroy the button for option that already exist for the new scene 
        if (scrollViewContentScenes.transform.childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so the loop walks the original
            // children. Old and new buttons coexist until then.
            foreach (Transform child in scrollViewContentScenes.transform)
            {
                Destroy(child.gameObject);
            }
        }

        // Uses build settings, so a scene that is not added to the build never gets a button.
        int sceneCount = SceneManager.sceneCountInBuildSettings;


        // We create a new button for each different room
        for (int i = 0; i < sceneCount; i++)
        {
            string sceneName = GetSceneNameByBuildIndex(i);


            // Make sure in the list we don't create a button of the current scene because that's the actual scene
            if (SceneManager.GetActiveScene().name != sceneName)
            {
                // Each button is an instance of the ButtonScene prefab from Resources. The prefab
                // needs a Text child, a Mask/PreviewImage child with an Image, and a Button.
                GameObject newButton = Instantiate(Resources.Load<GameObject>("ButtonScene"), scrollViewContentScenes.transform);

                newButton.GetComponentInChildren<Text>(true).text = sceneName.Replace("_", " ");
                // The preview sprite is loaded as the scene name plus "_preview", for example
                // Salle_A_preview for Salle_A.
                newButton.transform.Find("Mask/PreviewImage").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(sceneName + "_preview");


                // The GameObject is named after the scene, so buttons can be told apart in the
                // hierarchy.
                newButton.name = sceneName;
                // sceneName is declared inside the loop body, so each listener captures its own
                // scene name rather than the last one.
                newButton.GetComponent<Button>().onClick.AddListener(() => LoadSceneByButton(sceneName));
            }
        }
    }





    public string GetSceneNameByBuildIndex(int buildIndex)
    {
        return GetSceneNameFromScenePath(SceneUtility.GetScenePathByBuildIndex(buildIndex));
    }
    /// <summary>
    /// Takes the text between the last '/' and the last '.'. Example: "Assets/Scenes/Salle_A.unity"
    /// gives start 14 and end 21, so length 7 returns "Salle_A".
    /// </summary>
    static string GetSceneNameFromScenePath(string scenePath)
    {
        // Load the name of the file from the Path
        int sceneNameStart = scenePath.LastIndexOf("/", System.StringComparison.Ordinal) + 1;
        int sceneNameEnd = scenePath.LastIndexOf(".", System.StringComparison.Ordinal);
        int sceneNameLength = sceneNameEnd - sceneNameStart;


        return scenePath.Substring(sceneNameStart, sceneNameLength);
    }




    /// <summary>
    /// Loads by name in single mode. If this component is still enabled when the load finishes,
    /// OnSceneFinishedLoading refreshes the label and the list.
    /// </summary>
    public void LoadSceneByButton(string theSceneName)
    {
        SceneManager.LoadScene(theSceneName);
    }


    /// <summary>
    /// Passing false keeps the forced mode from being recomputed from detection. A later detection
    /// change picked up by checkChangeInController will recompute it.
    /// </summary>
    public void ModeDebutant()
    {
        expertMode = false;
        AttributeModeToVRPlayer(false);
    }
    public void ModeExpert()
    {
        expertMode = true;
        AttributeModeToVRPlayer(false);
    }
    public void ModeAssiste()
    {
    }

    /// <summary>
    /// The list is rebuilt only when the menu becomes visible, so it reflects the build scenes each
    /// time it is opened.
    /// </summary>
    public void HiddenMenuVisibility()
    {
        hiddenMenu.SetActive(!hiddenMenu.activeSelf);

        if (hiddenMenu.activeSelf) InstantiateButtonScene();
    }
}
