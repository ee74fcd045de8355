/*
 * Flips the ceiling of every active imported model. Where a model's ceiling is showing, both the
 * ceiling and invertedCeiling are hidden; otherwise both are shown.
 */
using UnityEngine;

public class S_ZENRILIO_SHOW_OR_HIDE_CEILING : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void toggleCeiling() {

        GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject current in allObjects)
        {

            // Each model is flipped from its own ceiling state, so models that differ before the
            // call still differ after it. invertedCeiling must be set wherever ceiling is set.
            if (current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>() != null && current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().ceiling != null)
            {
                if (current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().ceiling.activeInHierarchy)
                {
                    current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().ceiling.SetActive(false);
                    current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().invertedCeiling.SetActive(false);
                }
                else
                {
                    current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().ceiling.SetActive(true);
                    current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().invertedCeiling.SetActive(true);
                }
            }
        }

    }

}
