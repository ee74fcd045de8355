/*
 * Makes the Button on this GameObject non-interactable for a set number of seconds when
 * disableButtonForSeconds is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_ZENRILIO_DISABLE_BUTTON_FOR_SECONDS : MonoBehaviour {

    public float seconds;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void disableButtonForSeconds()
    {
        StartCoroutine(disableButtonForSecondsRoutine());
    }

    /// <summary>
    /// Each call runs its own routine, so with overlapping calls the button comes back when the
    /// first routine finishes.
    /// </summary>
    IEnumerator disableButtonForSecondsRoutine()
    {
        // Needs a UnityEngine.UI.Button on this same GameObject; the component is looked up both
        // before and after the wait.
        GetComponent<UnityEngine.UI.Button>().interactable = false;
        yield return new WaitForSeconds(seconds);
        GetComponent<UnityEngine.UI.Button>().interactable = true;

    }

}
