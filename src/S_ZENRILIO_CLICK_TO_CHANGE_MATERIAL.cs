/*
 * On each Fire2 press while point selection is allowed, casts a ray from the mouse position
 * through targetCamera and logs the hit object's name and material.
 */
using UnityEngine;

public class S_ZENRILIO_CLICK_TO_CHANGE_MATERIAL : MonoBehaviour
{
    public Camera targetCamera;

    public bool allowPointSelection;

    // Start is called before the first frame update
    void Start()
    {
        allowPointSelection = true;
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;

        if (allowPointSelection && Input.GetButtonDown("Fire2") &&
            Physics.Raycast(targetCamera.GetComponent<Camera>()
                .ScreenPointToRay(Input.mousePosition), out hit))
        {
            // The hit object must have a Renderer, and reading material gives that renderer its
            // own material instance.
            Debug.Log("Found object named : " + hit.transform.name +
                      " - With material : " +
                      hit.transform.GetComponent<Renderer>().material.name);
        }
    }
}
