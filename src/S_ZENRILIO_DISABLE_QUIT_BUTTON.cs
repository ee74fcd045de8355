/*
 * Hides the quit button for a short time to block repeated presses. The routine waits one second
 * before showing it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_ZENRILIO_DISABLE_QUIT_BUTTON : MonoBehaviour
{
    public GameObject quitBtn;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void disableQuitButtonFor3Seconds()
    {
        StartCoroutine(disableQuitButtonRoutine());
    }

    IEnumerator disableQuitButtonRoutine()
    {
        // Deactivating the object hides the button and also blocks clicks until it is reactivated.
        quitBtn.SetActive(false);
        yield return new WaitForSeconds(1);
        quitBtn.SetActive(true);
    }
}
