/*
 * A VRTK interactable that, when used, flips the active state of a list of objects, and every
 * frame eases a target transform toward an open pose (initial local pose plus translate and
 * rotate) or back to its initial pose, depending on the open flag. Motion is detected by comparing
 * the transform before and after each frame's step; while moving, the highlight is turned off, and
 * once at rest any current use is force-stopped, isOpened is updated and, when closed, an optional
 * companion script hides the object. Use is ignored while pipette mode or line creation is active
 * in two other singletons.
 */
using UnityEngine;
using VRTK;
using VRTK.Highlighters;


/// <summary>
/// RequireComponent guarantees the highlighter fetched at the end of Start exists.
/// </summary>
[RequireComponent(typeof(VRTK_OutlineObjectCopyHighlighter))]


public class S_ZENRILIO_TOGGLE_OBJECTS_WHEN_CLICKED : VRTK_InteractableObject
{
    /// <summary>
    /// Maximum turn rate in degrees per second for RotateTowards; 50 at a 0.02 s frame turns at
    /// most 1 degree per frame.
    /// </summary>
    public float smooth = 50f;

    public GameObject[] gameObjectsToEnable;

    public Transform objectToMove;
    public Vector3 rotate;
    public Vector3 translate;

    /// <summary>
    /// Lerp factor per second: with speed 1 and a 0.02 s frame, the position covers 2% of the
    /// remaining gap each frame; factors above 1 are clamped, so a very long frame snaps to the
    /// target.
    /// </summary>
    public float speed = 1f;

    public bool open; //is it open or closed?

    private bool isMoving; //if is it in motion (for know when it finish)
    /// <summary>
    /// True once the object has come to rest open, false once it rests closed; read by the touch
    /// handler.
    /// </summary>
    private bool isOpened;

    public bool IsMoving { get { return this.isMoving; } }
    public bool IsOpened { get { return this.isOpened; } }


    private Vector3 initialPosition;
    private Vector3 initialRotation;

    private Vector3 checkPosition;
    private Vector3 checkRotation;
    private Vector3 openRotation;

    private S_ZENRILIO_DEPENDANCE_ROTATION_TRANSLATION dependanceScript;
    private S_ZENRILIO_HIDE_OBJECT_WHEN_CLOSED hideScript;

    public override void OnInteractableObjectTouched(InteractableObjectEventArgs e)
    {
        base.OnInteractableObjectTouched(e);

        // When already open and a dependency script refuses interaction, the touch is cancelled by
        // dropping the highlight and stopping all interactions.
        if (IsOpened && dependanceScript != null)
        {
            if (!dependanceScript.CanBeInteracted())
            {

                ToggleHighlight(false);
                this.ForceStopAllInteractions();

            }
        }
    }


    public override void StartUsing(VRTK_InteractUse currentUsingObject)
    {
        // Toggling happens only when neither pipette mode nor line creation is active; otherwise
        // the use is ignored and base.StartUsing is not called.
        if (!S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.pipetteActivated)
        {

          
            if (!S_ZENRILIO_MEASURE_MANAGER.measureManager.CanCreateLine)
            {
                base.StartUsing(currentUsingObject);

                for (var i = 0; i < gameObjectsToEnable.Length; i++)
                {
                    // Inversion reads activeInHierarchy, not activeSelf, so an entry inside an
                    // inactive parent is set active rather than toggled off.
                    gameObjectsToEnable[i].SetActive(!gameObjectsToEnable[i].activeInHierarchy);

                }
            }

        }


    }

    void Start()
    {

        // Without an explicit target, the object carrying this script is moved.
        if (objectToMove == null)
        {
            objectToMove = transform;
        }
      

        if (GetComponent<S_ZENRILIO_DEPENDANCE_ROTATION_TRANSLATION>())
        {
            dependanceScript = GetComponent<S_ZENRILIO_DEPENDANCE_ROTATION_TRANSLATION>();
        }

        if (GetComponent<S_ZENRILIO_HIDE_OBJECT_WHEN_CLOSED>())
        {
            hideScript = GetComponent<S_ZENRILIO_HIDE_OBJECT_WHEN_CLOSED>();
        }

        // Applies the starting open state to the optional hide script once; later hiding happens
        // in Update when the object rests closed.
        if (open == true && hideScript != null)
        {
            hideScript.UnHideObject();
        }
        else if (open == false && hideScript != null)
        {
            hideScript.HideObject();
        }


        // These settings override the inspector values: the object is usable with a single press
        // but never grabbable.
        touchHighlightColor = Color.cyan;
        disableWhenIdle = false;
        isGrabbable = false;
        holdButtonToGrab = false;
        stayGrabbedOnTeleport = false;
        isUsable = true;
        holdButtonToUse = false;
        useOnlyIfGrabbed = false;
        pointerActivatesUseAction = false;
        pointerActivatesUseAction = false;


        // A missing Rigidbody is added as kinematic without gravity, so physics does not move the
        // target while this script drives its transform.
        if (objectToMove.GetComponent<Rigidbody>() == null)
        {
            objectToMove.gameObject.AddComponent<Rigidbody>();
            objectToMove.GetComponent<Rigidbody>().useGravity = false;
            objectToMove.GetComponent<Rigidbody>().isKinematic = true;
        }




        // The open and closed targets in Update are offsets from these poses captured at start.
        initialRotation = objectToMove.localEulerAngles; //the exisiting rotation of the gameobject
        initialPosition = objectToMove.localPosition; //the exisiting position of the gameobject

        GetComponent<VRTK_OutlineObjectCopyHighlighter>().active = false;

    }

    protected override void Update()
    {
        base.Update();

        // Pose before this frame's step, compared afterwards to decide whether the object is still
        // moving.
        checkRotation = objectToMove.localEulerAngles;
        checkPosition = objectToMove.localPosition;


        if (open)
        {
            objectToMove.localPosition = Vector3.Lerp(objectToMove.localPosition, new Vector3(initialPosition.x + translate.x, initialPosition.y + translate.y, initialPosition.z + translate.z), Time.deltaTime * speed); //slide smooth
            openRotation = new Vector3(initialRotation.x + rotate.x, initialRotation.y + rotate.y, initialRotation.z + rotate.z); //additional rotation added.
            objectToMove.localRotation = Quaternion.RotateTowards(objectToMove.localRotation, Quaternion.Euler(openRotation), Time.deltaTime * smooth); //rotate smooth 
        }
        else
        {
            objectToMove.localPosition = Vector3.Lerp(objectToMove.localPosition, new Vector3(initialPosition.x, initialPosition.y, initialPosition.z), Time.deltaTime * speed); //back to initial position
            objectToMove.localRotation = Quaternion.RotateTowards(objectToMove.localRotation, Quaternion.Euler(initialRotation), Time.deltaTime * smooth); //back to initial rotation

        }

        // Only rotation is checked when rotate is non-zero; translation counts only when rotate is
        // zero, and with both zero isMoving stays false.
        if (rotate != Vector3.zero)
        {
            if (checkRotation != objectToMove.localEulerAngles)
            {
                isMoving = true;
                ToggleHighlight(false);

            }

            if (checkRotation == objectToMove.localEulerAngles)
            {
                isMoving = false;

            }




        }
        else if (translate != Vector3.zero)
        {

            if (checkPosition != objectToMove.localPosition)
            {
                isMoving = true;
                ToggleHighlight(false);

            }

            if (checkPosition == objectToMove.localPosition)
            {
                isMoving = false;

            }


        }

        // Whenever the object is at rest, any active use is force-stopped, every frame.
        if (!isMoving && open)
        {
            isOpened = true;
            if (usingObject)
            {
                usingObject.ForceStopUsing();

            }




        }
        if (!isMoving && !open)
        {
            isOpened = false;
            if (usingObject)
            {
                usingObject.ForceStopUsing();
            }

            // Hiding is repeated on every frame the object rests closed.
            if (hideScript != null)
            {
                hideScript.HideObject();
            }
        }

    }

}
