/*
 * Imports a VRML (.wrl) model picked in a file browser, waits for the parser to finish in the
 * background, then prepares the parsed scene for VR viewing. One of two open methods starts a
 * parse through Manager.Instance, records the project name and type in S_ZENRILIO_IVR_STATICS,
 * shows the loading panel and starts polling checkIfProjectIsLoaded once a second, while Update
 * writes the elapsed time in the current language. When the poll sees parsing stopped, it takes
 * the object named "Root" as the model, rewrites its materials to the Standard shader according to
 * the project type, adds colliders and navmesh components, and hands the model to the player,
 * floor, ghost-opening and stats components looked up by name in Start. The project type string
 * written at open time steers most later branches, and loadNewVrml destroys the loaded copies
 * before another import.
 */
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using VRMLImporter.Core;
using PygmyMonkey.FileBrowser;
using VRTK;

/// <summary>
/// Holds both inspector-assigned references and ones looked up by name in Start; GameObject.Find
/// only returns active objects, so those helpers must be active in the scene when Start runs or the
/// later GetComponent calls through these fields throw.
/// </summary>
public class S_ZENRILIO_VRML_IMPORTER : MonoBehaviour
{
   
    
    /// <summary>
    /// Its properties are copied onto small opaque meshes under door and window parents in
    /// updateMaterials, so it has to be assigned in the inspector before an import from openVrml.
    /// </summary>
    public Material invisibleMaterial;
    /// <summary>
    /// These three panels are hidden together once the polled setup runs.
    /// </summary>
    public GameObject ImageSlideshow;
    public GameObject Menu;
    public GameObject Settings;
    /// <summary>
    /// Loading panel: hidden in Start, shown by both open methods, hidden again when setup runs and
    /// in loadNewVrml.
    /// </summary>
    public GameObject loadingGo;
    /// <summary>
    /// Set true by the open methods right after the parse starts and false in Start and
    /// loadNewVrml; the poll only runs setup while it is true, so clearing it cancels a pending
    /// setup.
    /// </summary>
    public bool projectLoaded;
    /// <summary>
    /// The poll reads Parsing on this inspector reference while the open methods start the parse
    /// through Manager.Instance, so the poll only tracks that parse when this field refers to the
    /// same instance.
    /// </summary>
    public Manager Manager;
    /// <summary>
    /// Found by the name "Root" after parsing; it is the root for every material, mirror, collider
    /// and navmesh pass, and the object handed to the player and floor components.
    /// </summary>
    public GameObject loadedProject;
    /// <summary>
    /// Clone of the loaded model with reversed normals, built only for projects opened through
    /// openVrmlInnoPlus; stays null for the other type, which loadNewVrml checks before destroying
    /// it.
    /// </summary>
    public GameObject loadedProjectInverted;
    /// <summary>
    /// Overwritten in Start by the "[VRTK_SDKManager]" lookup; that object must carry
    /// S_ZENRILIO_IVR_SET_PLAYER_CENTER for setup to complete.
    /// </summary>
    public GameObject Player;
    /// <summary>
    /// Each of these is found by name in Start and must carry a component of the same type name;
    /// the stats details object is found under the name "Project stats details" instead.
    /// </summary>
    public GameObject S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION;
    public GameObject S_ZENRILIO_GENERATE_VIRTUAL_FLOOR;
    public GameObject S_ZENRILIO_PLACE_GHOST_OPENINGS;
    public GameObject S_ZENRILIO_PROJECT_STATS_DETAILS;
    public GameObject S_ZENRILIO_TOGGLE_GHOST_OPENINGS;
    public GameObject S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL;
    /// <summary>
    /// True from the moment a file is opened until setup runs; it drives the timer in Update and
    /// gates the poll.
    /// </summary>
    public bool isLoading;
    /// <summary>
    /// Seconds since the file was opened, reset to zero by the open methods and summed from frame
    /// times in Update.
    /// </summary>
    public float loadingTime;
    // The alpha checks compare with strings such as "0,90"; this format writes the alpha with
    // that decimal comma whatever the machine's culture.
    static readonly System.Globalization.NumberFormatInfo decimalComma = new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "," };
    /// <summary>
    /// Label under the loading panel that Update rewrites every frame during a load.
    /// </summary>
    public Text loadingTimeTxt;
    /// <summary>
    /// Main menu hidden as soon as a file is chosen.
    /// </summary>
    public GameObject menuUI;
    /// <summary>
    /// Set true at the end of setup; nothing in this class sets it back to false.
    /// </summary>
    public bool projectIsImported;
    /// <summary>
    /// File name with every ".wrl" removed, e.g. "kitchen.wrl" becomes "kitchen"; it is the name
    /// sent to the stats insert.
    /// </summary>
    public string imported3DMName;
    [Header("Stats")]
    public GameObject S_ZENRILIO_DB_MANAGER;
    /// <summary>
    /// Its S_ZENRILIO_STATS component records each finished import with a category chosen from the
    /// project type.
    /// </summary>
    public GameObject S_ZENRILIO_STATS;
    public float timeSinceLastTimeUpdate;
    public float timeSinceImport;
    /// <summary>
    /// Local time of the finished setup as sortable text: four-digit year, month, day, then 24-hour
    /// hour, minute and second.
    /// </summary>
    public string importedModelDateTime;
    private float timeUpdateRate = 15f;

    // starting script and setting variables
    private void Start()
    {
      
        // Lookups run once; a missing or inactive object leaves its field null and the first call
        // through it later throws.
        Player = GameObject.Find("[VRTK_SDKManager]");
        S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION = GameObject.Find("S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION");
        S_ZENRILIO_GENERATE_VIRTUAL_FLOOR = GameObject.Find("S_ZENRILIO_GENERATE_VIRTUAL_FLOOR");
        S_ZENRILIO_DB_MANAGER = GameObject.Find("S_ZENRILIO_DB_MANAGER");
        S_ZENRILIO_STATS = GameObject.Find("S_ZENRILIO_STATS");
        S_ZENRILIO_PLACE_GHOST_OPENINGS = GameObject.Find("S_ZENRILIO_PLACE_GHOST_OPENINGS");
        S_ZENRILIO_PROJECT_STATS_DETAILS = GameObject.Find("Project stats details");
        S_ZENRILIO_TOGGLE_GHOST_OPENINGS = GameObject.Find("S_ZENRILIO_TOGGLE_GHOST_OPENINGS");
        S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL = GameObject.Find("S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL");
        // The panel stays hidden until an open method shows it.
        loadingGo.SetActive(false);
        projectLoaded = false;
    }

    // Loading a model (.wrl)
    private void Update()
    {
        // Runs every frame but only counts and writes while an import is pending.
        if (isLoading)
        {
            // Adds each frame's duration, so the value is wall time since the open in seconds.
            loadingTime += Time.deltaTime;

            // Each language is tested on its own, so for a language not listed the label keeps
            // whatever text it last had; "F2" gives two decimals, e.g. 3.456 shows as "3.46 s".
            if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
            {
                loadingTimeTxt.text = "Loading. Please wait... " + loadingTime.ToString("F2") + " s";
            }

            if (I2.Loc.LocalizationManager.CurrentLanguage == "French")
            {
                loadingTimeTxt.text = "Chargement en cours. Merci de patienter ... " + loadingTime.ToString("F2") + " s";
            }
            if (I2.Loc.LocalizationManager.CurrentLanguage == "German")
            {
                loadingTimeTxt.text = "Laden. Bitte warten. ... " + loadingTime.ToString("F2") + " s";
            }
            if (I2.Loc.LocalizationManager.CurrentLanguage == "Spanish")
            {
                loadingTimeTxt.text = "Cargando. Por favor espera. ... " + loadingTime.ToString("F2") + " s";
            }
            if (I2.Loc.LocalizationManager.CurrentLanguage == "Dutch (Netherlands)")
            {
                loadingTimeTxt.text = "Even geduld a.u.b. ... " + loadingTime.ToString("F2") + " s";
            }
        }
    }

    // async loading process
    private void checkIfProjectIsLoaded()
    {
        // Polled every second after a two-second delay; it proceeds only once the parser has
        // stopped and an open call has set projectLoaded, while still loading (a broken file ends the
        // loading and keeps its error shown), then cancels its own repeat so the setup below runs
        // once per import.
        if (this.Manager.Parsing == false && projectLoaded == true && isLoading)
        {
            // Clearing this first stops the timer in Update and makes any later tick fail the test
            // above, so setup cannot run twice for one import.
            isLoading = false;
            loadingGo.SetActive(false);
            // The parsed model is located purely by the name "Root"; every following step uses
            // this reference, so if no active object has that name they all fail.
            loadedProject = GameObject.Find("Root");
            CancelInvoke("checkIfProjectIsLoaded");

            // Update material according to VF shaders
            updateMaterials();

            // Only models opened through openVrmlInnoPlus get the inverted copy and mirror probes.
            if (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "InnoPlusVRML")
            {
                createInvertedModel();
                createMirrors();
            }

            // The panels that were open before the import are closed so the model is in view.
            ImageSlideshow.SetActive(false);
            Menu.SetActive(false);
            Settings.SetActive(false);
            // Colliders are added here, before the player is centered and the floor is generated
            // from the model.
            addNavMeshScript();
            S_ZENRILIO_PROJECT_STATS_DETAILS.GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS>().showProjectStatsDetailPanel();
            // Centering runs before the bounds update; both receive the same root object.
            Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER>().setPlayerCenter(loadedProject);
            Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER>().updateImportedModelBounds(loadedProject);

            // The floor is built from the loaded model's root.
            S_ZENRILIO_GENERATE_VIRTUAL_FLOOR.GetComponent<S_ZENRILIO_GENERATE_VIRTUAL_FLOOR>().generateFloor(loadedProject);

            // run three attempts of setting up gizmos
            S_ZENRILIO_TOGGLE_GHOST_OPENINGS.GetComponent<S_ZENRILIO_TOGGLE_GHOST_OPENINGS>().Invoke("checkIfSceneContainsGhostOpenings", 0f);
            S_ZENRILIO_TOGGLE_GHOST_OPENINGS.GetComponent<S_ZENRILIO_TOGGLE_GHOST_OPENINGS>().Invoke("checkIfSceneContainsGhostOpenings", 5f);
            S_ZENRILIO_TOGGLE_GHOST_OPENINGS.GetComponent<S_ZENRILIO_TOGGLE_GHOST_OPENINGS>().Invoke("checkIfSceneContainsGhostOpenings", 10f);

            importedModelDateTime = "";
            // Overwrites the empty string set just before with the local finish time.
            importedModelDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");



            // increase +1 if using offline mode (for debug)
            S_ZENRILIO_IVR_STATICS.offlineModeCountPlusOne();

            // Selects the stats category from the project type; a type other than the two tested
            // here records nothing.
            if (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "WinnerDesignVRML")
            {
                // update detailled stats
                S_ZENRILIO_STATS.GetComponent<S_ZENRILIO_STATS>().insertNewProject(imported3DMName, "compusoft_winner");

            }

            if (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "InnoPlusVRML")
            {
                // update detailled stats
                S_ZENRILIO_STATS.GetComponent<S_ZENRILIO_STATS>().insertNewProject(imported3DMName, "compusoft_innoplus");

            }

            // Ghost openings are placed after the model is centered and the floor exists, and the
            // inverted model is then switched off so the normal model is what the user sees first.
            S_ZENRILIO_PLACE_GHOST_OPENINGS.GetComponent<S_ZENRILIO_PLACE_GHOST_OPENINGS>().place();
            S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL.GetComponent<S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL>().toggleInvertedModelOff();


            // Marks the end of setup; it is set after every other step has run.
            projectIsImported = true;
        }
    }

    // create an inverted inside out "Masterpiece VR" version
    public void createInvertedModel()
    {
        // Instantiate clones the whole hierarchy, and the clone gets the source name plus
        // "_Inverted", e.g. "Root" becomes "Root_Inverted", so a later lookup of "Root" still
        // finds the original.
        Debug.Log("Creating inverted model");
        loadedProjectInverted = Instantiate(loadedProject);
        loadedProjectInverted.name = loadedProject.name + "_Inverted";

        // GetComponentsInChildren includes the root itself, so every renderer in the clone, root
        // included, gets a ReverseNormalsScript.
        Transform[] transforms = loadedProjectInverted.GetComponentsInChildren<Transform>();
        foreach (Transform go in transforms)
        {
            if (go.gameObject.GetComponent<Renderer>() != null)
            {
                go.gameObject.AddComponent<ReverseNormalsScript>();
            }
        }

    }

    // create reflection probes for mirror material
    public void createMirrors()
    {

        // Only the original model is searched; the inverted clone gets no probes.
        Transform[] transforms = loadedProject.GetComponentsInChildren<Transform>();
        foreach (Transform go in transforms)
        {
            if (go.gameObject.GetComponent<Renderer>() != null)
            {
                // A renderer counts as a mirror only when all three tests pass exactly: smoothness
                // 1, metallic 1 and an RGB hex string of "F4F4FF", alpha ignored; exact float
                // equality works because updateMaterials writes those values as 1f for the
                // matching materials.
                if (go.gameObject.GetComponent<Renderer>().sharedMaterial.GetFloat("_Glossiness") == 1 && go.gameObject.GetComponent<Renderer>().sharedMaterial.GetFloat("_Metallic") == 1 && ColorUtility.ToHtmlStringRGB(go.gameObject.GetComponent<Renderer>().sharedMaterial.color) == "F4F4FF")
                {
                    // mirror
                    Debug.Log("It's a mirror");

                    // The probe lives on a new child object, so it is destroyed together with the
                    // model in loadNewVrml.
                    var myChildGO = new GameObject("Mirror reflection probe");
                    Debug.Log("Creating a mirror reflection probe");
                    var mirrorReflectionProbeComp = myChildGO.AddComponent<ReflectionProbe>();
                    myChildGO.transform.parent = go.gameObject.transform;
                    
                    // The mesh collider is added to read the mesh's world-space bounds, which the
                    // probe is then centered on and sized from.
                    go.gameObject.AddComponent<MeshCollider>();
                    Collider col = go.gameObject.GetComponent<MeshCollider>();

                    Vector3 myChildGOCenter = col.bounds.center;
                    Vector3 myChildGOSize;
                    // The probe is a cube twice the longest bound edge, e.g. a 1.2 by 0.8 by 0.05
                    // mirror gives largest edge 1.2 and a probe 2.4 on each axis.
                    float largestEdge = Mathf.Max(Mathf.Max(col.bounds.size.x, col.bounds.size.y), col.bounds.size.z);
                    float multiplier = 2f;
                    myChildGOSize = new Vector3(largestEdge * multiplier, largestEdge * multiplier, largestEdge * multiplier);

                    // Position is set in world space after parenting, so the probe sits at the
                    // mirror's bounds center whatever the parent's transform.
                    myChildGO.transform.position = myChildGOCenter;

                    // A realtime probe with scripted refresh renders only when code asks it to;
                    // the manager component added below is the code this class attaches to it.
                    mirrorReflectionProbeComp.resolution = 1024;
                    mirrorReflectionProbeComp.mode = UnityEngine.Rendering.ReflectionProbeMode.Realtime;
                    mirrorReflectionProbeComp.refreshMode = UnityEngine.Rendering.ReflectionProbeRefreshMode.ViaScripting;
                    mirrorReflectionProbeComp.timeSlicingMode = UnityEngine.Rendering.ReflectionProbeTimeSlicingMode.AllFacesAtOnce;
                    mirrorReflectionProbeComp.boxProjection = true;
                    mirrorReflectionProbeComp.size = myChildGOSize;
                    // The int cast of a float range from 1 to 100 gives a whole importance between
                    // 1 and 100, so overlapping mirror probes get an arbitrary blend order.
                    mirrorReflectionProbeComp.importance = (int)UnityEngine.Random.Range(1f, 100f);
                    mirrorReflectionProbeComp.nearClipPlane = 0.1f;
                    // A mask of 1 renders only layer 0, the Default layer, into the probe.
                    mirrorReflectionProbeComp.cullingMask = 1;

                    myChildGO.AddComponent<S_ZENRILIO_MIRROR_REFLECTION_PROBE_MANAGER>();
            

                }
            }

        }

    }

    //opens a "Winner Design model (*.wrl)"
    public void openVrml()
    {
        // The callback runs once the user closes the panel, with the chosen path; only files with
        // the "wrl" extension are offered, starting at the configured import path.
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET", S_ZENRILIO_IVR_CFG.importDefaultPath, new string[] { "wrl" }, null, (canceled, filePath) =>
        {
            // A cancelled dialog changes no state, so the menu and any loaded model stay as they
            // were.
            if (canceled)
                return;

            FileInfo fileInfo = new FileInfo(filePath);

            // debug log for exception error in TryParse
            try
            {
                // Only an OverflowException from the parse is caught and printed; any other
                // exception leaves the callback before the loading state below is set, so no poll
                // starts.
                Manager.Instance.TryParse(filePath, fileInfo.DirectoryName);
            }
            catch (System.OverflowException)
            {
                print("error");

            }

            Debug.Log("opening file at path :" + filePath);

            // The name is taken from the file name alone, without its folder.
            imported3DMName = fileInfo.Name.Replace(".wrl", "");

            // Loading state is set before the poll starts, so the first poll, two seconds later,
            // sees isLoading and projectLoaded already true and waits only on the parser's Parsing
            // flag.
            loadingGo.SetActive(true);
            menuUI.SetActive(false);
            loadingTime = 0f;
            isLoading = true;

            projectLoaded = true;
            // The first poll runs after 2 seconds and then every second until
            // checkIfProjectIsLoaded cancels it.
            InvokeRepeating("checkIfProjectIsLoaded", 2.0f, 1f);
            // Name and type are written in the same callback, before the first poll, so setup
            // always sees the type of the file just opened.
            S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = fileInfo.Name.Replace(".wrl", "");
            S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE = "WinnerDesignVRML";
        });
    }

    /// <summary>
    /// Moves the chosen file into a temporary folder that is deleted and recreated on each call,
    /// reads the whole text, replaces one character with a hyphen and writes the result at the
    /// original path. The moved copy is what stays in the temporary folder; a missing source file
    /// makes File.Move throw before anything is written.
    /// </summary>
    public void cleanVrmlOfAccents(string filePath)
    {

        FileInfo fileInfo = new FileInfo(filePath);

        // clean every file in directory of accents

        string tempFolderPath = "C:/ZENRILIO_Temp/";

        // Deleting recursively first means the folder holds only the file moved by this call.
        if (Directory.Exists(tempFolderPath))
        {
            Directory.Delete(tempFolderPath, true);
        }
        Directory.CreateDirectory(tempFolderPath);
        string fileToCopyTempFilePath = tempFolderPath + fileInfo.Name;

        File.Move(filePath, fileToCopyTempFilePath);

        Debug.Log("Cleaning file of accents");
        string txt;
        // The text is read from the moved copy, since the original path no longer holds a file
        // after the move.
        using (StreamReader reader = File.OpenText(fileToCopyTempFilePath))
        {
            txt = reader.ReadToEnd();
        }
        txt = txt.Replace("�", "-");

        // The append flag has nothing to append to because the file was moved away, so this
        // creates a fresh file at the original path holding the rewritten text; File.OpenText and
        // this writer both default to UTF-8.
        StreamWriter writer = new StreamWriter(filePath, true);
        writer.Write(txt);
        writer.Close();
    }

    /// <summary>
    /// For each file at the top level of the folder and each listed letter found in its path,
    /// copies the file to the path with every occurrence of that letter replaced by a hyphen,
    /// unless that path already exists; originals are kept. One call replaces one letter per copy,
    /// so a name with two different letters needs two calls: "crème_été.jpg" first yields
    /// "cr-me_été.jpg" and "crème_-t-.jpg", and a second call copies either to "cr-me_-t-.jpg".
    /// </summary>
    public void cleanFilesOfAccents(string folderPath)
    {
        // The file list is read once at the start, so copies made during this call are only picked
        // up by the next call.
        string[] fileEntries = Directory.GetFiles(folderPath);
        foreach (string fileName in fileEntries)
        {
            // Replace acts on the whole path string, so a listed letter in the folder name also
            // changes the target folder of the copy.
            if (fileName.Contains("è"))
            {
                if (!File.Exists(fileName.Replace("è", "-")))
                {
                    File.Copy(fileName, fileName.Replace("è", "-"));
                }
            }

            if (fileName.Contains("é"))
            {
                if (!File.Exists(fileName.Replace("é", "-")))
                {
                    File.Copy(fileName, fileName.Replace("é", "-"));
                }
            }

            if (fileName.Contains("ê"))
            {
                if (!File.Exists(fileName.Replace("ê", "-")))
                {
                    File.Copy(fileName, fileName.Replace("ê", "-"));
                }
            }

            // Capitals are handled only for Ê, É and È; the other letters are checked in lower
            // case only.
            if (fileName.Contains("Ê"))
            {
                if (!File.Exists(fileName.Replace("Ê", "-")))
                {
                    File.Copy(fileName, fileName.Replace("Ê", "-"));
                }
            }

            if (fileName.Contains("É"))
            {
                if (!File.Exists(fileName.Replace("É", "-")))
                {
                    File.Copy(fileName, fileName.Replace("É", "-"));
                }
            }

            if (fileName.Contains("È"))
            {
                if (!File.Exists(fileName.Replace("È", "-")))
                {
                    File.Copy(fileName, fileName.Replace("È", "-"));
                }
            }

            if (fileName.Contains("ü"))
            {
                if (!File.Exists(fileName.Replace("ü", "-")))
                {
                    File.Copy(fileName, fileName.Replace("ü", "-"));
                }
            }

            if (fileName.Contains("ç"))
            {
                if (!File.Exists(fileName.Replace("ç", "-")))
                {
                    File.Copy(fileName, fileName.Replace("ç", "-"));
                }
            }

            if (fileName.Contains("â"))
            {
                if (!File.Exists(fileName.Replace("â", "-")))
                {
                    File.Copy(fileName, fileName.Replace("â", "-"));
                }
            }

            if (fileName.Contains("î"))
            {
                if (!File.Exists(fileName.Replace("î", "-")))
                {
                    File.Copy(fileName, fileName.Replace("î", "-"));
                }
            }

            if (fileName.Contains("ô"))
            {
                if (!File.Exists(fileName.Replace("ô", "-")))
                {
                    File.Copy(fileName, fileName.Replace("ô", "-"));
                }
            }

            if (fileName.Contains("û"))
            {
                if (!File.Exists(fileName.Replace("û", "-")))
                {
                    File.Copy(fileName, fileName.Replace("û", "-"));
                }
            }
        }
    }


    //opens an Innoplus model (*.wrl)
    // WARNING : selected wrl must be located in the same exact folder as its master "MAJ" folder (containing materials)
    public void openVrmlInnoPlus()
    {
        // Same flow as openVrml, but the file is first rewritten and its folder's file names
        // copied without accents before parsing, and the type written is "InnoPlusVRML".
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET INNO PLUS (FICHIER .WRL)", S_ZENRILIO_IVR_CFG.importDefaultPath, new string[] { "wrl" }, null, (canceled, filePath) =>
        {
            if (canceled)
                return;

            // Taken before the rewrite; the path stays valid because the rewritten text is written
            // back at that same path.
            FileInfo fileInfo = new FileInfo(filePath);
            //clean all files in folder from accents
            cleanVrmlOfAccents(filePath);
            // The folder pass is repeated four times because each call strips one more kind of
            // letter from names copied in the previous call, so names with up to four different
            // listed letters end up with a fully hyphenated copy.
            cleanFilesOfAccents(fileInfo.DirectoryName);
            cleanFilesOfAccents(fileInfo.DirectoryName);
            cleanFilesOfAccents(fileInfo.DirectoryName);
            cleanFilesOfAccents(fileInfo.DirectoryName);

            // Unlike openVrml, no exception from the parse is caught here; it parses the rewritten
            // file at the original path.
            Manager.Instance.TryParse(filePath, fileInfo.DirectoryName);

            Debug.Log("Opening Innoplus VRML File at path :" + filePath);

            imported3DMName = fileInfo.Name.Replace(".wrl", "");

            loadingGo.SetActive(true);
            menuUI.SetActive(false);
            loadingTime = 0f;
            isLoading = true;

            // Loading state and the poll start exactly as in openVrml, with the first poll two
            // seconds later.
            projectLoaded = true;
            InvokeRepeating("checkIfProjectIsLoaded", 2.0f, 1f);
            S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = fileInfo.Name.Replace(".wrl", "");
            S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE = "InnoPlusVRML";
        });
    }

    /// <summary>
    /// Destroy acts at the end of the frame and takes the whole hierarchy, including mirror probes
    /// parented under it; isLoading, the statics and projectIsImported are left as they are.
    /// </summary>
    public void loadNewVrml()
    {

        Destroy(loadedProject);

        // The inverted copy exists only for one project type, hence the null test.
        if (loadedProjectInverted != null)
        {
            Destroy(loadedProjectInverted);
        }

        loadingGo.SetActive(false);
        // With this false, a poll still pending from an earlier open cannot run setup on the
        // destroyed model.
        projectLoaded = false;


    }

    // function checking all materials in the scene and setting them up
    public void updateMaterials()
    {
        // update all materials

        GameObject[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        // FindObjectsOfTypeAll also returns inactive objects and loaded assets, so the IsChildOf
        // test below is what restricts the pass to the loaded model; IsChildOf is true for the
        // root itself too.
        foreach (GameObject go in allObjects)
        {
            if (go != null)
            {

                if (go.GetComponent<Renderer>() != null)
                {
                    // Edits go to sharedMaterial, so one change affects every renderer using that
                    // material; a shared material met again on a later renderer already reports
                    // "Standard", so the shader-name tests skip it and the conversions run once
                    // per material.
                    if (go.transform.IsChildOf(loadedProject.transform))
                    {
                        // Shared features
                        // all object cast shadows
                        if (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "WinnerDesignVRML")
                        {
                            // update shadow settings to imported gameobjects only
                            if (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "WinnerDesignVRML")
                            {
                                // Two-sided shadows let single-sided imported faces cast shadows
                                // from both sides.
                                go.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
                            }

                            // Updating all Legacy Shaders/Specular shaders to Legacy Shaders/Transparent/Specular
                            if (go.GetComponent<Renderer>().sharedMaterial.shader.name == "Legacy Shaders/Specular")
                            {

                                float glossLevel = go.GetComponent<Renderer>().sharedMaterial.GetFloat("_Shininess");

                                // CUIVE FENETRE TEST
                                if (glossLevel == 1 && S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "InnoPlusVRML")
                                {
                                    go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Standard");
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 0);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", 1f);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Metallic", 1f);
                                }
                                else
                                {

                                    // Calculate a perceptually linear value
                                    float linearGlossiness = 0.01f * Mathf.Pow(80f, glossLevel);

                                    go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Standard");
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 0);

                                    // Now, set the smoothness slider in the inspector panel to the perceptually linear value
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", linearGlossiness);

                                }
                                // they have their color property hidden behind the texture
                                // so we set their color to white in order to see their texture
                                if (go.GetComponent<Renderer>().sharedMaterial.mainTexture != null)
                                {
                                    go.GetComponent<Renderer>().sharedMaterial.color = Color.white;
                                }

                            }

                            // turn windows into cutout transparency instead of transparency [test]
                            if (go.GetComponent<Renderer>().sharedMaterial.shader.name == "Legacy Shaders/Transparent/Cutout/Specular")
                            {
                                go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Standard");
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 1);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_ZWrite", 1);
                                go.GetComponent<Renderer>().sharedMaterial.EnableKeyword("_ALPHATEST_ON");
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHABLEND_ON");
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                                go.GetComponent<Renderer>().sharedMaterial.renderQueue = 2450;
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Cutoff", 0.2f);

                            }

                            // Updating all Legacy Shaders/Transparent/Specular shaders to Legacy Shaders/Transparent/Specular
                            if (go.GetComponent<Renderer>().sharedMaterial.shader.name == "Legacy Shaders/Transparent/Specular")
                            {

                                // Reading material rather than sharedMaterial gives this renderer
                                // its own copy and assigns it, so from here on the sharedMaterial
                                // edits on this renderer change only that copy.
                                float glossLevel = go.GetComponent<Renderer>().material.GetFloat("_Shininess");

                                go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Standard");
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 3);
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", glossLevel);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_ZWrite", 0);
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHATEST_ON");
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHABLEND_ON");
                                go.GetComponent<Renderer>().sharedMaterial.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                                go.GetComponent<Renderer>().sharedMaterial.renderQueue = 3000;
                                // The existing alpha is halved, e.g. 0.6 becomes 0.3.
                                float newAlphaValue = 0.5f;
                                Color newColor = go.GetComponent<Renderer>().sharedMaterial.color;
                                newColor.a = go.GetComponent<Renderer>().sharedMaterial.color.a * newAlphaValue;
                                go.GetComponent<Renderer>().sharedMaterial.color = newColor;

                            }

                            // special invisible material for openings without fill
                            if (go.transform.parent.parent.name.Contains("Porte") || go.transform.parent.parent.name.Contains("Fenêtre") || go.transform.parent.parent.name.Contains("Passage rectangulaire"))
                            {
                                // Objects under this one exact opening name are left untouched by
                                // the invisible-material step.
                                if (!go.transform.parent.parent.name.Contains("W000 011 (Porte, simple (#01D))"))
                                {
                                    // The triangle array holds three indices per triangle, so
                                    // under 18 means at most five triangles, e.g. a two-triangle
                                    // quad has 6 indices; reading mesh also gives the filter its
                                    // own mesh copy.
                                    if (go.GetComponent<Renderer>().sharedMaterial.shader.name == "Standard" && go.GetComponent<Renderer>().sharedMaterial.GetFloat("_Mode") == 0 && go.GetComponent<MeshFilter>().mesh.triangles.Length < 18)
                                    {
                                        // Copies into this renderer's own material instance,
                                        // leaving other renderers that shared the original
                                        // unchanged.
                                        go.GetComponent<Renderer>().material.CopyPropertiesFromMaterial(invisibleMaterial);

                                    }
                                }


                            }

                        }

                        // Branch for models opened through openVrmlInnoPlus.
                        if (S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE == "InnoPlusVRML")
                        {
                            // Updating all Legacy Shaders/Specular shaders to Legacy Shaders/Transparent/Specular
                            if (go.GetComponent<Renderer>().sharedMaterial.shader.name == "Legacy Shaders/Specular")
                            {

                                // Smoothness takes the raw shininess here; the color and gloss
                                // tests below are separate ifs, so several can apply and the last
                                // to write a property wins.
                                float glossLevel = go.GetComponent<Renderer>().sharedMaterial.GetFloat("_Shininess");

                                go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Standard");
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 0);

                                // RGB-only hex string without alpha, e.g. white gives "FFFFFF";
                                // the float tests below need the parsed value to equal the float
                                // literal exactly.
                                var myColor = ColorUtility.ToHtmlStringRGB(go.GetComponent<Renderer>().sharedMaterial.color);
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", glossLevel);
                                if (glossLevel == 1 && myColor == "F4F4FF")
                                {
                                    // mirror
                                    Debug.Log("It's a mirror");
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", 1f);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Metallic", 1f);
                                }
                                if (myColor == "ECEEFA" && glossLevel == 0.9f)
                                {
                                    // mirror
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", 1f);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Metallic", 0.8f);
                                }
                                if (myColor == "C0C0C0" && glossLevel == 0.2f)
                                {
                                    // mirror
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", 1f);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Metallic", 0.8f);
                                }
                                if (myColor == "E4E0D4" && glossLevel == 0.2f)
                                {
                                    // mirror
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", 1f);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Metallic", 0.8f);
                                }
                                if (myColor == "B98A6A" && glossLevel == 0.2f)
                                {
                                    // mirror
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", 0.9f);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Metallic", 0.9f);
                                }
                                if (myColor == "DFB590" && glossLevel == 0.42f)
                                {
                                    // mirror
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", 0.9f);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Metallic", 0.9f);
                                }
                                // Any shininess of exactly 0.4 ends with smoothness 0.92 and no
                                // metallic, whatever the color.
                                if (glossLevel == 0.4f)
                                {
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", 0.92f);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Metallic", 0f);
                                }

                            }
                            if (go.GetComponent<Renderer>().sharedMaterial.shader.name == "Legacy Shaders/Transparent/Specular")
                            {

                                // 0,9 or 0,03 : vitres et bandes miroirs || 0,2 pour des parties transparentes || 1 pour cache enduits || AUTRE pour le reste

                                float glossLevel = go.GetComponent<Renderer>().material.GetFloat("_Shininess");
                                go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Standard");
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 3);
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", glossLevel);

                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_ZWrite", 0);
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHATEST_ON");
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHABLEND_ON");
                                go.GetComponent<Renderer>().sharedMaterial.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                                go.GetComponent<Renderer>().sharedMaterial.renderQueue = 3000;

                                // Taken before the alpha edits, which never change the RGB part,
                                // so the later test still matches.
                                string myColor = ColorUtility.ToHtmlStringRGB(go.GetComponent<Renderer>().sharedMaterial.color);

                                // Under 300 indices means fewer than 100 triangles; those meshes
                                // keep a fifth of their alpha, e.g. 0.75 becomes 0.15.
                                if (go.GetComponent<MeshFilter>().mesh.triangles.Length < 300)
                                {
                                    // set transparency higher
                                    float newAlphaValue = 0.2f;
                                    Color newColor = go.GetComponent<Renderer>().sharedMaterial.color;
                                    newColor.a = go.GetComponent<Renderer>().sharedMaterial.color.a * newAlphaValue;
                                    go.GetComponent<Renderer>().sharedMaterial.color = newColor;
                                }

                                // Fix for mirror
                                if (go.GetComponent<Renderer>().sharedMaterial.color.a.ToString("F2", decimalComma) == "0,20")
                                {
                                    // mirror
                                    float newAlphaValue = 0.9f;
                                    Color newColor = go.GetComponent<Renderer>().sharedMaterial.color;
                                    newColor.a = newAlphaValue;
                                    go.GetComponent<Renderer>().sharedMaterial.color = newColor;
                                }

                                // Fix for mirror
                                if (go.GetComponent<Renderer>().sharedMaterial.color.a.ToString("F2", decimalComma) == "0,03")
                                {
                                    // mirror
                                    float newAlphaValue = 0.9f;
                                    Color newColor = go.GetComponent<Renderer>().sharedMaterial.color;
                                    newColor.a = newAlphaValue;
                                    go.GetComponent<Renderer>().sharedMaterial.color = newColor;
                                }

                                // FIX for the storm openings protections (you can see through)
                                if (go.GetComponent<Renderer>().sharedMaterial.color.a.ToString("F2", decimalComma) == "1,00")
                                {
                                    go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Standard");
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 0);
                                    go.GetComponent<Renderer>().sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                                    go.GetComponent<Renderer>().sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                                    go.GetComponent<Renderer>().sharedMaterial.SetInt("_ZWrite", 1);
                                    go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHATEST_ON");
                                    go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHABLEND_ON");
                                    go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                                    go.GetComponent<Renderer>().sharedMaterial.renderQueue = -1;
                                }

                                // Fix for window sash
                                if (go.GetComponent<Renderer>().sharedMaterial.color.a.ToString("F2", decimalComma) == "0,90")
                                {
                                    go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Standard");
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 0);
                                    go.GetComponent<Renderer>().sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                                    go.GetComponent<Renderer>().sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                                    go.GetComponent<Renderer>().sharedMaterial.SetInt("_ZWrite", 1);
                                    go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHATEST_ON");
                                    go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHABLEND_ON");
                                    go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                                    go.GetComponent<Renderer>().sharedMaterial.renderQueue = -1;

                                }

                                // For this RGB with alpha 0.9 the material goes back to
                                // transparent with alpha 0.1; the later _Glossiness write replaces
                                // the 0.8, so it ends with the raw shininess as smoothness and
                                // metallic 0.8.
                                if (myColor == "FEFEFE")
                                {
                                    if (go.GetComponent<Renderer>().sharedMaterial.color.a.ToString("F2", decimalComma) == "0,90")
                                    {
                                        Color newColor = go.GetComponent<Renderer>().sharedMaterial.color;
                                        newColor.a = 0.1f;
                                        go.GetComponent<Renderer>().sharedMaterial.color = newColor;


                                        // MIROIR IKEA SDB
                                        go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", 0.8f);
                                        go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Metallic", 0.8f);

                                        go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 3);
                                        go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", glossLevel);
                                        go.GetComponent<Renderer>().sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                                        go.GetComponent<Renderer>().sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                                        go.GetComponent<Renderer>().sharedMaterial.SetInt("_ZWrite", 0);
                                        go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHATEST_ON");
                                        go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHABLEND_ON");
                                        go.GetComponent<Renderer>().sharedMaterial.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                                        go.GetComponent<Renderer>().sharedMaterial.renderQueue = 3000;
                                    }
                                }
                            }

                            if (go.GetComponent<Renderer>().sharedMaterial.shader.name == "Legacy Shaders/Transparent/Cutout/Specular")
                            {
                                Debug.Log("Cutout material " + go.GetComponent<Renderer>().sharedMaterial.name + " on object " + go.name);

                                // This first sets up cutout mode with a 0.5 cutoff, and the lines
                                // after then switch the same material to transparent mode 3, so
                                // the net result is a transparent material with the alpha test
                                // keyword off and _Cutoff left at 0.5.
                                go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Standard");
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 1);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_ZWrite", 1);
                                go.GetComponent<Renderer>().sharedMaterial.EnableKeyword("_ALPHATEST_ON");
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHABLEND_ON");
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                                go.GetComponent<Renderer>().sharedMaterial.renderQueue = 2450;
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Cutoff", 0.5f);

                                float glossLevel = go.GetComponent<Renderer>().material.GetFloat("_Shininess");
                                go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Standard");
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 3);
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", glossLevel);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_ZWrite", 0);
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHATEST_ON");
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHABLEND_ON");
                                go.GetComponent<Renderer>().sharedMaterial.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                                go.GetComponent<Renderer>().sharedMaterial.renderQueue = 3000;

                                // A cutout material whose alpha is exactly "1,00" ends fully
                                // opaque with the shader's default queue.
                                if (go.GetComponent<Renderer>().sharedMaterial.color.a.ToString("F2", decimalComma) == "1,00")
                                {
                                    Debug.Log("The ceiling is transparent - making it opaque");
                                    go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Standard");
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 0);
                                    go.GetComponent<Renderer>().sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                                    go.GetComponent<Renderer>().sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                                    go.GetComponent<Renderer>().sharedMaterial.SetInt("_ZWrite", 1);
                                    go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHATEST_ON");
                                    go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHABLEND_ON");
                                    go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                                    go.GetComponent<Renderer>().sharedMaterial.renderQueue = -1;
                                }
                            }

                            // Fix for cheveching material
                            if (go.GetComponent<Renderer>().sharedMaterial.mainTexture != null)
                            {
                                go.GetComponent<Renderer>().sharedMaterial.color = Color.white;
                            }

                            // Textures transparency fix
                            if (go.GetComponent<Renderer>().sharedMaterial.mainTexture != null && go.GetComponent<Renderer>().sharedMaterial.GetFloat("_Mode") == 3 ||
                                go.GetComponent<Renderer>().sharedMaterial.mainTexture != null && go.GetComponent<Renderer>().sharedMaterial.GetFloat("_Mode") == 1)
                            {
                                float tolerance = 0.01f;
                                // The cast gives null for a texture that is not a Texture2D, and
                                // CheckTextureForColor then throws; GetPixels also needs the
                                // texture to be readable.
                                Texture2D texture = go.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D;
                                Color targetColor;

                                // Purple
                                targetColor = new Color32(129, 18, 156, 255);
                                if (CheckTextureForColor(texture, targetColor, tolerance))
                                {
                                    Debug.Log("The color was found in the texture! Applying ColorTransparencyShader");
                                    // Shader.Find returns null for a shader not included in the
                                    // build, so this custom shader has to be part of it.
                                    go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Custom/ColorTransparencyShader");
                                    go.GetComponent<Renderer>().sharedMaterial.SetColor("_TransparentColor", targetColor);
                                    // These two properties belong to the custom shader assigned
                                    // just above and are set after it so the material has them.
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Threshold", 0.15f);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_EdgeSmoothness", 0.1f);
                                }
                                // Blue
                                targetColor = new Color32(32, 75, 239, 255);
                                if (CheckTextureForColor(texture, targetColor, tolerance))
                                {
                                    Debug.Log("The color was found in the texture! Applying ColorTransparencyShader");
                                    go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Custom/ColorTransparencyShader");
                                    go.GetComponent<Renderer>().sharedMaterial.SetColor("_TransparentColor", targetColor);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Threshold", 0.15f);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_EdgeSmoothness", 0.1f);
                                }
                                // Slate blue
                                targetColor = new Color32(58, 67, 92, 255);
                                if (CheckTextureForColor(texture, targetColor, tolerance))
                                {
                                    Debug.Log("The color was found in the texture! Applying ColorTransparencyShader");
                                    go.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Custom/ColorTransparencyShader");
                                    go.GetComponent<Renderer>().sharedMaterial.SetColor("_TransparentColor", targetColor);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Threshold", 0.15f);
                                    go.GetComponent<Renderer>().sharedMaterial.SetFloat("_EdgeSmoothness", 0.1f);
                                }
                            }

                            // pixel colors
                            // 129 18 156 / 58 67 92 / 32 75 239
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scans every pixel and returns true at the first one whose red, green and blue each differ
    /// from the target by less than the tolerance; alpha is ignored and an empty texture returns
    /// false. With tolerance 0.01 a channel matches within 2 steps on the 0 to 255 scale: 2/255 is
    /// about 0.0078 and passes, 3/255 is about 0.0118 and fails.
    /// </summary>
    private bool CheckTextureForColor(Texture2D texture, Color target, float tolerance)
    {
        // GetPixels copies the full top mip level into a new array, so the cost grows with texture
        // size on each of the three calls per material.
        Color[] pixels = texture.GetPixels();

        for (int i = 0; i < pixels.Length; i++)
        {
            if (Mathf.Abs(pixels[i].r - target.r) < tolerance &&
                Mathf.Abs(pixels[i].g - target.g) < tolerance &&
                Mathf.Abs(pixels[i].b - target.b) < tolerance)
            {
                return true;
            }
        }
        return false;
    }

    public void addNavMeshScript()
    {
        // Each object with a renderer, root included, gets a mesh collider and the runtime navmesh
        // component; nothing checks for existing ones, so each call adds another pair, and
        // checkIfProjectIsLoaded calls it once per import.
        Transform[] transforms = loadedProject.GetComponentsInChildren<Transform>();
        foreach (Transform go in transforms)
        {
            if (go.gameObject.GetComponent<Renderer>() != null)
            {
                go.gameObject.AddComponent<MeshCollider>();
                go.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();

            }
        }

    }

    /// <summary>
    /// Gives every object with a renderer in the loaded model a haptics component and an
    /// interactable object; it assumes loadedProject is set.
    /// </summary>
    public void addHapticScript()
    {
        Transform[] transforms = loadedProject.GetComponentsInChildren<Transform>();
        foreach (Transform go in transforms)
        {
            if (go.gameObject.GetComponent<Renderer>() != null)
            {
                // The haptics component is added and configured before the interactable object is
                // added to the same object.
                go.gameObject.AddComponent<VRTK_InteractHaptics>();
                go.gameObject.GetComponent<VRTK_InteractHaptics>().intervalOnTouch = 0.5f;
                go.gameObject.GetComponent<VRTK_InteractHaptics>().durationOnTouch = 0.5f;
                go.gameObject.GetComponent<VRTK_InteractHaptics>().strengthOnTouch = 10f;

                go.gameObject.AddComponent<VRTK_InteractableObject>();
                // The interactable stays enabled when idle, and grabbing and using each toggle on
                // a press rather than needing the button held.
                go.gameObject.GetComponent<VRTK_InteractableObject>().disableWhenIdle = false;
                go.gameObject.GetComponent<VRTK_InteractableObject>().holdButtonToGrab = false;
                go.gameObject.GetComponent<VRTK_InteractableObject>().holdButtonToUse = false;
                go.gameObject.GetComponent<VRTK_InteractableObject>().enabled = true;

            }
        }

    }

}
