/*
 * Shows a line of headset and controller status, read from the status component, in a small
 * window, and offers buttons to load the other scenes.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.XR;

using UnityEngine.SceneManagement;

public class S_ZENRILIO_HeadsetCheck : MonoBehaviour
{


    public Text debugUIText;

    public S_ZENRILIO_GET_VIVE_STATUS S_ZENRILIO_GET_VIVE_STATUS;

    // Start is called before the first frame update
    void Start()
    {
        // Windowed 960 by 540 at 60 Hz for this check scene; loadInstantVR later switches to 1920
        // by 1080 full screen.
        Screen.SetResolution(960, 540, false, 60);

        // The first update comes after 1 s, then one each second; the status component schedules
        // its first poll at 0 s, so its strings are normally set by then.
        InvokeRepeating("checkHeadset", 1, 1);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void checkHeadset()
    {
        debugUIText.text = "isPresent : " + this.S_ZENRILIO_GET_VIVE_STATUS.isPresent.ToString()
            + " --- loaded Device Name : " + this.S_ZENRILIO_GET_VIVE_STATUS.loadedDeviceName.ToString()
            + " --- is device active : " + this.S_ZENRILIO_GET_VIVE_STATUS.isDeviceActive.ToString()
            + " --- is headset detected : " + this.S_ZENRILIO_GET_VIVE_STATUS.isHeadsetDetected.ToString()
            + " --- is left controller detected : " + this.S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected.ToString()
            + " --- is right controller detected : " + this.S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected.ToString();
    }



    public void loadInstantVR()
    {
        SceneManager.LoadScene("Instant-VR", LoadSceneMode.Single);
        // The resolution is set right after the load call, while the scene change itself takes
        // effect later in the frame.
        Screen.SetResolution(1920, 1080, true, 60);
    }

    public void loadCheckHeadsetScene()
    {
        SceneManager.LoadScene("Instant-VR_HeadsetCheck", LoadSceneMode.Single);
    }

    public void loadHeadsetInitialisationScene()
    {
        SceneManager.LoadScene("Instant-VR_HeadsetInitialisation", LoadSceneMode.Single);
    }
}
