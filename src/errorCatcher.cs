using UnityEngine;
using UnityEngine.SceneManagement;

public class errorCatcher : MonoBehaviour
{
    public bool error;

    // Start is called before the first frame update
    void Start()
    {
        error = false;

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Flags every active loaded model as failed; inactive ones are missed by FindObjectsOfType.
    /// </summary>
    public void goIntoError()
    {

        GameObject[] allObjects = Object.FindObjectsOfType<GameObject>();

        foreach (GameObject current in allObjects)
        {
            if (current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>() != null)
            {

                current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().loadingError = true;
            }
        }
    }



}
