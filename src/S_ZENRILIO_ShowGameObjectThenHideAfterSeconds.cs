/*
 * Keeps a target object hidden, then on request shows it for five seconds and hides it again,
 * optionally only while this object's Button is not interactable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class S_ZENRILIO_ShowGameObjectThenHideAfterSeconds : MonoBehaviour
{

    public GameObject objectToHide;
    public bool showOnlyIfButtonIsDisabled;

    // Start is called before the first frame update
    void Start()
    {

        objectToHide.SetActive(false);



    }

    public void showObjectThenHide()
    {
        // With the flag set, the call does nothing while the Button on this object is
        // interactable; a Button must be present.
        if (showOnlyIfButtonIsDisabled)
        {
            if (GetComponent<Button>().interactable == false)
            {
                StartCoroutine(showObjectThenHideRoutine());
            }
        }
        else
        {
            StartCoroutine(showObjectThenHideRoutine());
        }
    }

    /// <summary>
    /// Each call starts its own coroutine, so an earlier call can hide the object before a later
    /// five-second window ends.
    /// </summary>
    IEnumerator showObjectThenHideRoutine()
    {
        objectToHide.SetActive(true);

        yield return new WaitForSeconds(5f);

        objectToHide.SetActive(false);

    }

    
}
