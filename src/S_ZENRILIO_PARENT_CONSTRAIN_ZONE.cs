/*
 * Trigger zone that pins grabbable objects to itself with a ParentConstraint while they are inside
 * it and releases them when they leave. OnTriggerEnter adds the constraint once per object, and
 * OnTriggerExit only switches it off.
 */
using UnityEngine;
using UnityEngine.Animations;
using VRTK;
using VRTK.GrabAttachMechanics;

public class S_ZENRILIO_PARENT_CONSTRAIN_ZONE : MonoBehaviour {

    ConstraintSource constraintSource;
    // Use this for initialization
    void Start ()
    {

    }



    // Update is called once per frame
    void Update ()
    {
    }



    void OnTriggerEnter(Collider other)
    {
        // if grabbable object, add a parent constraint
        if(other.gameObject.GetComponent<VRTK_FixedJointGrabAttach>() != null && other.gameObject.GetComponent<VRTK_InteractableObject>() != null)
        {
            // The source is added only when the object has no ParentConstraint yet. An object that
            // re-enters keeps its first source and is just reactivated.
            if (other.gameObject.GetComponent<ParentConstraint>() == null)
            {
                other.gameObject.AddComponent<ParentConstraint>();

                // constraintSource is a struct reused for every object. Each call sets this zone's
                // transform with full weight before passing it to AddSource.
                constraintSource.sourceTransform = transform;
                constraintSource.weight = 1;


                other.gameObject.GetComponent<ParentConstraint>().AddSource(constraintSource);
            }
            other.gameObject.GetComponent<ParentConstraint>().constraintActive = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        ParentConstraint parentConstraint = other.gameObject.GetComponent<ParentConstraint>();
        if (parentConstraint != null)
        {
            // Deactivates any ParentConstraint on the leaving object, whichever zone added it. The
            // component itself stays on the object.
            parentConstraint.constraintActive = false;
        }
    }
}
