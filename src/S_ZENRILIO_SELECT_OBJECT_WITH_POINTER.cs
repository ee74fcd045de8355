/*
 * Lets a VR controller pick a scene object by pointing at it and pulling the trigger, and marks
 * the pick with an outlined copy of the object. Update waits until the pointer's cursor exists and
 * attaches a tracker to it that records the last object touched. DoTriggerPressed reads that
 * record while selectionAllowed is true. While selection is allowed, grab and use interactions on
 * this controller are disabled; turning it off re-enables them and drops the selection and its
 * highlight.
 */
using UnityEngine;
using VRTK;

public class S_ZENRILIO_SELECT_OBJECT_WITH_POINTER : MonoBehaviour {

    public VRTK_StraightPointerRenderer VRTK_StraightPointerRenderer;
    public GameObject PointerCursor;
    /// <summary>
    /// Latches once the cursor is found, so the tracker component is added only once.
    /// </summary>
    public bool pointerFound;

    public GameObject selectedObject;
    public GameObject selectedObjectHighlight;

    public bool selectionAllowed;

    public Material outlineMaterial;

    // Use this for initialization
    void Start () {
        pointerFound = false;
        selectionAllowed = true;
        // Subscribes to this controller's trigger event, which needs a VRTK_ControllerEvents
        // component on the same object.
        this.GetComponent<VRTK_ControllerEvents>().TriggerPressed += new ControllerInteractionEventHandler(DoTriggerPressed);
    }

    // Update is called once per frame
    void Update () {
        if (pointerFound == false) {
            // actualCursor can be null until the pointer renderer has built its cursor, hence the
            // retry on each frame.
            PointerCursor = VRTK_StraightPointerRenderer.actualCursor;

            if (PointerCursor != null) {
                PointerCursor.AddComponent<S_ZENRILIO_TRIGGER_LAST_TOUCHED_OBJECT>();
                pointerFound = true;
            }
        }

        if (selectionAllowed) {
            this.GetComponent<VRTK_InteractGrab>().enabled = false;
            this.GetComponent<VRTK_InteractUse>().enabled = false;
        } else {
            this.GetComponent<VRTK_InteractGrab>().enabled = true;
            this.GetComponent<VRTK_InteractUse>().enabled = true;

            if (selectedObject != null) {
                selectedObject = null;
            }
            if (selectedObjectHighlight != null) {
                Destroy(selectedObjectHighlight);
                selectedObjectHighlight = null;
            }
        }

    }

    void DoTriggerPressed(object sender, ControllerInteractionEventArgs e) {
        if (selectionAllowed && PointerCursor != null) {
            if (PointerCursor.GetComponent<S_ZENRILIO_TRIGGER_LAST_TOUCHED_OBJECT>().LastTouchedObject != null) {
                if (selectedObject != null) {
                    if (selectedObjectHighlight != null) {
                        // If the same object is picked again, its old highlight is a child of it.
                        // The highlight has to be gone at once, before Instantiate clones the
                        // object, or the clone would include it.
                        DestroyImmediate(selectedObjectHighlight);
                    }
                }

                selectedObject = PointerCursor.GetComponent<S_ZENRILIO_TRIGGER_LAST_TOUCHED_OBJECT>().LastTouchedObject;
                Debug.Log("Selected object is : " + selectedObject.name);

                GameObject highlightModel = Instantiate(selectedObject);
                highlightModel.name = selectedObject.name + "_HighlightModel";
                highlightModel.transform.position = selectedObject.transform.position;
                highlightModel.transform.rotation = selectedObject.transform.rotation;
                highlightModel.transform.localScale = selectedObject.transform.localScale;

                // SetParent keeps the world pose, and parenting makes the highlight follow the
                // object when it moves.
                highlightModel.transform.SetParent(selectedObject.transform);

                // The copy's BoxCollider is disabled so that it takes no pointer hits or contacts
                // in place of the original.
                if (highlightModel.GetComponent<BoxCollider>()) {
                    highlightModel.GetComponent<BoxCollider>().enabled = false;
                }

                // Needs a Renderer on the picked object; setting .material replaces only the first
                // material slot with the outline material.
                highlightModel.GetComponent<Renderer>().material = outlineMaterial;

                selectedObjectHighlight = highlightModel;
            }
        }
    }
}
