using UnityEngine;
using System.IO;
using System.Diagnostics;

/// <summary>
/// On start, this writes a MAXScript file that imports a .wrl and exports a .dae, then launches 3ds
/// Max to run it.
/// </summary>
public class S_ZENRILIO_CONVERT_WITH_3DS : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // MAKING THE .MS PARAMETER FILE
        StreamWriter importExportParams = new StreamWriter("C:/Users/user/Desktop/convert/importparams.ms", false);

        //create variables of my path, my file name and my extensions
        importExportParams.WriteLine("myPath = \"C:/Users/user/Desktop/convert/\"");
        // The script joins folder, name and extension, so "demo" + ".wrl" gives demo.wrl.
        // MAXScript names are case-insensitive, so mypath below refers to myPath.
        importExportParams.WriteLine("myFileName = \"demo\"");
        importExportParams.WriteLine("myFileExtensionImport = \".wrl\"");
        importExportParams.WriteLine("myFileExtensionExport = \".dae\"");

        // total names
        importExportParams.WriteLine("totalNameForImport = mypath + myFileName + myFileExtensionImport");
        importExportParams.WriteLine("totalNameForExport = mypath + myFileName + myFileExtensionExport");

        // Lines to import and export
        importExportParams.WriteLine("ImportFile totalNameForImport #noPrompt");
        // #noPrompt suppresses dialogs so the unattended run is not blocked. quitMAX then ends the
        // process.
        importExportParams.WriteLine("ExportFile totalNameForExport #noPrompt");

        // last row : quit 3dsMax
        importExportParams.WriteLine("quitMAX #noPrompt");

        // Closing flushes the file before 3ds Max is started to read it.
        importExportParams.Close();


        // DISPLAY 3DS MAX 
        // Adding params line in cmd line
        string cmdLineParams = "-q -silent -mip -u MAXScript \"C:/Users/user/Desktop/convert/importparams.ms\"";

        // Create new process 
        Process process = new Process

        {

            //Configure process to use another exe 
            StartInfo = 
            {

                //Set which program to run     
                FileName = "C:/Program Files/Autodesk/3ds Max 2017/3dsmax.exe",

                //Start 3ds Max with config file to execute commands
                Arguments = cmdLineParams
            }
        };

        // run software
        process.Start();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    
}
