/*
 * Makes a piece of furniture usable but not grabbable, switching between an opening and a closing
 * animation clip each time it is used. StartUsing only flips the target state, and Update drives
 * animationParent toward it. Update also tracks isMoving while a clip plays, and once idle it
 * records isOpened and ends the current use.
 */
using UnityEngine;
using VRTK;

public class S_ZENRILIO_MEUBLE_ANIMATION : VRTK_InteractableObject {

    bool open = false;
    bool isMoving;
    bool isOpened;

    public bool IsMoving { get { return isMoving; } }

    public Animation animationParent;
    public AnimationClip openAnimationClip;
    public AnimationClip closeAnimationClip;

    public override void StartUsing(VRTK_InteractUse currentUsingObject)
    {
        base.StartUsing(currentUsingObject);
        if (!isMoving)
        {
            // A use that arrives while a clip is playing is ignored, so the target state cannot
            // change mid-animation.
            open = !open;
        }
    }

    // Use this for initialization
    void Start ()
	{ //Start called once before the first Update() call & after Awake()

        //Change VRTK Script
        touchHighlightColor = Color.cyan;
        // With holdButtonToUse false the use acts as a toggle. Update ends each use with
        // ForceStopUsing once the object is idle.
        disableWhenIdle = false;
        isGrabbable = false;
        holdButtonToGrab = false;
        stayGrabbedOnTeleport = false;
        isUsable = true;
        holdButtonToUse = false;
        useOnlyIfGrabbed = false;
        pointerActivatesUseAction = false;
        pointerActivatesUseAction = false;


        // If rigidbody isn't present on the object, add one (to detect collisions and triggers)
        if (gameObject.GetComponent<Rigidbody>() == null)
        {
            // The added body is kinematic and gravity-free, so it only provides collision and
            // trigger events and does not move the object physically.
            gameObject.AddComponent<Rigidbody>();
            gameObject.GetComponent<Rigidbody>().useGravity = false;
            gameObject.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    // Update is called once per frame
    protected override void Update ()
	{ //Update called every frame
        base.Update();



        if(open == true)
        {
            // Starts the open clip only when nothing is playing and the object is not already
            // open. Once isOpened is set, later idle frames fall through to the else branch
            // instead of replaying.
            if(animationParent.isPlaying == false && isOpened == false)
            {
                animationParent.clip = openAnimationClip;
                animationParent.Play();
            }
            else
            {
                // Needs an animation state named "Open" on animationParent, because indexing an
                // unknown state name returns null. Past 98% the state is snapped to its end and
                // stopped.
                if (animationParent["Open"].normalizedTime >= 0.98)
                {
                    animationParent["Open"].normalizedTime = 1f;
                    animationParent.Stop();
                }
            }
        }


        else if (open == false)
        {
            if (animationParent.isPlaying == false && isOpened == true)
            {
                animationParent.clip = closeAnimationClip;
                animationParent.Play();
            }
            else
            {
                // Same as the opening branch but for a state named "Close".
                if (animationParent["Close"].normalizedTime >= 0.98)
                {
                    animationParent["Close"].normalizedTime = 1f;
                    animationParent.Stop();
                }
            }
        }




        // Highlighting is switched off every frame while a clip plays.
        if (animationParent.isPlaying)
        {
            isMoving = true;
            ToggleHighlight(false);
        }
        else
        {
            if (isMoving)
            {
                isMoving = false;
            }
        }




        // Once idle, isOpened follows the target state and any active use is ended, so a later
        // press reaches StartUsing again. Example: open becomes true → the clip plays → isMoving
        // goes false → isOpened becomes true.
        if (isMoving == false && open == true)
        {
            isOpened = true;
            if (usingObject)
            {
                usingObject.ForceStopUsing();
            }
        }




        if (isMoving == false && open == false)
        {
            isOpened = false;
            if (usingObject)
            {
                usingObject.ForceStopUsing();
            }
        }
    }
}
