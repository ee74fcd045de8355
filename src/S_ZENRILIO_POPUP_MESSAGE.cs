/*
 * Shows one shared popup message: displayMessage fills the text, shows the panel and starts the
 * timer, and Update hides the panel once timer passes delayInSeconds. Start must run first, since
 * it caches the static panel and text references that displayMessage uses.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class S_ZENRILIO_POPUP_MESSAGE : MonoBehaviour
{
    public float delayInSeconds = 5.0f;

    private static GameObject UIcontainer;
    private static Text textMessage;
    public static bool timerOn = false;
    public float timer;

    // Start is called before the first frame update
    void Start()
    {
        UIcontainer = this.transform.GetChild(0).gameObject;
        textMessage = this.transform.GetChild(0).GetChild(1).GetComponent<Text>();
        UIcontainer.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(timerOn == true)
        {
            timer += Time.deltaTime % 60;
            if(timer > delayInSeconds)
            {
                timerOn = false;
                timer = 0;
                UIcontainer.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A call while the popup is already shown replaces the text but does not reset timer, so the
    /// panel still hides delayInSeconds after the first display.
    /// </summary>
    public static void displayMessage(string message)
    {
        UIcontainer.SetActive(true);
        textMessage.text = message;
        timerOn = true;
    }
}
