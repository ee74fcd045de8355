/*
 * Watches one VR controller through VRTK touch and grab events and through per-frame polling. It
 * tracks the touched object in objectFocus and the held object in objectAttached. While
 * VRTK_ObjectAutoGrab is enabled, Update keeps that object posed at the custom cursor pointer and
 * retries the grab every frame. Once the grab succeeds, auto-grab is switched off. On release, the
 * held object's collider and physics are restored. Touch handlers show or hide highlighter
 * children and tooltips depending on whether the UI ray pointer is active. The static flag records
 * the held state for other scripts.
 */
using UnityEngine;
using VRTK;
using VRTK.GrabAttachMechanics;

public class S_ZENRILIO_CONTROLLER_EVENTS : MonoBehaviour
{
	/// <summary>
	/// This is found by name once it exists, then parented to this controller.
	/// </summary>
	private GameObject pointerOrigin;
	private GameObject objectFocus;
	private GameObject objectAttached;
	private VRTK_ControllerTooltips controllerToolTips;
	public Color highLightTriggerColor = Color.cyan;

	private Transform attachPoint;
	/// <summary>
	/// The flag is static, so all instances share one value. It is set true when a grab is first
	/// seen and false after release.
	/// </summary>
	public static bool controllerHaveGotAnObjectAutoGrabbed;

	public GameObject ObjectFocus
	{
		get{ return objectFocus;}
		set{objectFocus = value;}
	}

	public GameObject ObjectAttached
	{
		get{ return objectAttached;}
		set{objectAttached = value;}
	}

	public VRTK_ControllerTooltips ControllerToolTips
	{
		get{ return controllerToolTips;}
	}


	private void Awake()
	{
		// This is filled in Awake so that Start can use it. The method needs a
		// VRTK_ControllerTooltips somewhere in the children.
		controllerToolTips = GetComponentInChildren<VRTK_ControllerTooltips>();

	}


	// Use this for initialization
	void Start ()
	{
		controllerToolTips.gameObject.SetActive(false);

		// These subscriptions need VRTK_InteractTouch and VRTK_InteractGrab on this same object.
		GetComponent<VRTK_InteractTouch>().ControllerTouchInteractableObject += new ObjectInteractEventHandler(TouchInteractableObject);
		GetComponent<VRTK_InteractTouch>().ControllerUntouchInteractableObject += new ObjectInteractEventHandler(UnTouchInteractableObject);
		
		GetComponent<VRTK_InteractGrab>().GrabButtonPressed += new ControllerInteractionEventHandler(GrabPressed);
		GetComponent<VRTK_InteractGrab>().GrabButtonReleased += new ControllerInteractionEventHandler(GrabReleased);
	}

	// Update is called once per frame
	void Update ()
	{
		// The name lookup runs each frame until the object is found. Passing worldPositionStays
		// true keeps its world pose when it is reparented.
		if (pointerOrigin == null && GameObject.Find("[VRTK][AUTOGEN][RightController][BasePointerRenderer_Origin_Smoothed]"))
		{
			pointerOrigin = GameObject.Find("[VRTK][AUTOGEN][RightController][BasePointerRenderer_Origin_Smoothed]");
			pointerOrigin.transform.SetParent(transform, true);
		}

		// This branch runs once per grab, on the first frame the grab is seen while objectAttached
		// is still null. NoDrop keeps the object held until GrabPressed switches it to
		// DropAnywhere.
		if (GetComponent<VRTK_InteractGrab>().GetGrabbedObject() && objectAttached == null)
		{
			objectAttached = GetComponent<VRTK_InteractGrab>().GetGrabbedObject();
			objectAttached.GetComponent<Collider>().enabled = false;
			objectAttached.GetComponent<VRTK_InteractableObject>().stayGrabbedOnTeleport = true;
			objectAttached.GetComponent<VRTK_InteractableObject>().validDrop = VRTK_InteractableObject.ValidDropTypes.NoDrop;
			controllerToolTips.gameObject.SetActive(false);
			GetComponent<VRTK_ControllerHighlighter>().highlightTrigger = Color.black;
			
			// After a successful auto-grab, auto-grab is switched off so this path does not
			// repeat. The object is then snapped to the custom pointer.
			if (GetComponent<VRTK_ObjectAutoGrab>().enabled)
			{
				GetComponent<VRTK_InteractGrab>().GetGrabbedObject().GetComponent<VRTK_FixedJointGrabAttach>().precisionGrab = true;
				GetComponent<VRTK_ObjectAutoGrab>().enabled = false;
				GetComponent<VRTK_InteractGrab>().GetGrabbedObject().transform.position = S_ZENRILIO_CUSTOM_CURSOR_POINTER.customPointer.transform.position;

				Transform sdkAttachPoint = GetComponent<VRTK_ObjectAutoGrab>().objectToGrab.GetComponentInChildren<VRTK_SDKTransformModify>().gameObject.transform;
			 
			}


			// While something is held, the pointer's invalid colour is set to the pointer's good
			// colour.
			GetComponent<VRTK_StraightPointerRenderer>().invalidCollisionColor = S_ZENRILIO_CUSTOM_CURSOR_POINTER.customPointer.goodColor;
			controllerHaveGotAnObjectAutoGrabbed = true;
			
		}
		else if (GetComponent<VRTK_InteractGrab>().GetGrabbedObject() == null && GetComponent<VRTK_ObjectAutoGrab>().enabled) // Prevent moving controller around to make object move unintentionally
		{
			
			// While auto-grab is pending, this zeroes the target's velocity. Each frame it
			// re-poses the target at the custom pointer, using the VRTK_SDKTransformModify child
			// as the grab point.
			GetComponent<VRTK_ObjectAutoGrab>().objectToGrab.GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			Transform sdkAttachPoint = GetComponent<VRTK_ObjectAutoGrab>().objectToGrab.GetComponentInChildren<VRTK_SDKTransformModify>().gameObject.transform;
			
			// Rotate the object
			GetComponent<VRTK_ObjectAutoGrab>().objectToGrab.transform.rotation =
				transform.rotation * sdkAttachPoint.localRotation;
			
			// Shift the object so that the grab point is at the origin of the frame
			GetComponent<VRTK_ObjectAutoGrab>().objectToGrab.transform.position = S_ZENRILIO_CUSTOM_CURSOR_POINTER.customPointer.transform.position -  
			                                                   GetComponent<VRTK_ObjectAutoGrab>().objectToGrab.transform.rotation * sdkAttachPoint.localPosition;
			// The object is forced to be touched and a grab is attempted every frame until one
			// succeeds. The first branch then takes over.
			GetComponent<VRTK_InteractTouch>().ForceTouch(GetComponent<VRTK_ObjectAutoGrab>().objectToGrab.gameObject);
			GetComponent<VRTK_InteractGrab>().AttemptGrab();
		}
		else if (GetComponent<VRTK_InteractGrab>().GetGrabbedObject() == null && objectAttached)
		{
			// This branch runs after release, and only once, because objectAttached is cleared
			// here.
			objectAttached.GetComponent<Collider>().enabled = true;
			objectAttached.GetComponent<Rigidbody>().isKinematic = false;
			objectAttached = null;
			GetComponent<VRTK_Pointer>().enabled = true;
			GetComponent<VRTK_StraightPointerRenderer>().invalidCollisionColor = S_ZENRILIO_CUSTOM_CURSOR_POINTER.customPointer.wrongColor;
			controllerHaveGotAnObjectAutoGrabbed = false;
		}
		
		
		// While the UI ray is off, highlighter children of a focused object are hidden every
		// frame. This does not apply to objects marked disableWhenIdle.
		if (objectFocus && objectFocus.GetComponent<VRTK_InteractableObject>() && !S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.UIRayPointer && !objectFocus.GetComponent<VRTK_InteractableObject>().disableWhenIdle)
		{
			VRTK_PlayerObject[] objectsHighlighter = objectFocus.GetComponentsInChildren<VRTK_PlayerObject>();

			foreach (VRTK_PlayerObject playerObj in objectsHighlighter)
			{
				if (playerObj.objectType == VRTK_PlayerObject.ObjectTypes.Highlighter)
				{
					playerObj.gameObject.SetActive(false);
				}
			}
		}
			
	}
	
	/// <summary>
	/// This returns true if the object is moving in S_ZENRILIO_ROTATE_TRANSLATE or
	/// S_ZENRILIO_MEUBLE_ANIMATION, or if its dependency component refuses interaction. A null
	/// object also returns true, which blocks the tooltip.
	/// </summary>
	bool IsMoving(GameObject objFocused) //Permet de vérfier si l'objet le scirpt concerné sont en cours d'utilisation
	{
		bool ismoving = false;
									
		if (objFocused && objFocused.GetComponent<S_ZENRILIO_ROTATE_TRANSLATE>() && objFocused.GetComponent<S_ZENRILIO_ROTATE_TRANSLATE>().IsMoving)
		{
			ismoving = true;
		}
		
		if (objFocused && objFocused.GetComponent<S_ZENRILIO_MEUBLE_ANIMATION>() && objFocused.GetComponent<S_ZENRILIO_MEUBLE_ANIMATION>().IsMoving)
		{
			ismoving = true;
		}
		
		
		if (objFocused && objFocused.GetComponent<S_ZENRILIO_DEPENDANCE_ROTATION_TRANSLATION>() && !objFocused.GetComponent<S_ZENRILIO_DEPENDANCE_ROTATION_TRANSLATION>().CanBeInteracted())
		{
			ismoving = true;
		}
		
		if (objFocused == null)
		{
			ismoving = true;
		}
		
		return ismoving;
	}
	
	Quaternion GetRotationOfAttachPoint()
	{
		// This returns the rotation of the first Rigidbody under the parent's first child.
		return transform.parent.GetChild(0).GetComponentInChildren<Rigidbody>().transform.rotation;
	}
	
	private void TouchInteractableObject(object sender, VRTK.ObjectInteractEventArgs e)
	{
		// When the UI ray is off, disableWhenIdle objects are disabled and highlighters hidden.
		// When it is on, they are enabled and highlighters shown.
		objectFocus = GetComponent<VRTK_InteractTouch>().GetTouchedObject();
	
		if (objectFocus.GetComponent<VRTK_InteractableObject>() && !S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.UIRayPointer)
		{
			if (objectFocus.GetComponent<VRTK_InteractableObject>().disableWhenIdle)
			{
				objectFocus.GetComponent<VRTK_InteractableObject>().enabled = false;
			}
			VRTK_PlayerObject[] objectsHighlighter = objectFocus.GetComponentsInChildren<VRTK_PlayerObject>();

			foreach (VRTK_PlayerObject playerObj in objectsHighlighter)
			{
				if (playerObj.objectType == VRTK_PlayerObject.ObjectTypes.Highlighter)
				{
					
					playerObj.gameObject.SetActive(false);
				}
			}
		}

		else if (objectFocus.GetComponent<VRTK_InteractableObject>() && S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.UIRayPointer)
		{
			if (objectFocus.GetComponent<VRTK_InteractableObject>().disableWhenIdle)
			{
				objectFocus.GetComponent<VRTK_InteractableObject>().enabled = true;
			}
			VRTK_PlayerObject[] objectsHighlighter = objectFocus.GetComponentsInChildren<VRTK_PlayerObject>();

			foreach (VRTK_PlayerObject playerObj in objectsHighlighter)
			{
				if (playerObj.objectType == VRTK_PlayerObject.ObjectTypes.Highlighter)
				{
					
					playerObj.gameObject.SetActive(true);
				}
			}
		}
		
		// The tooltip and trigger colour appear only when the UI ray is on, the pipette is off,
		// the measure manager is not creating a line, and the object is not busy.
		if (!IsMoving(objectFocus) && S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.UIRayPointer && !S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.pipetteActivated && !S_ZENRILIO_MEASURE_MANAGER.measureManager.CanCreateLine)
		{
			controllerToolTips.gameObject.SetActive(true);
			GetComponent<VRTK_ControllerHighlighter>().highlightTrigger = highLightTriggerColor;
		}


		// This applies only when nothing is held. precisionGrab is set only on objects that are
		// not under a custom cursor pointer.
		if (objectAttached == null && objectFocus.GetComponent<VRTK_InteractableObject>() && objectFocus.GetComponent<VRTK_InteractableObject>().isGrabbable)  
		{
			if (objectFocus.GetComponent<VRTK_FixedJointGrabAttach>() && objectFocus.transform.GetComponentInParent<S_ZENRILIO_CUSTOM_CURSOR_POINTER>() == null)
			{
				objectFocus.GetComponent<VRTK_FixedJointGrabAttach>().precisionGrab = true;
			}

			if (objectFocus.GetComponent<VRTK_InteractObjectAppearance>())
			{
				objectFocus.GetComponent<VRTK_InteractObjectAppearance>().rendererVisibleOnGrab = true;
			}
		}
	}

	private void UnTouchInteractableObject(object sender, VRTK.ObjectInteractEventArgs e)
	{
		// This undoes the tooltip and trigger colour set on touch and clears the focus.
		controllerToolTips.gameObject.SetActive(false);
		GetComponent<VRTK_ControllerHighlighter>().highlightTrigger = Color.black;
		objectFocus = null;
	}
	
	
	private void GrabPressed(object sender, VRTK.ControllerInteractionEventArgs e)
	{
		controllerToolTips.gameObject.SetActive(false);
		GetComponent<VRTK_ControllerHighlighter>().highlightTrigger = Color.black;

		if (objectAttached)
		{
			// Pressing grab while holding an object switches it from NoDrop to DropAnywhere.
			objectAttached.GetComponent<VRTK_InteractableObject>().validDrop = VRTK_InteractableObject.ValidDropTypes.DropAnywhere;
		}
	}

	
	void GrabReleased(object sender, VRTK.ControllerInteractionEventArgs e)
	{
		objectFocus = null;
	}
}
