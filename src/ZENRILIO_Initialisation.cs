/*
 * Runs a headset start-up sequence: on Start it resizes and centres the game window, reads
 * initMode.txt beside the data folder and starts one of two coroutines that launch external
 * programs step by step. Repeating polls every 0.1 s write the running state of three processes
 * into string fields. A 3 s poll runs checkViveConnection.exe and copies viveStatus.txt into
 * headsetStatus. The coroutines advance only by waiting on those shared strings, so the exact
 * values "running" and "connected" tie the pollers to the steps, and each sequence ends with
 * startInstantVR and Application.Quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class ZENRILIO_Initialisation : MonoBehaviour
{
    public Text statusUIText;
    public TMP_Text stepUIText;

    public string steamVRStatus; //running or not
    public string viveWirelessStatus; //running or not
    public string viveConsoleStatus; //running or not
    public string headsetStatus; //connected or not

    bool instantVrIsStarted = false;

    public string initMode; //1 for Vive Pro 1, 2 for Vive Pro 2

    private const string deviceName = "Vive Pro Multimedia Camera";
    public int monitorWidth;
    public int monitorHeight;
    [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
    private static extern bool SetWindowPos(IntPtr hwnd, int hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);
    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(System.String className, System.String windowName);

    /// <summary>
    /// Waits two end-of-frame points before each of three identical calls, so the move to (x, y) is
    /// reapplied across several frames; the window is found by its title, which must equal
    /// Application.productName.
    /// </summary>
    public static IEnumerator SetWindowPosition(int x, int y)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SetWindowPos(FindWindow(null, Application.productName), 0, x, y, 0, 0, 5);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SetWindowPos(FindWindow(null, Application.productName), 0, x, y, 0, 0, 5);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SetWindowPos(FindWindow(null, Application.productName), 0, x, y, 0, 0, 5);

    }


    void Start()
    {
        monitorWidth = Screen.currentResolution.width;
        monitorHeight = Screen.currentResolution.height;

        // Window height is half the monitor height (integer division) and width is that times
        // 1.777778, truncated; a 1080-pixel-tall monitor gives a 960 by 540 window.
        Screen.SetResolution((int)(monitorHeight / 2 * 1.777778f), monitorHeight / 2, false, 60);
        //Position fenêtre

        int windowPosX = monitorWidth / 2 - (int)(monitorHeight / 2 * 1.777778f / 2);
        // With a 1920 by 1080 monitor, windowPosX above is 960 - 480 = 480 and windowPosY is 270,
        // which puts the 960 by 540 window at the screen centre.
        int windowPosY = (monitorHeight / 4) * 1;
        Debug.Log("Screen resolution : " + Screen.currentResolution.width + "*" + Screen.currentResolution.height
           + "px - Window resolution : " + ((monitorHeight / 2) * 1.777778f) + "px*" + (monitorHeight / 2) + "px - Window center : " + windowPosX + "/" + windowPosY);
        StartCoroutine(SetWindowPosition(windowPosX, windowPosY));

        Screen.SetResolution((int)(monitorHeight / 2 * 1.777778f), monitorHeight / 2, false, 60);

        StartCoroutine(SetWindowPosition(windowPosX, windowPosY));
        // Process polls run every 0.1 s from 0.1 s on; the coroutines below read the fields they
        // set.
        InvokeRepeating("checkViveWireless", 0.1f, 0.1f);
        InvokeRepeating("checkSteamVR", 0.1f, 0.1f);
        InvokeRepeating("checkViveConsole", 0.1f, 0.1f);
        InvokeRepeating("updateStatusUIText", 0.1f, 0.1f);

        // Headset polling is slower, every 3 s, and each call blocks until the checker exits, so
        // the headset step lags by up to that period plus the checker's run time.
        InvokeRepeating("checkDevices", 0.1f, 3f);

        var initModeFilePath = Directory.GetParent(Application.dataPath) + "/initMode.txt";

        //check if txt file exists
        if (!File.Exists(initModeFilePath))
        {
            // A missing file is created holding "1", so a first run takes the initMode 1 path.
            File.WriteAllText(initModeFilePath, "1");
            initMode = File.ReadAllText(initModeFilePath);
            Debug.Log("initMode.txt created with value 1");
        }
        else
        {
            initMode = File.ReadAllText(initModeFilePath).Trim();
            Debug.Log("initMode.txt exists with value: " + initMode);
        }


        // Compared after trimming, so a file holding "1" plus a newline starts the Vive Pro
        // sequence; any other value starts no sequence.
        if (initMode == "1")
        StartCoroutine("viveProInitilization");

        if (initMode == "2")
        StartCoroutine("vivePro2Initilization");

    }


    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Each WaitUntil is re-evaluated every frame; a status that never reaches its value keeps the
    /// sequence at that step with the step text shown, while the fixed 5 s waits depend on no
    /// status.
    /// </summary>
    IEnumerator viveProInitilization()
    {
        stepUIText.text = "Initialisation en mode Vive Pro";
        Debug.Log("Initialisation en mode Vive Pro");
        startViveWireless();
        stepUIText.text = "Lancement de Vive Wireless";
        Debug.Log("Lancement de Vive Wireless");
        yield return new WaitUntil(() => viveWirelessStatus == "running");
        stepUIText.text = "En attente de la connection du casque";
        Debug.Log("En attente de la connection du casque");
        // headsetStatus changes only when checkDevices reads viveStatus.txt, so this step passes
        // only after a poll has read "connected".
        yield return new WaitUntil(() => headsetStatus == "connected");
        startSteamVR();
        stepUIText.text = "Lancement de SteamVR";
        Debug.Log("Lancement de SteamVR");
        yield return new WaitUntil(() => steamVRStatus == "running");
        stepUIText.text = "Detection du casque par Steam VR";
        Debug.Log("Detection du casque par Steam VR");
        yield return new WaitForSeconds(5);
        // startInstantVR itself calls Application.Quit right after launching the program.
        startInstantVR();
        stepUIText.text = "Lancement d'Instant VR";
        Debug.Log("Lancement d'Instant VR");
        yield return new WaitForSeconds(5);
        Application.Quit();

    }

    /// <summary>
    /// Same flow as viveProInitilization, with startViveConsole and a wait for viveConsoleStatus
    /// inserted after the headset step.
    /// </summary>
    IEnumerator vivePro2Initilization()
    {

        stepUIText.text = "Initialisation en mode Vive Pro 2";
        Debug.Log("Initialisation en mode Vive Pro 2");
        startViveWireless();
        stepUIText.text = "Lancement de Vive Wireless";
        Debug.Log("Lancement de Vive Wireless");
        yield return new WaitUntil(() => viveWirelessStatus == "running");
        stepUIText.text = "En attente de la connection du casque";
        Debug.Log("En attente de la connection du casque");
        yield return new WaitUntil(() => headsetStatus == "connected");
        startViveConsole();
        stepUIText.text = "Lancement de Vive Console";
        Debug.Log("Lancement de Vive Console");
        yield return new WaitUntil(() => viveConsoleStatus == "running");
        // No start call precedes this wait; the step only passes once checkSteamVR sees a
        // vrmonitor process.
        stepUIText.text = "Lancement de SteamVR";
        Debug.Log("Lancement de SteamVR");
        yield return new WaitUntil(() => steamVRStatus == "running");
        stepUIText.text = "Detection du casque par Steam VR";
        Debug.Log("Detection du casque par Steam VR");
        yield return new WaitForSeconds(5);
        startInstantVR();
        stepUIText.text = "Lancement d'Instant VR";
        Debug.Log("Lancement d'Instant VR");
        yield return new WaitForSeconds(5);
        Application.Quit();

    }

    /// <summary>
    /// Sets steamVRStatus from whether any process named vrmonitor exists; the name has no .exe
    /// suffix, as GetProcessesByName expects, and each poll rewrites the value.
    /// </summary>
    void checkSteamVR()
    {
        if (Process.GetProcessesByName("vrmonitor").Length > 0)
        {
            steamVRStatus = "running";
        }
        else
        {
            steamVRStatus = "not running";
        }
    }


    void checkViveWireless()
    {
        if (Process.GetProcessesByName("HtcConnectionUtility").Length > 0)
        {
            viveWirelessStatus = "running";
        }
        else
        {
            viveWirelessStatus = "not running";
        }
    }

    void checkViveConsole()
    {
        if (Process.GetProcessesByName("ViveSettings").Length > 0)
        {
            viveConsoleStatus = "running";
        }
        else
        {
            viveConsoleStatus = "not running";
        }
    }


    public void startInstantVR()
    {
        // No try/catch here, so a failed launch throws out of the calling coroutine before the
        // quit.
        Process.Start(@"C:/Program Files/Instant VR/Instant VR.exe");
        Application.Quit();
    }


    public void startSteamVR()
    {
        ProcessStartInfo proc = new ProcessStartInfo();
      
            proc.FileName = @"C:/Program Files (x86)/SteamVR/bin/win32/vrstartup.exe";
       

        Debug.Log("Starting exe at path : " + proc.FileName);

        Process process = new Process();
        process.StartInfo = proc;

        // A failed start is logged and swallowed; the caller still waits on steamVRStatus.
        try
        {
            process.Start();
            Debug.Log("Process started");
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to start process: " + e.Message);
        }
    }

    public void startViveWireless()
    {
        ProcessStartInfo proc = new ProcessStartInfo();
        
            proc.FileName = @"C:/Program Files/VIVE Wireless/ConnectionUtility/HtcConnectionUtility.exe";

        Debug.Log("Starting exe at path : " + proc.FileName);

        Process process = new Process();
        process.StartInfo = proc;

        // Failure is only logged, leaving viveWirelessStatus at "not running", so the first
        // coroutine wait holds unless the program is started some other way.
        try
        {
            process.Start();
            Debug.Log("Process started");
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to start process: " + e.Message);
        }
    }

    public void startViveConsole()
    {
        string applicationFile = @"C:\Program Files (x86)\VIVE\Updater\App\ViveEyeSettings\ViveSettings.exe";
        string parametersString = @"/launch_console";
        string filePath = @"C:\Program Files (x86)\VIVE\Updater\App\ViveEyeSettings";

        // Runs the program with /launch_console, using its own folder as the working directory.
        ProcessStartInfo proc = new ProcessStartInfo(applicationFile);
        proc.Arguments = parametersString;
        proc.WorkingDirectory = filePath;
        // The using block disposes the Process object right away without waiting; with no
        // try/catch, a start failure throws into the calling coroutine.
        using (Process.Start(proc))
        {
        }
    }
    public void updateStatusUIText()
    {
        statusUIText.text =
        "Vive Wireless : " + viveWirelessStatus +
        " \nHeadset : " + headsetStatus +
        " \nSteam VR : " + steamVRStatus +
        " \nVive Console : " + viveConsoleStatus;
    }

    void checkDevices()
    {
        string devicesCheckerFile = Directory.GetParent(Application.dataPath) + "/checkViveConnection.exe";
        string statusFile = Directory.GetParent(Application.dataPath) + "/viveStatus.txt";

        Debug.Log("Starting checkViveConnection.exe at path : " + devicesCheckerFile);
        Debug.Log("Checking viveStatus.txt at path : " + statusFile);

        // Start the process
        Process process = new Process();
        process.StartInfo.FileName = devicesCheckerFile;
        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.RedirectStandardOutput = false;
        process.StartInfo.RedirectStandardError = false;
        try
        {
            process.Start();
            // Blocks the frame until the checker exits; a failed start is only logged, and a
            // viveStatus.txt left by an earlier run is still read.
            process.WaitForExit();
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to start process: " + e.Message);
        }

        // Check if the status file exists
        if (File.Exists(statusFile))
        {
            // Read the status from the status file
            string status = (File.ReadAllText(statusFile)).Trim();
            // The trimmed text is taken as-is, so any value other than "connected" keeps the
            // coroutines waiting; a missing file leaves headsetStatus unchanged.
            headsetStatus = status;
        }
        else
        {
            Debug.LogError("viveStatus.txt not found.");
        }
    }

}
