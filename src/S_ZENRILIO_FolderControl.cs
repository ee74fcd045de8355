/*
 * Folder and project-name controls for the UI: it opens the projects and photos folders under the
 * application's data path, and copies the current project name from S_ZENRILIO_IVR_STATICS into a
 * label every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.SceneManagement;
using System.IO.Compression;
using System.Diagnostics;
using VRTK;
using VRTK.UnityEventHelper;
using Debug = UnityEngine.Debug;

public class S_ZENRILIO_FolderControl : MonoBehaviour
{

    public Text currentProject;
    void Start()
    {

    }

    void Update()
    {
        CurrentProjectName();
    }

    public void ProjectFolder()
    {
        // A folder path given to Process.Start is opened by the operating system shell, not run as
        // a program.
        Process.Start(Application.dataPath + "/InstantVR_Projets/");
    }

    public void CurrentProjectName()
    {
        // Refreshed every frame from Update, so the label follows changes to the static name
        // without any event.
        currentProject.text = S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME;
    }

    public void PhotoFolder()
    {
        Process.Start(Application.dataPath + "/InstantVR_Photos/");
    }


}
