/*
 * Lets the user click on a second camera's image to pick either an object whose material is to be
 * changed or a point to add to a measurement. activeSelection and activeSelectionMeasure set
 * selectionMode, show a prompt in the configured language, copy the main camera's pose onto
 * targetCamera and turn it on. Update then waits for a Fire1 press inside a fixed screen rectangle
 * and casts a ray through targetCamera. In material mode a hit stores the object in
 * goToChangeMaterial on the asset-bundle browser, hides the picking UI and opens ChangeMatMenu,
 * after which updatePreviewMaterial mirrors that object's material into a UI preview.
 * cancelSelection and selectObject reset the panels, and selectObject also sets mode "object" when
 * both controllers are detected.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_ZENRILIO_SELECT_OBJECT_SCREEN_FOR_ASSETBUNDLEEXPLORER : MonoBehaviour {

    /// <summary>
    /// Gate for click handling in Update. It is set by both activate methods and cleared by
    /// cancelSelection or by a successful material pick, but not by a measure click, so measuring
    /// goes on across many clicks.
    /// </summary>
    public bool allowObjectSelection;
    public Camera mainCamera;
    /// <summary>
    /// The camera whose view the user clicks on. Rays are cast from it, not from mainCamera, and
    /// its pose is copied from mainCamera each time selection starts or updateCamera runs.
    /// </summary>
    public Camera targetCamera;

    public S_ZENRILIO_BROWSE_ASSETBUNDLE S_ZENRILIO_BROWSE_ASSETBUNDLE;

    public GameObject selectObjectUIText;
    public GameObject selectedMaterialPreview;
    public Text selectedMaterialNameTextUI;

    public GameObject PickMaterialOnImage;
    public Text PickMaterialOnImageText;

    public GameObject ChangeMatMenu;
    public GameObject AddObjectMenu;
    public GameObject ButtonClearExistingMeasures;

    /// <summary>
    /// Update compares this by exact string, and only "material" and "measure" lead to a raycast;
    /// "object", an empty string or any other value makes clicks do nothing there.
    /// </summary>
    public string selectionMode;

    public S_ZENRILIO_MEASURE_MANAGER S_ZENRILIO_MEASURE_MANAGER;

    public S_ZENRILIO_GET_VIVE_STATUS S_ZENRILIO_GET_VIVE_STATUS;

    // Use this for initialization
    void Start () {
        // The prompt panels start hidden, so nothing shows until one of the activate methods runs.
        selectObjectUIText.SetActive(false);
        PickMaterialOnImage.SetActive(false);
        ButtonClearExistingMeasures.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
        // Filled lazily when the inspector slot is empty; Camera.main gives the first enabled
        // camera tagged MainCamera.
        if (mainCamera == null) {
            mainCamera = Camera.main;
        }

        // Clicks count only inside this pixel rectangle, x from 600 up to 1920 and y from 0 up to
        // 1080, with Unity's bottom-left screen origin. For example, a click at (300, 500) lies
        // left of it and is ignored. The bounds are fixed numbers, not taken from the screen size.
        var viewportRect = new Rect(600, 0 ,1320, 1080);
        // GetButtonDown is true only in the frame the button goes down, so holding Fire1 yields a
        // single pick.
        if ((allowObjectSelection == true) && (Input.GetButtonDown("Fire1")) && (viewportRect.Contains(Input.mousePosition))) {
            RaycastHit hit;
            Ray ray;
            if (selectionMode == "material") {
                Ray mouseRay = targetCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                ray = targetCamera.ScreenPointToRay(new Vector3(200, 200, 0));
                Debug.DrawRay(ray.origin, ray.direction * 10, Color.yellow);
                // Unbounded raycast: the first collider hit is taken, so only objects with a
                // collider can be picked.
                if (Physics.Raycast(mouseRay, out hit)) {
                    Debug.Log(hit.transform.name);
                    // Turning selection off stops further clicks from replacing the picked object
                    // until activeSelection runs again.
                    allowObjectSelection = false;

                    // This hands the picked object to the browser component; updatePreviewMaterial
                    // reads it back from the same field.
                    S_ZENRILIO_BROWSE_ASSETBUNDLE.goToChangeMaterial = hit.transform.gameObject;
                    selectObjectUIText.SetActive(false);
                    // Hiding targetCamera ends the clickable view once a material target is
                    // chosen.
                    targetCamera.gameObject.SetActive(false);
                    PickMaterialOnImage.SetActive(false);
                    ChangeMatMenu.SetActive(true);

                    ButtonClearExistingMeasures.SetActive(false);


                    // Starts a repeating preview refresh one second later and then every 0.2 s; a
                    // second pick replaces the first one's.
                    CancelInvoke("updatePreviewMaterial");
                    InvokeRepeating("updatePreviewMaterial", 1.0f, 0.2f);
                }
            }

            // In measure mode allowObjectSelection stays true, so each later click in the
            // rectangle adds one more point.
            if (selectionMode == "measure") {
                RaycastHit measure_hit;

                Ray ray2 = targetCamera.ScreenPointToRay(Input.mousePosition);

                // The ray is limited to 100 units, so a farther surface adds no point.
                if (Physics.Raycast(ray2, out measure_hit, 100)) {
                    Debug.Log("Hit : " + measure_hit.point);

                    // CanCreateLine is true only for the duration of this AddPointPosition call
                    // and is false again right after it.
                    S_ZENRILIO_MEASURE_MANAGER.CanCreateLine = true;
                    S_ZENRILIO_MEASURE_MANAGER.AddPointPosition(measure_hit.point);
                    S_ZENRILIO_MEASURE_MANAGER.CanCreateLine = false;
                }
            }
        }

        // This check sits outside the click branch, so the preview follows the picked object's
        // material on every frame while the menu is shown, not only on the frame of the pick.
        if (ChangeMatMenu.activeInHierarchy) {
            updatePreviewMaterial();
        }
    }

    /// <summary>
    /// Hides the target camera and every picking-related panel and clears the mode, so Update
    /// ignores clicks until an activate method runs. The repeating updatePreviewMaterial invoke is
    /// not cancelled here.
    /// </summary>
    public void cancelSelection() {
        targetCamera.gameObject.SetActive(false);
        PickMaterialOnImage.SetActive(false);
        AddObjectMenu.SetActive(false);
        ChangeMatMenu.SetActive(false);
        ButtonClearExistingMeasures.SetActive(false);

        selectionMode = "";

        allowObjectSelection = false;
    }

    /// <summary>
    /// Enters material mode. The prompt text is chosen by exact match against five language names;
    /// any other value leaves the previous text in place.
    /// </summary>
    public void activeSelection() {
        selectionMode = "material";
        if (S_ZENRILIO_IVR_CFG.language == "English") {
            PickMaterialOnImageText.text = "Click on the material to change in the image on the right";
        }
        if (S_ZENRILIO_IVR_CFG.language == "French") {
            PickMaterialOnImageText.text = "Cliquez sur la matière à changer dans l'image à droite";
        }
        if (S_ZENRILIO_IVR_CFG.language == "German") {
            PickMaterialOnImageText.text = "Wahl des zu ändernden Materials";
        }
        if (S_ZENRILIO_IVR_CFG.language == "Spanish") {
            PickMaterialOnImageText.text = "Elección de material para cambiar";
        }
        if (S_ZENRILIO_IVR_CFG.language == "Dutch (Netherlands)") {
            PickMaterialOnImageText.text = "Klik hiernaast op het materiaal dat u wilt veranderen";
        }

        allowObjectSelection = true;
        selectObjectUIText.SetActive(true);

        // Copying position and rotation makes the target camera show the main camera's view at the
        // moment selection starts, so a click maps onto that view.
        targetCamera.gameObject.transform.position = mainCamera.transform.position;
        targetCamera.gameObject.transform.rotation = mainCamera.transform.rotation;

        targetCamera.gameObject.SetActive(true);

        PickMaterialOnImage.SetActive(true);
        ChangeMatMenu.SetActive(false);
        ButtonClearExistingMeasures.SetActive(false);
    }

    /// <summary>
    /// Same setup as activeSelection but in measure mode. It also shows
    /// ButtonClearExistingMeasures, and it is the only method here that turns that button on.
    /// </summary>
    public void activeSelectionMeasure() {
        selectionMode = "measure";
        if (S_ZENRILIO_IVR_CFG.language == "English") {
            PickMaterialOnImageText.text = "Click on the image to measure";
        }
        if (S_ZENRILIO_IVR_CFG.language == "French") {
            PickMaterialOnImageText.text = "Cliquez dans l'image à droite pour mesurer";
        }
        if (S_ZENRILIO_IVR_CFG.language == "German") {
            PickMaterialOnImageText.text = "Klicken Sie auf das Bild, um es zu messen";
        }
        if (S_ZENRILIO_IVR_CFG.language == "Spanish") {
            PickMaterialOnImageText.text = "Click en la imagen para medir";
        }
        if (S_ZENRILIO_IVR_CFG.language == "Dutch (Netherlands)") {
            PickMaterialOnImageText.text = "Klik hiernaast op de zone die u op wilt meten";
        }

        allowObjectSelection = true;
        selectObjectUIText.SetActive(true);

        targetCamera.gameObject.transform.position = mainCamera.transform.position;
        targetCamera.gameObject.transform.rotation = mainCamera.transform.rotation;

        targetCamera.gameObject.SetActive(true);

        // display message to user to click anywhere on the image
        PickMaterialOnImage.SetActive(true);
        ChangeMatMenu.SetActive(false);
        ButtonClearExistingMeasures.SetActive(true);

    }

    /// <summary>
    /// Re-aligns targetCamera with mainCamera's current pose without touching the mode or the
    /// panels.
    /// </summary>
    public void updateCamera() {
        targetCamera.gameObject.transform.position = mainCamera.transform.position;
        targetCamera.gameObject.transform.rotation = mainCamera.transform.rotation;
    }

    /// <summary>
    /// Opens the add-object menu only when both the left and the right controller are detected. If
    /// either is missing, a localized popup is shown and every panel, AddObjectMenu included, is
    /// hidden. The left controller is checked first, so with both off the message appears once.
    /// </summary>
    public void selectObject() {
        if (S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected == false) {
            if (S_ZENRILIO_IVR_CFG.language == "English") {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Please turn on both controllers to add items");
            }
            if (S_ZENRILIO_IVR_CFG.language == "French") {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Veuillez allumer les deux manettes pour ajouter des objets");
            }
            if (S_ZENRILIO_IVR_CFG.language == "German") {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Bitte schalten Sie beide Controller ein, um Artikel hinzuzufügen");
            }
            if (S_ZENRILIO_IVR_CFG.language == "Spanish") {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Encienda ambos controladores para agregar elementos");
            }
            if (S_ZENRILIO_IVR_CFG.language == "Dutch (Netherlands)") {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Beide controllers moeten aan zijn om items toe te voegen");
            }

            targetCamera.gameObject.SetActive(false);
            PickMaterialOnImage.SetActive(false);
            AddObjectMenu.SetActive(false);
            ChangeMatMenu.SetActive(false);
            ButtonClearExistingMeasures.SetActive(false);
            return;
        }
        if (S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected == false) {
            if (S_ZENRILIO_IVR_CFG.language == "English") {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Please turn on both controllers to add items");
            }
            if (S_ZENRILIO_IVR_CFG.language == "French") {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Veuillez allumer les deux manettes pour ajouter des objets");
            }
            if (S_ZENRILIO_IVR_CFG.language == "German") {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Bitte schalten Sie beide Controller ein, um Artikel hinzuzufügen");
            }
            if (S_ZENRILIO_IVR_CFG.language == "Spanish") {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Encienda ambos controladores para agregar elementos");
            }
            if (S_ZENRILIO_IVR_CFG.language == "Dutch (Netherlands)") {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Beide controllers moeten aan zijn om items toe te voegen");
            }

            targetCamera.gameObject.SetActive(false);
            PickMaterialOnImage.SetActive(false);
            AddObjectMenu.SetActive(false);
            ChangeMatMenu.SetActive(false);
            ButtonClearExistingMeasures.SetActive(false);
            return;
        } else {
            targetCamera.gameObject.SetActive(false);
            PickMaterialOnImage.SetActive(false);
            AddObjectMenu.SetActive(true);
            ChangeMatMenu.SetActive(false);
            ButtonClearExistingMeasures.SetActive(false);

            selectionMode = "object";
        }

        // Reached only with both controllers detected; this block opens AddObjectMenu again and
        // sets mode "object".
        targetCamera.gameObject.SetActive(false);
        PickMaterialOnImage.SetActive(false);
        AddObjectMenu.SetActive(true);
        ChangeMatMenu.SetActive(false);
        ButtonClearExistingMeasures.SetActive(false);

        selectionMode = "object";
    }

    /// <summary>
    /// Does nothing until a material pick has set goToChangeMaterial, and the picked object must
    /// carry a Renderer. Textured materials are previewed with Unlit/Texture and untextured ones
    /// with Unlit/Color, copying the source's properties so the Image shows its texture or colour.
    /// The label then shows the material's name.
    /// </summary>
    public void updatePreviewMaterial() {
        if (S_ZENRILIO_BROWSE_ASSETBUNDLE.goToChangeMaterial != null) {
            if (S_ZENRILIO_BROWSE_ASSETBUNDLE.goToChangeMaterial.transform.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture != null) {
                // This runs every frame and from the repeating invoke, so the preview's own copy is
                // reused while it has the shader needed; a new Material is built only on a change.
                Material tmpMat = selectedMaterialPreview.GetComponent<Image>().material.shader.name == "Unlit/Texture" ? selectedMaterialPreview.GetComponent<Image>().material : new Material(Shader.Find("Unlit/Texture"));
                tmpMat.CopyPropertiesFromMaterial(S_ZENRILIO_BROWSE_ASSETBUNDLE.goToChangeMaterial.transform.gameObject.GetComponent<Renderer>().sharedMaterial);
                // Assigning is needed when a new Material was built; when the existing preview
                // material was reused it is the same reference.
                selectedMaterialPreview.GetComponent<Image>().material = tmpMat;
            } else if (S_ZENRILIO_BROWSE_ASSETBUNDLE.goToChangeMaterial.transform.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture == null) {
                Material tmpMat = selectedMaterialPreview.GetComponent<Image>().material.shader.name == "Unlit/Color" ? selectedMaterialPreview.GetComponent<Image>().material : new Material(Shader.Find("Unlit/Color"));
                tmpMat.CopyPropertiesFromMaterial(S_ZENRILIO_BROWSE_ASSETBUNDLE.goToChangeMaterial.transform.gameObject.GetComponent<Renderer>().sharedMaterial);
                selectedMaterialPreview.GetComponent<Image>().material = tmpMat;
            }      
            selectedMaterialNameTextUI.GetComponent<Text>().text = S_ZENRILIO_BROWSE_ASSETBUNDLE.goToChangeMaterial.transform.gameObject.GetComponent<Renderer>().sharedMaterial.name;
        }
    }
	
}
