/*
 * Remembers the last object whose collider entered this trigger, skipping the Ignore Raycast
 * layer; the reference is never cleared on exit.
 */
using UnityEngine;

public class S_ZENRILIO_TRIGGER_LAST_TOUCHED_OBJECT : MonoBehaviour
{

    public GameObject LastTouchedObject;

    void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.layer != LayerMask.NameToLayer("Ignore Raycast"))
        {
            LastTouchedObject = other.gameObject;
        }

    }

}
