/*
 * Hides target as soon as the component starts, then reactivates it once delay seconds have
 * passed, driven by a coroutine started from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_ZENRILIO_ShowGameObjectAfterXseconds : MonoBehaviour
{
    public GameObject target;
    public float delay;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(showTargetAfterDelayRoutine());
    }

    IEnumerator showTargetAfterDelayRoutine()
    {
        target.SetActive(false);

        yield return new WaitForSeconds(delay);
        target.SetActive(true);


    }


}
