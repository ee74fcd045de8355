/*
 * A singleton UI controller for a VR scene: Awake publishes the instance in myUiInteractions, and
 * other components read its flags such as pipetteActivated. It switches the right controller's
 * pointer between a short UI ray and a long ray limited to pinPolicyList targets, and drives three
 * modes: measuring, a pipette that picks an object's material, and moving an object by parenting
 * it to the controller. Selection is shown by a cloned outline copy held in
 * selectedObjectHighlight, and two toggles mirror and save permissions in the shared
 * configuration. ResetSelectionMat is the common exit that restores the UI pointer and the
 * controller's interactions.
 */
using UnityEngine;
using VRTK;
using VRTK.Highlighters;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using I2.Loc;

public class S_ZENRILIO_UI_INTERACTIONS : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so it is available to other scripts' Start calls.
    /// </summary>
    public static S_ZENRILIO_UI_INTERACTIONS myUiInteractions;

    public S_ZENRILIO_BROWSE_ASSETBUNDLE browseAssetBundle;

    public VRTK_Pointer pointer;

    public GameObject[] menus;

    public GameObject[] buttonsPrincipal;

    public Text infoMeasure;

    public GameObject startMeasureButton;

    public GameObject rightController;

    public VRTK_PolicyList pinPolicyList;

    public VRTK_PolicyList uiPolicyList;

    public VRTK_PolicyList interactablePolicyList;

    /// <summary>
    /// longPointerIsOn and UIRayPointer are always set as opposites by the two pointer activation
    /// methods.
    /// </summary>
    public bool longPointerIsOn;

    public bool pipetteActivated;

    public bool moveObject;

    public GameObject LeftMatMenu;

    public GameObject infosPipette;

    public GameObject bigPipetteButton;
    public GameObject littlePipetteButton;

    public GameObject previousFolderIconMat;
    public GameObject previousFolderIconPrefab;

    public Toggle allowChangeOfMaterialsToggle;
    public Toggle allowAddObjectsToggle;

    public Text nbPagesMat;
    public Text nbPagesObj;

    /// <summary>
    /// Object currently parented to the right controller in move mode; null when nothing is
    /// selected.
    /// </summary>
    public GameObject objectToMove;

    /// <summary>
    /// The copy made by CreateOutlineModel; at most one exists at a time.
    /// </summary>
    public GameObject selectedObjectHighlight;

    public bool UIRayPointer;

    public Renderer matObjSelected;
    public Material nullSelectionMat;

    public Material outlineMaterial;

    void Awake()

    {
        myUiInteractions = this;
    }

    // Start is called before the first frame update
    void Start()
    {

        // Needs at least three menus; the toggle handlers also index principal buttons 3 and 4, so
        // five buttons are required. ShowMenu also resets the selection state.
        ShowMenu(menus[2]);
        SelectThePrincipalButton(buttonsPrincipal[2]);

        ActivateUIPointer();


        
        // Both run half a second after Start and must keep these method names, since Invoke looks
        // them up by string.
        Invoke("initialCheckAllowChangeOfMaterials", 0.5f);
        Invoke("initialCheckAllowAddObjectsToggle", 0.5f);


    }

    void initialCheckAllowChangeOfMaterials()
    {

        if (S_ZENRILIO_IVR_CFG.allowChangeOfMaterials == true)
        {
            // isOn is set before the listener below is attached, so this assignment does not reach
            // doAllowChangeOfMaterials; the explicit call afterwards applies the state once.
            allowChangeOfMaterialsToggle.isOn = true;
        }
        else
        {
            allowChangeOfMaterialsToggle.isOn = false;
        }


        allowChangeOfMaterialsToggle.onValueChanged.AddListener(delegate {
            doAllowChangeOfMaterials();
        });


        // This initial call also writes the value back and saves the configuration.
        doAllowChangeOfMaterials();


    }

    void initialCheckAllowAddObjectsToggle()
    {

        if (S_ZENRILIO_IVR_CFG.allowAddObjects == true)
        {
            allowAddObjectsToggle.isOn = true;
        }
        else
        {
            allowAddObjectsToggle.isOn = false;
        }


        // Same order as for materials: set the toggle, then subscribe, then apply once.
        allowAddObjectsToggle.onValueChanged.AddListener(delegate {
            doAllowAddObjects();
        });


        doAllowAddObjects();


    }

    void doAllowChangeOfMaterials()
    {
        if (allowChangeOfMaterialsToggle.isOn == true)
        {
            buttonsPrincipal[3].SetActive(true);
        }
        else
        {
            buttonsPrincipal[3].SetActive(false);
        }

        // Every change is written to the Interactions section and saved immediately.
        S_ZENRILIO_IVR_CFG.cfg["Interactions"]["allowChangeOfMaterials"].BoolValue = allowChangeOfMaterialsToggle.isOn;
        S_ZENRILIO_IVR_CFG.SaveConfig();


    }

    void doAllowAddObjects()
    {
        if (allowAddObjectsToggle.isOn == true)
        {
            buttonsPrincipal[4].SetActive(true);
        }
        else
        {
            buttonsPrincipal[4].SetActive(false);
        }

        S_ZENRILIO_IVR_CFG.cfg["Interactions"]["allowAddObjects"].BoolValue = allowAddObjectsToggle.isOn;
        S_ZENRILIO_IVR_CFG.SaveConfig();


    }



    public void ActivateUIPointer()
    {

        // Short 0.3-unit ray limited to uiPolicyList targets, for pressing menu items.
        pointer.enabled = true;
        pointer.GetComponent<S_ZENRILIO_CONTROLLER_POINTER_EVENTS_LISTENER>().enabled = true;
        pointer.GetComponent<VRTK_StraightPointerRenderer>().maximumLength = 0.3f;
        rightController.GetComponent<VRTK_Pointer>().targetListPolicy = uiPolicyList;

        UIRayPointer = true;
        longPointerIsOn = false;
    }

    public void ActivatePointer()
    {
        
        pointer.enabled = true;
        pointer.GetComponent<S_ZENRILIO_CONTROLLER_POINTER_EVENTS_LISTENER>().enabled = true;
        // 100-unit ray limited to pinPolicyList targets, entered by measuring, the pipette and
        // object selection.
        pointer.GetComponent<VRTK_StraightPointerRenderer>().maximumLength = 100;
        rightController.GetComponent<VRTK_Pointer>().targetListPolicy = pinPolicyList;

        UIRayPointer = false;
        longPointerIsOn = true;
    }

    public void ShowMenu(GameObject menu)
    {
        // Exactly the passed menu stays active; passing an object not in menus hides them all.
        foreach (GameObject go in menus)
        {
            if (go == menu)
            {
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
            }
        }

        // Switching menus always cancels any pipette or material selection and returns to the UI
        // pointer.
        ResetSelectionMat();
    }

    public void SelectThePrincipalButton(GameObject menu)
    {
        foreach (GameObject go in buttonsPrincipal)
        {
            if (go == menu)
            {
                // The chosen button is drawn white with its optional TriangleIcone child shown;
                // the others get alpha 0.5 and the icon hidden.
                go.GetComponent<Image>().color = Color.white;

                if (go.transform.Find("TriangleIcone") != null)
                {
                    go.transform.Find("TriangleIcone").gameObject.SetActive(true);
                }
               

              
            }
            else
            {
                go.GetComponent<Image>().color = new Color(255, 255, 255, 0.5f);
                if (go.transform.Find("TriangleIcone") != null)
                {
                    go.transform.Find("TriangleIcone").gameObject.SetActive(false);
                }

            }
        }
    }

    public void StartMeasureButton()
    {
        ActivatePointer();
        // Clears the previous line before enabling creation; while CanCreateLine is true,
        // interactable toggle objects ignore use.
        S_ZENRILIO_MEASURE_MANAGER.measureManager.RemoveLine();

        startMeasureButton.SetActive(false);

        S_ZENRILIO_MEASURE_MANAGER.measureManager.CanCreateLine = true;


        // Only four languages get a prompt; any other language leaves the previous text in place.
        if (LocalizationManager.CurrentLanguage == "English")
        {
            SetTextInfo("Choose the first point");
        }
        if (LocalizationManager.CurrentLanguage == "French")
        {
            SetTextInfo("Choisissez le premier point");
        }
        if (LocalizationManager.CurrentLanguage == "German")
        {
            SetTextInfo("Wählen Sie den ersten Punkt");
        }
        if (LocalizationManager.CurrentLanguage == "Spanish")
        {
            SetTextInfo("Elige el primer punto");
        }



    }

    public void SetTextInfo(string infos)
    {
        infoMeasure.text = infos;
    }

    public void Pipette()
    {
        // Use, touch and grab stay disabled during picking; GetTextureMatOfObj or
        // ResetSelectionMat turns them back on.
        rightController.GetComponent<VRTK_InteractUse>().enabled = false;
        rightController.GetComponent<VRTK_InteractTouch>().enabled = false;
        rightController.GetComponent<VRTK_InteractGrab>().enabled = false;



        ActivatePointer();

        LeftMatMenu.SetActive(false);
        infosPipette.SetActive(true);
        // While true, interactable toggle objects ignore use.
        pipetteActivated = true;

        if (LocalizationManager.CurrentLanguage == "English")
        {
            infosPipette.GetComponent<Text>().text = "Select an object";
        }
        if (LocalizationManager.CurrentLanguage == "French")
        {
            infosPipette.GetComponent<Text>().text = "Sélectionnez un objet";
        }
        if (LocalizationManager.CurrentLanguage == "German")
        {
            infosPipette.GetComponent<Text>().text = "Wählen Sie ein Objekt aus";
        }
        if (LocalizationManager.CurrentLanguage == "Spanish")
        {
            infosPipette.GetComponent<Text>().text = "Selecciona un objeto";
        }


        bigPipetteButton.SetActive(false);

    }

    public void ResetSelectionMat()
    {
        // Clears the preview material and the asset browser's target object.
        matObjSelected.material = nullSelectionMat;
        browseAssetBundle.goToChangeMaterial = null;

        LeftMatMenu.SetActive(false);

        infosPipette.GetComponent<Text>().text = "Cliquez sur la cible";
        infosPipette.SetActive(true);


        S_ZENRILIO_MEASURE_MANAGER.measureManager.RemoveLine();
        pipetteActivated = false;


        littlePipetteButton.SetActive(false);
        bigPipetteButton.SetActive(true);

        // Destroy defers removal to the end of the frame.
        if (selectedObjectHighlight)
        {
            Destroy(selectedObjectHighlight);
        }

        ActivateUIPointer();
        rightController.GetComponent<VRTK_InteractUse>().enabled = true;
        rightController.GetComponent<VRTK_InteractTouch>().enabled = true;
        rightController.GetComponent<VRTK_InteractGrab>().enabled = true;

    }

    public void GetTextureMatOfObj(Transform t)
    {
        // An object is picked only if it has no VRTK interactable or one that is not grabbable,
        // and a Renderer on its root; otherwise nothing changes and pipette mode stays on.
        if (t.GetComponent<VRTK_InteractableObject>() == null || (t.GetComponent<VRTK_InteractableObject>() && !t.GetComponent<VRTK_InteractableObject>().isGrabbable))
        {
        


        if (t.GetComponent<Renderer>())
        {


            // sharedMaterial shows the asset itself without creating a per-renderer instance.
            matObjSelected.material = t.GetComponent<Renderer>().sharedMaterial;
            browseAssetBundle.goToChangeMaterial = t.GetComponent<Renderer>().gameObject;
            Debug.Log("texture");

            // The outline copy is skipped for the two listed project types.
            if (!((S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "2020DesignDAE") || (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "2020FusionOBJ")))
            {
                CreateOutlineModel(t.gameObject);
            }


            infosPipette.SetActive(false);
            LeftMatMenu.SetActive(true);

            littlePipetteButton.SetActive(true);

            // A successful pick leaves pipette mode as ResetSelectionMat does, but keeps the
            // material menu open.
            ActivateUIPointer();
            pipetteActivated = false;


            rightController.GetComponent<VRTK_InteractUse>().enabled = true;
            rightController.GetComponent<VRTK_InteractTouch>().enabled = true;
            rightController.GetComponent<VRTK_InteractGrab>().enabled = true;


        }
    }
}

    public void SelectObjectToMoveButton()
    {
             







        // Only enters move mode with the long pointer; SelectObject performs the pick.
        ActivatePointer();

        moveObject = true;
        pipetteActivated = false;

        

    }

    public void SelectObject(GameObject go )
    { 
        objectToMove = go;
       
        // worldPositionStays true keeps the world pose, so the object follows the controller from
        // where it was without jumping.
        objectToMove.transform.SetParent(rightController.transform, true);

    
        Debug.Log("select");

        CreateOutlineModel(go);


    }

    public void UnSelectObject()
    {



        // Setting parent to null detaches to the scene root and keeps the world pose; objectToMove
        // must be set here.
        objectToMove.transform.parent = null;
        objectToMove = null;
        moveObject = false;
        ActivateUIPointer();

        Destroy(selectedObjectHighlight);


    }


    
    void CreateOutlineModel(GameObject go)
    {

        Debug.Log("outline");

        // DestroyImmediate rather than Destroy: when the same object is selected again, the old
        // copy is still its child, and a deferred destroy would let Instantiate clone it along.
        if (selectedObjectHighlight)
        {
            DestroyImmediate(selectedObjectHighlight);
        }

        // The clone copies every component and child of go, scripts included.
        GameObject myOutlineModel = Instantiate(go);

        myOutlineModel.name = go.name + "_HighlightModel";
        myOutlineModel.transform.position = go.transform.position;
        myOutlineModel.transform.rotation = go.transform.rotation;
        myOutlineModel.transform.localScale = go.transform.localScale;
        // SetParent keeps the world pose just copied, so the copy overlays the original and moves
        // with it.
        myOutlineModel.transform.SetParent(go.transform);


        if (myOutlineModel.GetComponent<Collider>())
        {
            // The copy's collider is disabled so rays and touches reach the original, and its
            // Rigidbody is made kinematic so it stays attached.
            myOutlineModel.GetComponent<Collider>().enabled = false;
        }
        if (myOutlineModel.GetComponent<Rigidbody>())
        {
            myOutlineModel.GetComponent<Rigidbody>().isKinematic = true;
        }


        // go must have a Renderer on its root, since the copy's renderer is used without a check.
        myOutlineModel.GetComponent<Renderer>().material = outlineMaterial;


        selectedObjectHighlight = myOutlineModel;


    }

    public bool canClick = true;


}
