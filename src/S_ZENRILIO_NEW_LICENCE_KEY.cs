/*
 * Shows the licence entry canvas when the shared S_ZENRILIO_IVR_CFG config holds no licence key,
 * checks a typed key against a remote service, and on the user's confirmation stores it in that
 * config. On Start it builds HDid2 from the native getAudio call and copies it into debugHDid. The
 * check compares the service's reply with debugHDid, and the save request sends it along with the
 * user and machine names. Each request is a WWW coroutine that only logs on error and leaves the
 * panels unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using static S_ZENRILIO_IVR_CFG;
using UnityEngine.UI;

public class S_ZENRILIO_NEW_LICENCE_KEY : MonoBehaviour {

    public GameObject NewLicenceCanvas;

    public GameObject enterLicenceKeyUI;
    public InputField licenceKeyInputField;
    public GameObject saveLicenceKeyUI;
    public Text saveLicenceKeyText;
    public GameObject invalidLicenceKeyUI;
    public Text invalidLicenceKeyText;
    public GameObject licenceKeySaved;

    [DllImport("Audio3d", EntryPoint = "getAudio")]
    static extern char getAudio(int sym, int d_id);
    static string HDid2;
    private void Start()
    {
        // The canvas is hidden first and shown again only when the stored key is an empty string.
        Invoke("checkIfThereIsALicence", 0.2f);

        HDid2 = Data();
        debugHDid = HDid2;
    }

    void checkIfThereIsALicence()
    {
        NewLicenceCanvas.SetActive(false);

        if (S_ZENRILIO_IVR_CFG.cfg["License"]["licenceKey"].StringValue == "")
        {
            NewLicenceCanvas.SetActive(true);
        }
    }

    private void Update()
    {
        
    }

    public string debugHDid;

    public void checkEnteredLicenceKey()
    {
        StartCoroutine(checkEnteredLicenceKeyRoutine());
    }

    IEnumerator checkEnteredLicenceKeyRoutine()
    {
        string requestURL = "http://www.licence-server.example/instantvr/instantvr-checklicence.php?licenceKey="+licenceKeyInputField.text;
        // Only the part before '?' is logged, so the key and other query values stay out of the
        // log.
        Debug.Log("requestURL = " + requestURL.Split('?')[0]);

        WWW webRequest = new WWW(requestURL);

        yield return webRequest;

        if (webRequest.error != null)
        {
            Debug.Log("Load request error: " + webRequest.error);
        }

        else
        {
            enterLicenceKeyUI.SetActive(false);


            // A "free" reply, or a non-empty reply contained in debugHDid, shows the save panel.
            // An empty reply means the key is unknown. Any other reply is reported as a key
            // already in use on another computer.
            if (webRequest.text == "free")
            {
                saveLicenceKeyUI.SetActive(true);
                saveLicenceKeyText.text = "La clé de licence " + licenceKeyInputField.text + " est valide.";
            } 

            else if(webRequest.text != "" && debugHDid.Contains(webRequest.text))
            {
                saveLicenceKeyUI.SetActive(true);
                saveLicenceKeyText.text = "La clé de licence " + licenceKeyInputField.text + " est valide.";
            }

            else if (webRequest.text == "")
            {
                invalidLicenceKeyUI.SetActive(true);
                invalidLicenceKeyText.text = "Cette clé de licence n'existe pas";
            }
            
            else
            {
                invalidLicenceKeyUI.SetActive(true);
                invalidLicenceKeyText.text = "Cette clé de licence est déjà utilisé sur un autre ordinateur";
            }
        }
    }

    public void saveLicenceKey()
    {
        StartCoroutine(saveLicenceKeyRoutine());
    }


    IEnumerator saveLicenceKeyRoutine()
    {
        string requestURL = "http://www.licence-server.example/instantvr/instantvr-savelicencekey.php?" +
            "licenceKey=" + licenceKeyInputField.text + "&" +
            "systemUserName=" + System.Environment.UserName + "&" +
            "systemMachineName=" + System.Environment.MachineName + "&" +
            "systemUniqueIdentifier=" + debugHDid;

        Debug.Log("requestURL = " + requestURL.Split('?')[0]);

        WWW webRequest = new WWW(requestURL);

        yield return webRequest;

        if (webRequest.error != null)
        {
            Debug.Log("Save request error: " + webRequest.error);
        }

        else
        {
            Debug.Log(webRequest.ToString());

            // The key is written to config and saved only after the save request succeeded.
            S_ZENRILIO_IVR_CFG.cfg["License"]["licenceKey"].StringValue = licenceKeyInputField.text;
            S_ZENRILIO_IVR_CFG.SaveConfig();

            saveLicenceKeyUI.SetActive(false);
            licenceKeySaved.SetActive(true);
        }
    }


    IEnumerator getClientFromLicenceRoutine()
    {
        string requestURL = "http://www.licence-server.example/instantvr/instantvr-getclientfromlicence.php?" + "licenceKey=" + S_ZENRILIO_IVR_CFG.licenceKey;

        Debug.Log("requestURL = " + requestURL.Split('?')[0]);

        WWW webRequest = new WWW(requestURL);

        yield return webRequest;

        if (webRequest.error != null)
        {
            Debug.Log("Load request error: " + webRequest.error);
        }

        else
        {
            // The service's reply is stored as the client entry of the License section, then the
            // config is saved.
            S_ZENRILIO_IVR_CFG.cfg["License"]["client"].StringValue = webRequest.text;
            S_ZENRILIO_IVR_CFG.SaveConfig();
        }
    }


    /// <summary>
    /// Concatenates 20 native results, one per index 0 to 19, for the given number into a single
    /// string.
    /// </summary>
    static string getAudioSource(int number)
    {
        string deviceId = "";

        for (int i = 0; i < 20; i++)
        {
            deviceId = deviceId + getAudio(i, number).ToString();
        }

        return deviceId;
    }

    static string Data()
    {
        // If the native call throws, the exception is logged and the application is asked to quit.
        // HDid2 then keeps whatever it held before, which is null on the first call.
        try
        {
            HDid2 = getAudioSource(0);
        }

        catch
        {
            Debug.Log("error");
            Application.Quit();
        }

        return HDid2;
    }
}
