/*
 * Every five seconds, beginning a tenth of a second after Start, runs deviceList.exe from the
 * folder above the game's data folder and waits for it to exit. It then scans deviceList.txt in
 * that folder for a line equal to a fixed device name. The outcome goes to deviceFound and, along
 * with the helper path, to debugText and the log.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI; // Import the UI namespace
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class VRDeviceManager : MonoBehaviour
{
    public Text debugText;
    public bool deviceFound;
    public string deviceNameToLookFor;

    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("checkDevices", 0.1f, 5f);
    }

    void checkDevices()
    {
        string deviceName = "USB PnP Audio Device";
        string deviceslistExe = Directory.GetParent(Application.dataPath) + "/deviceList.exe";
        string deviceslistFile = Directory.GetParent(Application.dataPath) + "/deviceList.txt";

        UnityEngine.Debug.Log(deviceslistExe);
        debugText.text += deviceslistExe; // Set the text property of the Text component

        // Start the process
        Process process = new Process();
        process.StartInfo.FileName = deviceslistExe;
        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.UseShellExecute = true;
        process.StartInfo.RedirectStandardOutput = false;
        process.StartInfo.RedirectStandardError = false;
        try
        {
            process.Start();
            // Blocks the frame until the helper exits; if starting fails, the error is only logged
            // and any list file already present is still read.
            process.WaitForExit();
        }
        catch (System.Exception e)
        {
            Debug.LogError("Failed to start process: " + e.Message);
        }

        // Check if the device list file exists
        if (File.Exists(deviceslistFile))
        {
            // Read listed devices

            deviceFound = false;
            string[] listedDevices = File.ReadAllLines(deviceslistFile);

            foreach (string device in listedDevices)
            {
                // Exact, untrimmed comparison; each matching line appends another message.
                if (device == deviceName)
                {
                    string s = "Found device named : " + deviceName;
                    Debug.Log(s);
                    debugText.text += s;
                    deviceFound = true;
                }
            }

            // deviceFound was reset before the scan, so a missing device clears an earlier true
            // result.
            if (deviceFound == false)
            {
                string s = "Not found : " + deviceName;
                Debug.Log(s);
                debugText.text += s;

            }
        }
        else
        {
            Debug.LogError("Device list file not found.");
        }
    }
}
