/*
 * After a half-second delay, loads the survey address from the shared configuration into the
 * embedded browser on the assigned object.
 */
using UnityEngine;

public class S_ZENRILIO_SURVEY_BROWSER_MANAGER : MonoBehaviour
{
    public GameObject browser;

    void Start()
    {
        // Invoke finds the method by its string name, so renaming loadSurvey breaks this call
        // without an error.
        Invoke("loadSurvey", 0.5f); // delay a bit before initializing the browser
     
      
    }

  

    void Update()
    {
        
    }

    public void loadSurvey()
    {
        Debug.Log("Loading survey at url : " + S_ZENRILIO_IVR_CFG.surveyUrl);
        browser.GetComponent<ZenFulcrum.EmbeddedBrowser.Browser>().LoadURL(S_ZENRILIO_IVR_CFG.surveyUrl, true);
    }


}
