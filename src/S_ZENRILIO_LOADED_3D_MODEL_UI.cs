using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rebuilds one UI entry per object tagged "imported3DModel". Set refresh to trigger a rebuild on
/// the next frame.
/// </summary>
public class S_ZENRILIO_LOADED_3D_MODEL_UI : MonoBehaviour {
    public bool refresh;


    public GameObject[] imported3DModels;
    public GameObject UIContainer;



    public void findImportedModels() {

        DestroyItems();

        // Tagged objects must carry S_ZENRILIO_IVR_IMPORT_3D_MODEL, or reading the name below
        // throws.
        imported3DModels = GameObject.FindGameObjectsWithTag("imported3DModel");

        foreach (GameObject current in imported3DModels) {

            //On instancie le prefab du bouton 
            GameObject loaded3DModel = Instantiate<GameObject>(Resources.Load("loaded3DModelInfoUI") as GameObject);

            //On lui donne le même parent que le bouton principal
            loaded3DModel.transform.parent = UIContainer.transform;

            //discrètement on injecte la référence du modèle importé dans le bouton pour la retrouver à la demande
            loaded3DModel.GetComponent<S_ZENRILIO_LOADED_3D_MODEL_UI_FUNCTIONS>().loaded3DModelReference = current;

            //Et on met à jour le nom du modèle importé dans l'UI
            loaded3DModel.transform.Find("imported3DModelName").GetComponent<Text>().text = current.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMName;




        }





    }



    public void DestroyItems()
    {
        foreach (Transform child in UIContainer.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }





    void Update()
    {
        // Clearing the flag after the rebuild makes each request run only once.
        if (refresh == true) {
            findImportedModels();
            refresh = false;
        }
    }
}
