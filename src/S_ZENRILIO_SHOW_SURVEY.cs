/*
 * Opens the embedded browser panel on the configured survey URL, but only when a network is
 * reachable and the survey is enabled in the config; otherwise it just logs or does nothing.
 */
using UnityEngine;
using ZenFulcrum.EmbeddedBrowser;

public class S_ZENRILIO_SHOW_SURVEY : MonoBehaviour {

    public GameObject survey;
    public Browser browser;

	// Update is called once per frame
	void Update () {
	
	}

    public void showSurvey() {
        // With no network reachable the method stops before touching the panel, so the survey
        // stays hidden.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            Debug.Log("Can't open survey, check internet connection!");
            return;
        }

        Debug.Log(S_ZENRILIO_IVR_CFG.surveyState);
        if (S_ZENRILIO_IVR_CFG.surveyState == true) {
            survey.SetActive(true);

            Debug.Log("Loading survey at url : " + S_ZENRILIO_IVR_CFG.surveyUrl);

            browser.LoadURL(S_ZENRILIO_IVR_CFG.surveyUrl, true);
        }
    }
}
