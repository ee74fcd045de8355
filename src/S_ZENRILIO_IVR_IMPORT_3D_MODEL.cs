using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Diagnostics;
using SharpConfig;
using TriLib;
using I2.Loc;
using Debug = UnityEngine.Debug;


public class S_ZENRILIO_IVR_IMPORT_3D_MODEL : MonoBehaviour {


	[Header ("Import info")]
	public string importType;
	/// <summary>
	/// Used only as the loader scale in GetAssetLoaderOptionsForSketchUp; 0.01 turns a 300-unit
	/// wall into 3 units, and a field left at 0 passes Scale 0 to the loader.
	/// </summary>
	public float importScale;
	/// <summary>
	/// When true, a successful import writes imported3DMName into
	/// S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME, and the two importers that follow a .wrl
	/// conversion also add a database entry.
	/// </summary>
	public bool isMainProject;
	/// <summary>
	/// Must be set before Start. The conversion flows later switch it to the converted .obj or .dae
	/// path and the Fusion flow to its temporary copy, so later reads such as the MTL lookups use
	/// the switched path.
	/// </summary>
	public string imported3DMFilePath;
	public string imported3DMName;
	/// <summary>
	/// Computed once in Start; after a .wrl conversion it still holds ".wrl", and that is the value
	/// passed to DBaddImportedProject.
	/// </summary>
	public string imported3DMExtension;
	public string importedModelDateTime;
	/// <summary>
	/// Sum of Time.deltaTime over frames with the loading screen up and no error set; it is not
	/// reset here, so a later loading phase keeps counting from the earlier total.
	/// </summary>
	public float loadingTime;
	/// <summary>
	/// Set inside the loader callback after a successful load; together with optimizing and the
	/// asset-bundle manager's optimizingFromAb it decides whether Update keeps the loading screen.
	/// </summary>
	public bool projectIsImported;
	/// <summary>
	/// True while Load2020DesignUserMat runs, which holds the loading screen up even after
	/// projectIsImported is already true.
	/// </summary>
	public bool optimizing;
	/// <summary>
	/// Set when the loader returns null or throws while starting; Update then shows the error text
	/// and stops advancing loadingTime, and since projectIsImported stays false the screen is not
	/// hidden.
	/// </summary>
	public bool loadingError;

	[Header ("Import gameObjects references")]
	public GameObject importedModelOptimized;
	/// <summary>
	/// Instantiated copy of importedModelOptimized whose renderers get ReverseNormalsScript; meshes
	/// above backfaceThresholdValue triangles are switched off in it.
	/// </summary>
	public GameObject importedModelOptimizedInverted;
	/// <summary>
	/// Assigned only in ImportDAEFrom2020DesignOld; parentModels and DestroyItems skip it while it
	/// is null.
	/// </summary>
	public GameObject importedModelRaw;
	/// <summary>
	/// Empty container created in Start for each import; parentModels moves it under this object.
	/// </summary>
	public GameObject importedModelOptimizedObjects;
	/// <summary>
	/// Found by name in lookForFloorAndCeiling; it stays unset when no active object under the
	/// loaded root matches, and toggleCeiling then does nothing.
	/// </summary>
	public GameObject ceiling;
	/// <summary>
	/// Counterpart found under importedModelOptimizedInverted; toggleCeiling flips it together with
	/// ceiling.
	/// </summary>
	public GameObject invertedCeiling;
	/// <summary>
	/// Found by name in lookForFloorAndCeiling; when unset, toggleFloor does nothing.
	/// </summary>
	public GameObject floor;
	/// <summary>
	/// Counterpart found under importedModelOptimizedInverted; toggleFloor flips it together with
	/// floor.
	/// </summary>
	public GameObject invertedFloor;

	[Header ("Stats")]
	public GameObject S_ZENRILIO_STATS;
	public GameObject S_ZENRILIO_DB_MANAGER;
	public float timeSinceLastTimeUpdate;
	public float timeUpdateRate;
	public float timeSinceImport;


	[Header ("Loading screen")]
	public GameObject loadingM3DLoadingScreen;
	public Text loadingM3DLoadingScreenTxt;
	public Text loadingM3DLoadingScreenTxtDetails;


	[Header ("AssetBundleReference")]
	public GameObject S_ZENRILIO_AB_MANAGER;


	[Header ("Variables")]
	public float backfaceThresholdValue;

	[Header ("Other references")]
	public GameObject LoadedM3DUI;
	public GameObject Player;
	public GameObject S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION;
	public bool askUserToSelectPlayerPos;
	public Texture2D sourceTex2Ddebug;
	public Texture2D checkAgainstTex2Ddebug;
	public GameObject ImageSlideshow;
	public GameObject S_ZENRILIO_READ_MATERIAL_VALUES_FROM_WINNER_VRML_FILE;
	public GameObject S_ZENRILIO_READ_MTL_VALUES;
	public GameObject S_ZENRILIO_READ_MTL_VALUES_SKP;
	public GameObject S_ZENRILIO_READ_2020_DAE_VALUES;
	public GameObject S_ZENRILIO_GENERATE_VIRTUAL_FLOOR;
	public GameObject S_ZENRILIO_AUTO_OPTIMIZE_2020_DAE_MATERIALS;
	public GameObject S_ZENRILIO_FENDAZA_HIDE_DOORS;
	public GameObject S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL;
	public GameObject S_ZENRILIO_PROJECT_STATS_DETAILS;
	


	/// <summary>
	/// Resets the error flag, resolves references, opens the loading screen, names this object and
	/// the container after the file, then dispatches on importType. It relies on
	/// imported3DMFilePath and importType being assigned before it runs.
	/// </summary>
	void Start () {
		loadingError = false;
		S_ZENRILIO_IVR_STATICS.offlineModeCountPlusOne ();
		// FindObjectsOfTypeAll also returns inactive objects, so the slideshow and the loading screen
		// that an earlier import hid are still found.
		GameObject[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
		// The first object with exactly this name is taken; FirstOrDefault gives null when none
		// exists, and Update later deactivates this object.
		ImageSlideshow = allObjects.FirstOrDefault (item => item.name == "ImageSlideshowRoot");
		// GameObject.Find returns only active objects, so each object looked up this way must be
		// active when Start runs, unlike the two objects taken from allObjects.
		S_ZENRILIO_AB_MANAGER = GameObject.Find ("S_ZENRILIO_AB_MANAGER");
		S_ZENRILIO_AUTO_OPTIMIZE_2020_DAE_MATERIALS = GameObject.Find("S_ZENRILIO_AUTO_OPTIMIZE_2020_DAE_MATERIALS");

		loadingM3DLoadingScreen = allObjects.FirstOrDefault (item => item.name == "Loading3DM");
		// The player rig is found by its object name and later receives the loaded model in
		// setPlayerCenter.
		Player = GameObject.Find ("[VRTK_SDKManager]");

		LoadedM3DUI = GameObject.Find("LoadedM3D");

		S_ZENRILIO_DB_MANAGER = GameObject.Find ("S_ZENRILIO_DB_MANAGER");
		S_ZENRILIO_STATS = GameObject.Find("S_ZENRILIO_STATS");
		S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION = GameObject.Find ("S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION");

		S_ZENRILIO_READ_MATERIAL_VALUES_FROM_WINNER_VRML_FILE = GameObject.Find ("S_ZENRILIO_READ_MATERIAL_VALUES_FROM_WINNER_VRML_FILE");
		S_ZENRILIO_READ_2020_DAE_VALUES = GameObject.Find ("S_ZENRILIO_READ_2020_DAE_VALUES");
		S_ZENRILIO_READ_MTL_VALUES = GameObject.Find ("S_ZENRILIO_READ_MTL_VALUES");
		S_ZENRILIO_READ_MTL_VALUES_SKP = GameObject.Find ("S_ZENRILIO_READ_MTL_VALUES_SKP");
		S_ZENRILIO_GENERATE_VIRTUAL_FLOOR = GameObject.Find ("S_ZENRILIO_GENERATE_VIRTUAL_FLOOR");
		S_ZENRILIO_FENDAZA_HIDE_DOORS = GameObject.Find ("S_ZENRILIO_FENDAZA_HIDE_DOORS");
		S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL = GameObject.Find ("S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL");
		// Looked up by a display name containing spaces rather than a script-style name.
		S_ZENRILIO_PROJECT_STATS_DETAILS = GameObject.Find ("Project stats details");

		timeUpdateRate = 30.0f;
		// Default for OptimiseDoubleSize: a mesh with 20000 triangles stays active in the inverted
		// copy, one with 20001 is hidden.
		backfaceThresholdValue = 20000;
		projectIsImported = false;

		loadingM3DLoadingScreen.SetActive (true);
		// For "C:/p/House.obj" the extension is ".obj" and the name "House". Replace removes every
		// occurrence of the extension text from the file name, so "a.obj.obj" yields "a".
		imported3DMExtension = System.IO.Path.GetExtension (imported3DMFilePath);
		imported3DMName = System.IO.Path.GetFileName (imported3DMFilePath).Replace (imported3DMExtension, "");

		// This object takes the model name, and the container and loaded roots below are named
		// from the same string.
		this.name = imported3DMName;


		// A new container per import; nothing is added to it here, and parentModels moves it under
		// this object.
		GameObject importedModelOptimizedObjectsFirst =  new GameObject ();
		importedModelOptimizedObjectsFirst.name = imported3DMName + "_importedModelOptimizedObjects";
		importedModelOptimizedObjects = importedModelOptimizedObjectsFirst;


		// The checks are separate ifs, but the strings differ, so at most one import starts.
		if (importType == "2020DesignDAE") {
			StartCoroutine (ImportDAEFrom2020Design ());
		}
		if (importType == "2020FusionOBJ") {
			StartCoroutine (ImportOBJFrom2020Fusion ());
		}
		if (importType == "2020ISGLTF") {
			StartCoroutine (ImportGLTFFrom2020IS ());
			Debug.Log ("Start import 2020 IS");
		}
		if (importType == "PritezaPremium") {
			StartCoroutine (ImportPritezaPremium ());
			Debug.Log ("Start import Priteza Premium");
		}
		if (importType == "SketchUp") {
			StartCoroutine (ImportSketchUp ());
			Debug.Log ("Start import SketchUp");
		}
		if (importType == "WinnerDesignDAE") {
			// A .wrl is converted before any import: conversionMode "3dsmax" picks the DAE route,
			// any other value the OBJ route. Both end by starting an import coroutine, either from
			// the polling check or directly when a usable converted file already exists.
			if (S_ZENRILIO_IVR_CFG.conversionMode == "3dsmax") {
				convertWrlToDae ();
			} else {
				convertWrlToObj ();
			}
		}
	}
		
	/// <summary>
	/// Each frame either refreshes the loading screen or hides it together with ImageSlideshow. It
	/// keeps running after the import, so once loading ends it calls SetActive(false) on both every
	/// frame.
	/// </summary>
	void Update () {
	
		// The screen stays up while the import has not finished, while the asset-bundle manager
		// reports optimizingFromAb, or while optimizing is set; the manager found in Start is read
		// every frame.
		if (projectIsImported ==false | S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().optimizingFromAb == true | optimizing == true) {
			if (loadingError == false) {
				loadingM3DLoadingScreen.SetActive (true);
				// Frame time is summed and shown with two decimals: 90 frames of 0.02 s show "1.80
				// s".
				loadingTime = loadingTime + Time.deltaTime;
				// Exact language names are matched; for any other current language the main text
				// keeps its previous content while the details line still updates.
				if (LocalizationManager.CurrentLanguage == "English") {
					loadingM3DLoadingScreenTxt.text = "Loading. Please wait... " + (loadingTime).ToString ("F2") + " s";
				}
				if (LocalizationManager.CurrentLanguage == "French") {
					loadingM3DLoadingScreenTxt.text = "Chargement en cours. Merci de patienter ... " + (loadingTime).ToString ("F2") + " s";
				}
				if (LocalizationManager.CurrentLanguage == "German") {
					loadingM3DLoadingScreenTxt.text = "Laden. Bitte warten. ... " + (loadingTime).ToString ("F2") + " s";
				}
				if (LocalizationManager.CurrentLanguage == "Spanish") {
					loadingM3DLoadingScreenTxt.text = "Cargando. Por favor espera. ... " + (loadingTime).ToString ("F2") + " s";
				}
				if (LocalizationManager.CurrentLanguage == "Dutch (Netherlands)") {
					loadingM3DLoadingScreenTxt.text = "Even geduld a.u.b. ... " + (loadingTime).ToString ("F2") + " s";
				}
				// Every loading frame this replaces the details line with the asset-bundle
				// manager's loadingDetails, so details text set elsewhere in this class may be
				// replaced on the next frame.
				loadingM3DLoadingScreenTxtDetails.text = S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER> ().loadingDetails;
			}
			if (loadingError == true) {
				// The error text is fixed whatever the current language; the screen stays visible
				// because projectIsImported is still false.
				loadingM3DLoadingScreenTxt.text = "Erreur lors du chargement du fichier. Causes possibles : fichier mal enregistré - ou - Nom du fichier ou du dossier contenant des caractères spéciaux (accents, ...). Veuillez vérifier et si le problème persiste nous contacter.";
			}
		} else {
			loadingM3DLoadingScreen.SetActive(false);
			ImageSlideshow.SetActive(false);
			if (askUserToSelectPlayerPos == false) {
				
				askUserToSelectPlayerPos = true;
			}
		}
	}


	/// <summary>
	/// Converts the .wrl at imported3DMFilePath into an .obj beside it by running pt64 with a
	/// generated script, then polls for the result. With no script yet it writes one, runs it and
	/// first polls after 7 s. With a script and an .obj over 1 byte it imports that .obj at once.
	/// With a script and a missing or 1-byte .obj it deletes the stub if present, runs again and
	/// first polls after 2 s. All paths come from case-sensitive Replace calls on ".wrl".
	/// </summary>
	public void convertWrlToObj(){
		// "C:/p/House.wrl" gives "C:/p/House_convertionscript.vbs"; its existence marks an earlier
		// conversion attempt for this file.
		string wrlscriptpath = imported3DMFilePath.Replace(".wrl", "_convertionscript.vbs");
		// Template script read from StreamingAssets; its #importpath# and #exportpath#
		// placeholders are filled in for each file.
		string path = Application.dataPath + "/StreamingAssets/wrl2obj.vbs";

		// Any pt64 process still running is killed before a new one starts, so an earlier
		// conversion does not keep running beside the new one. A process that cannot be queried
		// raises InvalidOperationException, which is logged, and that process is skipped.
		Process[] processes = Process.GetProcesses();
		foreach (Process theprocess in processes ){
			try{
				if(theprocess.HasExited == false && theprocess.ProcessName == "pt64"){
					Debug.Log ("Found polytrans and closing it");
					theprocess.Kill ();
				}
			} catch (System.InvalidOperationException){
				Debug.Log ("***** InvalidOperationException was caught!");
			}
		}

		if (File.Exists (wrlscriptpath) == false) {
			Debug.Log ("convertionscript don't exist");
			StreamReader reader = new StreamReader (path);
			string content = reader.ReadToEnd ();
			Debug.Log (content);
			// Backslashes become forward slashes in both paths; the export path is the input path
			// with ".wrl" replaced by ".obj".
			content = content.Replace ("#importpath#", imported3DMFilePath.Replace("\\", "/"));
			content = content.Replace ("#exportpath#", imported3DMFilePath.Replace(".wrl", ".obj").Replace("\\", "/"));

			// The writer appends, but this branch runs only when the script file does not exist,
			// so the file starts empty.
			StreamWriter writer = new StreamWriter(wrlscriptpath, true);
			writer.Write(content);
			writer.Close();

			// The converter is started minimized with the runas verb from its fixed install
			// folder.
			Process polytrans = new Process();
			ProcessStartInfo processInfo = new ProcessStartInfo();
			processInfo.FileName = "C:/Program Files/PolyTrans64/pt64.exe";
			processInfo.WorkingDirectory = "C:/Program Files/PolyTrans64/";
			processInfo.Arguments = "-runscripthostfile \""+wrlscriptpath+"\"";
			processInfo.WindowStyle = ProcessWindowStyle.Minimized;
			processInfo.Verb="runas";
			polytrans.StartInfo = processInfo;
			polytrans.Start();

			loadingM3DLoadingScreenTxtDetails.text = "Préparation du fichier en cours (1/3)";

			// Polling is by method name; checkWrlToObjConvertionStatus cancels this repeat once
			// the .obj passes its size test.
			InvokeRepeating("checkWrlToObjConvertionStatus", 7f, 7f);
		} else {
			if (File.Exists (wrlscriptpath) == true) {
				// An .obj over 1 byte from an earlier attempt is imported without converting
				// again; imported3DMFilePath is switched to it first.
				if (File.Exists (imported3DMFilePath.Replace(".wrl", ".obj")) == true) {
					FileInfo info = new FileInfo (imported3DMFilePath.Replace(".wrl", ".obj"));
					if (info.Length > 1) {
						imported3DMFilePath = imported3DMFilePath.Replace(".wrl", ".obj");
						StartCoroutine (ImportOBJFromWinnerDesign ());
					} else {
						// A 1-byte or empty .obj is removed so that the polling size test starts
						// from a missing file.
						File.Delete (imported3DMFilePath.Replace(".wrl", ".obj"));

						StreamReader reader = new StreamReader (path);
						string content = reader.ReadToEnd ();
						Debug.Log (content);
						content = content.Replace ("#importpath#", imported3DMFilePath.Replace("\\", "/"));
						content = content.Replace ("#exportpath#", imported3DMFilePath.Replace(".wrl", ".obj").Replace("\\", "/"));

						StreamWriter writer = new StreamWriter(wrlscriptpath, true);
						writer.Write(content);
						writer.Close();

						Process polytrans = new Process();
						ProcessStartInfo processInfo = new ProcessStartInfo();
						processInfo.FileName = "C:/Program Files/PolyTrans64/pt64.exe";
						processInfo.WorkingDirectory = "C:/Program Files/PolyTrans64/";
						processInfo.Arguments = "-runscripthostfile \""+wrlscriptpath+"\"";
						processInfo.WindowStyle = ProcessWindowStyle.Minimized;
						processInfo.Verb="runas";
						polytrans.StartInfo = processInfo;
						polytrans.Start();

						loadingM3DLoadingScreenTxtDetails.text = "Préparation du fichier en cours (1/3)";

						InvokeRepeating("checkWrlToObjConvertionStatus", 2f, 5f);
					}
				} else {
					// Here the script exists but no .obj does, so the existing script is run again
					// unchanged.
					Process polytrans = new Process();
					ProcessStartInfo processInfo = new ProcessStartInfo();
					processInfo.FileName = "C:/Program Files/PolyTrans64/pt64.exe";
					processInfo.WorkingDirectory = "C:/Program Files/PolyTrans64/";
					processInfo.Arguments = "-runscripthostfile \""+wrlscriptpath+"\"";
					processInfo.WindowStyle = ProcessWindowStyle.Minimized;
					processInfo.Verb="runas";
					polytrans.StartInfo = processInfo;
					polytrans.Start();

					loadingM3DLoadingScreenTxtDetails.text = "Préparation du fichier en cours (1/3)";

					InvokeRepeating("checkWrlToObjConvertionStatus", 2f, 5f);
				}
			}
		}
	}

	/// <summary>
	/// Same three-case flow as convertWrlToObj, but it writes a three-line script that imports the
	/// .wrl, exports a .dae beside it and quits, and it runs the executable at
	/// S_ZENRILIO_IVR_CFG.pathTo3ds. No running processes are killed first. A reused .dae over 1
	/// byte is imported directly.
	/// </summary>
	public void convertWrlToDae(){
		string wrlscriptpath = imported3DMFilePath.Replace(".wrl", "_convertionscript.ms");

		if (File.Exists (wrlscriptpath) == false) {
			StreamWriter writer = new StreamWriter(wrlscriptpath, true);
			writer.WriteLine ("ImportFile \"" + imported3DMFilePath.Replace ("\\", "/") + "\" #noPrompt");
			writer.WriteLine ("ExportFile \"" + imported3DMFilePath.Replace(".wrl", ".dae").Replace("\\", "/") + "\" #noPrompt");
			writer.WriteLine ("quitMAX #noPrompt");
			writer.Close();

			// The first launch passes no -s argument, while the two relaunch branches do.
			string args = "-q -silent -mip -u MAXScript \"" + wrlscriptpath + "\"";

			Process max3ds = new Process(){
				StartInfo = {
					FileName = S_ZENRILIO_IVR_CFG.pathTo3ds,
					Arguments = args
				}
			};
			Debug.Log (max3ds.StartInfo);
			max3ds.Start();

			loadingM3DLoadingScreenTxtDetails.text = "Préparation du fichier en cours (1/3)";

			InvokeRepeating("checkWrlToDaeConvertionStatus", 2f, 5f);
		} else {
			if (File.Exists (wrlscriptpath) == true) {
				if (File.Exists (imported3DMFilePath.Replace(".wrl", ".dae")) == true) {
					FileInfo info = new FileInfo (imported3DMFilePath.Replace(".wrl", ".dae"));
					if (info.Length > 1) {
						imported3DMFilePath = imported3DMFilePath.Replace(".wrl", ".dae");
						StartCoroutine (ImportDAEFromWinnerDesign ());
					} else {
						File.Delete (imported3DMFilePath.Replace(".wrl", ".dae"));
						string args = "-q -silent -mip -s -u MAXScript \"" + wrlscriptpath + "\"";
						Process max3ds = new Process(){
							StartInfo = {
								FileName = S_ZENRILIO_IVR_CFG.pathTo3ds,
								Arguments = args
							}
						};
						max3ds.Start();

						loadingM3DLoadingScreenTxtDetails.text = "Préparation du fichier en cours (1/3)";

						InvokeRepeating("checkWrlToDaeConvertionStatus", 2f, 5f);
					}
				} else {
					string args = "-q -silent -mip -s -u MAXScript \"" + wrlscriptpath + "\"";
					Process max3ds = new Process(){
						StartInfo = {
							FileName = S_ZENRILIO_IVR_CFG.pathTo3ds,
							Arguments = args
						}
					};
					max3ds.Start();

					loadingM3DLoadingScreenTxtDetails.text = "Préparation du fichier en cours (1/3)";

					// This relaunch polls every second; the other two branches poll every 5
					// seconds.
					InvokeRepeating("checkWrlToDaeConvertionStatus", 2f, 1f);
				}
			}
		}


	}

	/// <summary>
	/// Called repeatedly through InvokeRepeating. While a process named 3dsmax runs, the details
	/// line shows step 2/3. Once the .dae exists it shows 3/3, and once the file is over 1 byte
	/// polling is cancelled, imported3DMFilePath switches to the .dae and ImportDAEFromWinnerDesign
	/// starts.
	/// </summary>
	public void checkWrlToDaeConvertionStatus() {

		Process[] processes = Process.GetProcesses();
		foreach (Process theprocess in processes ){
			try{
				if(theprocess.HasExited == false && theprocess.ProcessName == "3dsmax"){
					loadingM3DLoadingScreenTxtDetails.text = "Préparation du fichier en cours (2/3)";
				}
			} catch (System.InvalidOperationException){
				Debug.Log ("***** InvalidOperationException was caught!");
			}
		}
		// imported3DMFilePath still ends in .wrl on each tick until success, so the same Replace
		// finds the target every time.
		if (File.Exists(imported3DMFilePath.Replace(".wrl", ".dae")) == true) {
			FileInfo info = new FileInfo (imported3DMFilePath.Replace(".wrl", ".dae"));
			Debug.Log ("The DAE file exist and it's size is : " + info.Length);
			loadingM3DLoadingScreenTxtDetails.text = "Préparation du fichier en cours (3/3)";

			// Unlike the OBJ check, any size above 1 byte counts as finished, and the import
			// starts with no extra wait.
			if (info.Length > 1) {
				CancelInvoke ("checkWrlToDaeConvertionStatus");
				imported3DMFilePath = imported3DMFilePath.Replace(".wrl", ".dae");
				StartCoroutine (ImportDAEFromWinnerDesign ());
			}

		}
	}

	/// <summary>
	/// OBJ counterpart of the DAE check. On success it starts startImportOBJFromWinnerDesign rather
	/// than importing directly, and imported3DMFilePath stays on the .wrl until that coroutine
	/// switches it.
	/// </summary>
	public void checkWrlToObjConvertionStatus() {
		Process[] processes = Process.GetProcesses();
		foreach (Process theprocess in processes ){
			try{
				if(theprocess.HasExited == false && theprocess.ProcessName == "pt64"){
					loadingM3DLoadingScreenTxtDetails.text = "Préparation du fichier en cours (2/3)";
				}
			} catch (System.InvalidOperationException){
				Debug.Log ("***** InvalidOperationException was caught!");
			}
		}

		if (File.Exists(imported3DMFilePath.Replace(".wrl", ".obj")) == true) {
			FileInfo info = new FileInfo (imported3DMFilePath.Replace(".wrl", ".obj"));
			// The source .wrl size is the reference for the completeness test below.
			FileInfo inputFileInfo = new FileInfo (imported3DMFilePath);
			Debug.Log ("The OBJ file exist and it's size is : " + info.Length);
			loadingM3DLoadingScreenTxtDetails.text = "Préparation du fichier en cours (3/3)";

			// The OBJ is taken as complete once it is larger than a quarter of the source WRL. For
			// example, a 40 MB WRL needs an OBJ over 10 MB before import starts. Polling stops
			// here, so only one delayed import is started.
			if (info.Length > inputFileInfo.Length * 0.25f) {
				CancelInvoke ("checkWrlToObjConvertionStatus");
				StartCoroutine(startImportOBJFromWinnerDesign());
			}

		}
	}
	/// <summary>
	/// Started once per passed size test; the path moves from .wrl to .obj only after the wait,
	/// right before the import begins.
	/// </summary>
	private IEnumerator startImportOBJFromWinnerDesign() {

		// This waits a further 5 seconds after the size test passes, giving the converter time to
		// finish writing. The repeating check was cancelled when the size test passed.
		yield return new WaitForSeconds (5);

		imported3DMFilePath = imported3DMFilePath.Replace(".wrl", ".obj");
		StartCoroutine (ImportOBJFromWinnerDesign ());

	}



	/// <summary>
	/// Options for ImportDAEFromWinnerDesign: no rotation, scale 1, mesh colliders, cutout and
	/// alpha materials. The post-process set also joins identical vertices, removes redundant
	/// materials, finds instanced meshes and merges meshes, and FlipWindingOrder reverses triangle
	/// order on load.
	/// </summary>
	private AssetLoaderOptions GetAssetLoaderOptionsForDAEFromWinnerDesignOptimized()
	{
		var assetLoaderOptions = AssetLoaderOptions.CreateInstance();
		assetLoaderOptions.DontLoadCameras = false;
		assetLoaderOptions.DontLoadMaterials = false;
		assetLoaderOptions.DontLoadLights = false;
		assetLoaderOptions.AddAssetUnloader = false;
		assetLoaderOptions.UseStandardSpecularMaterial = false;
		assetLoaderOptions.CombineMeshes = false;
		assetLoaderOptions.GenerateMeshColliders = true;
		assetLoaderOptions.RotationAngles = new Vector3 (0, 0, 0);
		assetLoaderOptions.Scale = 1;
		assetLoaderOptions.UseCutoutMaterials = true;
		assetLoaderOptions.ApplyAlphaMaterials = true;

		assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.CalcTangentSpace | AssimpPostProcessSteps.JoinIdenticalVertices | AssimpPostProcessSteps.MakeLeftHanded | AssimpPostProcessSteps.Triangulate | AssimpPostProcessSteps.GenNormals |
			AssimpPostProcessSteps.ValidateDataStructure | AssimpPostProcessSteps.RemoveRedundantMaterials | AssimpPostProcessSteps.SortByPType |
			AssimpPostProcessSteps.FindInvalidData | AssimpPostProcessSteps.GenUvCoords | AssimpPostProcessSteps.FindInstances | AssimpPostProcessSteps.OptimizeMeshes | AssimpPostProcessSteps.FlipWindingOrder;

		return assetLoaderOptions;
	}


	private AssetLoaderOptions GetAssetLoaderOptionsForOBJFromWinnerDesignOptimized()
	{
		var assetLoaderOptions = AssetLoaderOptions.CreateInstance();
		assetLoaderOptions.DontLoadCameras = false;
		assetLoaderOptions.DontLoadMaterials = false;
		assetLoaderOptions.DontLoadLights = false;
		assetLoaderOptions.AddAssetUnloader = false;
		assetLoaderOptions.UseStandardSpecularMaterial = false;
		assetLoaderOptions.CombineMeshes = false;
		assetLoaderOptions.GenerateMeshColliders = true;
		assetLoaderOptions.RotationAngles = new Vector3 (0, 0, 0);
		assetLoaderOptions.Scale = 1;
		assetLoaderOptions.UseCutoutMaterials = true;
		assetLoaderOptions.ApplyAlphaMaterials = true;

		assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.CalcTangentSpace | AssimpPostProcessSteps.JoinIdenticalVertices | AssimpPostProcessSteps.MakeLeftHanded | AssimpPostProcessSteps.Triangulate | AssimpPostProcessSteps.GenNormals |
			AssimpPostProcessSteps.ValidateDataStructure | AssimpPostProcessSteps.RemoveRedundantMaterials | AssimpPostProcessSteps.SortByPType |
			AssimpPostProcessSteps.FindInvalidData | AssimpPostProcessSteps.GenUvCoords | AssimpPostProcessSteps.FlipWindingOrder;

		return assetLoaderOptions;
	}

	/// <summary>
	/// Options for ImportOBJFromWinnerDesign; they match the DAE options above except that
	/// FindInstances and OptimizeMeshes are left out, so meshes keep their layout from the file.
	/// </summary>
	private AssetLoaderOptions GetAssetLoaderOptionsForOBJFromWinnerDesignOptimizedNew()
	{
		var assetLoaderOptions = AssetLoaderOptions.CreateInstance();
		assetLoaderOptions.DontLoadCameras = false;
		assetLoaderOptions.DontLoadMaterials = false;
		assetLoaderOptions.DontLoadLights = false;
		assetLoaderOptions.AddAssetUnloader = false;
		assetLoaderOptions.UseStandardSpecularMaterial = false;
		assetLoaderOptions.CombineMeshes = false;
		assetLoaderOptions.GenerateMeshColliders = true;
		assetLoaderOptions.RotationAngles = new Vector3 (0, 0, 0);
		assetLoaderOptions.Scale = 1;
		assetLoaderOptions.UseCutoutMaterials = true;
		assetLoaderOptions.ApplyAlphaMaterials = true;

		assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.CalcTangentSpace | AssimpPostProcessSteps.JoinIdenticalVertices | AssimpPostProcessSteps.MakeLeftHanded | AssimpPostProcessSteps.Triangulate | AssimpPostProcessSteps.GenNormals |
			AssimpPostProcessSteps.ValidateDataStructure | AssimpPostProcessSteps.RemoveRedundantMaterials | AssimpPostProcessSteps.SortByPType |
			AssimpPostProcessSteps.FindInvalidData | AssimpPostProcessSteps.GenUvCoords | AssimpPostProcessSteps.FlipWindingOrder;

		return assetLoaderOptions;
	}


	/// <summary>
	/// Options for the Fusion OBJ: a 90-degree rotation about X and scale 0.001, so 2500 file units
	/// become 2.5. AddAssetUnloader is on and redundant materials are not removed.
	/// </summary>
	private AssetLoaderOptions GetAssetLoaderOptionsForOBJFrom2020FusionOptimized()
	{
		var assetLoaderOptions = AssetLoaderOptions.CreateInstance();
		assetLoaderOptions.DontLoadCameras = false;
		assetLoaderOptions.DontLoadMaterials = false;
		assetLoaderOptions.DontLoadLights = false;
		assetLoaderOptions.AddAssetUnloader = true;
		assetLoaderOptions.UseStandardSpecularMaterial = false;
		assetLoaderOptions.UseCutoutMaterials = false;
		assetLoaderOptions.ApplyAlphaMaterials = true;
		assetLoaderOptions.CombineMeshes = false;
		assetLoaderOptions.GenerateMeshColliders = true;
		assetLoaderOptions.RotationAngles = new Vector3 (90, 0, 0);
		assetLoaderOptions.Scale = 0.001f;

		TriLib.AssetAdvancedConfig.CreateConfig (AssetAdvancedPropertyClassNames.CalculateNormalsMaxSmoothingAngle, 80.0f);
		TriLib.AssetAdvancedConfig.CreateConfig (AssetAdvancedPropertyClassNames.CalculateTangentsMaxSmoothingAngle, 80.0f);

		assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.CalcTangentSpace | AssimpPostProcessSteps.JoinIdenticalVertices | AssimpPostProcessSteps.MakeLeftHanded | AssimpPostProcessSteps.Triangulate | AssimpPostProcessSteps.GenNormals |
			AssimpPostProcessSteps.ValidateDataStructure | AssimpPostProcessSteps.SortByPType |
			AssimpPostProcessSteps.FindInvalidData | AssimpPostProcessSteps.GenUvCoords | AssimpPostProcessSteps.FindInstances | AssimpPostProcessSteps.OptimizeMeshes | AssimpPostProcessSteps.FlipWindingOrder;

		return assetLoaderOptions;
	}

	/// <summary>
	/// Scale 0.0254 turns 100 file units into 2.54 scene units, with a 90-degree rotation about X.
	/// ImportDAEFrom2020Design calls this builder but loads with the raw options below.
	/// </summary>
	private AssetLoaderOptions GetAssetLoaderOptionsForDAEFrom2020DesignOptimized()
	{
		var assetLoaderOptions = AssetLoaderOptions.CreateInstance();
		assetLoaderOptions.DontLoadCameras = false;
		assetLoaderOptions.DontLoadMaterials = false;
		assetLoaderOptions.DontLoadLights = false;
		assetLoaderOptions.AddAssetUnloader = false;
		assetLoaderOptions.UseStandardSpecularMaterial = false;
		assetLoaderOptions.CombineMeshes = false;
		assetLoaderOptions.GenerateMeshColliders = true;
		assetLoaderOptions.RotationAngles = new Vector3 (90, 0, 0);
		assetLoaderOptions.Scale = 0.0254f;

		assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.CalcTangentSpace | AssimpPostProcessSteps.JoinIdenticalVertices | AssimpPostProcessSteps.MakeLeftHanded | AssimpPostProcessSteps.Triangulate | AssimpPostProcessSteps.GenNormals |
			AssimpPostProcessSteps.ValidateDataStructure | AssimpPostProcessSteps.SortByPType |
			AssimpPostProcessSteps.FindInvalidData | AssimpPostProcessSteps.GenUvCoords | AssimpPostProcessSteps.FindInstances | AssimpPostProcessSteps.OptimizeMeshes | AssimpPostProcessSteps.FlipWindingOrder;

		return assetLoaderOptions;
	}

	/// <summary>
	/// Options for ImportPritezaPremium: no rotation and the same post-process set as the 2020 DAE
	/// options.
	/// </summary>
	private AssetLoaderOptions GetAssetLoaderOptionsForPritezaPremium()
	{
		var assetLoaderOptions = AssetLoaderOptions.CreateInstance();
		assetLoaderOptions.DontLoadCameras = false;
		assetLoaderOptions.DontLoadMaterials = false;
		assetLoaderOptions.DontLoadLights = false;
		assetLoaderOptions.AddAssetUnloader = false;
		assetLoaderOptions.UseStandardSpecularMaterial = false;
		assetLoaderOptions.CombineMeshes = false;
		assetLoaderOptions.GenerateMeshColliders = true;
		assetLoaderOptions.RotationAngles = new Vector3 (0, 0, 0);
		// The Priteza scale is 0.01, so 250 units become 2.5.
		assetLoaderOptions.Scale = 0.0100f;

		assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.CalcTangentSpace | AssimpPostProcessSteps.JoinIdenticalVertices | AssimpPostProcessSteps.MakeLeftHanded | AssimpPostProcessSteps.Triangulate | AssimpPostProcessSteps.GenNormals |
			AssimpPostProcessSteps.ValidateDataStructure | AssimpPostProcessSteps.SortByPType |
			AssimpPostProcessSteps.FindInvalidData | AssimpPostProcessSteps.GenUvCoords | AssimpPostProcessSteps.FindInstances | AssimpPostProcessSteps.OptimizeMeshes | AssimpPostProcessSteps.FlipWindingOrder;

		return assetLoaderOptions;
	}

	/// <summary>
	/// Options for ImportSketchUp; the only builder whose scale comes from a field, so importScale
	/// must be set before the import starts.
	/// </summary>
	private AssetLoaderOptions GetAssetLoaderOptionsForSketchUp()
	{
		var assetLoaderOptions = AssetLoaderOptions.CreateInstance();
		assetLoaderOptions.DontLoadCameras = false;
		assetLoaderOptions.DontLoadMaterials = false;
		assetLoaderOptions.DontLoadLights = false;
		assetLoaderOptions.AddAssetUnloader = false;
		assetLoaderOptions.UseStandardSpecularMaterial = false;
		assetLoaderOptions.CombineMeshes = false;
		assetLoaderOptions.GenerateMeshColliders = true;
		assetLoaderOptions.RotationAngles = new Vector3 (0, 0, 0);
		assetLoaderOptions.Scale = importScale;

		assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.CalcTangentSpace | AssimpPostProcessSteps.JoinIdenticalVertices | AssimpPostProcessSteps.MakeLeftHanded | AssimpPostProcessSteps.Triangulate | AssimpPostProcessSteps.GenNormals |
			AssimpPostProcessSteps.ValidateDataStructure | AssimpPostProcessSteps.SortByPType |
			AssimpPostProcessSteps.FindInvalidData | AssimpPostProcessSteps.GenUvCoords | AssimpPostProcessSteps.FindInstances | AssimpPostProcessSteps.OptimizeMeshes | AssimpPostProcessSteps.FlipWindingOrder;

		return assetLoaderOptions;
	}

	/// <summary>
	/// Same rotation and scale as the builder above, plus AddAssetUnloader and without
	/// OptimizeMeshes. ImportDAEFrom2020Design uses it for its only load, so its result becomes
	/// importedModelOptimized.
	/// </summary>
	private AssetLoaderOptions GetAssetLoaderOptionsForDAEFrom2020DesignRaw()
	{
		var assetLoaderOptions = AssetLoaderOptions.CreateInstance();
		assetLoaderOptions.DontLoadCameras = false;
		assetLoaderOptions.DontLoadMaterials = false;
		assetLoaderOptions.DontLoadLights = false;
		assetLoaderOptions.AddAssetUnloader = true;
		assetLoaderOptions.UseStandardSpecularMaterial = false;
		assetLoaderOptions.CombineMeshes = false;
		assetLoaderOptions.GenerateMeshColliders = true;
		assetLoaderOptions.RotationAngles = new Vector3 (90, 0, 0);
		assetLoaderOptions.Scale = 0.0254f;

		assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.CalcTangentSpace | AssimpPostProcessSteps.JoinIdenticalVertices | AssimpPostProcessSteps.MakeLeftHanded | AssimpPostProcessSteps.Triangulate | AssimpPostProcessSteps.GenNormals |
			AssimpPostProcessSteps.ValidateDataStructure | AssimpPostProcessSteps.SortByPType |
			AssimpPostProcessSteps.FindInvalidData | AssimpPostProcessSteps.GenUvCoords | AssimpPostProcessSteps.FindInstances | AssimpPostProcessSteps.FlipWindingOrder;

		return assetLoaderOptions;
	}

	/// <summary>
	/// Options for the glTF import: a short post-process list without vertex joining, validation or
	/// invalid-data checks, and GenerateMeshColliders left at the library default.
	/// </summary>
	private TriLib.AssetLoaderOptions GetAssetLoaderOptionsForGLTFFrom2020ISOptimized()
	{
		var assetLoaderOptions = TriLib.AssetLoaderOptions.CreateInstance();
		assetLoaderOptions.DontLoadCameras = false;
		assetLoaderOptions.DontLoadMaterials = false;
		assetLoaderOptions.DontLoadLights = false;
		assetLoaderOptions.AddAssetUnloader = true;
		assetLoaderOptions.UseStandardSpecularMaterial = false;
		assetLoaderOptions.CombineMeshes = false;
		assetLoaderOptions.RotationAngles = new Vector3 (0, 0, 0);
		assetLoaderOptions.Scale = 1.00f;

		assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.CalcTangentSpace | AssimpPostProcessSteps.MakeLeftHanded | AssimpPostProcessSteps.Triangulate | AssimpPostProcessSteps.GenNormals |
			AssimpPostProcessSteps.SortByPType | AssimpPostProcessSteps.GenUvCoords | AssimpPostProcessSteps.FlipWindingOrder;

		return assetLoaderOptions;
	}

	/// <summary>
	/// Destroys the children of each model root that is set, leaving the roots and the references
	/// to them in place; Unity's Destroy takes effect at the end of the frame, so the children
	/// still exist until then.
	/// </summary>
	public void DestroyItems(){
		if (importedModelOptimized != null) {
			foreach (Transform child in importedModelOptimized.transform) {
				Destroy (child.gameObject);
			}
		}
		if (importedModelOptimizedInverted != null) {
			foreach (Transform child in importedModelOptimizedInverted.transform) {
				Destroy (child.gameObject);
			}
		}
		if (importedModelRaw != null) {
			foreach (Transform child in importedModelRaw.transform) {
				Destroy (child.gameObject);
			}
		}
	}

	/// <summary>
	/// Records the project type, waits half a second, then loads once. The callback builds the
	/// inverted copy, finds floor and ceiling, parents, adds navmesh components, starts
	/// asset-bundle and material optimization, and starts Load2020DesignUserMat, which keeps the
	/// loading screen up through optimizing.
	/// </summary>
	IEnumerator ImportDAEFrom2020Design(){
		S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE = "2020DesignDAE";
		yield return new WaitForSeconds(0.5f);
		loadingM3DLoadingScreenTxtDetails.text = "";

		GetAssetLoaderOptionsForDAEFrom2020DesignOptimized ();
		var assetLoaderOptionsRaw = GetAssetLoaderOptionsForDAEFrom2020DesignRaw();

		using (var assetLoader = new AssetLoaderAsync())
		{
			try
			{
				// LoadFromFile hands the loaded root to this callback; a null root is treated as a
				// failed load.
				assetLoader.LoadFromFile(imported3DMFilePath, assetLoaderOptionsRaw, null, loadedGameObject => {

					importedModelOptimized = loadedGameObject;

					if (importedModelOptimized != null) {

						importedModelOptimized.name = imported3DMName + "_Optimized";

						// createInvertedModel runs before addNavMeshScript here, so the inverted
						// copy gets no S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH components;
						// ImportSketchUp uses the opposite order.
						createInvertedModel ();

						// Must run before parentModels: it matches objects whose transform root is
						// a loaded model root, which stops being true after reparenting.
						lookForFloorAndCeiling ();

						parentModels ();

						// Timestamp in year-month-day and 24-hour time form, with seconds.
						importedModelDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

						addNavMeshScript ();

						S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER>().startAbOptimization(this.gameObject);
						S_ZENRILIO_AUTO_OPTIMIZE_2020_DAE_MATERIALS.GetComponent<S_ZENRILIO_AUTO_OPTIMIZE_2020_DAE_MATERIALS>().optimizeMaterials(this.gameObject);
						// Runs as its own coroutine and sets optimizing, so the loading screen
						// stays up until the user textures are applied.
						StartCoroutine (Load2020DesignUserMat());

						S_ZENRILIO_PROJECT_STATS_DETAILS.GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS>().showProjectStatsDetailPanel();
						Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER> ().setPlayerCenter (importedModelOptimized);

						S_ZENRILIO_GENERATE_VIRTUAL_FLOOR.GetComponent<S_ZENRILIO_GENERATE_VIRTUAL_FLOOR>().generateFloor(importedModelOptimized);

						if (isMainProject == true) {
							S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = imported3DMName;
						}

						// Once this is set, Update hides the screen on the next frame unless
						// optimizing or the asset-bundle manager holds it.
						projectIsImported = true;
						S_ZENRILIO_STATS.GetComponent<S_ZENRILIO_STATS>().insertNewProject(imported3DMName,"2020_Design");

						// Reads from imported3DMFilePath, which here is still the original .dae
						// path.
						S_ZENRILIO_READ_2020_DAE_VALUES.GetComponent<S_ZENRILIO_READ_2020_DAE_VALUES>().readMtlValues(imported3DMFilePath);

						// Runs after readMtlValues in the same callback and adjusts blending of
						// Standard-shader materials under this object.
						set2020DesignMatParams ();

						S_ZENRILIO_FENDAZA_HIDE_DOORS.GetComponent<S_ZENRILIO_FENDAZA_HIDE_DOORS>().checkIfSceneContainsOpenings();

						S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL.GetComponent<S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL>().toggleInvertedModelOff();
					} else {
						loadingError = true;
					}
				});

			}
			catch (Exception exc)
			{
				// Exceptions thrown while starting the load are logged and set loadingError, which
				// Update shows as the error text.
				Debug.Log(exc.ToString());
				loadingError = true;
			}
			// Yielding a plain object makes Unity wait one frame; the callback may not have run by
			// then, so the yielded value may still be null.
			yield return importedModelOptimized;

		}

	}

	IEnumerator ImportDAEFrom2020DesignOld(){
		S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE = "2020DesignDAE";
		yield return new WaitForSeconds (0.5f);
		loadingM3DLoadingScreenTxtDetails.text = "";
		var assetLoaderOptions = GetAssetLoaderOptionsForDAEFrom2020DesignOptimized ();
		var assetLoaderOptionsRaw = GetAssetLoaderOptionsForDAEFrom2020DesignRaw();

		using (var assetLoader = new AssetLoaderAsync()) {
			try {
				assetLoader.LoadFromFile (imported3DMFilePath, assetLoaderOptions, null, loadedGameObject => {

					importedModelOptimized = loadedGameObject;

					if (importedModelOptimized != null) {
						importedModelOptimized.name = imported3DMName + "_Optimized";

						try {
							assetLoader.LoadFromFile (imported3DMFilePath, assetLoaderOptionsRaw, null, loadedGameObjectRaw => {

								importedModelRaw = loadedGameObjectRaw;

								if (importedModelRaw != null) {
									importedModelRaw.name = imported3DMName + "_Raw";
									importedModelRaw.SetActive (false);
									importedModelDateTime = DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss");
									Debug.Log ("The 3D model " + imported3DMFilePath + " has been successfully loaded");

									addNavMeshScript ();

									createInvertedModel ();

									lookForFloorAndCeiling ();

									parentModels ();

									S_ZENRILIO_PROJECT_STATS_DETAILS.GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS>().showProjectStatsDetailPanel();
									Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER> ().setPlayerCenter (importedModelOptimized);

									if (isMainProject == true) {
										S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = imported3DMName;
									}

									projectIsImported = true;
									S_ZENRILIO_STATS.GetComponent<S_ZENRILIO_STATS> ().insertNewProject (imported3DMName, "2020_Design");

									S_ZENRILIO_READ_2020_DAE_VALUES.GetComponent<S_ZENRILIO_READ_2020_DAE_VALUES> ().readMtlValues (imported3DMFilePath);
								} else {
									loadingError = true;
								}

							});
						} catch (Exception exc) {
							Debug.LogError (exc.ToString ());
							loadingError = true;
						}
					} else {
						loadingError = true;
					}
				});
			} catch (Exception exc) {
				Debug.LogError (exc.ToString ());
				loadingError = true;
			}
			yield return importedModelOptimized;
		}

	}

	/// <summary>
	/// Copies the OBJ, its MTL and its texture folder into a fixed temporary folder as ASCII, then
	/// loads the copy. Encoding.ASCII turns each non-ASCII character into '?', and every '?' is
	/// then replaced by 'j', so "é" in the contents becomes "j" and any literal '?' changes too.
	/// The temporary folder is deleted and recreated on each run, so earlier copies are lost.
	/// </summary>
	IEnumerator ImportOBJFrom2020Fusion(){
		S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE = "2020FusionOBJ";
		yield return new WaitForSeconds(1f);

		if (imported3DMFilePath.Contains("é") == true) {
			Debug.Log ("The file name contains the character é");
		}

		string tempPath ="C:/Program Files/Instant VR/Temp/";

		if (!Directory.Exists(tempPath)){
			Directory.CreateDirectory(tempPath);
		} else {
			// Directory.Delete with true removes the folder and everything in it before it is
			// recreated.
			Directory.Delete (tempPath, true);
			Directory.CreateDirectory (tempPath);
		}

		string sourceDirectory = Path.GetDirectoryName (imported3DMFilePath);

		// Only "é" in the name is mapped to "j": "Cuisiné.obj" is copied as "Cuisinj.obj" in the
		// temporary folder.
		string destinationOBJ  = tempPath + imported3DMName.Replace("é","j") + imported3DMExtension;
		// The .mtl is expected beside the .obj under the same name; if it is missing,
		// File.ReadAllText below throws, which ends this coroutine before loadingError is set.
		string mtlOrigin       = imported3DMFilePath.Replace (".obj", ".mtl");
		string destinationMTL = destinationOBJ.Replace (".obj", ".mtl");

		string objtxt = File.ReadAllText (imported3DMFilePath);
		// The text is read as UTF-8, written as ASCII, then read back so that the '?'
		// substitutions can be replaced.
		File.WriteAllText(destinationOBJ, objtxt, System.Text.Encoding.ASCII);

		string asciiObjText = File.ReadAllText (destinationOBJ);
		asciiObjText = asciiObjText.Replace ("?", "j");
		File.WriteAllText (destinationOBJ, asciiObjText, System.Text.Encoding.ASCII);


		string mtltxt = File.ReadAllText (mtlOrigin);
		File.WriteAllText (destinationMTL, mtltxt, System.Text.Encoding.ASCII);

		string asciiMtlText = File.ReadAllText (destinationMTL);
		asciiMtlText = asciiMtlText.Replace ("?", "j");
		File.WriteAllText (destinationMTL, asciiMtlText, System.Text.Encoding.ASCII);



		// Textures are expected in a folder named after the model beside the source file, such as
		// "C:/p/House/". Each file is copied with overwrite into a matching folder in the
		// temporary location, and a missing source folder is skipped.
		string sourceTextureDir = sourceDirectory + "/" + imported3DMName + "/";
		string destinationTextureDir = tempPath + imported3DMName.Replace("é","j") + "/";

		if (!Directory.Exists(destinationTextureDir)){
			Directory.CreateDirectory(destinationTextureDir);
		}

		if (Directory.Exists (sourceTextureDir)) {
			foreach (var file in Directory.GetFiles(sourceTextureDir)) {
				var fileName = Path.GetFileName(file);

				string sourceFile = file;
				string destFile = Path.Combine (destinationTextureDir, fileName);
				System.IO.File.Copy (sourceFile, destFile, true);
			}
		}

		// From here imported3DMFilePath points at the temporary copy, so the loader and the final
		// MTL read use the ASCII files.
		imported3DMFilePath = destinationOBJ;
		yield return new WaitForSeconds(1f);

		loadingM3DLoadingScreenTxtDetails.text = "";
		var assetLoaderOptions = GetAssetLoaderOptionsForOBJFrom2020FusionOptimized();
		using (var assetLoader = new AssetLoaderAsync())
		{
			try
			{
				
				assetLoader.LoadFromFile(imported3DMFilePath, assetLoaderOptions, null, loadedGameObject => {
					importedModelOptimized = loadedGameObject;

					if (importedModelOptimized != null) {

						importedModelDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
						importedModelOptimized.name = imported3DMName + "_Optimized";

						// The inverted copy is made before navmesh components are added, and floor
						// and ceiling are found before parentModels changes the roots.
						createInvertedModel ();

						addNavMeshScript ();

						S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER> ().startAbOptimization (this.gameObject);

						lookForFloorAndCeiling ();

						// Hides a fixed list of objects, in the inverted copy only.
						hideSpecificObjectsFromDoubleSizedModel ();

						parentModels ();

						if (isMainProject == true) {
							S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = imported3DMName;
						}
						projectIsImported = true;
						S_ZENRILIO_STATS.GetComponent<S_ZENRILIO_STATS> ().insertNewProject (imported3DMName, "2020_Fusion");

						Debug.Log("The 3D model " + imported3DMFilePath +" has been successfully loaded");
						S_ZENRILIO_PROJECT_STATS_DETAILS.GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS>().showProjectStatsDetailPanel();
						Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER> ().setPlayerCenter (importedModelOptimized);


						// The .mtl path is the temporary copy's, derived by replacing ".obj".
						S_ZENRILIO_READ_MTL_VALUES.GetComponent<S_ZENRILIO_READ_MTL_VALUES>().readMtlValues(imported3DMFilePath.Replace (".obj", ".mtl"));

						S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL.GetComponent<S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL>().toggleInvertedModelOff();

					} else {
						loadingError = true;
					}
				});
			}
			catch (Exception exc)
			{
				Debug.LogError(exc.ToString());
				loadingError = true;
			}
			yield return importedModelOptimized;
		}
	}

	/// <summary>
	/// Same callback sequence as the Fusion import, but without the file copy and without setting
	/// _MAIN_PROJECT_TYPE.
	/// </summary>
	IEnumerator ImportGLTFFrom2020IS(){
		
		yield return new WaitForSeconds(1f);

		loadingM3DLoadingScreenTxtDetails.text = "";
		var assetLoaderOptions = GetAssetLoaderOptionsForGLTFFrom2020ISOptimized();
		using (var assetLoader = new AssetLoaderAsync())
		{
			try
			{

				assetLoader.LoadFromFile(imported3DMFilePath, assetLoaderOptions, null, loadedGameObject => {

					Debug.Log("Trying to load file" + imported3DMFilePath);


					importedModelOptimized = loadedGameObject;

					if (importedModelOptimized != null) {

						importedModelDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
						importedModelOptimized.name = imported3DMName + "_Optimized";

						createInvertedModel();

						addNavMeshScript ();

						S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER> ().startAbOptimization (this.gameObject);

						lookForFloorAndCeiling ();
						hideSpecificObjectsFromDoubleSizedModel ();

						parentModels ();

						if (isMainProject == true) {
							S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = imported3DMName;
						}

						projectIsImported = true;
						S_ZENRILIO_STATS.GetComponent<S_ZENRILIO_STATS> ().insertNewProject (imported3DMName, "2020_IdealSpaces");

						Debug.Log("The 3D model " + imported3DMFilePath +" has been successfully loaded");
						S_ZENRILIO_PROJECT_STATS_DETAILS.GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS>().showProjectStatsDetailPanel();
						Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER> ().setPlayerCenter (importedModelOptimized);

						S_ZENRILIO_READ_MTL_VALUES.GetComponent<S_ZENRILIO_READ_MTL_VALUES>().readMtlValues(imported3DMFilePath.Replace (".obj", ".mtl"));

					} else {
						loadingError = true;
					}
				});
			}
			catch (Exception exc)
			{
				Debug.LogError(exc.ToString());
				loadingError = true;
			}
			yield return importedModelOptimized;
		}


	}

	/// <summary>
	/// Rewrites the converted .dae in place from ASCII to UTF-8 before loading; decoding as ASCII
	/// replaces any byte above 127 with '?', so such characters are lost in the rewritten file.
	/// Unlike the other importers it does no waiting before the load and records the project
	/// through DBaddImportedProject rather than S_ZENRILIO_STATS.
	/// </summary>
	IEnumerator ImportDAEFromWinnerDesign()
	{
		string content = File.ReadAllText(imported3DMFilePath, System.Text.Encoding.ASCII);
		File.WriteAllText(imported3DMFilePath, content, System.Text.Encoding.UTF8);

		Debug.Log ("Re-Encoding file");
		loadingM3DLoadingScreenTxtDetails.text = "";

		var assetLoaderOptionsDAE = GetAssetLoaderOptionsForDAEFromWinnerDesignOptimized ();
			using (var assetLoader = new AssetLoaderAsync())
			{
				try
				{
					
					assetLoader.LoadFromFile(imported3DMFilePath, assetLoaderOptionsDAE, null, loadedGameObject => {
						importedModelOptimized = loadedGameObject;

						if (importedModelOptimized != null) {

							importedModelOptimized.name = imported3DMName + "_Optimized";

							createInvertedModel ();

							addNavMeshScript ();
							S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER> ().startAbOptimization (this.gameObject);



							lookForFloorAndCeiling ();
							parentModels ();


							// Runs after parentModels and swaps matching window materials on small
							// active objects anywhere in the scene.
							winnerDesignHideWindowsMaterials ();

							importedModelDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

							if (isMainProject == true) {
								S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = imported3DMName;
								// The database entry is added only for the main project;
								// imported3DMExtension still holds the original .wrl extension
								// here.
								S_ZENRILIO_DB_MANAGER.GetComponent<S_ZENRILIO_DB_MANAGER> ().DBaddImportedProject (importedModelDateTime,imported3DMName, imported3DMExtension);
							}

							projectIsImported = true;

							Debug.Log("The 3D model " + imported3DMFilePath +" has been successfully loaded");
							S_ZENRILIO_PROJECT_STATS_DETAILS.GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS>().showProjectStatsDetailPanel();
							Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER> ().setPlayerCenter (importedModelOptimized);
							// When enabled, material values are read back from the source .wrl,
							// whose path comes from replacing ".dae" in the current path.
							if (S_ZENRILIO_IVR_CFG.readWinnerDesignMaterialsValuesInWrl == true) {
								S_ZENRILIO_READ_MATERIAL_VALUES_FROM_WINNER_VRML_FILE.GetComponent<S_ZENRILIO_READ_MATERIAL_VALUES_FROM_WINNER_VRML_FILE> ().readAndApplyMaterialValues (imported3DMFilePath.Replace (".dae", ".wrl"));
							}

						} else {
							loadingError = true;
						}
					});
				}
				catch (Exception exc)
				{
					Debug.LogError(exc.ToString());
					loadingError = true;
				}
				yield return importedModelOptimized;
			}



		}
		
		
	/// <summary>
	/// OBJ counterpart of ImportDAEFromWinnerDesign, started after the conversion; it loads the
	/// converted file as it is, with no re-encoding.
	/// </summary>
	IEnumerator ImportOBJFromWinnerDesign()
	{
		loadingM3DLoadingScreenTxtDetails.text = "";

		var assetLoaderOptionsDAE = GetAssetLoaderOptionsForOBJFromWinnerDesignOptimizedNew ();
		using (var assetLoader = new AssetLoaderAsync())
		{
			try
			{
				
				assetLoader.LoadFromFile(imported3DMFilePath, assetLoaderOptionsDAE, null, loadedGameObject => {
					importedModelOptimized = loadedGameObject;

					if (importedModelOptimized != null)
					{
						importedModelOptimized.name = imported3DMName + "_Optimized";

						// Same order as the DAE variant: the inverted copy is made first, so it
						// gets no navmesh components.
						createInvertedModel();

						addNavMeshScript();
						S_ZENRILIO_AB_MANAGER.GetComponent<S_ZENRILIO_AB_MANAGER> ().startAbOptimization (this.gameObject);

						lookForFloorAndCeiling();
						parentModels();

						winnerDesignHideWindowsMaterials ();

						updateMaterials();

						importedModelDateTime = DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss");

						if (isMainProject == true) {
							S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = imported3DMName;
							S_ZENRILIO_DB_MANAGER.GetComponent<S_ZENRILIO_DB_MANAGER> ().DBaddImportedProject (importedModelDateTime,imported3DMName, imported3DMExtension);
						}
						projectIsImported = true;
						Debug.Log("The 3D model " + imported3DMFilePath +" has been successfully loaded");
						S_ZENRILIO_PROJECT_STATS_DETAILS.GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS>().showProjectStatsDetailPanel();
						Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER> ().setPlayerCenter (importedModelOptimized);
						if (S_ZENRILIO_IVR_CFG.readWinnerDesignMaterialsValuesInWrl == true) {
							// The source .wrl path comes from replacing ".obj" in the converted
							// path.
							S_ZENRILIO_READ_MATERIAL_VALUES_FROM_WINNER_VRML_FILE.GetComponent<S_ZENRILIO_READ_MATERIAL_VALUES_FROM_WINNER_VRML_FILE> ().readAndApplyMaterialValues (imported3DMFilePath.Replace (".obj", ".wrl"));
						}


					}
					else
					{
						loadingError = true;
					}
				});
			}
			catch (Exception exc)
			{
				Debug.LogError(exc.ToString());
				loadingError = true;
			}
			yield return importedModelOptimized;
		}



	}

	/// <summary>
	/// Loads with the Priteza options. lookForFloorAndCeiling is not called, so floor and ceiling
	/// are not searched for and the toggles do nothing while they are unset; a virtual floor is
	/// generated instead.
	/// </summary>
	IEnumerator ImportPritezaPremium(){
		S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE = "PritezaPremium";
		yield return new WaitForSeconds(0.5f);
		loadingM3DLoadingScreenTxtDetails.text = "";
		var assetLoaderOptions = GetAssetLoaderOptionsForPritezaPremium ();
		using (var assetLoader = new AssetLoaderAsync())
		{
			try
			{
				assetLoader.LoadFromFile(imported3DMFilePath, assetLoaderOptions, null, loadedGameObject => {
					importedModelOptimized = loadedGameObject;

					if (importedModelOptimized != null) {

						importedModelOptimized.name = imported3DMName + "_Optimized";
						createInvertedModel ();
						// parentModels can run straight after the inverted copy exists because no
						// floor search has to come before it here.
						parentModels ();

						importedModelDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

						addNavMeshScript ();

						S_ZENRILIO_PROJECT_STATS_DETAILS.GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS>().showProjectStatsDetailPanel();
						Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER> ().setPlayerCenter (importedModelOptimized);


						S_ZENRILIO_GENERATE_VIRTUAL_FLOOR.GetComponent<S_ZENRILIO_GENERATE_VIRTUAL_FLOOR>().generateFloor(importedModelOptimized);

						if (isMainProject == true) {
							S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = imported3DMName;
						}
						projectIsImported = true;
						S_ZENRILIO_STATS.GetComponent<S_ZENRILIO_STATS> ().insertNewProject (imported3DMName, "Priteza_Premium");

						// The material file is taken to be the model path with ".obj" replaced by
						// ".mtl".
						S_ZENRILIO_READ_MTL_VALUES.GetComponent<S_ZENRILIO_READ_MTL_VALUES>().readMtlValues(imported3DMFilePath.Replace (".obj", ".mtl"));

					} else {
						loadingError = true;
					}
				});
			}
			catch (Exception exc)
			{
				Debug.LogError(exc.ToString());
				loadingError = true;
			}
			yield return importedModelOptimized;
		}


	}

	/// <summary>
	/// Same shape as ImportPritezaPremium, but addNavMeshScript runs before createInvertedModel, so
	/// Instantiate also copies the navmesh components into the inverted copy. Materials are read
	/// through S_ZENRILIO_READ_MTL_VALUES_SKP.
	/// </summary>
	IEnumerator ImportSketchUp(){
		S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE = "SketchUp";
		yield return new WaitForSeconds(0.5f);
		loadingM3DLoadingScreenTxtDetails.text = "";


		var assetLoaderOptions = GetAssetLoaderOptionsForSketchUp();
		using (var assetLoader = new AssetLoaderAsync())
		{
			try
			{
				assetLoader.LoadFromFile(imported3DMFilePath, assetLoaderOptions, null, loadedGameObject => {
					importedModelOptimized = loadedGameObject;

					if (importedModelOptimized != null) {

						importedModelOptimized.name = imported3DMName + "_Optimized";
						addNavMeshScript ();
						createInvertedModel ();
						parentModels ();
						importedModelDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

						S_ZENRILIO_PROJECT_STATS_DETAILS.GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS>().showProjectStatsDetailPanel();
						Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER> ().setPlayerCenter (importedModelOptimized);

						S_ZENRILIO_GENERATE_VIRTUAL_FLOOR.GetComponent<S_ZENRILIO_GENERATE_VIRTUAL_FLOOR>().generateFloor(importedModelOptimized);

						if (isMainProject == true) {
							S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = imported3DMName;
						}
						projectIsImported = true;
						S_ZENRILIO_STATS.GetComponent<S_ZENRILIO_STATS> ().insertNewProject (imported3DMName, "SketchUp");

						S_ZENRILIO_READ_MTL_VALUES_SKP.GetComponent<S_ZENRILIO_READ_MTL_VALUES_SKP>().readMtlValues(imported3DMFilePath.Replace (".obj", ".mtl"));

					} else {
						loadingError = true;
					}
				});
			}
			catch (Exception exc)
			{
				Debug.LogError(exc.ToString());
				loadingError = true;
			}
			yield return importedModelOptimized;
		}

	}

	/// <summary>
	/// Adds one S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH to each active object with a Renderer under
	/// importedModelOptimized, root included. GetComponentsInChildren without arguments skips
	/// inactive objects, and calling this a second time would add a second component to each
	/// object.
	/// </summary>
	public void addNavMeshScript(){
		foreach (Transform child in importedModelOptimized.GetComponentsInChildren<Transform>()) {
			if (child.gameObject.GetComponent<Renderer> () != null) {
				child.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH> ();
			}
		}
	}

	/// <summary>
	/// Instantiate copies the whole hierarchy, components included, as a new root; the rename
	/// replaces its "(Clone)" suffix with "_Inverted". Each copied renderer gets
	/// ReverseNormalsScript, and OptimiseDoubleSize then hides heavy meshes. importedModelOptimized
	/// must be set first.
	/// </summary>
	public void createInvertedModel(){
		importedModelOptimizedInverted = Instantiate (importedModelOptimized);
		importedModelOptimizedInverted.name = importedModelOptimized.name + "_Inverted";
		foreach (Transform child in importedModelOptimizedInverted.GetComponentsInChildren<Transform>()) {
			if (child.gameObject.GetComponent<Renderer> () != null) {
				child.gameObject.AddComponent<ReverseNormalsScript>();
			}
		}
		OptimiseDoubleSize ();
	}

	/// <summary>
	/// Re-applies OptimiseDoubleSize after backfaceThresholdValue has changed; the inverted copy
	/// must already exist.
	/// </summary>
	public void updatebackfaceThreshold(){
		OptimiseDoubleSize ();
	}

	/// <summary>
	/// Reactivates the inverted copy's children down to four levels, so that a threshold raised
	/// since the last call can bring meshes back, then deactivates each collected mesh above the
	/// threshold. Objects in those four levels that were hidden earlier, such as by
	/// hideSpecificObjectsFromDoubleSizedModel, become active again when this runs.
	/// </summary>
	private void OptimiseDoubleSize(){
		if (importType == "WinnerDesignDAE") {
			backfaceThresholdValue = 50.0f;
		}

		foreach (Transform doubleSizedFirstChildren in importedModelOptimizedInverted.transform) {
			doubleSizedFirstChildren.gameObject.SetActive (true);
			foreach (Transform doubleSizedSecondChildren in doubleSizedFirstChildren) {
				doubleSizedSecondChildren.gameObject.SetActive (true);
				foreach (Transform doubleSizedThirdChildren in doubleSizedSecondChildren) {
					doubleSizedThirdChildren.gameObject.SetActive (true);
					foreach (Transform doubleSizedFourthChildren in doubleSizedThirdChildren) {
						doubleSizedFourthChildren.gameObject.SetActive (true);
					}
				}
			}
		}

		// Collected after the reactivation because the non-generic GetComponentsInChildren skips
		// inactive objects; an object deeper than four levels that was itself deactivated is
		// neither reactivated nor tested.
		var meshFilters = importedModelOptimizedInverted.GetComponentsInChildren(typeof(MeshFilter));

		foreach (MeshFilter individualMesh in meshFilters){
			// triangles holds three indices per triangle: 60003 indices give 20001 triangles,
			// above the 20000 default, so that object is hidden; with the threshold of 50, 153
			// indices (51 triangles) already hide it.
			if (individualMesh.sharedMesh.triangles.Length/3 > backfaceThresholdValue){
				individualMesh.gameObject.SetActive (false);
			}

		}

	}

	/// <summary>
	/// Searches every loaded GameObject, inactive ones included, for names equal to a listed name
	/// plus "&amp;", and deactivates a match only when it belongs to the inverted copy.
	/// </summary>
	void hideSpecificObjectsFromDoubleSizedModel(){
		string[] specificObjects = {"FRG0041","FRG0055","CAFETERA1009", "PLKG0006", "CONJUNTOVELAS0001", "LVV0008","EXT0006"};

		foreach (GameObject item in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[]){
			foreach (string specificObjectsName in specificObjects){
				if (item.name == specificObjectsName + "&") {
					if (item.transform.IsChildOf (importedModelOptimizedInverted.transform) == true) {
						item.SetActive (false);
						Debug.Log ("Object " + item.name + " has been hidden from the doubleSidedModel");
					}
				}
			}
		}
	}



	/// <summary>
	/// Makes this object the parent of each model root that is set and of the container. Afterwards
	/// the transform root of a model object is no longer the model root, so lookForFloorAndCeiling
	/// finds nothing if it runs later.
	/// </summary>
	void parentModels(){
		importedModelOptimized.transform.parent = this.transform;
		if (importedModelOptimizedInverted != null) {
			importedModelOptimizedInverted.transform.parent = this.transform;
		}
		if (importedModelRaw != null) {
			importedModelRaw.transform.parent = this.transform;
		}
		importedModelOptimizedObjects.transform.parent = this.transform;


	}

	/// <summary>
	/// Scans active scene objects for case-sensitive substrings: "Ceiling" or "Plafond" for
	/// ceilings, "Floor" or "Sol" for floors, so "SolBois" counts as a floor. When several objects
	/// match, the last one scanned wins. Inverted meshes deactivated by OptimiseDoubleSize are not
	/// seen, because FindObjectsOfType returns only active objects.
	/// </summary>
	void lookForFloorAndCeiling(){
		foreach (GameObject item in FindObjectsOfType(typeof(GameObject)) as GameObject[])
		{
			if (item.name.Contains ("Ceiling") && item.transform.root == importedModelOptimized.transform) {
				ceiling = item;
			}

			if (item.name.Contains ("Plafond") && item.transform.root == importedModelOptimized.transform) {
				ceiling = item;
			}

			if (item.name.Contains ("Floor") && item.transform.root == importedModelOptimized.transform) {
				floor = item;
			}

			if (item.name.Contains ("Sol") && item.transform.root == importedModelOptimized.transform) {
				floor = item;
			}

			if (importedModelOptimizedInverted != null) {
				if (item.name.Contains ("Ceiling") && item.transform.root == importedModelOptimizedInverted.transform) {
					invertedCeiling = item;
				}
				if (item.name.Contains ("Plafond") && item.transform.root == importedModelOptimizedInverted.transform) {
					invertedCeiling = item;
				}
				if (item.name.Contains ("Floor") && item.transform.root == importedModelOptimizedInverted.transform) {
					invertedFloor = item;
				}
				if (item.name.Contains ("Sol") && item.transform.root == importedModelOptimizedInverted.transform) {
					invertedFloor = item;
				}
			}
		}
	}

	/// <summary>
	/// Flips both objects based on activeInHierarchy, so an object under an inactive parent gets
	/// SetActive(true). invertedCeiling must be set whenever ceiling is.
	/// </summary>
	public void toggleCeiling(){
		if (ceiling != null) {
			ceiling.SetActive (!ceiling.activeInHierarchy);
			invertedCeiling.SetActive (!invertedCeiling.activeInHierarchy);
		}
	}

	/// <summary>
	/// Same flip for floors; invertedFloor must be set whenever floor is.
	/// </summary>
	public void toggleFloor(){
		if (floor != null) {
			floor.SetActive (!floor.activeInHierarchy);
			invertedFloor.SetActive (!invertedFloor.activeInHierarchy);
		}
	}

	/// <summary>
	/// Replaces the material of small active objects anywhere in the scene with a transparent one
	/// when that material matches a reference material from Resources. "Small" means a mesh index
	/// array under 30, which is at most 9 triangles. Colour-only references match when red, green
	/// and blue agree to two decimals, so 0.504 and 0.496 both print "0.50"; textured references
	/// are matched through CompareTexture. A reference name with no resource is skipped.
	/// </summary>
	void winnerDesignHideWindowsMaterials(){
		Material transparentWindowMat = Resources.Load("CompletlyTransparentMaterialForWindows", typeof(Material)) as Material;

		string[] windowMaterialsToDelete = { "WinnerDesignWindowsMaterialsToDelete/Ciel-01", "WinnerDesignWindowsMaterialsToDelete/Ciel-01-ud", "WinnerDesignWindowsMaterialsToDelete/Ciel-02", "WinnerDesignWindowsMaterialsToDelete/Ciel-03", "WinnerDesignWindowsMaterialsToDelete/Ciel-04", "WinnerDesignWindowsMaterialsToDelete/Ciel-05", "WinnerDesignWindowsMaterialsToDelete/Ciel-06", "WinnerDesignWindowsMaterialsToDelete/Ciel-07" };

		GameObject[] allSceneGameObjects = GameObject.FindObjectsOfType<GameObject>();

		foreach (GameObject sceneGameObject in allSceneGameObjects){
			if (sceneGameObject.GetComponent<Renderer> () != null && sceneGameObject.GetComponent<MeshFilter> () != null && sceneGameObject.GetComponent<MeshFilter> ().mesh.triangles.Length < 30) {


				foreach (string windowMatName in windowMaterialsToDelete) {
					Material matToCheckAgainst = Resources.Load (windowMatName, typeof(Material)) as Material;
					if (matToCheckAgainst != null) {
						//If mat without texture and only color
						if (matToCheckAgainst.mainTexture == null) {
							if (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.HasProperty("_Color")){
								if (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color.r.ToString("F2") == matToCheckAgainst.color.r.ToString("F2") && (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color.g.ToString("F2") == matToCheckAgainst.color.g.ToString("F2")) && (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color.b.ToString("F2") == matToCheckAgainst.color.b.ToString("F2"))) {
									sceneGameObject.GetComponent<Renderer> ().sharedMaterial = transparentWindowMat;
								}
							}
							
						}
						//If mat with texture
						if (matToCheckAgainst.mainTexture != null) {
							if (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.HasProperty("_Color") && sceneGameObject.GetComponent<Renderer> ().sharedMaterial.mainTexture != null) {
								Texture2D sceneTexture = sceneGameObject.GetComponent<Renderer> ().sharedMaterial.mainTexture as Texture2D;
								Texture2D windowTexture = matToCheckAgainst.mainTexture as Texture2D;
								if (CompareTexture (sceneTexture, windowTexture) == true) {
									sceneGameObject.GetComponent<Renderer> ().sharedMaterial = transparentWindowMat;
								}
							}

						}
					}


				}
			}
		}
	}

	/// <summary>
	/// Returns false when the pixel counts differ. Otherwise a pixel pair counts as different only
	/// when red, green and blue each differ by more than 0.15, so (0.5,0.5,0.5) and (0.8,0.8,0.6)
	/// still pass because blue differs by only 0.1. GetPixels needs both textures to be readable.
	/// </summary>
	bool CompareTexture(Texture2D first, Texture2D second)
	{
		float differenceRequired = 0.15f;
		Color[] t1 = first.GetPixels();
		Color[] t2 = second.GetPixels();
		if (t1.Length != t2.Length)
		{
			return false;
		}
		else
		{
			for (int x = 0; x < t1.Length; x++)
			{
				if (Mathf.Abs(t1[x].r - t2[x].r) > differenceRequired  
					&& 
					Mathf.Abs(t1[x].g - t2[x].g) > differenceRequired 
					&& 
					Mathf.Abs(t1[x].b - t2[x].b) > differenceRequired)
				{
					return false;
				}
			}

			return true;
		}
	}

	void reverseWinnerDesignTexture(){
		foreach (GameObject item in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[]) {

			if (item.transform.IsChildOf (this.transform)) {
				if (item.GetComponent<Renderer> () != null) {
					if (item.GetComponent<Renderer> ().sharedMaterial.mainTexture != null) {
						float textureScaleX = item.GetComponent<Renderer> ().sharedMaterial.mainTextureScale.x;
						float textureScaleY = item.GetComponent<Renderer> ().sharedMaterial.mainTextureScale.y;
						float reversedTextureScale;
						if (textureScaleY > 0) {
							reversedTextureScale = -textureScaleX;
						} else {
							reversedTextureScale = textureScaleY;
						}


						item.GetComponent<Renderer> ().sharedMaterial.mainTextureScale = new Vector2 (textureScaleX, reversedTextureScale);
					}
				}
			}
		}
	}

	void setAllMaterialsWithTextureAWhiteAlbedo(){
		GameObject[] allSceneGameObjects = GameObject.FindObjectsOfType<GameObject>();
		foreach (GameObject sceneGameObject in allSceneGameObjects) {
			if (sceneGameObject.transform.IsChildOf (this.transform)) {
				if (sceneGameObject.GetComponent<Renderer> () != null) {
					if (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.mainTexture != null) {
						sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color = Color.white;
						sceneGameObject.GetComponent<Renderer> ().sharedMaterial.shader = Shader.Find ("Legacy Shaders/Diffuse");
					}
				}
			}
		}
	}

	void updateMaterials(){
	}

	void scaleTextureOfDaeFrom2020Design(){
		GameObject[] allSceneGameObjects = GameObject.FindObjectsOfType<GameObject>();
		foreach (GameObject sceneGameObject in allSceneGameObjects) {
			if (sceneGameObject.transform.IsChildOf (this.transform)) {
				if (sceneGameObject.GetComponent<Renderer> () != null) {
					if (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.mainTexture != null) {
						sceneGameObject.GetComponent<Renderer> ().sharedMaterial.mainTextureScale = new Vector2(0.0254f,0.0254f);
					}
				}
			}
		}
	}

	void makeMaterialsTwoSided(){
		GameObject[] allSceneGameObjects = GameObject.FindObjectsOfType<GameObject>();
		foreach (GameObject sceneGameObject in allSceneGameObjects) {
			if (sceneGameObject.transform.IsChildOf (this.transform)) {
				if (sceneGameObject.GetComponent<Renderer> () != null) {
					if (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.shader.name == "Standard") {
						sceneGameObject.GetComponent<Renderer> ().sharedMaterial.shader = Shader.Find("Custom/DoubleSided2");
						sceneGameObject.GetComponent<Renderer> ().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
					}
				}
			}
		}
	}

	void makeMaterialsShadowsTwoSided(){
		GameObject[] allSceneGameObjects = GameObject.FindObjectsOfType<GameObject>();
		foreach (GameObject sceneGameObject in allSceneGameObjects) {
			if (sceneGameObject.transform.IsChildOf (this.transform)) {
				if (sceneGameObject.GetComponent<Renderer> () != null) {
					sceneGameObject.GetComponent<Renderer> ().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
				}
			}
		}
	}


	/// <summary>
	/// Adjusts blending of Standard-shader materials on renderers under this object. Translucent
	/// untextured materials switch to premultiplied transparency with glossiness 0.9, and fully
	/// opaque ones get the opaque setup with render queue -1, which uses the shader's own queue.
	/// Translucent materials that have a texture are left as they are.
	/// </summary>
	void set2020DesignMatParams(){
		GameObject[] allSceneGameObjects = GameObject.FindObjectsOfType<GameObject>();
		foreach (GameObject sceneGameObject in allSceneGameObjects) {
			if (sceneGameObject.transform.IsChildOf (this.transform)) {
				if (sceneGameObject.GetComponent<Renderer> () != null) {
					if (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.shader.name == "Standard") {
						// The _Mode check applies the change once per shared material: the first
						// renderer sets mode 3, so later renderers that share the material skip
						// this block and the alpha is raised only once.
						if (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color.a < 1 && sceneGameObject.GetComponent<Renderer> ().sharedMaterial.mainTexture == null && sceneGameObject.GetComponent<Renderer> ().sharedMaterial.GetFloat ("_Mode") != 3) {
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.SetFloat ("_Mode", 3);
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.SetInt ("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.SetInt ("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.SetInt ("_ZWrite", 0);
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.DisableKeyword ("_ALPHATEST_ON");
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.DisableKeyword ("_ALPHATEST_ON");
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.DisableKeyword ("_ALPHABLEND_ON");
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.EnableKeyword ("_ALPHAPREMULTIPLY_ON");
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.SetFloat ("_Glossiness", 0.9f);

							// Alpha below 0.8 is raised by 0.1: 0.5 becomes 0.6, while 0.85 is
							// kept.
							if (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color.a < 0.8) {
								sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color = new Color (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color.r, sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color.g, sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color.b, sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color.a + 0.1f);
							}

						}
						// Exact comparison: only an alpha of exactly 1 gets the opaque setup.
						if (sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color.a == 1) {
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.SetFloat ("_Mode", 0);
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.SetInt ("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.SetInt ("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.SetInt ("_ZWrite", 1);
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.DisableKeyword ("_ALPHATEST_ON");
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.DisableKeyword ("_ALPHABLEND_ON");
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.DisableKeyword ("_ALPHAPREMULTIPLY_ON");
							sceneGameObject.GetComponent<Renderer> ().sharedMaterial.renderQueue = -1;
						}

					}
				}
			}
		}
	}

	/// <summary>
	/// Applies user textures to materials whose names hold a "USER" key, reading .jpg files from
	/// the model's folder. optimizing stays true for the whole run, so Update holds the loading
	/// screen, and one frame passes per matching image file.
	/// </summary>
	public IEnumerator Load2020DesignUserMat(){
		optimizing = true;
		int number_userMat = 0;
		if (LocalizationManager.CurrentLanguage == "English") {
			loadingM3DLoadingScreenTxtDetails.text = "Creation of user materials (" + number_userMat + ")";
		}
		if (LocalizationManager.CurrentLanguage == "French") {
			loadingM3DLoadingScreenTxtDetails.text = "Création des matières utilisateur (" + number_userMat + ")";
		}
		if (LocalizationManager.CurrentLanguage == "German") {
			loadingM3DLoadingScreenTxtDetails.text = "Erstellung von Benutzermaterialien (" + number_userMat + ")";
		}
		if (LocalizationManager.CurrentLanguage == "Spanish") {
			loadingM3DLoadingScreenTxtDetails.text = "Creación de materiales de usuario (" + number_userMat + ")";
		}


		// Folder of the model file: "C:/p/House.dae" minus "House.dae" gives "C:/p/".
		string fileDirectory = imported3DMFilePath.Replace (imported3DMName + imported3DMExtension,"");

		GameObject[] allSceneGameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach (GameObject sceneGameObject in allSceneGameObjects) {
			if (sceneGameObject != null) {
				if (sceneGameObject.GetComponent<Renderer> () != null && sceneGameObject.GetComponent<Renderer> ().sharedMaterial != null) {
						// Material.ToString gives the name followed by " (UnityEngine.Material)";
						// that suffix and any " (Instance)" suffix are stripped to get the bare
						// name.
						string materialName = sceneGameObject.GetComponent<Renderer> ().sharedMaterial.ToString().Replace(" (UnityEngine.Material)","").Replace(" (Instance)","");
						if (materialName.Contains ("USER")) {
							string userMaterialToSearchIn =  "";
							// The key is the remainder starting at the first of offsets 2 to 6
							// that begins with "USER": "M_USER12" gives "USER12". A name holding
							// "USER" at any other position gets an empty key and is skipped.
							string userMaterialFirstLvl = materialName.Substring(2);
							string userMaterialSecondLvl = materialName.Substring(3);
							string userMaterialThirdLvl = materialName.Substring(4);
							string userMaterialFourthLvl = materialName.Substring(5);
							string userMaterialFifthLvl = materialName.Substring(6);
							if (userMaterialFirstLvl.StartsWith ("USER")) {
								userMaterialToSearchIn = userMaterialFirstLvl;
							} else if (userMaterialSecondLvl.StartsWith ("USER")) {
								userMaterialToSearchIn = userMaterialSecondLvl;
							} else if (userMaterialThirdLvl.StartsWith ("USER")) {
								userMaterialToSearchIn = userMaterialThirdLvl;
							} else if (userMaterialFourthLvl.StartsWith ("USER")) {
								userMaterialToSearchIn = userMaterialFourthLvl;
							} else if (userMaterialFifthLvl.StartsWith ("USER")) {
								userMaterialToSearchIn = userMaterialFifthLvl;
							}
							if (userMaterialToSearchIn != "") {
								DirectoryInfo dir = new DirectoryInfo (fileDirectory);
								FileInfo[] imageFiles = dir.GetFiles ("*.jpg");
								foreach (FileInfo imageFile in imageFiles) {
									if (imageFile.Name.Contains (userMaterialToSearchIn)) {
										float textureScaleWidth = 1;
										float textureScaleHeight = 1;
										string imageName = imageFile.Name.Replace (".jpg", "");
										// Split on '_'; with exactly four parts, the third and
										// fourth give width and height, so "USER12_a_300_600.jpg"
										// gives 300 and 600. With any other part count the file is
										// still read but its texture is not applied.
										string[] scaleValues = imageName.Split ("_" [0]);
										if (scaleValues.Length == 4) {
											textureScaleWidth = float.Parse (scaleValues [2]);
											textureScaleHeight = float.Parse (scaleValues [3]);
										}

										Texture2D loadedTexture = null;
										byte[] fileData;


										fileData = File.ReadAllBytes (fileDirectory + imageFile.Name);




										// LoadImage resizes the texture to the image, so the 1000
										// by 1000 size is only a starting value.
										loadedTexture = new Texture2D (1000, 1000, TextureFormat.DXT1, true);
										loadedTexture.LoadImage (fileData);
										Texture2D userTexture = Instantiate (loadedTexture);
										// Yielding an object waits one frame, spreading the file
										// loads over frames.
										yield return userTexture;
										if (userTexture != null && scaleValues.Length == 4) {
											sceneGameObject.GetComponent<Renderer> ().sharedMaterial.mainTexture = userTexture;
											sceneGameObject.GetComponent<Renderer> ().sharedMaterial.color = Color.white;
											// Tiling divides 25.4 by the file's values: a width of
											// 300 gives about 0.0847. When several files match,
											// the last one applied stays.
											sceneGameObject.GetComponent<Renderer> ().sharedMaterial.mainTextureScale = new Vector2 (25.4f / textureScaleWidth, 25.4f / textureScaleHeight);
											number_userMat = number_userMat + 1;
										}
										if (LocalizationManager.CurrentLanguage == "English") {
											loadingM3DLoadingScreenTxtDetails.text = "Creation of user materials (" + number_userMat + ")";
										}
										if (LocalizationManager.CurrentLanguage == "French") {
											loadingM3DLoadingScreenTxtDetails.text = "Création des matières utilisateur (" + number_userMat + ")";
										}
										if (LocalizationManager.CurrentLanguage == "German") {
											loadingM3DLoadingScreenTxtDetails.text = "Erstellung von Benutzermaterialien (" + number_userMat + ")";
										}
										if (LocalizationManager.CurrentLanguage == "Spanish") {
											loadingM3DLoadingScreenTxtDetails.text = "Creación de materiales de usuario (" + number_userMat + ")";
										}
									}
								}

								// For objects whose parent name contains TAPIS or TABLEAU, the
								// tiling is overwritten with 2000 after the files are handled.
								if (sceneGameObject.transform.parent.name.Contains ("TAPIS")) {
									sceneGameObject.GetComponent<Renderer> ().sharedMaterial.mainTextureScale = new Vector2 (2000f, 2000f);
								}
								if (sceneGameObject.transform.parent.name.Contains ("TABLEAU")) {
									sceneGameObject.GetComponent<Renderer> ().sharedMaterial.mainTextureScale = new Vector2 (2000f, 2000f);
								}
								// Unused assets are unloaded and the garbage collector runs after
								// each user material, releasing textures that were replaced above.
								Resources.UnloadUnusedAssets ();
								GC.Collect ();
							}

						}


				}
				}
			}
			allSceneGameObjects = null;
			// Cleared only at the end, so the loading screen lasts through every user material.
			optimizing = false;

	}










}
