/*
 * Shows the ceiling and floor visibility of one imported model in two toggles and lets the user
 * flip them. updateReferences must run first: it reads the four objects from the model's
 * S_ZENRILIO_IVR_IMPORT_3D_MODEL component, sets the toggles to match, and then opens the window.
 * The loading flag keeps the toggle listeners from flipping objects while those toggles are being
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_ZENRILIO_IVR_LOADED_3D_MODEL_UI_INDIVIDUAL_OPTIONS : MonoBehaviour
{
    // Toggles
    public GameObject loaded3DModelReference;

    // Current selected 3D Model
    public Text currentLoaded3DModelReferenceNameText;

    public Toggle ceilingToggle;
    public GameObject ceiling;
    public GameObject ceilingInverted;
    
    public Toggle floorToggle;
    public GameObject floor;
    public GameObject floorInverted;

    public GameObject WindowUI;

    /// <summary>
    /// True only during updateReferences. Setting isOn there can fire onValueChanged, and without
    /// this flag the listeners would flip the objects.
    /// </summary>
    public bool loading;

    // Start is called before the first frame update
    void Start()
    {
        // Toggles Listeners
        ceilingToggle.onValueChanged.AddListener((bool isOn) => toggleCeiling());
        floorToggle.onValueChanged.AddListener((bool isOn) => toggleFloor());

        WindowUI.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void updateReferences()
    {
        loading = true;

        // Texte
        currentLoaded3DModelReferenceNameText.text = "Affichage pour le projet : " + loaded3DModelReference.name;
        
        // Toggles
        ceiling = loaded3DModelReference.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().ceiling;
        ceilingInverted = loaded3DModelReference.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().invertedCeiling;
        floor = loaded3DModelReference.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().floor;
        floorInverted = loaded3DModelReference.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().invertedFloor;
        // The toggles mirror only the normal ceiling and floor; the inverted copies are not read.
        if (ceiling.activeSelf == false)
        {
            ceilingToggle.isOn = false;
        }
        if (ceiling.activeSelf == true)
        {
            ceilingToggle.isOn = true;
        }
        if (floor.activeSelf == false)
        {
            floorToggle.isOn = false;
        }
        if (floor.activeSelf == true)
        {
            floorToggle.isOn = true;
        }
        
        loading = false;
        
        WindowUI.SetActive(true);
    }

    public void toggleCeiling()
    {
        if (loading == false)
        {
            Debug.Log("Toggleeee");
            // Each object is flipped from its own activeInHierarchy, so with the ceiling on and
            // the inverted ceiling off they swap states. An object under an inactive parent reads
            // as off and is switched on.
            ceiling.SetActive(!ceiling.activeInHierarchy);   
            ceilingInverted.SetActive(!ceilingInverted.activeInHierarchy);   
        }
    }
    
    public void toggleFloor()
    {
        if (loading == false)
        {
            Debug.Log("Toggleeee");
            floor.SetActive(!floor.activeInHierarchy); 
            floorInverted.SetActive(!floorInverted.activeInHierarchy); 
        }
    }
}
