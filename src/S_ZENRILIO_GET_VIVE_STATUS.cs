/*
 * Polls SteamVR and the XR input system every two seconds and turns the results into public flags,
 * strings and positions, plus status sprites on UI images. Each poll first marks every headset
 * image as not connected, then refines the headset state only when SteamVR reports the headset
 * connected. A controller counts as detected whenever its tracked local position is not exactly
 * zero. Other components read these fields, such as the headset check text and the initialisation
 * scenario that waits on the headset and right controller flags.
 */
using UnityEngine;

using UnityEngine.XR;

//Using OpenVR SDK
using Valve;
using Valve.VR;




//Vive Headset Status

public class S_ZENRILIO_GET_VIVE_STATUS : MonoBehaviour
{

    public string userPresence, isPresent;
    public string loadedDeviceName;
    public string isDeviceActive;


    public Vector3 LeftHandPos;
    public Vector3 RightHandPos;
    public Vector3 HeadPos;

    /// <summary>
    /// Copy of SteamVR's per-device connected array; index 0 feeds the headset flag, and 1 and 2
    /// feed the two light house flags.
    /// </summary>
    public bool[] steamVRconnectedInfos;

    public bool isHeadsetConnected;
    public bool isHeadsetDetected;

    public bool isFirstLightHouseDetected;
    public bool isSecondLightHouseDetected;

    public bool isLeftControllerDetected;
    public bool isRightControllerDetected;

    //UI
    public GameObject[] headsetStatusPlaceholder;
    public GameObject[] leftControllerStatusPlaceholder;
    public GameObject[] rightControllerStatusPlaceholder;

    public Sprite headsetStatusNotConnected;
    public Sprite headsetStatusNotDetected;
    public Sprite headsetStatusDetected;

    public Sprite controllerStatusNotDetected;
    public Sprite controllerStatusDetected;

    void Start()
    {
        // Runs at once and then every 2 seconds; the method is found by its name string, so
        // renaming it stops the polling.
        InvokeRepeating("checkViveStatus", 0, 2);
    }

    void checkViveStatus()
    {

        if (headsetStatusPlaceholder != null)
        {
            foreach (GameObject go in headsetStatusPlaceholder)
            {
                // Reset first; the headset branches below overwrite this only when the headset is
                // connected, so otherwise the images stay not connected.
                go.GetComponent<UnityEngine.UI.Image>().sprite = headsetStatusNotConnected;
            }
        }

        // When SteamVR is not active, the three connection flags keep their values from the last
        // poll instead of being cleared.
        if (SteamVR.active)
        {
            steamVRconnectedInfos = SteamVR.connected;

            if (steamVRconnectedInfos[0])
            {
                isHeadsetConnected = true;
            }
            else
            {
                isHeadsetConnected = false;
            }

            if (steamVRconnectedInfos[1])
            {
                isFirstLightHouseDetected = true;
            }
            else
            {
                isFirstLightHouseDetected = false;
            }

            if (steamVRconnectedInfos[2])
            {
                isSecondLightHouseDetected = true;
            }
            else
            {
                isSecondLightHouseDetected = false;
            }

        }



        // These strings are the text forms of the XR values, read for display by other components.
        userPresence = XRDevice.userPresence.ToString();

        isPresent = XRDevice.isPresent.ToString();

        loadedDeviceName = XRSettings.loadedDeviceName.ToString();

        isDeviceActive = XRSettings.isDeviceActive.ToString();

        LeftHandPos = InputTracking.GetLocalPosition(XRNode.LeftHand);
        RightHandPos = InputTracking.GetLocalPosition(XRNode.RightHand);

        // A tracked position of exactly Vector3.zero counts as no controller; any other value,
        // however small, counts as detected.
        if (LeftHandPos == Vector3.zero)
        {
            isLeftControllerDetected = false;
            if (leftControllerStatusPlaceholder != null)
            {
                foreach (GameObject go in leftControllerStatusPlaceholder)
                {
                    go.GetComponent<UnityEngine.UI.Image>().sprite = controllerStatusNotDetected;
                }
            }
        }
        else
        {

            isLeftControllerDetected = true;
            if (leftControllerStatusPlaceholder != null)
            {
                foreach (GameObject go in leftControllerStatusPlaceholder)
                {
                    go.GetComponent<UnityEngine.UI.Image>().sprite = controllerStatusDetected;
                }
            }
        }

        if (RightHandPos == Vector3.zero)
        {
            isRightControllerDetected = false;
            if (rightControllerStatusPlaceholder != null)
            {
                foreach (GameObject go in rightControllerStatusPlaceholder)
                {
                    go.GetComponent<UnityEngine.UI.Image>().sprite = controllerStatusNotDetected;
                }
            }
        }
        else
        {
            isRightControllerDetected = true;
            if (rightControllerStatusPlaceholder != null)
            {
                foreach (GameObject go in rightControllerStatusPlaceholder)
                {
                    go.GetComponent<UnityEngine.UI.Image>().sprite = controllerStatusDetected;
                }
            }
        }

        HeadPos = InputTracking.GetLocalPosition(XRNode.Head);

        // With the headset not connected, neither branch runs, so isHeadsetDetected keeps its old
        // value while the images show not connected.
        if (HeadPos == Vector3.zero && isHeadsetConnected)
        {
            isHeadsetDetected = false;
            if (headsetStatusPlaceholder != null)
            {
                foreach (GameObject go in headsetStatusPlaceholder)
                {
                    go.GetComponent<UnityEngine.UI.Image>().sprite = headsetStatusNotDetected;
                }
            }


        }
        else if (HeadPos != Vector3.zero && isHeadsetConnected)
        {
            isHeadsetDetected = true;
            if (headsetStatusPlaceholder != null)
            {
                foreach (GameObject go in headsetStatusPlaceholder)
                {
                    go.GetComponent<UnityEngine.UI.Image>().sprite = headsetStatusDetected;
                }
            }
        }



    }

}
