using UnityEngine;
using VRTK;
using VRTK.Highlighters;


/// <summary>
/// The box collider is made a trigger in Start and switched on or off by check.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING : VRTK_InteractableObject
{
    public Transform objectToMove;
    public Vector3 rotate;
    public Vector3 translate;
    public bool open = false;
    public float smooth = 50f;
    public float speed = 1f;
    private bool isMoving = false;
    private bool isOpened = false;
    private Vector3 initialPosition;
    private Vector3 initialRotation;
    private Vector3 checkPosition;
    private Vector3 checkRotation;

    private Vector3 openRotation;


    // ghost

    public Material mat_invisible;
    public Material mat_ghost;


    // check long pointer to know if a door can be interacted with (not open) or not

    public S_ZENRILIO_UI_INTERACTIONS S_ZENRILIO_UI_INTERACTIONS;
    public GameObject ScreenUI;
    public GameObject invertedOpeningReference;
    /// <summary>
    /// Each entry needs this same component, or the lookup in Update returns null and throws.
    /// </summary>
    public GameObject[] ObjectsToOpenWhenOpened;
    public bool debugBoxColliderState;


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


    }



    public override void StartUsing(VRTK_InteractUse currentUsingObject)
    {

        if (!global::S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.pipetteActivated)
        {
            if (!S_ZENRILIO_MEASURE_MANAGER.measureManager.CanCreateLine){ // don't open if we are just trying to create a line
                base.StartUsing(currentUsingObject);
                open = !open;
            }
        }




    }

    // Start is called before the first frame update
    void Start()
    {

        if (objectToMove == null) objectToMove = this.transform; // si  1 seul objet à faire tourner

        this.disableWhenIdle = false;
        this.isGrabbable = false;
		this.holdButtonToGrab = false;
        this.stayGrabbedOnTeleport = false;
        this.isUsable = true; //turn button
        this.holdButtonToUse = false;
        this.useOnlyIfGrabbed = false; 
        
        this.pointerActivatesUseAction = false;

        this.pointerActivatesUseAction = false;

        if (this.objectToMove.GetComponent<Rigidbody>() == null)
        {
            this.objectToMove.gameObject.AddComponent<Rigidbody>();
            this.objectToMove.GetComponent<Rigidbody>().useGravity = false;
            this.objectToMove.GetComponent<Rigidbody>().isKinematic = true; // pour pas avoir la vrtk highlight qui agit sur tous les objets 
        }



        // Initial init
        initialRotation = this.objectToMove.localEulerAngles;
        initialPosition = this.objectToMove.localPosition;


        // initialization
        set_mat_invisible();
        // check runs every 0.1 s from 0.1 s on, not every frame.
        InvokeRepeating("check", 0.1f,0.1f);
        GameObject playerVrMenuNoNavmesh = GameObject.Find("P_ZENRILIO_PLAYER_VR_MENU_NONAVMESH");
        ScreenUI = GameObject.Find("ScreenUI");
        // Throws in Start if the menu object is absent from the scene.
        S_ZENRILIO_UI_INTERACTIONS = playerVrMenuNoNavmesh.transform.GetChild(0).GetComponent<S_ZENRILIO_UI_INTERACTIONS>();
        this.GetComponent<BoxCollider>().isTrigger = true;
    }

    /// <summary>
    /// Closed and settled objects go back to the invisible material; the collider is off while the
    /// long pointer or screen selection is active, so those rays pass through it.
    /// </summary>
    void check(){

        if (!IsOpened && !IsMoving){
            set_mat_invisible();
        }


        

        if (S_ZENRILIO_UI_INTERACTIONS.longPointerIsOn || ScreenUI.GetComponent<S_ZENRILIO_SELECT_OBJECT_SCREEN_FOR_ASSETBUNDLEEXPLORER>().allowObjectSelection )
        {
            if (GetComponent<BoxCollider>() != null){
                GetComponent<BoxCollider>().enabled = false;
                debugBoxColliderState = false;
            }
  

        } else
        {
            if (GetComponent<BoxCollider>() != null){
                GetComponent<BoxCollider>().enabled = true;
                debugBoxColliderState = true;
            }
                
        }

        
    }


    /// <summary>
    /// Only the object, its children and grandchildren change; deeper renderers keep their
    /// material. sharedMaterial changes the asset shared by every renderer using it.
    /// </summary>
    public void set_mat_invisible()
    {

        // set invisible object itself
        if (GetComponent<Renderer>() != null) { GetComponent<Renderer>().sharedMaterial = mat_invisible; }

        foreach (Transform child1 in transform) // parent
        {
  
            // set invisible children
            if (child1.GetComponent<Renderer>() != null) { child1.GetComponent<Renderer>().sharedMaterial = mat_invisible; }

            foreach (Transform child2 in child1) // child
            {

                if (child2.GetComponent<Renderer>() != null) { child2.GetComponent<Renderer>().sharedMaterial = mat_invisible; }
            }
        }


    }

    public void set_mat_ghost()
    {
        // same for ghost material
        if (GetComponent<Renderer>() != null) { GetComponent<Renderer>().sharedMaterial = mat_ghost; }

        foreach (Transform child1 in transform) // parent
        {
  
            // set ghost children
            if (child1.GetComponent<Renderer>() != null) { child1.GetComponent<Renderer>().sharedMaterial = mat_ghost; }

            foreach (Transform child2 in child1) // child
            {

                if (child2.GetComponent<Renderer>() != null) { child2.GetComponent<Renderer>().sharedMaterial = mat_ghost; }
            }
        }
    }

    protected override void Update()
    {

        base.Update();





        // Here we check objectToMove value, if different of the saved init one we say its moving, else we say the object isnt moving

        checkRotation = this.objectToMove.localEulerAngles;
        checkPosition = this.objectToMove.localPosition;



        // Let's move !



        if (open) // when we open, open the other doors too
        {
            // Followers are set to this object's state every frame, so their own toggles are
            // overridden while listed here.
            if (ObjectsToOpenWhenOpened.Length != 0)
            {

                // each object has a script
                foreach (GameObject objectToOpen in ObjectsToOpenWhenOpened)
                {
                    objectToOpen.GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>().open = true;
                }
            } 
        } 

        if (!open) // when closing, close the other doors too
        {
            if (ObjectsToOpenWhenOpened.Length != 0)
            {
                foreach (GameObject objectToOpen in ObjectsToOpenWhenOpened)
                {
                    objectToOpen.GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>().open = false;
                }
            } 
        }
        
           




        if (open)
        {

            // The ghost material is set every frame while open; it goes back to invisible only
            // when check finds the object closed and settled.
            set_mat_ghost();
            this.objectToMove.localPosition = Vector3.Lerp(this.objectToMove.localPosition, new Vector3(initialPosition.x + translate.x, initialPosition.y + translate.y, initialPosition.z + translate.z), Time.deltaTime * speed);
            openRotation = new Vector3((initialRotation.x + rotate.x), (initialRotation.y + rotate.y), (initialRotation.z + rotate.z));
            this.objectToMove.localRotation = Quaternion.RotateTowards(this.objectToMove.localRotation, Quaternion.Euler(openRotation), Time.deltaTime * smooth);


            // turn off opposite opening refrence
            if (invertedOpeningReference != null){
                // The opposite reference is hidden as soon as opening starts, but shown again only
                // after closing has settled.
                invertedOpeningReference.SetActive(false);
            }

            
        }


        if (!open)
        {
            this.objectToMove.localPosition = Vector3.Lerp(this.objectToMove.localPosition, new Vector3(initialPosition.x, initialPosition.y, initialPosition.z), Time.deltaTime * speed);
            this.objectToMove.localRotation = Quaternion.RotateTowards(this.objectToMove.localRotation, Quaternion.Euler(initialRotation), Time.deltaTime * smooth);

        }





        // We define if its moving or not 

        if (rotate != Vector3.zero)
        {

            if (checkRotation != objectToMove.localEulerAngles)
            {
                isMoving = true;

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

            }
            if (checkPosition == objectToMove.localPosition)
            {
                isMoving = false;
            }
        }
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
            // turn on opposite opening refrence
            if (invertedOpeningReference != null){
                invertedOpeningReference.SetActive(true);
            }
            isOpened = false;
            if (usingObject)
            {
                usingObject.ForceStopUsing(); // stop using when fully closed, if not causes pb on objects we can't open anymore if we don't click again, we have to wait for the animation to be finished
            }
        }

    }

}
