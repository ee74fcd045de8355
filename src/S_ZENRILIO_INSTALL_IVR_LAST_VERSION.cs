using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.IO;
using System.Diagnostics;

public class S_ZENRILIO_INSTALL_IVR_LAST_VERSION : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public void startInstantVRUpdate()
    {
        StartCoroutine(downloadBatFile());
    }

    public IEnumerator downloadBatFile()
    {
        WWW www = new WWW("http://downloads.example/ivr5/ivr5_download_and_install.bat");

        //Check for progress value
        while (!www.isDone)
        {
            UnityEngine.Debug.Log("Downloading bat file  : " + www.progress);
            yield return null;
        }

        if (www != null)
        {
            // A failed download (server unreachable, or an error status) writes and starts nothing.
            if (www.bytes != null && string.IsNullOrEmpty(www.error))
            {
                // Overwrites any earlier copy of the script in streaming assets.
                File.WriteAllBytes(Application.streamingAssetsPath + "/ivr5_download_and_install.bat", www.bytes);

                // The script is started without waiting for it. The app quits right after
                // launching it.
                Process.Start(Application.streamingAssetsPath + "/ivr5_download_and_install.bat");

                Application.Quit();
            }
            else
            {
                UnityEngine.Debug.Log("Downloading bat file failed : " + www.error);
            }
        }
    }

}
