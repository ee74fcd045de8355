using UnityEngine;
using VRTK;
using VRTK.Highlighters;


/// <summary>
/// The highlighter must be present because Start switches it off through GetComponent without a
/// null check.
/// </summary>
[RequireComponent(typeof(VRTK_OutlineObjectCopyHighlighter))]
public class S_ZENRILIO_ROTATE_TRANSLATE : VRTK_InteractableObject
{
    public Transform objectToMove;
    public Vector3 rotate;
    public Vector3 translate;
    public bool open = false;
    public float smooth = 50f;
    public float speed = 1f;
    private bool isMoving = false;
    /// <summary>
    /// Becomes true only once the object has stopped moving while open, so it lags behind open
    /// during the animation.
    /// </summary>
    private bool isOpened = false;
    private Vector3 initialPosition;
    private Vector3 initialRotation;
    private Vector3 checkPosition;
    private Vector3 checkRotation;

    private Vector3 openRotation;


    // open to let other objects inside
    private S_ZENRILIO_DEPENDANCE_ROTATION_TRANSLATION dependanceScript;
    private S_ZENRILIO_HIDE_OBJECT_WHEN_CLOSED hideScript; //juste to unhide when open


    public bool IsMoving
    {
        get { return isMoving; }
    }

    public bool IsOpened
    {
        get { return isOpened; }
    }



    public override void OnInteractableObjectTouched(InteractableObjectEventArgs e)
    {
        

        base.OnInteractableObjectTouched(e);


        // Only an open object can stop interaction, when its dependance script says it may not be
        // touched now, which keeps the tip from grabbing inside.
        if (IsOpened){ // if the controller tip go in, only highlighting

            // si l'objet est ouvert, que le scripts a un script de dependance
            if (dependanceScript){ 
                if (!dependanceScript.CanBeInteracted()){

                    ToggleHighlight(false);
                    ForceStopAllInteractions();
                    

                }

            }





        }
    }






    public override void StartUsing(VRTK_InteractUse currentUsingObject)
    {
        // Use is ignored while the pipette is active or a measure line can be created, so those
        // tools never toggle the object.
        if (!S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.pipetteActivated)
        {

            if (!S_ZENRILIO_MEASURE_MANAGER.measureManager.CanCreateLine){ // don't open if we are just trying to create a line
                base.StartUsing(currentUsingObject);
                // Toggling mid-animation reverses it from the current pose; contents are unhidden
                // at the start of opening, but hidden only after closing has finished.
                open = !open;
                if (open){
                    if (hideScript){
                        hideScript.UnHideObject();
                    }
                    
                }
            
            }
        }

    }

    // Start is called before the first frame update
    void Start()
    {


        // With no target set, this object itself is animated.
        if (objectToMove == null) objectToMove = this.transform; // si  1 seul objet à faire tourner

        if (GetComponent<S_ZENRILIO_DEPENDANCE_ROTATION_TRANSLATION>()){
            dependanceScript = GetComponent<S_ZENRILIO_DEPENDANCE_ROTATION_TRANSLATION>();
        }

        if (GetComponent<S_ZENRILIO_HIDE_OBJECT_WHEN_CLOSED>()){
            hideScript = GetComponent<S_ZENRILIO_HIDE_OBJECT_WHEN_CLOSED>();
        }

        if (open){ // unhide if open at the beggining
            if (hideScript){
                hideScript.UnHideObject();
            }
        } else if (!open){ // hide if closed at the beggining
            if (hideScript){
                hideScript.HideObject();
            }
            
        }



        touchHighlightColor = Color.cyan;
        this.disableWhenIdle = false;
        this.isGrabbable = false;
		this.holdButtonToGrab = false;
        this.stayGrabbedOnTeleport = false;
        this.isUsable = true; //turn button
        this.holdButtonToUse = false;
        this.useOnlyIfGrabbed = false; 
        
        this.pointerActivatesUseAction = false;

        this.pointerActivatesUseAction = false;

        // A kinematic, gravity-free Rigidbody is added only if none exists, so the object is
        // animated by its transform and not by physics.
        if (this.objectToMove.GetComponent<Rigidbody>() == null)
        {
            this.objectToMove.gameObject.AddComponent<Rigidbody>();
            this.objectToMove.GetComponent<Rigidbody>().useGravity = false;
            this.objectToMove.GetComponent<Rigidbody>().isKinematic = true; // pour pas avoir la vrtk highlight qui agit sur tous les objets 
        }



        // Initial init
        initialRotation = this.objectToMove.localEulerAngles;
        // Targets are offsets from this pose, so it must be captured before any movement or a
        // reopen drifts.
        initialPosition = this.objectToMove.localPosition;
        GetComponent<VRTK_OutlineObjectCopyHighlighter>().active = false;
    }


    protected override void Update()
    {

        base.Update();



        // Here we check objectToMove value, if different of the saved init one we say its moving, else we say the object isnt moving

        checkRotation = this.objectToMove.localEulerAngles;
        checkPosition = this.objectToMove.localPosition;



        // Let's move !
        if (open)
        {
            // Lerp by deltaTime times speed closes a fraction of the gap each frame: at 60 fps
            // with speed 1, about 1/60 of the remaining distance, so it slows down near the
            // target.
            this.objectToMove.localPosition = Vector3.Lerp(this.objectToMove.localPosition, new Vector3(initialPosition.x + translate.x, initialPosition.y + translate.y, initialPosition.z + translate.z), Time.deltaTime * speed);
            
            openRotation = new Vector3((initialRotation.x + rotate.x), (initialRotation.y + rotate.y), (initialRotation.z + rotate.z));
            // RotateTowards moves at most smooth degrees per second: a 90 degree swing at 50 takes
            // 1.8 s.
            this.objectToMove.localRotation = Quaternion.RotateTowards(this.objectToMove.localRotation, Quaternion.Euler(openRotation), Time.deltaTime * smooth);


        }

        if (!open)
        {
            this.objectToMove.localPosition = Vector3.Lerp(this.objectToMove.localPosition, new Vector3(initialPosition.x, initialPosition.y, initialPosition.z), Time.deltaTime * speed);
            this.objectToMove.localRotation = Quaternion.RotateTowards(this.objectToMove.localRotation, Quaternion.Euler(initialRotation), Time.deltaTime * smooth);

        }





        // We define if its moving or not 

        if (rotate != Vector3.zero)
        {
            // Motion is judged by rotation when rotate is set, otherwise by position; with both
            // zero, isMoving stays false and the object counts as settled at once.
            if (checkRotation != objectToMove.localEulerAngles)
            {
                isMoving = true;
                ToggleHighlight(false); // pour désactiver la surbrillance, à changer au cas où touchHighlightColor serait différent de Color.clear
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
                ToggleHighlight(false); // pour désactiver la surbrillance
            }
            if (checkPosition == objectToMove.localPosition)
            {
                isMoving = false;
            }
        }
        // Use is forced to stop once settled, so the next click starts a new use; this and the
        // hide call run on every frame while settled.
        if (!isMoving && open)
        {
            isOpened = true;
            if (usingObject)
            {
                usingObject.ForceStopUsing(); // stop using when fully open, if not causes pb on objects we can't open anymore if we don't click again, we have to wait for the animation to be finished
            }
        } 
        if (!isMoving && !open)
        {
            isOpened = false;
            if (usingObject)
            {
                usingObject.ForceStopUsing(); // stop using when fully closed, if not causes pb on objects we can't open anymore if we don't click again, we have to wait for the animation to be finished
            }

            if (hideScript){
                hideScript.HideObject();
            }

        }

    }

}
