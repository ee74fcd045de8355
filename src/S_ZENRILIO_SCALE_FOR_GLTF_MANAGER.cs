/*
 * Switches the scene between a tenfold scale and normal scale. allObjectGltfScale and
 * allObjectNormalScale store the mode in the static currentMode, set the player light range and
 * both controllers' Bezier pointer length and cursor radius, then call setNewSize or
 * setOriginalSize on each S_ZENRILIO_SCALE_FOR_GLTF they find. Update runs every frame and applies
 * the stored mode to the two pointer cursors, so a cursor created after a switch still gets the
 * right scale. Until either switch is called, currentMode is null and Update leaves the cursors as
 * they are.
 */
using UnityEngine;
using VRTK;

public class S_ZENRILIO_SCALE_FOR_GLTF_MANAGER : MonoBehaviour
{
    public GameObject playerLight;
    public GameObject leftControllerScripts;
    public GameObject leftControllerCursor;
    public GameObject rightControllerScripts;
    public GameObject rightControllerCursor;
    /// <summary>
    /// Static, so it is shared by every instance of this manager. Update compares it by exact
    /// string, so any other value leaves the cursors alone.
    /// </summary>
    public static string currentMode;



    void Update()
    {

        if (leftControllerCursor == null){
            // GameObject.Find only returns active objects, so this search is repeated each frame
            // for as long as the cursor is missing or inactive.
            leftControllerCursor = GameObject.Find("[VRTK][AUTOGEN][LeftController][BezierPointerRenderer_Cursor]");
        }

        if (currentMode == "allObjectGltfScale" && leftControllerCursor != null){
            // 10 matches the sizeMultiplicator that S_ZENRILIO_SCALE_FOR_GLTF applies to objects.
            leftControllerCursor.transform.localScale = new Vector3(10,10,10);
        }
        if (currentMode == "allObjectNormalScale" && leftControllerCursor != null){
            leftControllerCursor.transform.localScale = new Vector3(1,1,1);
        }


        if (rightControllerCursor == null){
            rightControllerCursor = GameObject.Find("[VRTK][AUTOGEN][RightController][BezierPointerRenderer_Cursor]");
        }

        if (currentMode == "allObjectGltfScale" && rightControllerCursor != null){
            rightControllerCursor.transform.localScale = new Vector3(10,10,10);
        }
        if (currentMode == "allObjectNormalScale" && rightControllerCursor != null){
            rightControllerCursor.transform.localScale = new Vector3(1,1,1);
        }

    }



    public void allObjectGltfScale()
    {
        // set the variable to use in the other functions
        currentMode = "allObjectGltfScale";

        // set player light intensity to avoid being blinded
        playerLight.GetComponent<Light>().range = 300f;




        leftControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().maximumLength = new Vector2(20f, Mathf.Infinity);
        leftControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().cursorRadius = 5f;
        // Disabling and re-enabling the renderer makes its OnDisable and OnEnable run again after
        // the new length and radius are set.
        leftControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().enabled = false;
        leftControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().enabled = true;

        rightControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().maximumLength = new Vector2(20f, Mathf.Infinity);
        rightControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().cursorRadius = 5f;
        rightControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().enabled = false;
        rightControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().enabled = true;


        // Resources.FindObjectsOfTypeAll also returns inactive objects. setNewSize calls Start
        // itself, so an inactive object whose Start has not run yet still records its base scale
        // before it is enlarged.
        GameObject[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];


        foreach (GameObject gameObject in allObjects)
        {
            if (gameObject.transform.GetComponent<S_ZENRILIO_SCALE_FOR_GLTF>() != null)
            {
                gameObject.transform.GetComponent<S_ZENRILIO_SCALE_FOR_GLTF>().setNewSize();
            }
        }
    }


    public void allObjectNormalScale()
    {

        // set the variable to use in the other functions
        currentMode = "allObjectNormalScale";

        // set player light intensity to avoid being blinded
        playerLight.GetComponent<Light>().range = 30f;



        leftControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().maximumLength = new Vector2 (2f, Mathf.Infinity);
        leftControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().cursorRadius = 0.5f;
        leftControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().enabled = false;
        leftControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().enabled = true;

        rightControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().maximumLength = new Vector2(2f, Mathf.Infinity);
        rightControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().cursorRadius = 0.5f;
        rightControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().enabled = false;
        rightControllerScripts.GetComponent<VRTK_BezierPointerRenderer>().enabled = true;


        GameObject[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];


        foreach (GameObject gameObject in allObjects)
        {
            if (gameObject.transform.GetComponent<S_ZENRILIO_SCALE_FOR_GLTF>() != null)
            {
                gameObject.transform.GetComponent<S_ZENRILIO_SCALE_FOR_GLTF>().setOriginalSize();
            }
        }

    }

}
