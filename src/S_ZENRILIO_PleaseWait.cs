/*
 * Runs one timed sequence on start: it hides both messages, shows the normal wait message after 5
 * seconds, then swaps it for the problem message 25 seconds later, at 30 seconds in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_ZENRILIO_PleaseWait : MonoBehaviour
{
    public GameObject pleaseWaitNormal;
    public GameObject pleaseWaitProblem;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(showWaitMessagesRoutine());
    }

    //Co-routine
    IEnumerator showWaitMessagesRoutine()
    {
        pleaseWaitNormal.SetActive(false);
        pleaseWaitProblem.SetActive(false);

        yield return new WaitForSeconds(5);
        pleaseWaitNormal.SetActive(true);

        yield return new WaitForSeconds(25);
        pleaseWaitNormal.SetActive(false);
        pleaseWaitProblem.SetActive(true);
    }
}
