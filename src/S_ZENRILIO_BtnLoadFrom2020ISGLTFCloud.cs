/*
 * Loads a cloud project when its button is used: an importer prefab from Resources is instantiated
 * and given this button's file URL, then the cloud projects panel is hidden if an active one is
 * found.
 */
using UnityEngine;
using UnityGLTF;

public class S_ZENRILIO_BtnLoadFrom2020ISGLTFCloud : MonoBehaviour
{
    public string fileUrl;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void loadProject()
    {
        GameObject fileUrlLoader =
            Instantiate(Resources.Load("S_ZENRILIO_IMPORT_2020_IS_GLTF") as
                GameObject);
        fileUrlLoader.GetComponent<S_ZENRILIO_IMPORT_2020_IS_GLTF>().fileUrl =
            fileUrl;

        GameObject cloudUi =
            GameObject.Find("CloudProjects");
        
        if (cloudUi != null)
        {
            cloudUi.GetComponent<S_ZENRILIO_CloudProjects>().hideCloudUi();
        }
    }
}
