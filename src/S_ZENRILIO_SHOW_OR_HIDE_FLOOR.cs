/*
 * Shows or hides the floors of active imported models and keeps this object's Toggle in step with
 * them. toggleFloor flips each model's floor and invertedFloor together. checkFloorStatus reads
 * the floor state back into the Toggle.
 */
using UnityEngine;
using UnityEngine.UI; 

public class S_ZENRILIO_SHOW_OR_HIDE_FLOOR : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Syncs the toggle to the floor state; the floors themselves are left as they are.
    /// </summary>
    public void checkFloorStatus() {

        // With several models, the last one visited decides the Toggle's state. With none, the
        // Toggle is left unchanged. Setting isOn also raises the Toggle's value changed event.
        GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject current in allObjects)
        {

            if (current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>() != null && current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().floor != null)
            {
                if (current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().floor.activeInHierarchy)
                {
                    GetComponent<Toggle>().isOn = true;
                }
                else
                {
                    GetComponent<Toggle>().isOn = false;
                }
            }
        }
    }






    public void toggleFloor()
    {

        GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject current in allObjects)
        {

            // Each model is flipped from its own floor state. invertedFloor must be set wherever
            // floor is set.
            if (current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>() != null && current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().floor != null)
            {
                if (current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().floor.activeInHierarchy)
                {
                    current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().floor.SetActive(false);
                    current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().invertedFloor.SetActive(false);
                }
                else
                {
                    current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().floor.SetActive(true);
                    current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().invertedFloor.SetActive(true);
                }
            }
        }

    }





}
