/*
 * Switches an imported model between single-sided and two-sided display, depending on a project
 * type read from a static field. For the DAE, OBJ and GLTF types it shows or hides the inverted
 * copy held by the import component. For the two VRML types it sets shadow casting on every
 * Renderer under "Root" and "Root_Inverted" to TwoSided, or back to On. Both toggle methods first
 * look up the import component and the roots, set the switch UI to the opposite of the new state
 * and record the choice in doubleSided.
 */
using UnityEngine;
using VRTK;
using UnityEngine.Rendering;
using Michsky.UI.ModernUIPack;

public class S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL : MonoBehaviour {

    public S_ZENRILIO_IVR_IMPORT_3D_MODEL imported3Dmodel;
    public SwitchManager SwitchManager;
    public bool doubleSided;
    public GameObject vrmlRoot;
    public GameObject vrmlRootInverted;
    public GameObject gltfRoot;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// FindObjectOfType and GameObject.Find return only active objects, so an inactive import
    /// component or root is left null.
    /// </summary>
    void lookForImported3DModel() {
        imported3Dmodel = (S_ZENRILIO_IVR_IMPORT_3D_MODEL)FindObjectOfType(typeof(S_ZENRILIO_IVR_IMPORT_3D_MODEL));
        vrmlRoot = GameObject.Find("Root");
        vrmlRootInverted = GameObject.Find("Root_Inverted");
    }

    public void toggleInvertedModelOn() {
        lookForImported3DModel();

        SwitchManager.isOn = false;
        Debug.Log("doubleSided to true");
        if ((S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "2020DesignDAE") || (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "2020FusionOBJ") || (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "ImportGLTFFrom2020IS")) {
            // For these project types an active import component must be in the scene, because
            // imported3Dmodel is used without a null check.
            imported3Dmodel.importedModelOptimizedInverted.SetActive(true);
        }
        if ((S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "WinnerDesignVRML") || (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "InnoPlusVRML")) {
            vrmlRoot = GameObject.Find("Root");
            if (vrmlRoot != null) {
                // FindObjectsOfTypeAll also returns inactive objects and assets outside the scene.
                // The IsChildOf test limits the change to renderers under the root, including
                // inactive ones and the root itself.
                GameObject[] gameObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
                foreach (GameObject go in gameObjects) {
                    if (go != null)
                        if (go.GetComponent<Renderer>() != null)
                            if (go.transform.IsChildOf(vrmlRoot.transform))
                                go.GetComponent<Renderer>().shadowCastingMode = ShadowCastingMode.TwoSided;
                }
            }
            vrmlRootInverted = GameObject.Find("Root_Inverted");
            if (vrmlRootInverted != null) {
                GameObject[] gameObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
                foreach (GameObject go in gameObjects) {
                    if (go != null)
                        if (go.GetComponent<Renderer>() != null)
                            if (go.transform.IsChildOf(vrmlRootInverted.transform))
                                go.GetComponent<Renderer>().shadowCastingMode = ShadowCastingMode.TwoSided;
                }
            }
        }
        // Records the last requested state; this class does not read it.
        doubleSided = true;
    }

    public void toggleInvertedModelOff() {
        lookForImported3DModel();

        SwitchManager.isOn = true;
        Debug.Log("doubleSided to false");
        if ((S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "2020DesignDAE") || (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "2020FusionOBJ") || (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "ImportGLTFFrom2020IS")) {
            imported3Dmodel.importedModelOptimizedInverted.SetActive(false);
        }
        if ((S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "WinnerDesignVRML") || (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "InnoPlusVRML")) {
            // The off path uses the vrmlRoot found by lookForImported3DModel, while Root_Inverted
            // is looked up again below.
            if (vrmlRoot != null) {
                GameObject[] gameObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
                foreach (GameObject go in gameObjects) {
                    if (go != null)
                        if (go.GetComponent<Renderer>() != null)
                            if (go.transform.IsChildOf(vrmlRoot.transform))
                                go.GetComponent<Renderer>().shadowCastingMode = ShadowCastingMode.On;
                }
            }
            vrmlRootInverted = GameObject.Find("Root_Inverted");
            if (vrmlRootInverted != null) {
                GameObject[] gameObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
                foreach (GameObject go in gameObjects) {
                    if (go != null)
                        if (go.GetComponent<Renderer>() != null)
                            if (go.transform.IsChildOf(vrmlRootInverted.transform))
                                go.GetComponent<Renderer>().shadowCastingMode = ShadowCastingMode.On;
                }
            }
        }
        doubleSided = false;
    }
}
