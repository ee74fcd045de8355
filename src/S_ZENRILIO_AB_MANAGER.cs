/*
 * Keeps a local folder of Unity asset bundles in step with a remote server, then uses the loaded
 * bundles to swap parts of an imported 3D model for bundle prefabs and materials. At start it
 * loads every bundle file in the persistent "ab" folder in parallel coroutines. It then asks the
 * server which bundles the licence allows, creates placeholder version files for new names,
 * deletes unlisted bundles and quits, and finally compares local and server version files to set
 * updateAvailable. updateAssetBundle downloads and overwrites bundles whose versions differ.
 * startAbOptimization runs a chain of coroutines, each starting the next at its end: hide matching
 * objects, spawn bundle prefabs, replace materials, apply user textures, flip tiling for .dae
 * models, then clear optimizingFromAb. Status text for the user goes to AbStatus and
 * loadingDetails, written only when the language is French or English.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using ZenFulcrum.EmbeddedBrowser;
using SimpleSQL;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.XR;

public class S_ZENRILIO_AB_MANAGER : MonoBehaviour
{
    /// <summary>
    /// Base URL for remote bundle files; a bundle's file, its ".manifest" and its ".version" are
    /// fetched by appending the bundle name and suffix.
    /// </summary>
    string serveurAbPath = "http://updates.example/ivr6/ab/";

    /// <summary>
    /// Number of bundle files found by startFunction; it also sets the length of
    /// loadedAssetBundles.
    /// </summary>
    public int assetBundleCountInFolder;
    /// <summary>
    /// Number of bundles loaded so far and the next free slot in loadedAssetBundles; slots fill in
    /// the order loads finish, not in folder order.
    /// </summary>
    public int assetBundleCount;
    /// <summary>
    /// Set once every counted bundle has loaded, or at once when the folder holds none. A failed
    /// load sets loadingError instead and never raises assetBundleCount, so this flag then stays
    /// false.
    /// </summary>
    public bool allAssetBundleAreLoaded;
    /// <summary>
    /// Filled by loadBundle and read by the optimization coroutines; slots whose load has not
    /// finished hold null.
    /// </summary>
    public AssetBundle[] loadedAssetBundles;

    /// <summary>
    /// True while checkAssetBundleUpdate runs; the offline branch of Update forces it back to false
    /// every frame.
    /// </summary>
    public bool lookingForUpdates;
    public bool loadingError;
    /// <summary>
    /// Only set to true in checkAssetBundleUpdate; only the offline branch of Update sets it back
    /// to false.
    /// </summary>
    public bool updateAvailable;

    public static bool created;
    /// <summary>
    /// Status line for the user. Each writer sets it only when the language is French or English,
    /// so any other language leaves the previous text in place.
    /// </summary>
    public string AbStatus;

    /// <summary>
    /// True from startAbOptimization until the last coroutine of the optimization chain finishes.
    /// </summary>
    public bool optimizingFromAb;

    /// <summary>
    /// Object carrying the import component whose raw, optimized, inverted and optimized-objects
    /// containers the optimization coroutines read.
    /// </summary>
    public GameObject importedModelToOptimize;
    /// <summary>
    /// Progress text for the optimization chain, showing a running count of optimized objects or
    /// materials.
    /// </summary>
    public string loadingDetails;

    void Start()
    {
        // Passing true also destroys objects already loaded from those bundles, so the manager
        // starts with no bundle loaded.
        AssetBundle.UnloadAllAssetBundles(true);
        assetBundleCountInFolder = 0;
        assetBundleCount = 0;
        allAssetBundleAreLoaded = false;
        loadingError = false;
        // Stays empty until startFunction runs, so an optimization started before then finds no
        // bundles.
        loadedAssetBundles = new AssetBundle[0];

        // startFunction runs one second after Start instead of inside it.
        Invoke("startFunction", 1.0f);
    }

    public void startFunction()
    {
        //Check if ressources folder exist
        if (!Directory.Exists(Application.persistentDataPath + "/ab/"))
        {
            // Creating the folder first lets the GetFiles calls here and in the other routines
            // succeed on first launch.
            Directory.CreateDirectory(Application.persistentDataPath + "/ab/");
        }
        //Count ressources
        DirectoryInfo localDirectoryInfo = new DirectoryInfo(Application.persistentDataPath + "/ab/");
        FileInfo[] fileListLocal = localDirectoryInfo.GetFiles("*.*");
        foreach (FileInfo file in fileListLocal)
        {
            // Only files with no extension count as bundles; ".version" and ".manifest" companions
            // are skipped, as is any file whose name contains StandaloneWindows. Example:
            // "furniture" counts, "furniture.version" does not.
            if (file.Extension == "" && file.Extension != ".manifest" && file.Extension != ".version" && !file.Name.Contains("StandaloneWindows"))
            {
                assetBundleCountInFolder = assetBundleCountInFolder + 1;

                //Load Ressource
                StartCoroutine(loadBundle(file.ToString(), file.Name));
            }
        }

        // Allocated after the loads are started: each loadBundle yields at least once before
        // storing into this array, so every store lands after this line has run.
        loadedAssetBundles = new AssetBundle[assetBundleCountInFolder];

        // With no bundle to wait for, the loaded flag is raised directly here.
        if (assetBundleCountInFolder == 0)
        {
            if (S_ZENRILIO_IVR_CFG.language == "French")
            {
                AbStatus = "Tous les fichiers ressource sont à jour";
            }
            else if (S_ZENRILIO_IVR_CFG.language == "English")
            {
                AbStatus = "All the resources files are up to date";
            }

            allAssetBundleAreLoaded = true;
        }

        //Check if updates are avaibales
        if (!S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE && S_ZENRILIO_IVR_CFG.param1 != "1606")
        {
            // Runs only online and when param1 is not that one value; the list routine ends by
            // starting the version comparison.
            StartCoroutine(updateRessourcesListRoutine());
        }
    }

    void Update()
    {
        // Runs every frame, so in offline mode it overrides any status text set elsewhere and
        // keeps both update flags off.
        if (S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE)
        {
            updateAvailable = false;
            lookingForUpdates = false;

            if (S_ZENRILIO_IVR_CFG.language == "French")
            {
                AbStatus = "Mode hors ligne : recherche des mises à jour désactivée";
            }
            else if (S_ZENRILIO_IVR_CFG.language == "English")
            {
                AbStatus = "Offline mode";
            }
        }
    }

    /// <summary>
    /// Loads one bundle file asynchronously, then all its assets, and records the bundle in the
    /// next free slot of loadedAssetBundles. The bundle name is shown in AbStatus while the file
    /// load runs.
    /// </summary>
    IEnumerator loadBundle(string bundlePath, string bundleName)
    {
        //Load Assetbundle
        AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(bundlePath);
        // Polls each frame instead of yielding the request once, so the status text is rewritten
        // while loading.
        while (!request.isDone)
        {
            if (S_ZENRILIO_IVR_CFG.language == "French")
            {
                AbStatus = "Chargement en cours du pack de matières " + bundleName;
            }
            else if (S_ZENRILIO_IVR_CFG.language == "English")
            {
                AbStatus = "Loading of resources " + bundleName;
            }

            yield return null;
        }

        yield return request;
        AssetBundle tempBundle = request.assetBundle;

        // A null bundle means the file could not be opened as a bundle; assetBundleCount is not
        // raised.
        if (tempBundle == null)
        {
            if (S_ZENRILIO_IVR_CFG.language == "French")
            {
                AbStatus = "Erreur lors du chargement du pack de matières " + bundleName;
            }
            else if (S_ZENRILIO_IVR_CFG.language == "English")
            {
                AbStatus = "Loading of resources " + bundleName + " failed";
            }

            Debug.Log("Loading failed");
            loadingError = true;
        }
        else
        {
            // Every asset of the bundle is loaded before the bundle is counted, so
            // allAssetBundleAreLoaded turns true only after the assets are loaded too.
            AssetBundleRequest request2 = tempBundle.LoadAllAssetsAsync();
            yield return request2;

            if (tempBundle != null)
            {
                Debug.Log("Chargement du bundle " + bundlePath + " réussi");
                // Example: with three bundles, the first to finish goes into slot 0, and the third
                // to finish raises assetBundleCount to 3, which equals assetBundleCountInFolder
                // and sets allAssetBundleAreLoaded.
                loadedAssetBundles[assetBundleCount] = tempBundle;
                assetBundleCount++;

                if (assetBundleCount == assetBundleCountInFolder)
                {
                    allAssetBundleAreLoaded = true;
                }
            }
        }
    }

    /// <summary>
    /// Compares each local ".version" file with the same-named file on the server and sets
    /// updateAvailable when any text differs; lookingForUpdates stays true for the whole run.
    /// </summary>
    IEnumerator checkAssetBundleUpdate()
    {
        lookingForUpdates = true;

        if (S_ZENRILIO_IVR_CFG.language == "French")
        {
            AbStatus = "Vérification des mises à jour des matières";
        }
        else if (S_ZENRILIO_IVR_CFG.language == "English")
        {
            AbStatus = "Looking for updates";
        }

        DirectoryInfo localDirectoryInfo = new DirectoryInfo(Application.persistentDataPath + "/ab/");
        FileInfo[] fileListLocal = localDirectoryInfo.GetFiles("*.*");

        foreach (FileInfo file in fileListLocal)
        {
            // Once one difference is found the remaining files are skipped, so at most one
            // mismatch is logged per run; going offline mid-loop also stops further comparisons.
            if (!updateAvailable && !S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE && file.Extension == ".version" && !file.Name.Contains("StandaloneWindows"))
            {
                string AbName = file.Name.Replace(".version", "");
                // AbPath is the bundle's full path with the suffix removed, used to build a file
                // URI for the local version file.
                string AbPath = file.ToString().Replace(".version", "");

                string localAbVersion = "";
                string serveurAbVersion = "";

                // The local file is read through WWW with a file URI, so both versions come back
                // as text the same way.
                WWW wwwLocalVersion = new WWW(new System.Uri(AbPath + ".version").AbsoluteUri);
                yield return wwwLocalVersion;
                localAbVersion = wwwLocalVersion.text;

                WWW wwwServeurVersion = new WWW(serveurAbPath + AbName + ".version");
                yield return wwwServeurVersion;
                serveurAbVersion = wwwServeurVersion.text;

                // Plain string equality, so any difference in the text, whitespace included,
                // counts as an update. Example: local "3" against server "4" sets updateAvailable.
                if (localAbVersion == serveurAbVersion)
                {
                    Debug.Log("La version de l'assetbundle " + AbName + " est la même en local (" + localAbVersion + ") que sur le serveur (" + serveurAbVersion + ")");
                }
                else
                {
                    Debug.Log("La version de l'assetbundle " + AbName + " est différente en local (" + localAbVersion + ") que sur le serveur (" + serveurAbVersion + ")");
                    updateAvailable = true;
                }
            }
        }

        // The status reflects the flag as it stands, which may have been set by an earlier run,
        // since this method never clears it.
        if (updateAvailable)
        {
            if (S_ZENRILIO_IVR_CFG.language == "French")
            {
                AbStatus = "Des mises à jour des matières sont disponibles !";
            }
            else if (S_ZENRILIO_IVR_CFG.language == "English")
            {
                AbStatus = "Updates are availables !";
            }
        }
        else if (!updateAvailable)
        {
            if (S_ZENRILIO_IVR_CFG.language == "French")
            {
                AbStatus = "Toutes les matières sont à jour";
            }
            else if (S_ZENRILIO_IVR_CFG.language == "English")
            {
                AbStatus = "Resources files are up to date";
            }
        }

        lookingForUpdates = false;
    }

    /// <summary>
    /// Public entry that reruns the licence-list sync, which itself ends by rechecking versions.
    /// </summary>
    public void updateRessourcesList()
    {
        StartCoroutine(updateRessourcesListRoutine());
    }
    /// <summary>
    /// Asks the server, keyed by the licence, for a comma-separated list of bundle names the
    /// licence allows. Names missing locally get a placeholder ".version" file; local bundles not
    /// in the list are unloaded, deleted and the app quits; the reply "none" removes every local
    /// bundle. Whatever the outcome, including a request error, it then starts
    /// checkAssetBundleUpdate.
    /// </summary>
    IEnumerator updateRessourcesListRoutine()
    {
        //Check if the file locally exist and add it 
        string wwwUrlRessourcesList = "http://updates.example/ivr/checkressourceslist.php?licenceKey=" + S_ZENRILIO_IVR_CFG.licenceKey;
        WWW wwwRessourcesList = new WWW(wwwUrlRessourcesList);
        yield return wwwRessourcesList;
        // A request error is only logged; the routine still goes on to the version check.
        if (wwwRessourcesList.error != null)
        {
            Debug.Log("Load request error: " + wwwRessourcesList.error);
        }
        else if (wwwRessourcesList.text != "" && wwwRessourcesList.text != "none")
        {
            bool fileAdded = false;
            // Example: the reply "mat_wood,obj_chairs" gives the two names "mat_wood" and
            // "obj_chairs".
            string[] ressourceAvaibles = wwwRessourcesList.text.Split(","[0]);
            // Full path of the folder, used below to keep each listed name inside it.
            string abFolderFullPath = Path.GetFullPath(Application.persistentDataPath + "/ab/");

            foreach (string ressource in ressourceAvaibles)
            {
                string versionFullPath = Path.GetFullPath(Application.persistentDataPath + "/ab/" + ressource + ".version");
                // A name is used only if its ".version" path resolves directly inside the ab
                // folder: "../x" resolves outside and fails the prefix test, while "sub/x"
                // resolves into a subfolder and fails the parent-folder test.
                if (!versionFullPath.StartsWith(abFolderFullPath, StringComparison.Ordinal) || Path.GetDirectoryName(versionFullPath) + Path.DirectorySeparatorChar != abFolderFullPath)
                {
                    Debug.Log("Ignoring ressource name : " + ressource);
                    continue;
                }

                if (!File.Exists(Application.persistentDataPath + "/ab/" + ressource + ".version"))
                {
                    // The placeholder version "0" differs from the server's version text unless
                    // that is also "0", so checkAssetBundleUpdate then reports an update for the
                    // new name.
                    File.WriteAllText(Application.persistentDataPath + "/ab/" + ressource + ".version", "0");
                    Debug.Log("Creating file : " + Application.persistentDataPath + "/ab/" + ressource + ".version");
                    fileAdded = true;
                }
            }

            //Check if the licence is valide for this file and delete it if not
            DirectoryInfo localDirectoryInfo = new DirectoryInfo(Application.persistentDataPath + "/ab/");
            FileInfo[] fileList = localDirectoryInfo.GetFiles("*.*");
            // Second pass over the folder: each ".version" file whose name is not in the server
            // list is treated as no longer allowed.
            foreach (FileInfo file in fileList)
            {
                if (file.Extension == ".version" && !file.Name.Contains("StandaloneWindows"))
                {

                    bool fileIsAvaible = false;

                    foreach (string ressource in ressourceAvaibles)
                    {
                        // Exact, case-sensitive comparison of the file name without its suffix
                        // against each list entry.
                        if (ressource == file.Name.Replace(".version", ""))
                        {
                            fileIsAvaible = true;
                        }
                    }

                    if (!fileIsAvaible)
                    {
                        // Waits two seconds before and five seconds after unloading every bundle;
                        // passing true also destroys objects created from them.
                        yield return new WaitForSeconds(2.0f);
                        ///Unload all assetbundle and delete it
                        Debug.Log("Unloading assetbundle");
                        AssetBundle.UnloadAllAssetBundles(true);
                        yield return new WaitForSeconds(5.0f);
                        Debug.Log("Deleting ab : " + file.FullName);
                        File.Delete(file.FullName);
                        // The bundle and its manifest are found by swapping the suffix on the
                        // version file path. Example: "obj_old.version" gives "obj_old" and
                        // "obj_old.manifest".
                        File.Delete(file.FullName.Replace(".version", ""));
                        File.Delete(file.FullName.Replace(".version", ".manifest"));

                        //Quit app for recharge assetbundle
                        Application.Quit();
                        // In the editor Application.Quit does nothing, so the loop goes on to the
                        // next file there.
                        Debug.Log("Closing app");
                    }
                }
            }

            // fileAdded only feeds this log.
            if (!fileAdded)
            {
                Debug.Log("No ressources file added");
            }
        }
        else if (wwwRessourcesList.text == "none")
        {
            //Check if the licence is valide for this file and delete it if not
            DirectoryInfo localDirectoryInfo = new DirectoryInfo(Application.persistentDataPath + "/ab/");
            // "none" means no bundle is allowed: every ".version" file not naming
            // StandaloneWindows, with its bundle and manifest, is removed the same way as above.
            FileInfo[] fileList = localDirectoryInfo.GetFiles("*.*");
            foreach (FileInfo file in fileList)
            {
                if (file.Extension == ".version" && !file.Name.Contains("StandaloneWindows"))
                {
                    yield return new WaitForSeconds(2.0f);
                    ///Unload all assetbundle and delete it
                    Debug.Log("Unloading assetbundle");
                    AssetBundle.UnloadAllAssetBundles(true);
                    yield return new WaitForSeconds(5.0f);
                    Debug.Log("Deleting file : " + file.FullName);
                    File.Delete(file.FullName);
                    File.Delete(file.FullName.Replace(".version", ""));
                    File.Delete(file.FullName.Replace(".version", ".manifest"));

                    //Quit app for recharge assetbundle
                    Application.Quit();
                }
            }
        }

        //Check if updates are avaibales
        StartCoroutine(checkAssetBundleUpdate());
    }

    /// <summary>
    /// Public entry that starts the download of updated bundles.
    /// </summary>
    public void updateAssetBundle()
    {
        StartCoroutine(updateAssetBundleRoutine());
    }
    /// <summary>
    /// For each local bundle file, compares local and server version text; on a difference it
    /// downloads the bundle and then its manifest, and only when both downloads succeed overwrites
    /// the bundle, manifest and version files. Unlike checkAssetBundleUpdate it does not stop at
    /// the first difference.
    /// </summary>
    IEnumerator updateAssetBundleRoutine()
    {
        DirectoryInfo localDirectoryInfo = new DirectoryInfo(Application.persistentDataPath + "/ab/");
        FileInfo[] fileListLocal = localDirectoryInfo.GetFiles("*.*");

        foreach (FileInfo file in fileListLocal)
        {
            // Same file selection as startFunction: extensionless files except those whose name
            // contains StandaloneWindows.
            if (file.Extension != ".manifest" && file.Extension != ".version" && file.Extension == "" && !file.Name.Contains("StandaloneWindows"))
            {
                string AbName = file.Name;
                string AbPath = file.ToString();

                //Checkifupdate
                string localAbVersion = "";
                string serveurAbVersion = "";

                WWW wwwLocalVersion = new WWW(new System.Uri(AbPath + ".version").AbsoluteUri);
                yield return wwwLocalVersion;
                localAbVersion = wwwLocalVersion.text;

                WWW wwwServeurVersion = new WWW(serveurAbPath + AbName + ".version");
                yield return wwwServeurVersion;
                serveurAbVersion = wwwServeurVersion.text;

                if (localAbVersion == serveurAbVersion)
                {
                    Debug.Log("La version de l'assetbundle " + AbName + " est la même en local (" + localAbVersion + ") que sur le serveur (" + serveurAbVersion + ")");

                    // This status text is in French whatever the language setting.
                    AbStatus = "La version de l'assetbundle " + AbName + " est la même en local (" + localAbVersion + ") que sur le serveur (" + serveurAbVersion + ")";
                }
                else
                {
                    Debug.Log("La version de l'assetbundle " + AbName + " est différente en local (" + localAbVersion + ") que sur le serveur (" + serveurAbVersion + ")");

                    AbStatus = "La version de l'assetbundle " + AbName + " est différente en local (" + localAbVersion + ") que sur le serveur (" + serveurAbVersion + ")";

                    //Download and replace
                    WWW wwwBundle = new WWW(serveurAbPath + AbName);

                    // Download progress is polled each frame and shown in AbStatus as a value from
                    // 0 to 1.
                    while (!wwwBundle.isDone)
                    {
                        Debug.Log("www3 : " + wwwBundle.progress);
                        AbStatus = "www3 : " + wwwBundle.progress;
                        yield return null;
                    }

                    // A bundle download error leaves all three local files untouched, so the same
                    // bundle is found out of date on the next run.
                    if (string.IsNullOrEmpty(wwwBundle.error))
                    {
                        WWW wwwManifest = new WWW(serveurAbPath + AbName + ".manifest");

                        while (!wwwManifest.isDone)
                        {
                            Debug.Log("www4 : " + wwwManifest.progress);
                            AbStatus = "www4 : " + wwwManifest.progress;
                            yield return null;
                        }

                        // Nothing is written unless the manifest also downloaded.
                        if (string.IsNullOrEmpty(wwwManifest.error))
                        {
                            //Save AB
                            AssetBundle.UnloadAllAssetBundles(true);
                            // Existing files are deleted and rewritten; UnloadAllAssetBundles just
                            // before releases every loaded bundle, the one being replaced
                            // included.
                            File.Delete(Application.persistentDataPath + "/ab/" + AbName);
                            File.WriteAllBytes(Application.persistentDataPath + "/ab/" + AbName, wwwBundle.bytes);

                            //Save AB Manifest
                            File.Delete(Application.persistentDataPath + "/ab/" + AbName + ".manifest");
                            File.WriteAllBytes(Application.persistentDataPath + "/ab/" + AbName + ".manifest", wwwManifest.bytes);

                            //Save AB Version
                            File.Delete(Application.persistentDataPath + "/ab/" + AbName + ".version");
                            // The version file is written last, from the server version bytes
                            // fetched earlier, so if the app stops before this point the old
                            // version stays and the bundle is seen as out of date again.
                            File.WriteAllBytes(Application.persistentDataPath + "/ab/" + AbName + ".version", wwwServeurVersion.bytes);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets loadingDetails, stores the model and raises optimizingFromAb before starting the
    /// chain that ends by clearing it. The object passed must carry the import component, which
    /// every step reads.
    /// </summary>
    public void startAbOptimization(GameObject newImportedModelToOptimize)
    {
        Debug.Log("Starting optimization");
        loadingDetails = " ";
        importedModelToOptimize = newImportedModelToOptimize;

        //Launch ab optimization
        optimizingFromAb = true;
        StartCoroutine(searchForObjectToHide());
    }

    /// <summary>
    /// First step: under the optimized and inverted containers, deactivates each object whose
    /// trimmed name matches an asset in a bundle whose name starts with "obj_", and counts them in
    /// loadingDetails. When the optimized container is null it goes straight to the next step.
    /// </summary>
    public IEnumerator searchForObjectToHide()
    {
        int numberOfOptimizedObjects = 0;

        if (S_ZENRILIO_IVR_CFG.language == "French")
        {
            loadingDetails = "Optimisation des objets (" + numberOfOptimizedObjects + ")";
        }
        else if (S_ZENRILIO_IVR_CFG.language == "English")
        {
            loadingDetails = "Optimizing objects (" + numberOfOptimizedObjects + ")";
        }

        // Both containers come from the import component; objects under either one are checked
        // below.
        GameObject containerWhereToLook = importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importedModelOptimized;
        GameObject containerWhereToLookInverted = importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importedModelOptimizedInverted;

        if (containerWhereToLook != null)
        {
            foreach (var ab in loadedAssetBundles)
            {
                // Yielding a plain object waits one frame, so each bundle is handled on its own
                // frame.
                yield return ab;

                if (ab.name.StartsWith("obj_"))
                {
                    // FindObjectsOfTypeAll also returns inactive objects and ones outside the
                    // scene; the IsChildOf test, which is also true for the container itself,
                    // narrows them to the model.
                    foreach (GameObject gameObj in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
                    {
                        if (gameObj.transform.IsChildOf(containerWhereToLook.transform) | gameObj.transform.IsChildOf(containerWhereToLookInverted.transform))
                        {
                            string assetName = gameObj.name;

                            if (assetName.Contains("&"))
                            {
                                // Cuts the name at its last '&'; a '&' at position 0 leaves the
                                // name as it is.
                                var split = assetName.LastIndexOf("&");
                                if (split > 0)
                                {
                                    assetName = assetName.Substring(0, split);
                                }
                            }

                            if (assetName.Contains("("))
                            {
                                // Then cuts at the last '(' and trims trailing spaces. Example:
                                // "Chair (2)" becomes "Chair", and "Lamp&A (1)" becomes "Lamp" at
                                // the first cut and has no '(' left.
                                var split = assetName.LastIndexOf("(");
                                if (split > 0)
                                {
                                    assetName = assetName.Substring(0, split).TrimEnd();
                                }
                            }

                            // The match is by asset name only, so any object whose trimmed name
                            // equals an asset in the bundle is hidden.
                            if (ab.Contains(assetName))
                            {
                                Debug.Log("Found object name to hide : " + gameObj.name + " corresponding with asset : " + assetName + " from ab : " + ab.name);

                                numberOfOptimizedObjects++;

                                if (S_ZENRILIO_IVR_CFG.language == "French")
                                {
                                    loadingDetails = "Optimisation des objets (" + numberOfOptimizedObjects + ")";
                                }
                                else if (S_ZENRILIO_IVR_CFG.language == "English")
                                {
                                    loadingDetails = "Optimizing objects (" + numberOfOptimizedObjects + ")";
                                }

                                gameObj.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("This assetbundle does not contain objects");
                }
            }
        }

        // Starts the next step once every bundle has been scanned.
        StartCoroutine(searchForObjectToReplace());
    }

    /// <summary>
    /// Second step: for each object under the raw container whose trimmed name matches an asset in
    /// an "obj_" bundle, starts a load that places the bundle prefab under the optimized-objects
    /// container. The raw objects themselves are left unchanged here.
    /// </summary>
    public IEnumerator searchForObjectToReplace()
    {
        GameObject containerWhereToLook = importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importedModelRaw;

        if (containerWhereToLook != null)
        {
            foreach (var ab in loadedAssetBundles)
            {
                yield return ab;

                if (ab.name.StartsWith("obj_"))
                {
                    foreach (GameObject gameObj in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
                    {
                        if (gameObj.transform.IsChildOf(containerWhereToLook.transform))
                        {
                            string assetName = gameObj.name;

                            if (assetName.Contains("&"))
                            {
                                var split = assetName.LastIndexOf("&");
                                if (split > 0)
                                {
                                    assetName = assetName.Substring(0, split);
                                }
                            }

                            if (assetName.Contains("("))
                            {
                                var split = assetName.LastIndexOf("(");
                                if (split > 0)
                                {
                                    assetName = assetName.Substring(0, split).TrimEnd();
                                }
                            }

                            if (ab.Contains(assetName))
                            {
                                Debug.Log("Found object name : " + gameObj.name + " corresponding with asset : " + assetName + " from ab : " + ab.name);
                                // The prefab takes the object's position and its Euler rotation
                                // with 90 subtracted from X; example (0, 45, 0) becomes (-90, 45,
                                // 0). These loads run as separate coroutines and are not waited on
                                // before the material step starts.
                                StartCoroutine(loadAssetInAssetBundle(ab, assetName, gameObj.transform.position, new Vector3(gameObj.transform.eulerAngles.x - 90, gameObj.transform.eulerAngles.y, gameObj.transform.eulerAngles.z)));
                            }
                        }
                    }
                }
            }
        }

        StartCoroutine(loadMatRoutine());
    }

    /// <summary>
    /// Loads one asset as a GameObject and, if found, instantiates it under the model's
    /// optimized-objects container; a missing asset or one of another type is only logged.
    /// </summary>
    IEnumerator loadAssetInAssetBundle(AssetBundle ab, string assetName, Vector3 assetPosition, Vector3 assetRotation)
    {

        Debug.Log("loading asset name : " + assetName);
        AssetBundleRequest requestAsset = ab.LoadAssetAsync(assetName, typeof(GameObject));
        yield return requestAsset;
        var requestGameObject = requestAsset.asset as GameObject;

        if (requestGameObject != null)
        {
            Debug.Log("Instantiate object name : " + requestAsset);
            Instantiate(requestGameObject, assetPosition, Quaternion.Euler(assetRotation), importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importedModelOptimizedObjects.transform);
        }
        else
        {
            Debug.Log("requestGameObject is null");
        }

    }

    /// <summary>
    /// Third step: gives each renderer under an object whose root carries the import component a
    /// same-named material from a bundle whose name starts with "mat", counting replacements in
    /// loadingDetails.
    /// </summary>
    public IEnumerator loadMatRoutine()
    {
        int numberOfMatOptimized = 0;

        if (S_ZENRILIO_IVR_CFG.language == "French")
        {
            loadingDetails = "Optimisation des matières (" + numberOfMatOptimized + ")";
        }
        else if (S_ZENRILIO_IVR_CFG.language == "English")
        {
            loadingDetails = "Optimizing materials (" + numberOfMatOptimized + ")";
        }

        Debug.Log("Starting mat replacement from loaded assetbundle");

        foreach (GameObject gameObj in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
        {
            // The test is on transform.root, so renderers of every imported model in the scene are
            // included, not only importedModelToOptimize.
            if (gameObj.GetComponent<Renderer>() != null && gameObj.transform.root.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>())
            {
                // Instanced materials carry " (Instance)" in their name, so it is removed before
                // matching.
                string materialName = gameObj.GetComponent<Renderer>().sharedMaterial.name.Replace(" (Instance)", "");

                // Strips a leading "m" followed by up to four digits, then one underscore.
                // Example: "m0123_Wood" becomes "0123_Wood", then "_Wood" after the four digits,
                // then "Wood".
                if (materialName[0] == 'm')
                {
                    materialName = materialName.Remove(0, 1);

                    if (Char.IsDigit(materialName[0]))
                    {
                        materialName = materialName.Remove(0, 1);

                        if (Char.IsDigit(materialName[0]))
                        {
                            materialName = materialName.Remove(0, 1);

                            if (Char.IsDigit(materialName[0]))
                            {
                                materialName = materialName.Remove(0, 1);

                                if (Char.IsDigit(materialName[0]))
                                {
                                    materialName = materialName.Remove(0, 1);
                                }
                            }
                        }
                    }
                }

                if (materialName[0] == '_')
                {
                    materialName = materialName.Remove(0, 1);
                }

                // Each matching bundle is applied in turn, so when two "mat" bundles hold the
                // name, the later one in loadedAssetBundles wins.
                foreach (var ab in loadedAssetBundles)
                {
                    if (ab.name.StartsWith("mat") && ab.Contains(materialName))
                    {
                        AssetBundleRequest requestAsset = ab.LoadAssetAsync(materialName, typeof(Material));
                        yield return requestAsset;
                        var newMat = requestAsset.asset as Material;

                        if (newMat != null)
                        {
                            Debug.Log("La matière " + materialName + " existe dans l'assetbundle " + ab.name + " et est remplacée!");


                            numberOfMatOptimized++;

                            if (S_ZENRILIO_IVR_CFG.language == "French")
                            {
                                loadingDetails = "Optimisation des matières (" + numberOfMatOptimized + ")";
                            }
                            else if (S_ZENRILIO_IVR_CFG.language == "English")
                            {
                                loadingDetails = "Optimizing materials (" + numberOfMatOptimized + ")";
                            }

                            // Looks up a shader with the same name among those available at run
                            // time and assigns it to the loaded material.
                            var std = Shader.Find(newMat.shader.name);
                            newMat.shader = std;

                            // The bundle material itself is shared here; the .dae branches below
                            // assign a copy instead, so their tiling change leaves this shared
                            // material as loaded.
                            gameObj.GetComponent<Renderer>().sharedMaterial = newMat;

                            //Add texture scale multiplier for MAT when object is .dae
                            if (importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMExtension == ".dae" && gameObj.transform.IsChildOf(importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importedModelOptimized.transform))
                            {
                                // For .dae models under the optimized container, a copy of the
                                // material gets both tiling axes multiplied by 0.0254; example
                                // scale (10, 5) becomes (0.254, 0.127).
                                Vector2 matScale = newMat.mainTextureScale;
                                Material newMatDAE = Instantiate(newMat);
                                newMatDAE.mainTextureScale = new Vector2(matScale.x * 0.0254f, matScale.y * 0.0254f);
                                gameObj.GetComponent<Renderer>().material = newMatDAE;

                                // Objects whose parent name contains "TAPIS" get a fixed tiling of
                                // 0.15 on both axes instead.
                                if (gameObj.transform.parent.name.Contains("TAPIS"))
                                {
                                    gameObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.15f,0.15f);
                                }
                            }

                            // Same adjustment for objects under the inverted container; an object
                            // under both containers is processed twice, each time starting from
                            // the unscaled bundle material.
                            if (importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMExtension == ".dae" && gameObj.transform.IsChildOf(importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importedModelOptimizedInverted.transform))
                            {
                                Vector2 matScale = newMat.mainTextureScale;
                                Material newMatDAE = Instantiate(newMat);
                                newMatDAE.mainTextureScale = new Vector2(matScale.x * 0.0254f, matScale.y * 0.0254f);
                                gameObj.GetComponent<Renderer>().material = newMatDAE;

                                if (gameObj.transform.parent.name.Contains("TAPIS"))
                                {
                                    gameObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.15f, 0.15f);
                                }
                            }
                        }
                    }
                }
            }
        }

        // The user-material step starts only after every renderer has been checked.
        StartCoroutine(LoadUserMat());
    }

    /// <summary>
    /// Fourth step: for active renderers whose material name contains "USER", finds ".jpg" files in
    /// the imported model's folder whose names contain that user name and applies each as the main
    /// texture, with tiling read from the file name. Applied textures are counted in
    /// loadingDetails.
    /// </summary>
    public IEnumerator LoadUserMat()
    {
        int numberOfUserMatCreated = 0;

        if (S_ZENRILIO_IVR_CFG.language == "French")
        {
            loadingDetails = "Création des matières utilisateur (" + numberOfUserMatCreated + ")";
        }
        else if (S_ZENRILIO_IVR_CFG.language == "English")
        {
            loadingDetails = "Creating user materials (" + numberOfUserMatCreated + ")";
        }

        //Now Search user mat in the folder
        // Getting all files in folder
        string userMatFilePath = importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMFilePath.Replace(importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMName + importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMExtension, "");

        // The folder used below is the model's file path with name plus extension removed; example
        // "C:/models/house.dae" with name "house" and extension ".dae" gives "C:/models/".
        // FindObjectsOfType returns active objects only, so objects hidden in the first step are
        // skipped.
        GameObject[] oldGameObjects = (FindObjectsOfType(typeof(GameObject)) as GameObject[]);

        foreach (GameObject gameObj in oldGameObjects)
        {
            if (gameObj != null && gameObj.GetComponent<Renderer>() != null && gameObj.GetComponent<Renderer>().sharedMaterial != null)
            {
                // The name comes from the material's ToString with the type suffix and "
                // (Instance)" removed.
                string matName = gameObj.GetComponent<Renderer>().sharedMaterial.ToString().Replace(" (UnityEngine.Material)", "").Replace(" (Instance)", "");

                if (matName.Contains("USER"))
                {
                    string userMatName = "";

                    Debug.Log("Looking for user mat : " + matName);

                    // "USER" is looked for at offsets 2 to 6, the first hit winning; example
                    // "m12_USER_oak" matches at offset 4 and gives "USER_oak". With no hit at
                    // those offsets userMatName stays empty and the renderer is skipped.
                    string shorterMat = matName.Substring(2);
                    string shorterMat2 = matName.Substring(3);
                    string shorterMat3 = matName.Substring(4);
                    string shorterMat4 = matName.Substring(5);
                    string shorterMat5 = matName.Substring(6);

                    if (shorterMat.StartsWith("USER"))
                    {
                        userMatName = shorterMat;
                    }
                    else if (shorterMat2.StartsWith("USER"))
                    {
                        userMatName = shorterMat2;
                    }
                    else if (shorterMat3.StartsWith("USER"))
                    {
                        userMatName = shorterMat3;
                    }
                    else if (shorterMat4.StartsWith("USER"))
                    {
                        userMatName = shorterMat4;
                    }
                    else if (shorterMat5.StartsWith("USER"))
                    {
                        userMatName = shorterMat5;
                    }

                    Debug.Log("Looking for user mat (finalname) : " + userMatName);

                    if (userMatName != "")
                    {
                        DirectoryInfo localDirectoryInfo = new DirectoryInfo(userMatFilePath);
                        FileInfo[] fileList = localDirectoryInfo.GetFiles("*.jpg");

                        foreach (FileInfo file in fileList)
                        {
                            if (file.Name.Contains(userMatName))
                            {
                                // The file name is split on '_' and its third and fourth parts are
                                // read as tiling; example "USER_oak_50_25.jpg" gives x 50 and y
                                // 25, so the scale becomes 25.4/50 = 0.508 by 25.4/25 = 1.016.
                                // Files with fewer than four parts change no texture.
                                string[] splittedName = file.Name.Replace(".jpg", "").Split("_"[0]);

                                if (splittedName.Length > 3)
                                {
                                    //Create texture from the user image file
                                    float xTile = float.Parse(splittedName[2]);
                                    float yTile = float.Parse(splittedName[3]);

                                    Debug.Log("Chargement de la texture " + file.Name + " pour la matière " + userMatName + "xTilling : " + xTile + " yTilling : " + yTile + " sur le gameobject : " + gameObj.name);

                                    Texture2D tex = null;
                                    byte[] fileData = File.ReadAllBytes(userMatFilePath + file.Name);
                                    // LoadImage replaces the size and pixels with those of the
                                    // decoded JPEG, so the 1024 square is only a starting size.
                                    tex = new Texture2D(1024, 1024, TextureFormat.RGBA32, true);
                                    tex.LoadImage(fileData);

                                    // The renderer receives a copy made with Instantiate; yielding
                                    // it waits one frame.
                                    var texUser = Instantiate(tex);
                                    yield return texUser;
                                    // Writing through sharedMaterial changes the material itself,
                                    // so every renderer using it shows the texture; white color
                                    // keeps the texture untinted. When several files match, the
                                    // last one applied stays.
                                    gameObj.GetComponent<Renderer>().sharedMaterial.mainTexture = texUser;
                                    gameObj.GetComponent<Renderer>().sharedMaterial.color = Color.white;


                                    gameObj.GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(25.4f / xTile, 25.4f / yTile);
                                    numberOfUserMatCreated++;
                                    texUser = null;
                                }

                                if (S_ZENRILIO_IVR_CFG.language == "French")
                                {
                                    loadingDetails = "Création des matières utilisateur (" + numberOfUserMatCreated + ")";
                                }
                                else if (S_ZENRILIO_IVR_CFG.language == "English")
                                {
                                    loadingDetails = "Creating user materials (" + numberOfUserMatCreated + ")";
                                }
                            }
                        }

                        // After the file loop, parents whose name contains "TAPIS" or "TABLEAU"
                        // override the tiling with 2000 on both axes, whether or not a file was
                        // applied.
                        if (gameObj.transform.parent.name.Contains("TAPIS"))
                        {
                            gameObj.GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(2000, 2000);
                        }

                        if (gameObj.transform.parent.name.Contains("TABLEAU"))
                        {
                            gameObj.GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(2000, 2000);
                        }

                        //This is the magic ==================================================================================
                        Resources.UnloadUnusedAssets();
                        // Runs once per user material, between texture loads.
                        GC.Collect();
                        //This is the magic ==================================================================================
                    }
                }
            }
        }

        // Next step of the chain.
        StartCoroutine(reverseMatTextures());
    }

    /// <summary>
    /// Fifth step: for .dae models only, makes the Y tiling of every textured material under the
    /// model negative, leaving X as it is.
    /// </summary>
    public IEnumerator reverseMatTextures()
    {
        //Obj file does not need a reversing
        //Just add an opposite multiplier for each mat tiling for dae obj
        if (importedModelToOptimize.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMExtension == ".dae")
        {
            foreach (GameObject gameObj in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
            {
                if (gameObj.transform.IsChildOf(importedModelToOptimize.transform) && gameObj.GetComponent<Renderer>() != null && gameObj.GetComponent<Renderer>().sharedMaterial.mainTexture != null)
                {
                    float matTilingX = gameObj.GetComponent<Renderer>().sharedMaterial.mainTextureScale.x;
                    float matTilingY = gameObj.GetComponent<Renderer>().sharedMaterial.mainTextureScale.y;

                    float matOpposite;

                    // Positive Y is negated and zero or negative Y is kept, so a material shared
                    // by several renderers, visited once per renderer, is flipped only once.
                    // Example: 2 becomes -2 on the first visit and stays -2 after.
                    if (matTilingY > 0)
                    {
                        matOpposite = -matTilingY;
                    }
                    else
                    {
                        matOpposite = matTilingY;
                    }

                    gameObj.GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(matTilingX, matOpposite);

                    Debug.Log("Changing the height of mat texture " + gameObj.GetComponent<Renderer>().sharedMaterial.name + " from " + matTilingY + " to " + matOpposite);
                }
            }
        }

        // Waits one frame before the last step, whatever the model's extension.
        yield return null;

        StartCoroutine(addTransparentMaterialRenderQueueScript());
    }

    /// <summary>
    /// Last step: reads the rendering mode of each Standard-shader material under the model, then
    /// after one frame clears optimizingFromAb.
    /// </summary>
    public IEnumerator addTransparentMaterialRenderQueueScript()
    {
        //Read the rendering mode of standard materials
        foreach (GameObject gameObj in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
        {
            // The shader is matched by its ToString text, which includes the type name in
            // parentheses.
            if (gameObj.transform.IsChildOf(importedModelToOptimize.transform) && gameObj.GetComponent<Renderer>() != null && gameObj.GetComponent<Renderer>().sharedMaterial.shader.ToString() == "Standard (UnityEngine.Shader)")
            {
                float Mode = gameObj.GetComponent<Renderer>().sharedMaterial.GetFloat("_Mode");
                //0 = opaque
                //1 = cutout
                //2 = fade
                //3 = transparent
            }
        }

        yield return null;

        // Each step starts the next without returning a result, so this flag turning false is the
        // only sign that the whole chain has run.
        optimizingFromAb = false;
    }
}
