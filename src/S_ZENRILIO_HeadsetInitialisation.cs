/*
 * Runs the headset setup scene: it sizes and centres a small window, shows one panel at a time,
 * and steps through the panels as first the headset and then the right controller become detected.
 * Timers poll every 0.1 s whether two external processes are running and copy a status string into
 * the UI. Public methods, meant for buttons, start or kill external programs, load scenes, quit,
 * and load and enable an XR device.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.XR;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

using System.Diagnostics; // This is to start a high level (exe) process with an argument          
using System.Runtime.InteropServices;

public class S_ZENRILIO_HeadsetInitialisation : MonoBehaviour
{
    public string steamVRStatus;
    public string viveWirelessStatus;
    public string restartStatus;
    public string scenarioStatus;
    public Text scenarioStatusUI;

    public S_ZENRILIO_GET_VIVE_STATUS S_ZENRILIO_GET_VIVE_STATUS;

    /// <summary>
    /// switchPanel shows exactly one panel at a time; indexes 0, 3, 4 and 5 are used here, so the
    /// array needs at least six entries.
    /// </summary>
    public GameObject[] panels;

    [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
    private static extern bool SetWindowPos(System.IntPtr hwnd, int hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);
    [DllImport("user32.dll")]
    public static extern System.IntPtr FindWindow(System.String className, System.String windowName);
    /// <summary>
    /// Moves the window whose title equals the product name to screen position x, y. The move is
    /// made three times, with two end-of-frame waits before each one; the size arguments are zero.
    /// </summary>
    public static IEnumerator SetWindowPosition(int x, int y)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SetWindowPos(FindWindow(null, Application.productName), 0, x, y, 0, 0, 0x0005);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SetWindowPos(FindWindow(null, Application.productName), 0, x, y, 0, 0, 0x0005);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SetWindowPos(FindWindow(null, Application.productName), 0, x, y, 0, 0, 0x0005);
    }

    public int monitorWidth;
    public int monitorHeight;

    public Text debugText;

    // Start is called before the first frame update
    void Start()
    {
        switchPanel(0);

        monitorWidth = Screen.currentResolution.width; // its width
        monitorHeight = Screen.currentResolution.height; // its height

        // The window height is half the monitor height and the width is that height times
        // 1.777778: on a 1920 by 1080 monitor this gives 960 by 540, windowed at 60 Hz.
        Screen.SetResolution((int)((monitorHeight / 2) * 1.777778f), monitorHeight / 2, false, 60);

        // Centres the window: on 1920 by 1080, x is 960 minus 480, which is 480, and y is a
        // quarter of the height, 270, leaving equal 270 margins above and below.
        int positionXWindow = monitorWidth / 2 - (int)(monitorHeight / 2 * 1.777778f / 2f);
        int positionYWindow = monitorHeight / 4;

        UnityEngine.Debug.Log("Screen resolution : " + Screen.currentResolution.width + "*" + Screen.currentResolution.height + "px - " + "Window resolution : " + (monitorHeight / 2 * 1.777778f) + "px*" + (monitorHeight / 2) + "px - Window center : " + positionXWindow + "/" + positionYWindow);
        StartCoroutine(SetWindowPosition(positionXWindow, positionYWindow));
        // The resolution and position are applied a second time, which starts a second positioning
        // coroutine alongside the first.
        Screen.SetResolution((int)((monitorHeight / 2) * 1.777778f), monitorHeight / 2, false, 60);
        StartCoroutine(SetWindowPosition(positionXWindow, positionYWindow));

        // These three timers fire every 0.1 s from 0.1 s on, independent of the panel scenario
        // started next.
        InvokeRepeating("checkViveWireless", 0.1f, 0.1f);
        InvokeRepeating("checkSteamVR", 0.1f, 0.1f);

        InvokeRepeating("updateUI", 0.1f, 0.1f);

        StartCoroutine(checkScenario());
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed every frame, so the text shows the XR state right after EnableVR or DisableVR.
        debugText.text = "XRSettings.enabled : " + XRSettings.enabled.ToString() + " - XRSettings.loadedDeviceName : " + XRSettings.loadedDeviceName;
    }

    /// <summary>
    /// Panel 3 shows until the status component reports the headset detected, panel 5 until the
    /// right controller is detected, and then panel 4 stays; WaitUntil rechecks each frame, so the
    /// 2 s poll behind the flags sets the pace.
    /// </summary>
    IEnumerator checkScenario()
    {
        switchPanel(3);
        //is vive hmd active ?
        yield return new WaitUntil(() => S_ZENRILIO_GET_VIVE_STATUS.isHeadsetDetected);

        switchPanel(5);
        //is right controller detected ?
        yield return new WaitUntil(() => S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected);

        switchPanel(4);
    }

    /// <summary>
    /// Hides every panel, then shows panels[id]; an id outside the array throws after all panels
    /// are already hidden.
    /// </summary>
    public void switchPanel(int id)
    {
        foreach (GameObject go in panels)
        { 
            go.SetActive(false);
        }
        panels[id].SetActive(true);
    }

    void updateUI()
    {
        scenarioStatusUI.text = scenarioStatus;
    }

    void checkViveWireless()
    {
        // Matches processes by name without an extension; any match, even several, reads as
        // running.
        if (Process.GetProcessesByName("HtcConnectionUtility").Length > 0)
        {
            viveWirelessStatus = "running";
        }
        else
        {
            viveWirelessStatus = "not running";
        }
    }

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

    /// <summary>
    /// Sets the restart status, waits one second, then starts a hidden shell that pings the local
    /// host ten times as a delay before launching the installed program. It then quits this one, so
    /// the new copy starts after this one is gone.
    /// </summary>
    IEnumerator restartCoroutine()
    {
        restartStatus = "preparing for restart in 5 seconds";
        yield return new WaitForSeconds(1);
        restartStatus = "restarting";
        Process.Start(new ProcessStartInfo() { Arguments = "/C ping 127.0.0.1 -n 10 && \"" + "C:\\Program Files\\Instant VR\\Instant VR.exe" + "\"", WindowStyle = ProcessWindowStyle.Hidden, CreateNoWindow = true, FileName = "cmd.exe" });
        Application.Quit();
    }

    public void startSteamVR()
    {
        ProcessStartInfo startInfo = new ProcessStartInfo();

        startInfo.FileName = "C:/Program Files (x86)/SteamVR/bin/win32/vrstartup.exe";

        UnityEngine.Debug.Log("Starting exe at path : " + startInfo.FileName);

        System.Diagnostics.Process process = new System.Diagnostics.Process();
        process.StartInfo = startInfo;
        // A missing file or a failed launch is caught and logged, so the button does nothing else.
        try
        {
            process.Start();
            UnityEngine.Debug.Log("Process started");
        }   
        catch (System.Exception e)
        {
            // Failed executing the program. Use debug logging to provide feedback        
            UnityEngine.Debug.LogError("Failed to start process: " + e.Message);
        }
    }

    public void startViveWireless()
    {
        ProcessStartInfo startInfo = new ProcessStartInfo();

        startInfo.FileName = "C:/Program Files/VIVE Wireless/ConnectionUtility/HtcConnectionUtility.exe";

        UnityEngine.Debug.Log("Starting exe at path : " + startInfo.FileName);

        System.Diagnostics.Process process = new System.Diagnostics.Process();
        process.StartInfo = startInfo;
        try
        {
            process.Start();
            UnityEngine.Debug.Log("Process started");
        }
        catch (System.Exception e)
        {
            // Failed executing the program. Use debug logging to provide feedback        
            UnityEngine.Debug.LogError("Failed to start process: " + e.Message);
        }
    }

    public void startViveConsole()
    {
        ProcessStartInfo startInfo = new ProcessStartInfo();

        startInfo.FileName = "C:\\Program Files (x86)\\VIVE\\App\\ViveEyeSettings\\ViveSettings.exe";
        startInfo.Arguments = "/launch_console";

        UnityEngine.Debug.Log("Starting exe at path : " + startInfo.FileName);

        System.Diagnostics.Process process = new System.Diagnostics.Process();
        process.StartInfo = startInfo;
        try
        {
            process.Start();
            UnityEngine.Debug.Log("Process started");
        }
        catch (System.Exception e)
        {
            // Failed executing the program. Use debug logging to provide feedback        
            UnityEngine.Debug.LogError("Failed to start process: " + e.Message);
        }
    }

    public void startSteamVRzoneConfig()
    {
        // Unlike the other launchers, this start is not wrapped in try, so a failure throws out of
        // the button handler.
        System.Diagnostics.Process.Start("C:/Program Files (x86)/SteamVR/tools/steamvr_room_setup/win64/steamvr_room_setup.exe");
    }

    public void killSteamVR()
    {
        Process[] processes = Process.GetProcessesByName("vrmonitor");
        // Kills every process with that name; when none is running, the loop does nothing and only
        // the log line runs.
        foreach (Process proc in processes)
        {
            proc.Kill();
        }
        UnityEngine.Debug.Log("Killing process " + processes);
    }

    public void killViveWireless()
    {
        Process[] processes = Process.GetProcessesByName("HtcConnectionUtility");
        foreach (Process proc in processes)
        {
            proc.Kill();
        }
        UnityEngine.Debug.Log("Killing process " + processes);
    }
    public void killViveConsole()
    {
        Process[] processes = Process.GetProcessesByName("ViveSettings");
        foreach (Process proc in processes)
        {
            proc.Kill();
        }
        UnityEngine.Debug.Log("Killing process " + processes);
    }

    public void applicationQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Resets to panel 0 before the scene switch, then requests 1920 by 1080 full screen.
    /// </summary>
    public void loadInstantVR()
    {
        switchPanel(0);
        SceneManager.LoadScene("Instant-VR", LoadSceneMode.Single);
        Screen.SetResolution(1920, 1080, true, 60);
    }

    public void loadInstantVRHeadsetInitialisation()
    {
        SceneManager.LoadScene("Instant-VR_HeadsetInitialisation", LoadSceneMode.Single);
    }

    public void loadCheckHeadsetScene()
    {
        SceneManager.LoadScene("Instant-VR_HeadsetCheck", LoadSceneMode.Single);
    }

    public void loadHeadsetInitialisationScene()
    {
        SceneManager.LoadScene("Instant-VR_HeadsetInitialisation", LoadSceneMode.Single);
    }

    //Start OpenVR after loading the SteamVR instance
    public void EnableVR()
    {
        StartCoroutine(StartVR("OpenVR")); // "OpenVR"
    }

    public void EnableVR2()
    {
        StartCoroutine(StartVR("SteamVR")); // "SteamVR"
    }

    public void DisableVR()
    {
        XRSettings.enabled = false;
    }

    /// <summary>
    /// A device loaded by name only becomes active on the next frame, so the coroutine yields one
    /// frame before enabling XR.
    /// </summary>
    IEnumerator StartVR(string vrSDK)
    {
        XRSettings.LoadDeviceByName(vrSDK);
        yield return null;
        XRSettings.enabled = true;
    }

}
