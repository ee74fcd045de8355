/*
 * Every frame, shows or hides three project buttons to mirror three boolean flags, and offers a
 * call that opens the project folder under the application data path.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_ZENRILIO_SoftwareControl : MonoBehaviour
{

    public bool softDesign;
    public bool softFusion;
    public bool softWinner;

    public Button buttonDesign;
    public Button buttonFusion;
    public Button buttonWinner;
    // Start is called before the first frame update
    void Start()
    {

        
    }

    // Update is called once per frame
    void Update()
    {

        // Because this runs each frame, a changed flag takes effect on the next frame, and any
        // other code that toggles these buttons is overridden.
        ActiveProjetButton();


    }

    public void ProjectFolder()
    {
        // Process.Start hands the folder path to the operating system to open.
        System.Diagnostics.Process.Start(Application.dataPath + "/InstantVR_Projets/");

    }

    public void ActiveProjetButton()
    {

        // For each flag exactly one of its two checks matches, so each button ends up active
        // exactly when its flag is true.
        if (softDesign == true)
        {
            buttonDesign.gameObject.SetActive(true);
        }

        if (softDesign == false)
        {
            buttonDesign.gameObject.SetActive(false);
        }

        if (softFusion == true)
        {
            buttonFusion.gameObject.SetActive(true);
        }

        if (softFusion == false)
        {
            buttonFusion.gameObject.SetActive(false);
        }

        if (softWinner == true)
        {
            buttonWinner.gameObject.SetActive(true);
        }

        if (softWinner == false)
        {
            buttonWinner.gameObject.SetActive(false);
        }


    }


}
