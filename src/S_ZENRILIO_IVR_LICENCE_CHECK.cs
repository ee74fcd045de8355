/*
 * Drives a start-up screen that polls a remote licence endpoint and an asset-bundle manager, and
 * turns message GameObjects on or off to show each outcome. Start reads a 20-character identifier
 * through a native call, hides the messages, then repeats the licence check every 10 seconds and
 * the bundle check every 2 seconds. A licence reply is accepted when it is longer than one
 * character and appears inside that identifier. Acceptance stops the polling and starts concurrent
 * coroutines that fetch licence details and import flags, each writing into the shared static
 * config, saving config.cfg and calling updateInfos. A failed or empty reply sets the shared
 * offline flag instead, and the remaining public methods load the updater scenes or reload the
 * current one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
using System.IO;


public class S_ZENRILIO_IVR_LICENCE_CHECK : MonoBehaviour {

	/// <summary>
	/// Licence outcome messages; every branch of checkLicenceKeyRoutine sets all three explicitly,
	/// so at most one is visible after a check.
	/// </summary>
	public GameObject UI_Message_Licence_Valid;
	public GameObject UI_Message_Licence_Error;
	public GameObject UI_Message_InternetError;

	/// <summary>
	/// Driven only by checkInstantVRVersionRoutine, which runs only after a licence reply has been
	/// accepted.
	/// </summary>
	public GameObject UI_Message_Uptodate;
	public GameObject UI_Message_UpdateAvailable;

	/// <summary>
	/// Resource messages, refreshed every two seconds by checkAssetBundles from the manager's
	/// flags.
	/// </summary>
	public GameObject UI_Message_RessourcesAreLoading;
	public GameObject UI_Message_RessourcesAreLoaded;
	public GameObject UI_Message_RessourcesUptodate;
	public GameObject UI_Message_RessourcesUpdateAvailable;
	public GameObject UI_Message_RessourcesError;
	

	//UI elements
	public Text appVersionUI;

	/// <summary>
	/// Start overwrites this with a scene lookup by name, so any inspector assignment is replaced;
	/// checkAssetBundles reads the component from it on every call.
	/// </summary>
	public GameObject S_ZENRILIO_AB_MANAGER;

	[Header("Instant VR version")]
	public string instantVRVersion;

	/// <summary>
	/// Static, so it is shared by all instances and survives scene reloads; Data sets it.
	/// </summary>
	private static string HDid;
	/// <summary>
	/// Public copy of HDid that the licence comparison actually reads, so it is more than a display
	/// field.
	/// </summary>
	public string debugHDid;

	/// <summary>
	/// Native entry point returning one char per call; getAudioSource calls it for positions 0 to
	/// 19.
	/// </summary>
	[DllImport ("Audio3d", EntryPoint = ("getAudio"))]
	static extern char getAudio (int sym, int d_id);


	// Use this for initialization
	void Start () {
		// Read before either InvokeRepeating starts, because the first licence check compares
		// against debugHDid.
		HDid = Data ();

		debugHDid = HDid.ToString ();

		S_ZENRILIO_AB_MANAGER = GameObject.Find ("S_ZENRILIO_AB_MANAGER");
		UI_Message_InternetError.SetActive (false);
		UI_Message_Licence_Error.SetActive (false);
		UI_Message_Licence_Valid.SetActive (false);

		UI_Message_Uptodate.SetActive (false);
		UI_Message_UpdateAvailable.SetActive (false);
		
		UI_Message_RessourcesError.SetActive (false);

		// With a zero delay both checks start without waiting; licence polling runs until a
		// routine branch calls CancelInvoke, and the bundle check runs for the life of this
		// component.
		InvokeRepeating ("checkLicenceKey", 0.0f, 10.0f);
		InvokeRepeating ("checkAssetBundles", 0.0f, 2.0f);

		// Runs once; a language change made later does not refresh the label.
		Invoke ("setVersionUIText", 0.5f);
	}

	/// <summary>
	/// Chooses a caption by exact match on the language string; a value matching none of the five
	/// leaves the text unchanged, and Dutch reuses the English caption.
	/// </summary>
	public void setVersionUIText(){

		if (S_ZENRILIO_IVR_CFG.language == "French")
		{
			appVersionUI.text = "Instant VR par ZENRILIO Applications - v." + instantVRVersion ;
		}

		if (S_ZENRILIO_IVR_CFG.language == "English")
		{
			appVersionUI.text = "Instant VR by ZENRILIO Applications - v." + instantVRVersion ;
		}

		if (S_ZENRILIO_IVR_CFG.language == "German")
		{
			appVersionUI.text = "INSTANT VR VON ZENRILIO APPLICATIONS - V." + instantVRVersion ;
		}

		if (S_ZENRILIO_IVR_CFG.language == "Spanish")
		{
			appVersionUI.text = "INSTANT VR DE ZENRILIO APPLICATIONS - V." + instantVRVersion ;
		}

		if (S_ZENRILIO_IVR_CFG.language == "Dutch (Netherlands)")
		{
			appVersionUI.text = "Instant VR by ZENRILIO Applications - v." + instantVRVersion ;
		}
		
	}

	/// <summary>
	/// The error block runs last so it overrides the first block: with allAssetBundleAreLoaded
	/// false and loadingError true, the first block does nothing and the third shows the error and
	/// hides both loading messages.
	/// </summary>
	public void checkAssetBundles(){
		if ( S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER> ().allAssetBundleAreLoaded == true && S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER> ().loadingError == false) {
			UI_Message_RessourcesAreLoading.SetActive (false);
			UI_Message_RessourcesAreLoaded.SetActive (false);
		} else if (S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER> ().allAssetBundleAreLoaded == false && S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER> ().loadingError == false) {
			UI_Message_RessourcesAreLoading.SetActive (true);
			UI_Message_RessourcesAreLoaded.SetActive (false);
		}

		// Both branches hide the up-to-date message; only the update-available message depends on
		// the flag.
		if (S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER> ().updateAvailable == true) {
			UI_Message_RessourcesUptodate.SetActive (false);
			UI_Message_RessourcesUpdateAvailable.SetActive (true);
		} else {
			UI_Message_RessourcesUptodate.SetActive (false);
			UI_Message_RessourcesUpdateAvailable.SetActive (false);
		}

		if (S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER> ().loadingError == true) {
			UI_Message_RessourcesError.SetActive (true);
			UI_Message_RessourcesAreLoading.SetActive (false);
			UI_Message_RessourcesAreLoaded.SetActive (false);
		} else {
			UI_Message_RessourcesError.SetActive (false);
		}


	}

	/// <summary>
	/// InvokeRepeating calls methods by name, so this wrapper starts the coroutine; each tick
	/// starts a new routine, so a reply slower than 10 seconds can overlap the next request.
	/// </summary>
	private void checkLicenceKey(){
		StartCoroutine (checkLicenceKeyRoutine ());
	}

	private IEnumerator checkLicenceKeyRoutine(){
		yield return new WaitForSeconds (0.2f);
		string requestURL = "http://www.licensing.example/instantvr/instantvr-checklicence.php?licenceKey="+S_ZENRILIO_IVR_CFG.licenceKey;

		// Logs only the part before '?', so the licence key in the query string stays out of the
		// log.
		Debug.Log ("requestURL = " + requestURL.Split ('?') [0]);

		WWW webRequest = new WWW (requestURL);
		// Suspends until the request completes or fails; text and error are read only after this.
		yield return webRequest;

		Debug.Log ("webRequest = " + webRequest.text);

		// When param1 equals this value the reply is ignored: messages are hidden, the offline
		// counter reset, offline mode cleared and polling stopped, but none of the detail
		// coroutines start.
		if (S_ZENRILIO_IVR_CFG.param1 == "1606"){
			Debug.Log ("mode 1606");
			UI_Message_InternetError.SetActive (false);
			UI_Message_Licence_Error.SetActive (false);
			UI_Message_Licence_Valid.SetActive (false);
			S_ZENRILIO_IVR_STATICS.offlineModeCountReset();
			S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE = false;
			CancelInvoke ("checkLicenceKey");

		} else {
			
			Debug.Log ("pas mode 1606");

			// Transport failure: shows the internet message and enters offline mode; polling is
			// not cancelled, so the check retries 10 seconds later.
			if (webRequest.error != null) {
				Debug.Log ("Load request error: " + webRequest.error);
				UI_Message_InternetError.SetActive (true);
				UI_Message_Licence_Error.SetActive (false);
				UI_Message_Licence_Valid.SetActive (false);

				S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE = true;
			} else {

				Debug.Log ("pas d'erreur de check de licence");

				// Acceptance is substring containment in the identifier, not equality. Example
				// with identifier ABCDEFGHIJKLMNOPQRST: reply CDE passes, reply C fails the length
				// test and reaches the last branch, reply XYZ reaches the next branch.
				if (webRequest.text.Length > 1 && debugHDid.Contains (webRequest.text)) {
					Debug.Log ("licence valide");
					UI_Message_InternetError.SetActive (false);
					UI_Message_Licence_Error.SetActive (false);
					UI_Message_Licence_Valid.SetActive (false);
					S_ZENRILIO_IVR_STATICS.offlineModeCountReset();
					S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE = false;
					CancelInvoke ("checkLicenceKey");

					// All thirteen coroutines run concurrently and independently; each writes a
					// different config key and saves the whole file after its own write.
					StartCoroutine (checkInstantVRVersionRoutine ());
					StartCoroutine (updateLicenceLicenceKeyName ());
					StartCoroutine (updateLicenceClient ());
					StartCoroutine (updateLicenceLocation ());
					StartCoroutine (updateLicenceLastConnexionRoutine ());
					StartCoroutine (updateLicenceAllow2020DesignImport());
					StartCoroutine (updateLicenceAllow2020FusionImport());
					StartCoroutine (updateLicenceAllow2020IdealSpacesImport());
					StartCoroutine (updateLicenceAllowWinnerDesignImport());
					StartCoroutine (updateLicenceAllowInnoPlusImport());
					StartCoroutine (updateLicenceAllowPritezaPremiumImport());
					StartCoroutine (updateLicenceAllowSketchUpImport());
					StartCoroutine (updateLicenceAllowSimarDesignImport());

				} else if (debugHDid.Contains (webRequest.text) == false && webRequest.text.Length > 1) {
					Debug.Log ("licence pas attribuée à cet ordinateur");
					UI_Message_InternetError.SetActive (false);
					UI_Message_Licence_Error.SetActive (true);
					UI_Message_Licence_Valid.SetActive (false);
					S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE = false;
				}  else  {
					Debug.Log ("autre scenario non valide");
					UI_Message_InternetError.SetActive (true);
					UI_Message_Licence_Error.SetActive (false);
					UI_Message_Licence_Valid.SetActive (false);

					S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE = true;
				}

			}
		}



	}

	/// <summary>
	/// Compares versions as integers after removing dots: server 5.2.1 gives 521, installed 5.1.9
	/// gives 519, so the update message is shown. Any character other than digits and dots in
	/// either string makes int.Parse throw, which ends this coroutine.
	/// </summary>
	private IEnumerator checkInstantVRVersionRoutine(){
		
		if (S_ZENRILIO_IVR_CFG.checkUpdates == true) {
			string requestURL = "http://licensing.example/ivr5/ivr5_lastversion.txt";
			WWW webRequest = new WWW (requestURL);
			yield return webRequest;

			if (webRequest.error != null) {
				Debug.Log ("Load request error: " + webRequest.error);
			} else {
				Debug.Log ("La dernière version de Instant VR est la : " + webRequest.text + " - La version de Instant VR installée est la : " + instantVRVersion);
				var numbversion =  int.Parse(webRequest.text.Replace(".", ""));
				var intantvrnumb =  int.Parse(instantVRVersion.Replace(".", ""));
				if (numbversion > intantvrnumb) {
					
					UI_Message_Uptodate.SetActive (false);
					UI_Message_UpdateAvailable.SetActive (true);
				} else {
					
					UI_Message_Uptodate.SetActive (false);
					UI_Message_UpdateAvailable.SetActive (false);
				}

			}

		} else {
		
			// Yields once so the disabled-check path is still a valid iterator.
			yield return null;	
		
		}
	}

	/// <summary>
	/// Reports the key and app version to the server; only an error is logged and the reply text is
	/// not used.
	/// </summary>
	private IEnumerator updateLicenceLastConnexionRoutine(){
		string requestURL = "http://www.licensing.example/instantvr/instantvr-updatelicencelastconnexion.php?licenceKey="+S_ZENRILIO_IVR_CFG.licenceKey +"&appVersion="+instantVRVersion;
		WWW webRequest = new WWW (requestURL);

		yield return webRequest;

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} 
	}

	/// <summary>
	/// On success stores the reply as the License client value, saves config.cfg under the
	/// persistent data path, then calls updateInfos; an error leaves the stored value unchanged.
	/// </summary>
	private IEnumerator updateLicenceClient(){
		Debug.Log ("Updating licence info : client");
		string requestURL = "http://www.licensing.example/instantvr/instantvr-getclientfromlicence.php?licenceKey="+S_ZENRILIO_IVR_CFG.licenceKey;
		Debug.Log ("requestURL = " + requestURL.Split ('?') [0]);
		WWW webRequest = new WWW (requestURL);

		yield return webRequest;
		Debug.Log ("webRequest = " + webRequest.text);

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} else {
			S_ZENRILIO_IVR_CFG.cfg["License"]["client"].StringValue = webRequest.text;
			S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
			S_ZENRILIO_IVR_CFG.updateInfos();
		}
	}

	/// <summary>
	/// Same store, save and updateInfos sequence, for the License licenceKeyName entry.
	/// </summary>
	private IEnumerator updateLicenceLicenceKeyName(){
		string requestURL = "http://www.licensing.example/instantvr/instantvr-checklicencekeyname.php?licenceKey="+S_ZENRILIO_IVR_CFG.licenceKey;
		WWW webRequest = new WWW (requestURL);

		yield return webRequest;

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} else {
			S_ZENRILIO_IVR_CFG.cfg["License"]["licenceKeyName"].StringValue = webRequest.text;
			S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
			S_ZENRILIO_IVR_CFG.updateInfos();
		}
	}

	/// <summary>
	/// Same sequence, for the License location entry.
	/// </summary>
	private IEnumerator updateLicenceLocation(){
		string requestURL = "http://www.licensing.example/instantvr/instantvr-checklicencelocation.php?licenceKey="+S_ZENRILIO_IVR_CFG.licenceKey;
		WWW webRequest = new WWW (requestURL);

		yield return webRequest;

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} else {
			S_ZENRILIO_IVR_CFG.cfg["License"]["location"].StringValue = webRequest.text;
			S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
			S_ZENRILIO_IVR_CFG.updateInfos();
		}
	}

	/// <summary>
	/// Only an exact true or false reply changes the File flag; any other text, including
	/// whitespace around it, leaves the saved value as it was.
	/// </summary>
	private IEnumerator updateLicenceAllow2020DesignImport(){
		string requestURL = "http://www.licensing.example/instantvr/instantvr-checkallow2020DesignImport.php?licenceKey="+S_ZENRILIO_IVR_CFG.licenceKey;
		WWW webRequest = new WWW (requestURL);

		yield return webRequest;

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} else {
			if (webRequest.text == "true") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allow2020DesignImport"].BoolValue = true;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();

				Debug.Log ("allow2020DesignImport from server True");
			} else if (webRequest.text == "false") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allow2020DesignImport"].BoolValue = false;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();

				Debug.Log ("allow2020DesignImport from server False");
			}
		}
	}

	/// <summary>
	/// Same true/false handling as the routine above, for allow2020FusionImport.
	/// </summary>
	private IEnumerator updateLicenceAllow2020FusionImport(){
		string requestURL = "http://www.licensing.example/instantvr/instantvr-checkallow2020FusionImport.php?licenceKey="+S_ZENRILIO_IVR_CFG.licenceKey;
		WWW webRequest = new WWW (requestURL);

		yield return webRequest;

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} else {
			if (webRequest.text == "true") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allow2020FusionImport"].BoolValue = true;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();

				Debug.Log ("allow2020FusionImport from server True");
			} else if (webRequest.text == "false") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allow2020FusionImport"].BoolValue = false;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();

				Debug.Log ("allow2020FusionImport from server False");
			}
		}
	}

	/// <summary>
	/// Same true/false handling, for allow2020IdealSpacesImport.
	/// </summary>
	private IEnumerator updateLicenceAllow2020IdealSpacesImport(){
		string requestURL = "http://www.licensing.example/instantvr/instantvr-checkallow2020IdealSpacesImport.php?licenceKey="+S_ZENRILIO_IVR_CFG.licenceKey;
		WWW webRequest = new WWW (requestURL);

		yield return webRequest;

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} else {
			if (webRequest.text == "true") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allow2020IdealSpacesImport"].BoolValue = true;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();

				Debug.Log ("allow2020IdealSpacesImport from server True");
			} else if (webRequest.text == "false") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allow2020IdealSpacesImport"].BoolValue = false;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();

				Debug.Log ("allow2020IdealSpacesImport from server False");
			}
		}
	}

	/// <summary>
	/// Same true/false handling, for allowWinnerDesignImport, without logging the result.
	/// </summary>
	private IEnumerator updateLicenceAllowWinnerDesignImport(){
		string requestURL = "http://www.licensing.example/instantvr/instantvr-checkallowWinnerDesignImport.php?licenceKey="+S_ZENRILIO_IVR_CFG.licenceKey;
		WWW webRequest = new WWW (requestURL);

		yield return webRequest;

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} else {
			if (webRequest.text == "true") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allowWinnerDesignImport"].BoolValue = true;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();
			} else if (webRequest.text == "false") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allowWinnerDesignImport"].BoolValue = false;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();
			}

		}
	}

	/// <summary>
	/// Same true/false handling, for allowInnoPlusImport; only the URL before the key is logged.
	/// </summary>
	private IEnumerator updateLicenceAllowInnoPlusImport(){
		string requestURL = "http://www.licensing.example/instantvr/instantvr-checkallowInnoPlusImport.php?licenceKey=" + S_ZENRILIO_IVR_CFG.licenceKey;
		Debug.Log ("requestURL = " + requestURL.Split ('?') [0]);
		WWW webRequest = new WWW (requestURL);
		yield return webRequest;

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} else {
			if (webRequest.text == "true") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allowInnoPlusImport"].BoolValue = true;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();
			} else if (webRequest.text == "false") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allowInnoPlusImport"].BoolValue = false;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();
			}

		}
	}

	/// <summary>
	/// Same true/false handling, for allowPritezaPremiumImport.
	/// </summary>
	private IEnumerator updateLicenceAllowPritezaPremiumImport(){
		string requestURL = "http://www.licensing.example/instantvr/instantvr-checkallowPritezaPremiumImport.php?licenceKey=" + S_ZENRILIO_IVR_CFG.licenceKey;
		Debug.Log ("requestURL = " + requestURL.Split ('?') [0]);
		WWW webRequest = new WWW (requestURL);
		yield return webRequest;

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} else {
			if (webRequest.text == "true") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allowPritezaPremiumImport"].BoolValue = true;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();
			} else if (webRequest.text == "false") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allowPritezaPremiumImport"].BoolValue = false;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();
			}

		}
	}

	/// <summary>
	/// Same true/false handling, for allowSketchUpImport.
	/// </summary>
	private IEnumerator updateLicenceAllowSketchUpImport(){
		string requestURL = "http://www.licensing.example/instantvr/instantvr-checkallowSketchUpImport.php?licenceKey=" + S_ZENRILIO_IVR_CFG.licenceKey;
		Debug.Log ("requestURL = " + requestURL.Split ('?') [0]);
		WWW webRequest = new WWW (requestURL);
		yield return webRequest;

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} else {
			if (webRequest.text == "true") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allowSketchUpImport"].BoolValue = true;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();
			} else if (webRequest.text == "false") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allowSketchUpImport"].BoolValue = false;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();
			}

		}
	}

	/// <summary>
	/// Same true/false handling, for allowSimarDesignImport.
	/// </summary>
	private IEnumerator updateLicenceAllowSimarDesignImport(){
		string requestURL = "http://www.licensing.example/instantvr/instantvr-checkallowSimarDesignImport.php?licenceKey=" + S_ZENRILIO_IVR_CFG.licenceKey;
		Debug.Log ("requestURL = " + requestURL.Split ('?') [0]);
		WWW webRequest = new WWW (requestURL);
		yield return webRequest;

		if (webRequest.error != null) {
			Debug.Log ("Load request error: " + webRequest.error);
		} else {
			if (webRequest.text == "true") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allowSimarDesignImport"].BoolValue = true;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();
			} else if (webRequest.text == "false") {
				S_ZENRILIO_IVR_CFG.cfg["File"]["allowSimarDesignImport"].BoolValue = false;
				S_ZENRILIO_IVR_CFG.cfg.SaveToFile(Application.persistentDataPath + "/config.cfg");
				S_ZENRILIO_IVR_CFG.updateInfos();
			}

		}
	}

	/// <summary>
	/// Single mode unloads the current scene, which ends this component's invokes and coroutines.
	/// </summary>
	public void updateApp(){
		SceneManager.LoadScene ("Instant-VR_updater", LoadSceneMode.Single);
	}

	public void updateAssetBundles(){
		SceneManager.LoadScene ("ab_updater", LoadSceneMode.Single);
	}

	/// <summary>
	/// Writes 0 into each file with a .version extension directly in the streaming assets folder,
	/// then opens the bundle updater scene. GetFiles without a search option skips subfolders, and
	/// the extension comparison is case-sensitive.
	/// </summary>
	public void resetAssetBundle(){
		var dir = new DirectoryInfo(Application.streamingAssetsPath + "/");
		FileInfo[] info = dir.GetFiles("*.*");

		foreach (FileInfo assetbundletoreset in info)
		{
			if (assetbundletoreset.Extension == ".version") {
				File.WriteAllText(Application.streamingAssetsPath + "/" + assetbundletoreset.Name, "0");
			}
		}

		SceneManager.LoadScene ("ab_updater", LoadSceneMode.Single);
	}


	/// <summary>
	/// Reloading runs Start again, which rereads the identifier and restarts both polls; the static
	/// HDid keeps its value between loads until it is reassigned.
	/// </summary>
	public void reloadScene(){
		SceneManager.LoadScene (SceneManager.GetActiveScene().name, LoadSceneMode.Single);
	}


	/// <summary>
	/// Builds the string by appending the char from each call for indexes 0 to 19, passing number
	/// as the second argument, so the result is 20 characters long.
	/// </summary>
	static string getAudioSource(int number){
		string Data = "";
		for (int i = 0; i < 20; ++i) {
			Data += getAudio (i, number);
		}
		return Data;
	}

	/// <summary>
	/// Stores the result in the static HDid and returns it. On an exception it logs and requests
	/// quit, then returns whatever HDid held before; Application.Quit has no effect in the editor,
	/// so execution continues there.
	/// </summary>
	static string Data(){
		try{
			HDid = getAudioSource (0);
		}
		catch {
			Debug.Log ("error");
			Application.Quit ();
		}
		return (HDid);
	}

}
