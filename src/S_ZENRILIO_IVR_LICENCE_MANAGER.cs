/*
 * Gates startup on a licence check against a remote server and shows a panel for each outcome.
 * After a short delay, startRoutine records the user name, machine name and device identifier and
 * hides the licence and update panels. It then either asks for a key or runs checkLicence on the
 * key already held by S_ZENRILIO_IVR_CFG. A key is accepted when the server's reply equals this
 * device's identifier; after that, the last connection is reported and the version file is
 * checked. A newly typed key goes through checkEnteredLicenceKeyRoutine and then
 * saveLicenceKeyRoutine, which writes the key to the config and fetches the client name.
 * Separately, Update copies the asset bundle manager's flags onto three panels every frame.
 */
using System;
using System.Collections;
using PygmyMonkey.FileBrowser;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class S_ZENRILIO_IVR_LICENCE_MANAGER : MonoBehaviour
{
    /// <summary>
    /// Resolved by name in Start, and Update reads its S_ZENRILIO_AB_MANAGER component every frame,
    /// so the scene must contain an object with exactly this name.
    /// </summary>
    public GameObject S_ZENRILIO_AB_MANAGER;
    
    [Header("User computer unique variables")]
    public string systemUserName;
    public string systemMachineName;
    public string systemUniqueIdentifier;
    /// <summary>
    /// Raw text of the last server reply. checkEnteredLicenceKeyRoutine and checkLicence compare it
    /// with systemUniqueIdentifier and with the literal "free".
    /// </summary>
    public string systemUniqueIdentifierRequested;
    
    /// <summary>
    /// Set to true only in checkLicence's accepting branches; nothing in this class sets it back to
    /// false, and offLigneMode leaves it unchanged.
    /// </summary>
    public bool licenceIsValid;

    
    [Header("Instant VR version")]
    public string instantVRVersion;
    
    [Header("UI")]
    public GameObject enterLicenceKeyUI;
    public InputField licenceKeyInputField;
    public GameObject saveLicenceKeyUI;
    public Text saveLicenceKeyText;
    public InputField licenceKeyNameInputField;
    public GameObject invalidLicenceKeyUI;
    public Text invalidLicenceKeyText;
    public GameObject licenceKeySaved;

    public GameObject checkLicenceUI;
    public Text checkLicenceText;
    
    public GameObject invalidLicenceUI;

    public GameObject validLicenceUI;

    public GameObject noInternetConnexionUI;

    public GameObject updateAppUI;
    public Text appVersionUI;
    
    public GameObject updateAbUI;
    public GameObject dontUpdateAbUI;
    public GameObject abLoadingUI;
    public Text abStatusText;

    // Start is called before the first frame update
    void Start()
    {
        // startRoutine runs synchronously only up to its first yield, a 0.2 s wait, so the Find on
        // the next line completes before any of its panel logic runs.
        StartCoroutine(startRoutine());

        S_ZENRILIO_AB_MANAGER = GameObject.Find("S_ZENRILIO_AB_MANAGER");
    }

    /// <summary>
    /// Polls the bundle manager each frame. While bundles load, or while it is still looking for
    /// updates, only the loading panel shows. After that, exactly one of the update or no-update
    /// panels shows, depending on updateAvailable.
    /// </summary>
    void Update()
    {
        abStatusText.text = S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().AbStatus;

        if (S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().allAssetBundleAreLoaded == false)
        {
            updateAbUI.SetActive(false);
            dontUpdateAbUI.SetActive(false);
            abLoadingUI.SetActive(true);
        }
        else if (S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().allAssetBundleAreLoaded == true && S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().lookingForUpdates == true)
        {
            updateAbUI.SetActive(false);
            dontUpdateAbUI.SetActive(false);
            abLoadingUI.SetActive(true);  
        }
        else if (S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().allAssetBundleAreLoaded == true && S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().lookingForUpdates == false && S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().updateAvailable == false)
        {
            updateAbUI.SetActive(false);
            dontUpdateAbUI.SetActive(true);
            abLoadingUI.SetActive(false);        
        }
        else if (S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().allAssetBundleAreLoaded == true && S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().lookingForUpdates == false && S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().updateAvailable == true)
        {
            updateAbUI.SetActive(true);
            dontUpdateAbUI.SetActive(false);
            abLoadingUI.SetActive(false);            
        }
        
        
        
        
    }

    IEnumerator startRoutine()
    {
        // The identity fields below stay empty until this 0.2 s delay has passed.
        yield return new WaitForSeconds(0.2f);
        
        systemUserName = Environment.UserName;
        systemMachineName = Environment.MachineName;
        // The server reply must equal this value for a key to be accepted on this machine.
        systemUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;

        // Starts from a known state with every licence and update panel hidden. abLoadingUI is not
        // touched here because Update drives it.
        enterLicenceKeyUI.SetActive(false);
        saveLicenceKeyUI.SetActive(false);
        invalidLicenceKeyUI.SetActive(false);
        licenceKeySaved.SetActive(false);
            
        checkLicenceUI.SetActive(false);
        invalidLicenceUI.SetActive(false);
        validLicenceUI.SetActive(false);
            
        noInternetConnexionUI.SetActive(false);
            
        updateAppUI.SetActive(false);
        updateAbUI.SetActive(false);
        dontUpdateAbUI.SetActive(false);
        appVersionUI.text = "Version " + instantVRVersion;

        // An empty stored key sends the user to key entry. Any other value is checked online, and
        // the checking panel stays visible until checkLicence gets a reply.
        if (S_ZENRILIO_IVR_CFG.licenceKey == "")
        {
            Debug.Log("No licence key is stored in the Cfg");
            enterLicenceKeyUI.SetActive(true);                
        }
        else if (S_ZENRILIO_IVR_CFG.licenceKey != "")
        {
            checkLicenceUI.SetActive(true);
            StartCoroutine(checkLicence());                
        }
    }

    public void checkEnteredLicenceKey()
    {
        StartCoroutine(checkEnteredLicenceKeyRoutine());
    }

    IEnumerator checkEnteredLicenceKeyRoutine()
    {
        // The typed key is appended to the query string as typed. The log line keeps only the part
        // before '?', so the key itself is not logged.
        string requestURL = "http://www.vr-licensing.example/instantvr/instantvr-checklicence.php?licenceKey=" + licenceKeyInputField.text;
        Debug.Log("requestURL = " + requestURL.Split('?')[0]);
        WWW webRequest = new WWW(requestURL);
        yield return webRequest;

        // On a network error only a log line is written and the entry panel stays open, so the
        // user can submit again.
        if (webRequest.error != null)
        {
            Debug.Log ("Load request error: " + webRequest.error);
        }
        else
        {
            systemUniqueIdentifierRequested = webRequest.text;
            
            enterLicenceKeyUI.SetActive(false);

            // Four outcomes. "free", or a reply equal to this device's identifier, offers to save
            // the key. An empty reply means the key is unknown. Any other reply is treated as
            // another machine's identifier, so with device "abc" and reply "xyz" the last branch
            // refuses the key.
            if (systemUniqueIdentifierRequested == "free")
            {
                saveLicenceKeyUI.SetActive(true);
                saveLicenceKeyText.text = "La clé de licence " + licenceKeyInputField.text + " est valide.";
            }
            else if (systemUniqueIdentifierRequested == systemUniqueIdentifier)
            {
                saveLicenceKeyUI.SetActive(true);
                saveLicenceKeyText.text = "La clé de licence " + licenceKeyInputField.text + " est valide.";                
            }
            else if (systemUniqueIdentifierRequested == "")
            {
                invalidLicenceKeyUI.SetActive(true);
                invalidLicenceKeyText.text = "Cette clé de licence n'existe pas";
            }
            else
            {
                invalidLicenceKeyUI.SetActive(true);
                invalidLicenceKeyText.text = "Cette clé de licence est déjà hah utilisé sur un autre ordinateur";
            }
        }
    }

IEnumerator checkLicence()
    {
        string requestURL = "http://www.vr-licensing.example/instantvr/instantvr-checklicence.php?licenceKey=" + S_ZENRILIO_IVR_CFG.licenceKey;
        Debug.Log("requestURL = " + requestURL.Split('?')[0]);
        WWW webRequest = new WWW(requestURL);
        yield return webRequest;

        // The checking panel is hidden before branching, so exactly one of the no-connection,
        // valid or invalid panels follows.
        checkLicenceUI.SetActive(false);
        
        if (webRequest.error != null)
        {
            Debug.Log ("Load request error: " + webRequest.error);
            // offLigneMode is the handler that closes this panel and sets the static offline flag.
            noInternetConnexionUI.SetActive(true);
        }
        else
        {
            systemUniqueIdentifierRequested = webRequest.text;
            
            // When the config's client equals this literal, the identifier comparison is skipped,
            // but the request must still have succeeded.
            if (S_ZENRILIO_IVR_CFG.client == "Calvitec")
            {
                validLicenceUI.SetActive(true);
                // Both follow-up coroutines start side by side without waiting for each other.
                // checkInstantVRVersion may later swap the valid panel for the update panel.
                StartCoroutine(updateLicenceLastConnexionRoutine());
                licenceIsValid = true;
                S_ZENRILIO_IVR_STATICS.offlineModeCountReset();
                StartCoroutine(checkInstantVRVersion());
            }
            else if (systemUniqueIdentifierRequested == systemUniqueIdentifier)
            {
                validLicenceUI.SetActive(true);
                StartCoroutine(updateLicenceLastConnexionRoutine());
                licenceIsValid = true;
                S_ZENRILIO_IVR_STATICS.offlineModeCountReset();
                StartCoroutine(checkInstantVRVersion());
            }
            else
            {
                // A mismatch shows only the invalid panel. resetLicenceKeyInCfg clears the stored
                // key so that startup asks for a new one.
                invalidLicenceUI.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Started after a key is saved. It writes the server's reply to the config under
    /// License/client and saves it. A failed request is only logged.
    /// </summary>
    IEnumerator getClientFromLicenceRoutine()
    {
        string requestURL = "http://www.vr-licensing.example/instantvr/instantvr-getclientfromlicence.php?licenceKey=" + S_ZENRILIO_IVR_CFG.licenceKey;
        Debug.Log("requestURL = " + requestURL.Split('?')[0]);
        WWW webRequest = new WWW(requestURL);
        yield return webRequest;

        checkLicenceUI.SetActive(false);
        
        if (webRequest.error != null)
        {
            Debug.Log ("Load request error: " + webRequest.error);
        }
        else
        {
            S_ZENRILIO_IVR_CFG.cfg["License"]["client"].StringValue = webRequest.text;
            S_ZENRILIO_IVR_CFG.SaveConfig();
        }
    }

    public void saveLicenceKey()
    {
        StartCoroutine(saveLicenceKeyRoutine());
    }
    
    IEnumerator saveLicenceKeyRoutine()
    {
        // Sends the typed key and name together with this machine's user name, machine name and
        // device identifier, all concatenated into the query string.
        string requestURL = "http://www.vr-licensing.example/instantvr/instantvr-savelicencekey.php?licenceKey=" + licenceKeyInputField.text + "&licenceKeyName=" + licenceKeyNameInputField.text + "&systemUserName=" + systemUserName + "&systemMachineName=" + systemMachineName + "&systemUniqueIdentifier=" + systemUniqueIdentifier;
        Debug.Log("requestURL = " + requestURL.Split('?')[0]);
        WWW webRequest = new WWW(requestURL);
        yield return webRequest;

        if (webRequest.error != null)
        {
            Debug.Log ("Save request error: " + webRequest.error);
        }
        else
        {
            Debug.Log(webRequest);
            // The config is written only after an error-free reply, so a failed save leaves the
            // stored key unchanged and the save panel open.
            S_ZENRILIO_IVR_CFG.cfg["License"]["licenceKey"].StringValue = licenceKeyInputField.text;
            S_ZENRILIO_IVR_CFG.cfg["License"]["licenceKeyName"].StringValue = licenceKeyNameInputField.text;
            S_ZENRILIO_IVR_CFG.SaveConfig();
            saveLicenceKeyUI.SetActive(false);
            licenceKeySaved.SetActive(true);  
            
            // Chained after the save succeeds; it reads the key from
            // S_ZENRILIO_IVR_CFG.licenceKey, not from the input field.
            StartCoroutine(getClientFromLicenceRoutine());
        }
        
    }

    /// <summary>
    /// Reports the key and app version. The reply text is ignored, and errors are only logged.
    /// </summary>
    IEnumerator updateLicenceLastConnexionRoutine()
    {
        string requestURL = "http://www.vr-licensing.example/instantvr/instantvr-updatelicencelastconnexion.php?licenceKey=" + S_ZENRILIO_IVR_CFG.licenceKey + "&appVersion=" + instantVRVersion;
        Debug.Log("requestURL = " + requestURL.Split('?')[0]);
        WWW webRequest = new WWW(requestURL);
        yield return webRequest;

        if (webRequest.error != null)
        {
            Debug.Log ("Load request error: " + webRequest.error);
        }
    }

    /// <summary>
    /// Clears the stored key and name, saves, then reloads the scene so that startRoutine runs
    /// again from the stored configuration.
    /// </summary>
    public void resetLicenceKeyInCfg()
    {
        S_ZENRILIO_IVR_CFG.cfg["License"]["licenceKey"].StringValue = "";
        S_ZENRILIO_IVR_CFG.cfg["License"]["licenceKeyName"].StringValue = "";
        S_ZENRILIO_IVR_CFG.SaveConfig();
        reloadScene();
    }

    public void reloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void loadNextScene()
    {
        // Loads whatever scene sits at build index 1 in the build settings.
        SceneManager.LoadScene(1);
    }

    public void loadAbUpdater()
    {
        SceneManager.LoadScene("ab_updater");
    }

    public void updateApp()
    {
        SceneManager.LoadScene("Instant-VR_updater", LoadSceneMode.Single);
    } 

    /// <summary>
    /// Closes the update prompt and returns to the valid-licence panel without changing any state.
    /// </summary>
    public void ignoreUpdate()
    {
        validLicenceUI.SetActive(true);
        updateAppUI.SetActive(false);
    }

    /// <summary>
    /// Continues without a verified licence by showing the valid panel and raising the static
    /// offline flag; licenceIsValid stays false.
    /// </summary>
    public void offLigneMode()
    {
        validLicenceUI.SetActive(true);
        updateAppUI.SetActive(false);
        noInternetConnexionUI.SetActive(false);
        S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE = true;
    }

    IEnumerator checkInstantVRVersion()
    {
        // When update checks are off in the config, the else branch just waits one frame.
        if (S_ZENRILIO_IVR_CFG.checkUpdates == true)
        {
            string requestURL = "http://vr-licensing.example/updater/lastversion_0.3.x.x.txt";
            Debug.Log("requestURL = " + requestURL);
            WWW webRequest = new WWW(requestURL);
            yield return webRequest;

            if (webRequest.error != null)
            {
                Debug.Log ("Load request error: " + webRequest.error);
            }
            else
            {
                Debug.Log("La dernière version de Instant VR est la : " + webRequest.text + " - La version de Instant VR installée est la : " + instantVRVersion);
                if (webRequest.text != instantVRVersion)
                {
                    validLicenceUI.SetActive(false);
                    updateAppUI.SetActive(true);
                }
            } 
        }
        else
        {
            yield return null;
        }

    }
}
