using UnityEngine;

public class S_ZENRILIO_LOADED_3D_MODEL_UI_FUNCTIONS : MonoBehaviour
{

    public GameObject individualViewOptions;
    public GameObject loaded3DModelReference;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }



    /// <summary>
    /// Finds the options panel by name on each click. Find only returns active objects, so the
    /// panel must be active.
    /// </summary>
    public void openIndividualViewParameters() {

        individualViewOptions = GameObject.Find("individualViewOptions");

        individualViewOptions.GetComponent<S_ZENRILIO_IVR_LOADED_3D_MODEL_UI_INDIVIDUAL_OPTIONS>().loaded3DModelReference = loaded3DModelReference ;
        individualViewOptions.GetComponent<S_ZENRILIO_IVR_LOADED_3D_MODEL_UI_INDIVIDUAL_OPTIONS>().updateReferences();


    }
}
