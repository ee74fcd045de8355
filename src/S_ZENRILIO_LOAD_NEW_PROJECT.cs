/*
 * Clears the loaded project from the scene and returns to the start menu. It destroys every active
 * object that has an import component, the objects an S_ZENRILIO_VRML_IMPORTER points to, and
 * objects named "instantiatedObjectsContainer" or "virtualFloor". It then asks Unity to unload
 * unused assets and runs the garbage collector before switching the menus back on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class S_ZENRILIO_LOAD_NEW_PROJECT : MonoBehaviour
{
    public GameObject imageSlideshow;
    public GameObject menu;
    public GameObject settings;
    public GameObject WaitingRoom;

    // Start is called before the first frame update
    void Start() { }

    // Update is called once per frame
    void Update() { }

    public void loadNewProject() {

        GameObject[] allObjects = Object.FindObjectsOfType<GameObject>();

        foreach (GameObject current in allObjects)
        {
            if (current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>() != null)
            {
                //Detruire les objets chargés
                Destroy(current);
            }

            if (current.GetComponent<UnityGLTF.S_ZENRILIO_IMPORT_2020_IS_GLTF>() != null)
            {
                //Detruire les objets chargés
                Destroy(current);
            }

            // For a VRML importer, only the objects it loaded are destroyed; the importer itself
            // stays in the scene.
            if (current.GetComponent<S_ZENRILIO_VRML_IMPORTER>() != null)
            {
                //Detruire les objets chargés
                Destroy(current.GetComponent<S_ZENRILIO_VRML_IMPORTER>().loadedProject);

                if (current.GetComponent<S_ZENRILIO_VRML_IMPORTER>().loadedProjectInverted != null)
                { 
                Destroy(current.GetComponent<S_ZENRILIO_VRML_IMPORTER>().loadedProjectInverted);
                }
            }

            if (current.name == "instantiatedObjectsContainer")
            {
                //Detruire les objets chargés
                Destroy(current);
            }

            if (current.name == "virtualFloor")
            {
                Destroy(current);
            }
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        //Re-activation des menus 
        imageSlideshow.SetActive(true);
        menu.SetActive(true);
        // Sets the menu's loader flag so that no main project counts as loaded.
        menu.GetComponent<S_ZENRILIO_IVR_LOAD_3D_MODEL>().mainProjectIsLoaded = false;
        settings.SetActive(false);
        WaitingRoom.SetActive(true);
    }


}
