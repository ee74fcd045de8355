/*
 * Deactivates or reactivates one assigned object on request and does nothing if none is set; it
 * requires S_ZENRILIO_ROTATE_TRANSLATE on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(S_ZENRILIO_ROTATE_TRANSLATE))]
public class S_ZENRILIO_HIDE_OBJECT_WHEN_CLOSED : MonoBehaviour
{
    public GameObject objectToHide;

    public void HideObject()
    {
        if(objectToHide)
            objectToHide.SetActive(false);
    }
    public void UnHideObject()
    {
        if (objectToHide)
            objectToHide.SetActive(true);
    }

}
