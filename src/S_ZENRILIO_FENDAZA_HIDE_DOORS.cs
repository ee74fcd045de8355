/*
 * Hides or shows scene objects whose names start with one of a fixed list of prefixes, and manages
 * the buttons for this. Start hides the button panel, and checkIfSceneContainsOpenings shows it
 * only when some object matches. hideDoors and showDoors deactivate or reactivate every match and
 * swap which of the two buttons is visible.
 */
using UnityEngine;

public class S_ZENRILIO_FENDAZA_HIDE_DOORS : MonoBehaviour
{
    public GameObject fendazaDoorsButtons;

    public GameObject hideDoorsButton;

    public GameObject showDoorsButton;
    
    /// <summary>
    /// Matching is by prefix, so an object named BTSO_CV1 matches both BTSO and BTSO_CV and is
    /// simply set twice.
    /// </summary>
    string[] names = { "BTSO", 
        "BTSO_CV", 
        "BTSO_VT_UV", 
        "BTSO_PC", 
        "BTSO_AM", 
        "PSCISP_1BG", 
        "PSCISP_1BD", 
        "PSCISP_CVG", 
        "PSCISP_CVD", 
        "RVSO", 
        "RVSO_CV", 
        "ABSO",
        "ABSO_CV", 
        "PLSO",
        "PLSO_CV",
        "C_ZENI",
        "POUV1",
        "POUV2",
        "POUV_SP_D",
        "POUV_SP_G",
        "TBLUM",
        "MELA",
        "C_KALI",
        "SLD_LI"};

    // Start is called before the first frame update
    void Start()
    {
        fendazaDoorsButtons.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void initialCheck()
    {
        if (S_ZENRILIO_IVR_CFG.client == "Fendaza")
        {
            fendazaDoorsButtons.SetActive(true);
        }
        else if (S_ZENRILIO_IVR_CFG.hideDoorButton)
        {
            fendazaDoorsButtons.SetActive(true);
        }
        else
        {
            fendazaDoorsButtons.SetActive(false);
        }
        

        hideDoorsButton.SetActive(true);
        showDoorsButton.SetActive(false);
    }


    public void checkIfSceneContainsOpenings()
    {
        GameObject[] gameObjectsInTheLoadedScene =
            Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];

        Debug.Log("Looking for doors that could be hidden");

        // The panel ends hidden unless a match is found; on a match it is shown with the hide
        // button active, and the scan stops at once.
        foreach (GameObject go in gameObjectsInTheLoadedScene)
        {
            foreach (string nameToCheck in names)
            {
                if (go.name.StartsWith(nameToCheck))
                {
                    fendazaDoorsButtons.SetActive(true);

                    hideDoorsButton.SetActive(true);
                    showDoorsButton.SetActive(false);
                            
                    return;
                }
                else
                {
                    fendazaDoorsButtons.SetActive(false);
                }
            }
        }

    }


    public void hideDoors()
    {
        GameObject[] gameObjectsInTheLoadedScene =
            Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in gameObjectsInTheLoadedScene)
        {
            foreach (string nameToCheck in names)
            {
                if (go.name.StartsWith(nameToCheck))
                {
                    go.SetActive(false);
                }
            }
        }
        
        hideDoorsButton.SetActive(false);
            showDoorsButton.SetActive(true);
    }
    
    public void showDoors()
    {
        // FindObjectsOfTypeAll also returns inactive objects, which lets this find the objects
        // hideDoors deactivated, whereas GameObject.Find would miss them.
        GameObject[] gameObjectsInTheLoadedScene =
            Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in gameObjectsInTheLoadedScene)
        {
            foreach (string nameToCheck in names)
            {
                if (go.name.StartsWith(nameToCheck))
                {
                    go.SetActive(true);
                }
            }
        }

        hideDoorsButton.SetActive(true);
        showDoorsButton.SetActive(false);
    }
}
