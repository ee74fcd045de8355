/*
 * Loads, completes and exposes the application's settings, which are kept in config.cfg under
 * Unity's persistent data path and parsed with SharpConfig. At Start the file is created if
 * absent, updateCfgWithNewEntries fills each missing or blank setting with a default and writes
 * the file back, the result is loaded into the shared static cfg, and updateInfos copies each
 * value into a typed static field that other code reads. Code that changes a setting edits cfg and
 * calls SaveConfig, which writes the file and refreshes the fields. deleteConfig wipes the whole
 * data folder, schedules a relaunch and quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SharpConfig;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Networking;
using Graph3D.Vrml;
using UnityEngine.Rendering;
using System.Diagnostics;
using System;
using System.Net.NetworkInformation;
using UnityEngine.XR;
using System.Net.Http;

public class S_ZENRILIO_IVR_CFG : MonoBehaviour   {
    /// <summary>
    /// Shared by every instance of this component across scene loads; only the first Awake sees it
    /// false.
    /// </summary>
    static bool created = false; 
    /// <summary>
    /// This field and those below are typed copies of settings in cfg, assigned only by
    /// updateInfos; assigning one directly changes neither cfg nor the file.
    /// </summary>
    public static string licenceKey;
    public static string licenceKeyName;
    public static string client;
    public static string location;
    public static string importDefaultPath;
    public static string conversionMode;
    public static string pathTo3ds;
    public static bool allow2020DesignImport;
    public static bool allow2020FusionImport;
    public static bool allow2020IdealSpacesImport;
    public static bool allowWinnerDesignImport;
    public static bool allowInnoPlusImport;
    public static bool allowPritezaPremiumImport;
    public static bool allowSketchUpImport;
    public static bool allowSimarDesignImport;
    public static bool hideDoorButton;
    public static bool graphics_ao;
    public static int graphics_aa;
    public static int graphics_quality_level;
    public static float screensaverDelay;
    public static string screensaverType;
    public static string screensaverVideoUrl;
    public static string language;
    public static int screenshotWidth;
    public static int screenshotHeight;
    public static bool forceHeadsetDetection;
    public static bool readWinnerDesignMaterialsValuesInWrl;
    public static int wrlWhiteAlbedoThreshold;
    public static bool checkUpdates;
    public static bool allowChangeOfMaterials;
    public static bool allowAddObjects;
    public static string param1;
    public static string surveyUrl;
    public static bool surveyState;
    public static string usernames;
    public static string tags;
    public static bool login;

    /// <summary>
    /// Shared in-memory settings tree. It starts empty, is replaced by the file contents in Start,
    /// and is what SaveConfig writes, so edits to it are lost unless SaveConfig runs.
    /// </summary>
    [HideInInspector] public static Configuration cfg = new Configuration();


    /// <summary>
    /// Only the instance that wakes while created is false is marked to survive scene loads; any
    /// later instance is left as an ordinary scene object that still runs its own Start.
    /// </summary>
    void Awake() {
        if (!created){
        DontDestroyOnLoad(this.gameObject);
        created = true;
        }
    }

    /// <summary>
    /// The order matters: the file must exist before updateCfgWithNewEntries loads it, defaults
    /// must be written before cfg is loaded, and cfg must be loaded before updateInfos reads from
    /// it.
    /// </summary>
    void Start()
    {
        // On first run this writes the still-empty static cfg, giving an empty file that the next
        // call then fills with defaults.
        if (!File.Exists(Application.persistentDataPath + @"/config.cfg"))
        {
            cfg.SaveToFile(Application.persistentDataPath + @"/config.cfg");
        }
        updateCfgWithNewEntries();

        // Reloads from disk so cfg holds the defaults just written rather than the empty tree or
        // an earlier state.
        cfg = Configuration.LoadFromFile(Application.persistentDataPath + @"/config.cfg");
        updateInfos();
    }

    /// <summary>
    /// Copies each setting from cfg into its static field by section and key, converting with
    /// StringValue, BoolValue, IntValue or FloatValue. It reads whatever cfg holds at call time, so
    /// it must follow the load in Start or an edit to cfg. Some keys differ from the field names:
    /// Graphics ao, aa and QualityLevel feed graphics_ao, graphics_aa and graphics_quality_level.
    /// </summary>
    public static void updateInfos() {
        licenceKey = cfg["License"]["licenceKey"].StringValue;
        licenceKeyName = cfg["License"]["licenceKeyName"].StringValue;
        client = cfg["License"]["client"].StringValue;
        location = cfg["License"]["location"].StringValue;
       
        importDefaultPath = cfg["File"]["importDefaultPath"].StringValue;
        conversionMode = cfg["File"]["conversionMode"].StringValue;
        pathTo3ds = cfg["File"]["pathTo3ds"].StringValue;        
        allow2020DesignImport = cfg["File"]["allow2020DesignImport"].BoolValue;
        allow2020FusionImport = cfg["File"]["allow2020FusionImport"].BoolValue;
        allow2020IdealSpacesImport = cfg["File"]["allow2020IdealSpacesImport"].BoolValue;
        allowWinnerDesignImport = cfg["File"]["allowWinnerDesignImport"].BoolValue;
        allowInnoPlusImport = cfg["File"]["allowInnoPlusImport"].BoolValue;
        allowPritezaPremiumImport = cfg["File"]["allowPritezaPremiumImport"].BoolValue;
        allowSketchUpImport = cfg["File"]["allowSketchUpImport"].BoolValue;
        allowSimarDesignImport = cfg["File"]["allowSimarDesignImport"].BoolValue;

        graphics_ao = cfg["Graphics"]["ao"].BoolValue;
        graphics_aa = cfg["Graphics"]["aa"].IntValue;
        graphics_quality_level = cfg["Graphics"]["QualityLevel"].IntValue;
        // A default file gives 180 here, from the float written by updateCfgWithNewEntries.
        screensaverDelay = cfg["Screensaver"]["screensaverDelay"].FloatValue;
        screensaverType = cfg["Screensaver"]["screensaverType"].StringValue;
        screensaverVideoUrl = cfg["Screensaver"]["screensaverVideoUrl"].StringValue;
        language = cfg["Language"]["language"].StringValue;
        screenshotWidth = cfg["Screenshot"]["screenshotWidth"].IntValue;
        screenshotHeight = cfg["Screenshot"]["screenshotHeight"].IntValue;
        forceHeadsetDetection = cfg["Others"]["forceHeadsetDetection"].BoolValue;
        wrlWhiteAlbedoThreshold = cfg["Others"]["wrlWhiteAlbedoThreshold"].IntValue;
        checkUpdates = cfg["Others"]["checkUpdates"].BoolValue;
        allowChangeOfMaterials = cfg["Interactions"]["allowChangeOfMaterials"].BoolValue;
        hideDoorButton = cfg["Interactions"]["hideDoorButton"].BoolValue;
        allowAddObjects = cfg["Interactions"]["allowAddObjects"].BoolValue;
        param1 = cfg["Others"]["param1"].StringValue;
        surveyUrl = cfg["Survey"]["surveyUrl"].StringValue;
        surveyState = cfg["Survey"]["surveyState"].BoolValue;
        usernames = cfg["Others"]["usernames"].StringValue;
        tags = cfg["Others"]["tags"].StringValue;
        login = cfg["Others"]["login"].BoolValue;
        readWinnerDesignMaterialsValuesInWrl = cfg["Others"]["readWinnerDesignMaterialsValuesInWrl"].BoolValue;

        // The photo mail texts go to S_ZENRILIO_IVR_STATICS instead of a field on this class.
        S_ZENRILIO_IVR_STATICS._DEFAULT_PHOTO_MAIL_SUBJECT = cfg["PhotoMail"]["defaultPhotoMailSubject"].StringValue;
        // Holds the body as stored, which for the default is the Regex.Escape form written by
        // updateCfgWithNewEntries, not plain multi-line text.
        S_ZENRILIO_IVR_STATICS._DEFAULT_PHOTO_MAIL_BODY = cfg["PhotoMail"]["defaultPhotoMailBody"].StringValue;
    }

    /// <summary>
    /// Brings config.cfg up to the current set of keys: loads the file, fills each absent or blank
    /// setting with its default, keeps every non-empty value, and saves the result back. It works
    /// on its own local Configuration, not on the static cfg, which Start reloads afterwards.
    /// </summary>
    public void updateCfgWithNewEntries(){
        Configuration default_cfg = new Configuration();
        default_cfg = Configuration.LoadFromFile(Application.persistentDataPath + @"/config.cfg");

        // Every block below follows one pattern: when a setting is absent or blank it gets the
        // default on the right, otherwise its stored value is written back as it is, so edits in
        // the file survive and only new or cleared keys are filled. The SharpConfig indexers add
        // an absent section or setting as empty, which is how IsEmpty also catches keys the file
        // lacks; for example a file holding only aa=4 keeps 4 and gains QualityLevel=3.
        if(default_cfg["License"]["licenceKey"].IsEmpty){
            // Licence fields default to an empty string, so they stay blank and are checked again
            // on every launch until set in the file.
            default_cfg["License"]["licenceKey"].StringValue = "";
        }else if(!default_cfg["License"]["licenceKey"].IsEmpty){
            default_cfg["License"]["licenceKey"].StringValue = default_cfg["License"]["licenceKey"].StringValue;
        }

        if(default_cfg["License"]["licenceKeyName"].IsEmpty){
            default_cfg["License"]["licenceKeyName"].StringValue = "";
        }else if(!default_cfg["License"]["licenceKeyName"].IsEmpty){
            default_cfg["License"]["licenceKeyName"].StringValue = default_cfg["License"]["licenceKeyName"].StringValue;
        }

        if(default_cfg["License"]["client"].IsEmpty){
            default_cfg["License"]["client"].StringValue = "";
        }else if(!default_cfg["License"]["client"].IsEmpty){
            default_cfg["License"]["client"].StringValue = default_cfg["License"]["client"].StringValue;
        }

        if(default_cfg["License"]["location"].IsEmpty){
            default_cfg["License"]["location"].StringValue = "";
        }else if(!default_cfg["License"]["location"].IsEmpty){
            default_cfg["License"]["location"].StringValue = default_cfg["License"]["location"].StringValue;
        }

        // Only when no import path is stored is the desktop folder looked up, so an existing
        // setting never leads to folder creation.
        if(default_cfg["File"]["importDefaultPath"].IsEmpty){
            string desktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            // Joined with a backslash, so this default is a Windows-style path; the folder is
            // created if missing so the stored path names an existing directory.
            string instantVRFolderDesktopPath = desktopPath + @"\Instant VR files";
            if(!Directory.Exists(instantVRFolderDesktopPath)){
                UnityEngine.Debug.Log("The folder Instant VR was not found, so it was created at path " + desktopPath);
                Directory.CreateDirectory(instantVRFolderDesktopPath);
            }
            default_cfg["File"]["importDefaultPath"].StringValue = instantVRFolderDesktopPath;
        }else if(!default_cfg["File"]["importDefaultPath"].IsEmpty){
            default_cfg["File"]["importDefaultPath"].StringValue = default_cfg["File"]["importDefaultPath"].StringValue;
        }

        if(default_cfg["File"]["conversionMode"].IsEmpty){
            default_cfg["File"]["conversionMode"].StringValue = "3dsmax";
        }else if(!default_cfg["File"]["conversionMode"].IsEmpty){
            default_cfg["File"]["conversionMode"].StringValue = default_cfg["File"]["conversionMode"].StringValue;
        }

        if(default_cfg["File"]["pathTo3ds"].IsEmpty){
            default_cfg["File"]["pathTo3ds"].StringValue = "C:/Program Files/Autodesk/3ds Max 2019/3dsmax.exe";
        }else if(!default_cfg["File"]["pathTo3ds"].IsEmpty){
            default_cfg["File"]["pathTo3ds"].StringValue = default_cfg["File"]["pathTo3ds"].StringValue;
        }

        // Every import flag defaults to false, so each source stays disabled until set to true in
        // the file.
        if(default_cfg["File"]["allow2020DesignImport"].IsEmpty){
            default_cfg["File"]["allow2020DesignImport"].BoolValue = false;
        }else if(!default_cfg["File"]["allow2020DesignImport"].IsEmpty){
            default_cfg["File"]["allow2020DesignImport"].BoolValue = default_cfg["File"]["allow2020DesignImport"].BoolValue;
        }

        if(default_cfg["File"]["allow2020FusionImport"].IsEmpty){
            default_cfg["File"]["allow2020FusionImport"].BoolValue = false;
        }else if(!default_cfg["File"]["allow2020FusionImport"].IsEmpty){
            default_cfg["File"]["allow2020FusionImport"].BoolValue = default_cfg["File"]["allow2020FusionImport"].BoolValue;
        }

        if(default_cfg["File"]["allow2020IdealSpacesImport"].IsEmpty){
            default_cfg["File"]["allow2020IdealSpacesImport"].BoolValue = false;
        }else if(!default_cfg["File"]["allow2020IdealSpacesImport"].IsEmpty){
            default_cfg["File"]["allow2020IdealSpacesImport"].BoolValue = default_cfg["File"]["allow2020IdealSpacesImport"].BoolValue;
        }

        if(default_cfg["File"]["allowWinnerDesignImport"].IsEmpty){
            default_cfg["File"]["allowWinnerDesignImport"].BoolValue = false;
        }else if(!default_cfg["File"]["allowWinnerDesignImport"].IsEmpty){
            default_cfg["File"]["allowWinnerDesignImport"].BoolValue = default_cfg["File"]["allowWinnerDesignImport"].BoolValue;
        }

        if(default_cfg["File"]["allowInnoPlusImport"].IsEmpty){
            default_cfg["File"]["allowInnoPlusImport"].BoolValue = false;
        }else if(!default_cfg["File"]["allowInnoPlusImport"].IsEmpty){
            default_cfg["File"]["allowInnoPlusImport"].BoolValue = default_cfg["File"]["allowInnoPlusImport"].BoolValue;
        }

        if(default_cfg["File"]["allowPritezaPremiumImport"].IsEmpty){
            default_cfg["File"]["allowPritezaPremiumImport"].BoolValue = false;
        }else if(!default_cfg["File"]["allowPritezaPremiumImport"].IsEmpty){
            default_cfg["File"]["allowPritezaPremiumImport"].BoolValue = default_cfg["File"]["allowPritezaPremiumImport"].BoolValue;
        }

        if(default_cfg["File"]["allowSketchUpImport"].IsEmpty){
            default_cfg["File"]["allowSketchUpImport"].BoolValue = false;
        }else if(!default_cfg["File"]["allowSketchUpImport"].IsEmpty){
            default_cfg["File"]["allowSketchUpImport"].BoolValue = default_cfg["File"]["allowSketchUpImport"].BoolValue;
        }

        if(default_cfg["File"]["allowSimarDesignImport"].IsEmpty){
            default_cfg["File"]["allowSimarDesignImport"].BoolValue = false;
        }else if(!default_cfg["File"]["allowSimarDesignImport"].IsEmpty){
            default_cfg["File"]["allowSimarDesignImport"].BoolValue = default_cfg["File"]["allowSimarDesignImport"].BoolValue;
        }

        // The default subject holds a literal $date token; nothing in this class replaces it.
        if(default_cfg["PhotoMail"]["defaultPhotoMailSubject"].IsEmpty){
            default_cfg["PhotoMail"]["defaultPhotoMailSubject"].StringValue = "Photos de votre visite virtuelle du $date";
        }else if(!default_cfg["PhotoMail"]["defaultPhotoMailSubject"].IsEmpty){
            default_cfg["PhotoMail"]["defaultPhotoMailSubject"].StringValue = default_cfg["PhotoMail"]["defaultPhotoMailSubject"].StringValue;
        }

        if(default_cfg["PhotoMail"]["defaultPhotoMailBody"].IsEmpty){
            // Regex.Escape turns the newlines into backslash-n sequences so the multi-line text
            // fits on one setting line, but it also escapes spaces, the dollar sign and periods;
            // the value stored and later loaded is that escaped form, so for example a backslash
            // ends up before $date.
            default_cfg["PhotoMail"]["defaultPhotoMailBody"].StringValue = System.Text.RegularExpressions.Regex.Escape("Madame, Monsieur.\n\nSuite à votre visite virtuelle $date, veuillez trouver ci - joint les photos que vous avez prises.\n\nCordialement.");
        }else if(!default_cfg["PhotoMail"]["defaultPhotoMailBody"].IsEmpty){
            default_cfg["PhotoMail"]["defaultPhotoMailBody"].StringValue = default_cfg["PhotoMail"]["defaultPhotoMailBody"].StringValue;
        }

        if(default_cfg["Graphics"]["ao"].IsEmpty){
            default_cfg["Graphics"]["ao"].BoolValue = true;
        }else if(!default_cfg["Graphics"]["ao"].IsEmpty){
            default_cfg["Graphics"]["ao"].BoolValue = default_cfg["Graphics"]["ao"].BoolValue;
        }

        // Numeric settings are passed through unchanged when present and not clamped: aa=4 in the
        // file stays 4 and reaches graphics_aa as 4.
        if(default_cfg["Graphics"]["aa"].IsEmpty){
            default_cfg["Graphics"]["aa"].IntValue = 8;
        }else if(!default_cfg["Graphics"]["aa"].IsEmpty){
            default_cfg["Graphics"]["aa"].IntValue = default_cfg["Graphics"]["aa"].IntValue;
        }

        if(default_cfg["Graphics"]["QualityLevel"].IsEmpty){
            default_cfg["Graphics"]["QualityLevel"].IntValue = 3;
        }else if(!default_cfg["Graphics"]["QualityLevel"].IsEmpty){
            default_cfg["Graphics"]["QualityLevel"].IntValue = default_cfg["Graphics"]["QualityLevel"].IntValue;
        }

        if(default_cfg["Screensaver"]["screensaverDelay"].IsEmpty){
            default_cfg["Screensaver"]["screensaverDelay"].FloatValue = 180f;
        }else if(!default_cfg["Screensaver"]["screensaverDelay"].IsEmpty){
            default_cfg["Screensaver"]["screensaverDelay"].FloatValue = default_cfg["Screensaver"]["screensaverDelay"].FloatValue;
        }

        if(default_cfg["Screensaver"]["screensaverType"].IsEmpty){
            default_cfg["Screensaver"]["screensaverType"].StringValue = "Menu";
        }else if(!default_cfg["Screensaver"]["screensaverType"].IsEmpty){
            default_cfg["Screensaver"]["screensaverType"].StringValue = default_cfg["Screensaver"]["screensaverType"].StringValue;
        }

        if(default_cfg["Screensaver"]["screensaverVideoUrl"].IsEmpty){
            default_cfg["Screensaver"]["screensaverVideoUrl"].StringValue = "https://www.youtube.com/watch?v=i1r76omNeI8";
        }else if(!default_cfg["Screensaver"]["screensaverVideoUrl"].IsEmpty){
            default_cfg["Screensaver"]["screensaverVideoUrl"].StringValue = default_cfg["Screensaver"]["screensaverVideoUrl"].StringValue;
        }

        if(default_cfg["Language"]["language"].IsEmpty){
            default_cfg["Language"]["language"].StringValue = "French";
        }else if(!default_cfg["Language"]["language"].IsEmpty){
            default_cfg["Language"]["language"].StringValue = default_cfg["Language"]["language"].StringValue;
        }

        // Width and height are checked separately, so a file holding only screenshotWidth=1280
        // keeps 1280 and gains screenshotHeight=1080.
        if(default_cfg["Screenshot"]["screenshotWidth"].IsEmpty){
            default_cfg["Screenshot"]["screenshotWidth"].IntValue = 1920;
        }else if(!default_cfg["Screenshot"]["screenshotWidth"].IsEmpty){
            default_cfg["Screenshot"]["screenshotWidth"].IntValue = default_cfg["Screenshot"]["screenshotWidth"].IntValue;
        }

        if(default_cfg["Screenshot"]["screenshotHeight"].IsEmpty){
            default_cfg["Screenshot"]["screenshotHeight"].IntValue = 1080;
        }else if(!default_cfg["Screenshot"]["screenshotHeight"].IsEmpty){
            default_cfg["Screenshot"]["screenshotHeight"].IntValue = default_cfg["Screenshot"]["screenshotHeight"].IntValue;
        }

        if(default_cfg["Others"]["forceHeadsetDetection"].IsEmpty){
            default_cfg["Others"]["forceHeadsetDetection"].BoolValue = true;
        }else if(!default_cfg["Others"]["forceHeadsetDetection"].IsEmpty){
            default_cfg["Others"]["forceHeadsetDetection"].BoolValue = default_cfg["Others"]["forceHeadsetDetection"].BoolValue;
        }

        if(default_cfg["Others"]["readWinnerDesignMaterialsValuesInWrl"].IsEmpty){
            default_cfg["Others"]["readWinnerDesignMaterialsValuesInWrl"].BoolValue = true;
        }else if(!default_cfg["Others"]["readWinnerDesignMaterialsValuesInWrl"].IsEmpty){
            default_cfg["Others"]["readWinnerDesignMaterialsValuesInWrl"].BoolValue = default_cfg["Others"]["readWinnerDesignMaterialsValuesInWrl"].BoolValue;
        }

        if(default_cfg["Others"]["wrlWhiteAlbedoThreshold"].IsEmpty){
            default_cfg["Others"]["wrlWhiteAlbedoThreshold"].IntValue = 300;
        }else if(!default_cfg["Others"]["wrlWhiteAlbedoThreshold"].IsEmpty){
            default_cfg["Others"]["wrlWhiteAlbedoThreshold"].IntValue = default_cfg["Others"]["wrlWhiteAlbedoThreshold"].IntValue;
        }

        if(default_cfg["Others"]["checkUpdates"].IsEmpty){
            default_cfg["Others"]["checkUpdates"].BoolValue = true;
        }else if(!default_cfg["Others"]["checkUpdates"].IsEmpty){
            default_cfg["Others"]["checkUpdates"].BoolValue = default_cfg["Others"]["checkUpdates"].BoolValue;
        }

        if(default_cfg["Interactions"]["allowChangeOfMaterials"].IsEmpty){
            default_cfg["Interactions"]["allowChangeOfMaterials"].BoolValue = true;
        }else if(!default_cfg["Interactions"]["allowChangeOfMaterials"].IsEmpty){
            default_cfg["Interactions"]["allowChangeOfMaterials"].BoolValue = default_cfg["Interactions"]["allowChangeOfMaterials"].BoolValue;
        }

        if(default_cfg["Interactions"]["allowAddObjects"].IsEmpty){
            default_cfg["Interactions"]["allowAddObjects"].BoolValue = true;
        }else if(!default_cfg["Interactions"]["allowAddObjects"].IsEmpty){
            default_cfg["Interactions"]["allowAddObjects"].BoolValue = default_cfg["Interactions"]["allowAddObjects"].BoolValue;
        }

        if(default_cfg["Interactions"]["hideDoorButton"].IsEmpty){
            default_cfg["Interactions"]["hideDoorButton"].BoolValue = false;
        }else if(!default_cfg["Interactions"]["hideDoorButton"].IsEmpty){
            default_cfg["Interactions"]["hideDoorButton"].BoolValue = default_cfg["Interactions"]["hideDoorButton"].BoolValue;
        }

        if(default_cfg["Others"]["param1"].IsEmpty){
            default_cfg["Others"]["param1"].StringValue = "1706";
        }else if(!default_cfg["Others"]["param1"].IsEmpty){
            default_cfg["Others"]["param1"].StringValue = default_cfg["Others"]["param1"].StringValue;
        }

        if(default_cfg["Survey"]["surveyUrl"].IsEmpty){
            default_cfg["Survey"]["surveyUrl"].StringValue = "";
        }else if(!default_cfg["Survey"]["surveyUrl"].IsEmpty){
            default_cfg["Survey"]["surveyUrl"].StringValue = default_cfg["Survey"]["surveyUrl"].StringValue;
        }

        if(default_cfg["Survey"]["surveyState"].IsEmpty){
            default_cfg["Survey"]["surveyState"].BoolValue = false;
        }else if(!default_cfg["Survey"]["surveyState"].IsEmpty){
            default_cfg["Survey"]["surveyState"].BoolValue = default_cfg["Survey"]["surveyState"].BoolValue;
        }

        // Stored as one comma-separated string of four entries; updateInfos copies it whole and
        // this class never splits it.
        if(default_cfg["Others"]["usernames"].IsEmpty){
            default_cfg["Others"]["usernames"].StringValue = "Utilisateur 1,Utilisateur 2,Utilisateur 3,Utilisateur 4";
        }else if(!default_cfg["Others"]["usernames"].IsEmpty){
            default_cfg["Others"]["usernames"].StringValue = default_cfg["Others"]["usernames"].StringValue;
        }
        
        // Same comma-separated form as usernames, also four entries by default.
        if(default_cfg["Others"]["tags"].IsEmpty){
            default_cfg["Others"]["tags"].StringValue = "Premiere visite,Seconde visite et plus,Visite concepteur,Demonstration";
        }else if(!default_cfg["Others"]["tags"].IsEmpty){
            default_cfg["Others"]["tags"].StringValue = default_cfg["Others"]["tags"].StringValue;
        }

        if(default_cfg["Others"]["login"].IsEmpty){
            default_cfg["Others"]["login"].BoolValue = true;
        }else if(!default_cfg["Others"]["login"].IsEmpty){
            default_cfg["Others"]["login"].BoolValue = default_cfg["Others"]["login"].BoolValue;
        }

        // Saved on every run, even when nothing changed, so after Start the file always contains
        // each key checked above.
        default_cfg.SaveToFile(Application.persistentDataPath + @"/config.cfg");
    }

    /// <summary>
    /// Writes the shared cfg over config.cfg and then refreshes every static field from it, so
    /// callers change cfg first and call this to persist and apply the change.
    /// </summary>
    public static void SaveConfig() {
        cfg.SaveToFile(Application.persistentDataPath + @"/config.cfg");
        updateInfos();
    }

    /// <summary>
    /// Resets the application: removes everything under the persistent data path, including
    /// config.cfg, starts a hidden delayed relaunch of the executable at a fixed install path, and
    /// quits. On the relaunch Start finds no config file and rebuilds it with defaults.
    /// </summary>
    public void deleteConfig(){
        UnityEngine.Debug.Log("Delete all settings and close application");
        string directory = Application.persistentDataPath;
        // Any exception from the recursive delete is swallowed, so a failed or partial delete
        // still goes on to recreate the folder, relaunch and quit.
        try {
            Directory.Delete(directory, true);
        } catch (Exception) {}

        // Recreated so the data path exists again even when the delete succeeded.
        Directory.CreateDirectory(directory);

        // cmd /C runs ping against the loopback address five times, which takes about four
        // seconds, and only if that succeeds (&&) starts the executable; the delay lets this
        // process quit first, and no window is shown.
        System.Diagnostics.Process.Start(new ProcessStartInfo
        {
            Arguments = "/C ping 127.0.0.1 -n 5 && " + "\"C:\\Program Files\\Instant VR\\Instant VR.exe\"",
            WindowStyle = ProcessWindowStyle.Hidden,
            CreateNoWindow = true,
            FileName = "cmd.exe"
        });

         // Quits right after starting the helper without waiting for it; in the editor
         // Application.Quit does nothing.
         Application.Quit();
    }
}
