/*
 * Checks each locally stored asset bundle against the server and replaces the ones whose version
 * differs. Start hides the restart button and runs one coroutine over the .version files in the
 * persistent ab folder. For each file, the coroutine reads the local version text and the server's
 * version text, and on any difference downloads the bundle, then its manifest, before rewriting
 * all three files. Status text follows the shared config language, and the restart button is shown
 * only after every file has been visited. restartApp then discards the bundle manager object and
 * loads the named scene again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.UI;

public class S_ZENRILIO_AB_UPDATER : MonoBehaviour
{
    public UnityEngine.UI.Text abUpdateText;

    public GameObject restartAppButton;

    /// <summary>
    /// Base URL for server files: the bundle, its .manifest and its .version are fetched as this
    /// prefix plus the bundle name plus a suffix, so it must end with a slash.
    /// </summary>
    private string serveurAbPath =
        "http://updates.example/ivr6/ab/";

    // Start is called before the first frame update
    void Start()
    {
        // Kept hidden until the coroutine has finished, so a restart cannot be requested while
        // files are still being compared or rewritten.
        restartAppButton.SetActive(false);

        StartCoroutine(updateAssetBundleRoutine());
    }


    IEnumerator updateAssetBundleRoutine()
    {
        // The folder must already exist; DirectoryInfo.GetFiles throws DirectoryNotFoundException
        // otherwise, which ends the coroutine before any status or button update.
        string filesPath = Application.persistentDataPath +
                           "/ab/";
        DirectoryInfo dir = new DirectoryInfo(filesPath);
        FileInfo[] info = dir.GetFiles("*.*");

        foreach (FileInfo f in info)
        {

            // Only .version files drive the loop, and the bundle and manifest are reached through
            // their names. Names containing StandaloneWindows are skipped, so those bundles are
            // never compared or replaced here.
            if (f.Extension == ".version" && !f.Name.Contains("StandaloneWindows"))
            {

                // Example: for MyBundle.version, AbName is MyBundle and localAbPath is the full
                // local path without the suffix; Replace removes every occurrence of .version, not
                // only the trailing one.
                string AbName = f.Name.Replace(".version", "");

                string localAbPath =
                    f.ToString().Replace(".version", "");

                string localAbVersion = "";
                string serveurAbVersion = "";

                // The local file is read through WWW by turning its path into a file URI, and the
                // coroutine waits for that read before requesting the server copy.
                WWW wwwLocalVersion = new WWW(new System.Uri(localAbPath + ".version").AbsoluteUri);
                yield return wwwLocalVersion;

                localAbVersion = wwwLocalVersion.text;

                WWW wwwServeurVersion =
                    new WWW(serveurAbPath + AbName + ".version");

                yield return wwwServeurVersion;

                serveurAbVersion = wwwServeurVersion.text;

                // Plain string equality, so any difference, including whitespace or line endings,
                // counts as a new version and starts a download.
                if (localAbVersion == serveurAbVersion)
                {

                    Debug.Log("La version de l'assetbundle " +
                              AbName +
                              " est la même en local (" +
                              localAbVersion +
                              ") que sur le serveur (" +
                              serveurAbVersion +
                              ")");


                    // Only French and English are handled here and in every status update below;
                    // any other language value leaves the status text as it was.
                    if (S_ZENRILIO_IVR_CFG.language == "French")
                    {
                        abUpdateText.text = "La version de l'assetbundle " +
                                            AbName +
                                            " est la même en local (" +
                                            localAbVersion + ") que sur le serveur (" + serveurAbVersion + ")";
                    }
                    else if (S_ZENRILIO_IVR_CFG.language == "English")
                    {
                        abUpdateText.text = "The assetbundle version of " +
                                            AbName +
                                            " is the same locally (" +
                                            localAbVersion + ") as on the serveur (" + serveurAbVersion + ")";
                    }

                }
                else
                {

                    Debug.Log("La version de l'assetbundle " +
                              AbName + " est différente en local (" + localAbVersion + ") que sur le serveur (" + serveurAbVersion + ")");

                    if (S_ZENRILIO_IVR_CFG.language == "French")
                    {
                        abUpdateText.text =
                            "La version de l'assetbundle " + AbName +
                            " est différente en local (" + localAbVersion +
                            ") que sur le serveur (" + serveurAbVersion + ")";
                    }
                    else if (S_ZENRILIO_IVR_CFG.language == "English")
                    {
                        abUpdateText.text =
                            "The assetbundle version of " + AbName +
                            " is different locally (" + localAbVersion +
                            ") than in the server (" + serveurAbVersion + ")";
                    }


                    // The bundle request is polled once per frame rather than yielded on directly,
                    // so the percentage can be shown; for example, progress 0.456 shows 46%.
                    WWW wwwBundle =
                        new WWW(serveurAbPath + AbName);
                    while (!wwwBundle.isDone)
                    {
                        Debug.Log($"www3 : {wwwBundle.progress}");
                        if (S_ZENRILIO_IVR_CFG.language == "French")
                        {
                            abUpdateText.text =
                                "Téléchargement en cours du fichier ressource " +
                                AbName + " (" +
                                Mathf.RoundToInt(wwwBundle.progress * 100) + "%)";
                        }
                        else if (S_ZENRILIO_IVR_CFG.language == "English")
                        {
                            abUpdateText.text =
                                "Downloading file " + AbName + " (" +
                                Mathf.RoundToInt(wwwBundle.progress * 100) + "%)";
                        }

                        yield return null;
                    }

                    // If the bundle download failed, nothing is written and the loop moves on,
                    // leaving the local version unchanged so the next run compares and tries
                    // again.
                    if (string.IsNullOrEmpty(wwwBundle.error))
                    {
                        // The manifest is requested only after a successful bundle download, and
                        // nothing is written unless both succeed, so a bundle is never stored
                        // without its manifest.
                        WWW wwwManifest =
                            new WWW(serveurAbPath + AbName + ".manifest");
                        while (!wwwManifest.isDone)
                        {
                            Debug.Log($"www4 : {wwwManifest.progress}");
                            if (S_ZENRILIO_IVR_CFG.language == "French")
                            {
                                abUpdateText.text =
                                    "Téléchargement en cours du fichier ressource " +
                                    AbName + " (" +
                                    Mathf.RoundToInt(wwwManifest.progress * 100) +
                                    "%)";
                            }
                            else if (S_ZENRILIO_IVR_CFG.language == "English")
                            {
                                abUpdateText.text =
                                    "Downloading file " + AbName + " (" +
                                    Mathf.RoundToInt(wwwManifest.progress * 100) +
                                    "%)";
                            }

                            yield return null;
                        }

                        if (string.IsNullOrEmpty(wwwManifest.error))
                        {
                            if (S_ZENRILIO_IVR_CFG.language == "French")
                            {
                                abUpdateText.text =
                                    "Téléchargement terminé des fichiers ressources";
                            }
                            else if (S_ZENRILIO_IVR_CFG.language == "English")
                            {
                                abUpdateText.text =
                                    "Downloading finished of resource files";
                            }

                            // All loaded bundles are unloaded, together with the objects loaded
                            // from them, before the bundle file is deleted and rewritten.
                            AssetBundle.UnloadAllAssetBundles(true);
                            System.IO.File.Delete(Application.persistentDataPath +
                                                  "/ab/" + AbName);
                            System.IO.File.WriteAllBytes(
                                Application.persistentDataPath + "/ab/" + AbName,
                                wwwBundle.bytes);

                            System.IO.File.Delete(Application.persistentDataPath +
                                                  "/ab/" + AbName + ".manifest");
                            System.IO.File.WriteAllBytes(
                                Application.persistentDataPath + "/ab/" + AbName +
                                ".manifest", wwwManifest.bytes);

                            // The version file is written last, so the local version matches the
                            // server only once the bundle and manifest are stored; if an earlier
                            // write throws, the mismatch remains for the next run.
                            System.IO.File.Delete(Application.persistentDataPath +
                                                  "/ab/" + AbName + ".version");
                            System.IO.File.WriteAllBytes(
                                Application.persistentDataPath + "/ab/" + AbName +
                                ".version", wwwServeurVersion.bytes);
                        }

                    }

                }

            }

        }


        // Reached once all files have been visited, whatever each comparison or download gave, so
        // this message appears even when nothing changed or a download failed.
        if (S_ZENRILIO_IVR_CFG.language == "French")
        {
            abUpdateText.text = "Téléchargement terminé des fichiers ressources";
        }
        else if (S_ZENRILIO_IVR_CFG.language == "English")
        {
            abUpdateText.text = "Downloading finished of resource files";
        }
        restartAppButton.SetActive(true);
    }

    public void restartApp()
    {
        // GameObject.Find sees only active objects, so the manager is destroyed here only if it is
        // active under exactly this name; its static created flag is cleared before the scene
        // loads again.
        GameObject _ABManager = GameObject.Find("S_ZENRILIO_AB_MANAGER");
        S_ZENRILIO_AB_MANAGER.created = false;
        Destroy(_ABManager);
        
        SceneManager.LoadScene("Instant-VR");
    }


}
