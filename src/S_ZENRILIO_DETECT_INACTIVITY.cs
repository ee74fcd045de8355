/*
 * Counts idle time in fixed steps and switches scenes once it passes the configured screensaver
 * delay. Update resets the counter on leftward or downward mouse movement or any key.
 * checkFunction, called every checktime seconds, adds the step, resets it while a headset reports
 * a present user, shows a warning shortly before the deadline, and loads the menu or video scene
 * after the deadline.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using UnityEngine.UI;


public class S_ZENRILIO_DETECT_INACTIVITY : MonoBehaviour
{

    /// <summary>
    /// Seconds of inactivity, increased only in checktime-sized steps, so it always advances in
    /// multiples of checktime.
    /// </summary>
    public float inactiveTime;

    public float checktime = 3;
    public float warningMessageTime = 15;


    public GameObject screensaverMessageGo;
    public Text screensaverMessageText;

    void Start()
    {
        // hide screensalver warning message
        screensaverMessageGo.SetActive(false);

        // The repeat interval is fixed here from checktime; changing checktime later changes the
        // step added, not how often the check runs.
        InvokeRepeating("checkFunction", checktime, checktime);
    }

    // Update is called once per frame
    void Update()
    {
        // Only leftward or downward movement resets the timer; movement only right or up does not.
        if (Input.GetAxis("Mouse X") < 0)
        {
            inactiveTime = 0; // reset
            screensaverMessageGo.SetActive(false);
        }
        if (Input.GetAxis("Mouse Y") < 0)
        {
            inactiveTime = 0; // reset
            screensaverMessageGo.SetActive(false);
        }
        if (Input.anyKey)
        {
            inactiveTime = 0; // reset
            screensaverMessageGo.SetActive(false);
        }
    }

    // check user activity function
    public void checkFunction()
    {
        // With checktime 3, the counter reads 3, 6, 9… on successive ticks.
        inactiveTime = inactiveTime + checktime;
 
        // While the headset reports a user, the counter is reset on every tick, so the screensaver
        // never starts with the headset on.
        if (XRDevice.userPresence == UserPresenceState.Present)
        {
            inactiveTime = 0; // reset
            screensaverMessageGo.SetActive(false);
        }

        // if inactive close to deadline, alert
        if (inactiveTime + warningMessageTime > S_ZENRILIO_IVR_CFG.screensaverDelay)
        {

            // With delay 60 and warning 15, the warning shows once inactiveTime passes 45, i.e.
            // from 48 on with 3-second steps.
            screensaverMessageGo.SetActive(true);
            screensaverMessageText.text = "Le logiciel va bientôt lancer l'écran de veille. Bougez la souris ou le casque pour annuler";

        }

        // if active (close to deadline), hide alert
        if (inactiveTime + warningMessageTime < S_ZENRILIO_IVR_CFG.screensaverDelay)
        {

            // At exactly 45 (45 + 15 = 60), neither comparison is true, so the warning keeps its
            // previous state.
            screensaverMessageGo.SetActive(false);

        }

        // when screensaver delay is over, load menu or video scene
        if (inactiveTime > S_ZENRILIO_IVR_CFG.screensaverDelay)
        {

            // Checked only once inactiveTime is strictly over the delay, e.g. 63 when the delay is
            // 60; with any type other than "Menu" or "Video" nothing loads and the check keeps
            // running.
            if (S_ZENRILIO_IVR_CFG.screensaverType == "Menu")
            {
                SceneManager.LoadScene(0);
            }


            if (S_ZENRILIO_IVR_CFG.screensaverType == "Video")
            {
                SceneManager.LoadScene(1);
            }

        }

    }
}
