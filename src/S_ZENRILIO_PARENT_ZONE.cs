using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parks grabbable objects under this zone while they are inside the trigger and hands them back to
/// ObjectsContainer after they leave.
/// </summary>
public class S_ZENRILIO_PARENT_ZONE : MonoBehaviour
{
    public GameObject ObjectsContainer;
    public bool go2 = false;

    // Start is called before the first frame update
    void Start()
    {
        go2 = true;
        ObjectsContainer = GameObject.Find("ObjectsContainer");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only objects carrying both a fixed-joint grab attach and an interactable component are
        // reparented; anything else passing through is ignored.
        if(other.gameObject.GetComponent<VRTK.GrabAttachMechanics.VRTK_FixedJointGrabAttach>() != null && other.gameObject.GetComponent<VRTK.VRTK_InteractableObject>() != null)
        {
            // worldPositionStays is true, so the object keeps its world pose under this zone.
            other.transform.SetParent(this.transform, true);
            
            Debug.Log("Object " + other.name + " entered the collider");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Only objects parked under this zone on enter are handed back to ObjectsContainer.
        if (other.transform.parent == this.transform)
        {
            StartCoroutine(parentToObjectsContainer(other.gameObject));
        }
    }

    IEnumerator parentToObjectsContainer(GameObject go)
    {
        // The object stays under the zone for two seconds after leaving; if it is back inside the
        // zone by then, it stays under it.
        yield return new WaitForSeconds(2);
        if (go.GetComponent<Collider>().bounds.Intersects(GetComponent<Collider>().bounds))
        {
            yield break;
        }
        go.transform.SetParent(ObjectsContainer.transform);
        Debug.Log("Unparenting object " + go.name);
    }
}
