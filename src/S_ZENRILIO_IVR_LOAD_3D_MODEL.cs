/*
 * Menu handlers that start a model import. Most open a file dialog filtered to one extension.
 * After confirmation they hide the menu, instantiate the ImportedModel prefab from Resources, and
 * set its importer's file path, a type tag and, for the unit variants, an import scale. The first
 * import through that prefab is marked as the main project. The .glb handlers instead instantiate
 * the S_ZENRILIO_IMPORT_2020_IS_GLTF prefab and give it either a local path or a fixed remote
 * address.
 */
using PygmyMonkey.FileBrowser;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine;
using UnityGLTF;

public class S_ZENRILIO_IVR_LOAD_3D_MODEL : MonoBehaviour
{
    /// <summary>
    /// Becomes true at the first import through the ImportedModel prefab and is never cleared in
    /// this class, so only that import gets isMainProject. The .glb handlers neither read nor set
    /// it.
    /// </summary>
    public bool mainProjectIsLoaded;

    public GameObject menuUI;
    public GameObject S_ZENRILIO_PROJECT_STATS_DETAILS;
    
    
    void Start()
    {
        // Looked up by exact object name; the field is null if no such object exists.
        S_ZENRILIO_PROJECT_STATS_DETAILS = GameObject.Find("Project stats details");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void loadFrom2020DesignDAE()
    {
        // The callback runs when the dialog closes. On cancel it returns before the menu is
        // hidden, so nothing changes.
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET 2020 DESIGN (FICHIER .DAE)", S_ZENRILIO_IVR_CFG.importDefaultPath, new[] { "dae" }, null, delegate (bool canceled, string filename)
        {
            if (canceled)
                return;

            menuUI.SetActive(false);

            // Needs a GameObject prefab named ImportedModel in a Resources folder. Otherwise the
            // cast yields null and Instantiate throws.
            var importedModel = Instantiate(Resources.Load("ImportedModel") as GameObject);
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMFilePath = filename;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importType = "2020DesignDAE";
            // Only the first import becomes the main project. A later .dae or .obj file loads
            // alongside it with isMainProject left at the prefab's value.
            if (mainProjectIsLoaded == false)
            {
                importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().isMainProject = true;
                mainProjectIsLoaded = true;
            }
        });
    }

    public void loadFrom2020FusionOBJ()
    {
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET 2020 FUSION (FICHIER .OBJ)", S_ZENRILIO_IVR_CFG.importDefaultPath, new[] { "obj" }, null, delegate (bool canceled, string filename)
        {
            if (canceled)
                return;

            menuUI.SetActive(false);

            var importedModel = Instantiate(Resources.Load("ImportedModel") as GameObject);
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMFilePath = filename;
            // Same flow as the .dae handler, differing only in the extension filter and the type
            // tag.
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importType = "2020FusionOBJ";
            if (mainProjectIsLoaded == false)
            {
                importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().isMainProject = true;
                mainProjectIsLoaded = true;
            }
        });
    }

    public void loadFromWinnerDesignDAE()
    {
        // Accepts .wrl files and tags them WinnerDesignDAE. The importer receives this tag
        // together with the chosen path.
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET 2020 FUSION (FICHIER .OBJ)", S_ZENRILIO_IVR_CFG.importDefaultPath, new[] { "wrl" }, null, delegate (bool canceled, string filename)
        {
            if (canceled)
                return;

            menuUI.SetActive(false);

            var importedModel = Instantiate(Resources.Load("ImportedModel") as GameObject);
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMFilePath = filename;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importType = "WinnerDesignDAE";
            if (mainProjectIsLoaded == false)
            {
                importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().isMainProject = true;
                mainProjectIsLoaded = true;
            }
        });
    }
    
    public void loadFrom2020ISGLTF()
    {
        // The menu is hidden before the dialog opens, so the cancel branch has to show it again.
        menuUI.SetActive(false);
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET", S_ZENRILIO_IVR_CFG.importDefaultPath, new[] { "glb" }, null, delegate (bool canceled, string filename)
        {
            if (canceled)
            {
                menuUI.SetActive(true);
                return;
            }

            menuUI.SetActive(false);

            // Needs a prefab of this name under Resources. The importer it creates is not tracked
            // by mainProjectIsLoaded.
            var loaded3dModelImporter = Instantiate(Resources.Load("S_ZENRILIO_IMPORT_2020_IS_GLTF") as GameObject);
            // This handler sets fileUrl to "local" and gives a filePath. The cloud handler below
            // sets a remote fileUrl and no filePath.
            loaded3dModelImporter.GetComponent<S_ZENRILIO_IMPORT_2020_IS_GLTF>().fileUrl = "local";
            loaded3dModelImporter.GetComponent<S_ZENRILIO_IMPORT_2020_IS_GLTF>().filePath = filename;
        });
    }
    
    
    /// <summary>
    /// Opens no dialog: the importer is created at once with a fixed remote .glb address.
    /// </summary>
    public void loadFrom2020ISGLTFCloud()
    {
        menuUI.SetActive(false);
        menuUI.SetActive(false);


        var loaded3dModelImporter = Instantiate(Resources.Load("S_ZENRILIO_IMPORT_2020_IS_GLTF") as GameObject);
        loaded3dModelImporter.GetComponent<S_ZENRILIO_IMPORT_2020_IS_GLTF>().fileUrl = "https://vr-licensing.example/cloud/projects/KW9FSMCUBH/Scene%2013_09_2023%2017_26_05.glb";
    }

    public void loadFromPritezaPremium()
    {
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET PRITEZA PREMIUM", S_ZENRILIO_IVR_CFG.importDefaultPath, new[] { "obj" }, null, delegate (bool canceled, string filename)
        {
            if (canceled)
                return;

            menuUI.SetActive(false);

            var importedModel = Instantiate(Resources.Load("ImportedModel") as GameObject);
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMFilePath = filename;
            // Same flow with the .obj filter and its own type tag. No scale is set here, so the
            // prefab's own importScale applies.
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importType = "PritezaPremium";
            if (mainProjectIsLoaded == false)
            {
                importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().isMainProject = true;
                mainProjectIsLoaded = true;
            }
        });
    }

    public void loadFromSketchUp()
    {
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET SKETCHUP", S_ZENRILIO_IVR_CFG.importDefaultPath, new[] { "obj" }, null, delegate (bool canceled, string filename)
        {
            if (canceled)
                return;

            menuUI.SetActive(false);

            var importedModel = Instantiate(Resources.Load("ImportedModel") as GameObject);
            // Every variant tagged "SketchUp" shares this flow and differs only in importScale.
            // This one uses 0.001, the same as loadFromSketchUpMM.
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.001f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMFilePath = filename;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.001f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importType = "SketchUp";
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.001f;
            if (mainProjectIsLoaded == false)
            {
                importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().isMainProject = true;
                mainProjectIsLoaded = true;
            }
        });
    }

    public void loadFromSketchUpM()
    {
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET SKETCHUP", S_ZENRILIO_IVR_CFG.importDefaultPath, new[] { "obj" }, null, delegate (bool canceled, string filename)
        {
            if (canceled)
                return;

            menuUI.SetActive(false);

            var importedModel = Instantiate(Resources.Load("ImportedModel") as GameObject);
            // A scale of 1 leaves the file's coordinates unchanged.
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 1f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMFilePath = filename;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 1f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importType = "SketchUp";
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 1f;
            if (mainProjectIsLoaded == false)
            {
                importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().isMainProject = true;
                mainProjectIsLoaded = true;
            }
        });
    }

    public void loadFromSketchUpCM()
    {
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET SKETCHUP", S_ZENRILIO_IVR_CFG.importDefaultPath, new[] { "obj" }, null, delegate (bool canceled, string filename)
        {
            if (canceled)
                return;

            menuUI.SetActive(false);

            var importedModel = Instantiate(Resources.Load("ImportedModel") as GameObject);
            // 0.01 is the number of metres in a centimetre, so 250 file units times 0.01 gives
            // 2.5.
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.01f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMFilePath = filename;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.01f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importType = "SketchUp";
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.01f;
            if (mainProjectIsLoaded == false)
            {
                importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().isMainProject = true;
                mainProjectIsLoaded = true;
            }
        });
    }

    public void loadFromSketchUpMM()
    {
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET SKETCHUP", S_ZENRILIO_IVR_CFG.importDefaultPath, new[] { "obj" }, null, delegate (bool canceled, string filename)
        {
            if (canceled)
                return;

            menuUI.SetActive(false);

            var importedModel = Instantiate(Resources.Load("ImportedModel") as GameObject);
            // 0.001 is the number of metres in a millimetre, so 2500 file units times 0.001 gives
            // 2.5.
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.001f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMFilePath = filename;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.001f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importType = "SketchUp";
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.001f;
            if (mainProjectIsLoaded == false)
            {
                importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().isMainProject = true;
                mainProjectIsLoaded = true;
            }
        });
    }

    public void loadFromSketchUpFeet()
    {
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET SKETCHUP", S_ZENRILIO_IVR_CFG.importDefaultPath, new[] { "obj" }, null, delegate (bool canceled, string filename)
        {
            if (canceled)
                return;

            menuUI.SetActive(false);

            var importedModel = Instantiate(Resources.Load("ImportedModel") as GameObject);
            // 0.3048 is the number of metres in a foot, so 10 file units times 0.3048 gives 3.048.
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.3048f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMFilePath = filename;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.3048f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importType = "SketchUp";
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.3048f;
            if (mainProjectIsLoaded == false)
            {
                importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().isMainProject = true;
                mainProjectIsLoaded = true;
            }
        });
    }

    public void loadFromSketchUpInches()
    {
        FileBrowser.OpenFilePanel("OUVRIR UN PROJET SKETCHUP", S_ZENRILIO_IVR_CFG.importDefaultPath, new[] { "obj" }, null, delegate (bool canceled, string filename)
        {
            if (canceled)
                return;

            menuUI.SetActive(false);

            var importedModel = Instantiate(Resources.Load("ImportedModel") as GameObject);
            // 0.0254 is the number of metres in an inch, so 100 file units times 0.0254 gives
            // 2.54.
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.0254f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().imported3DMFilePath = filename;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.0254f;
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importType = "SketchUp";
            importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importScale = 0.0254f;
            if (mainProjectIsLoaded == false)
            {
                importedModel.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().isMainProject = true;
                mainProjectIsLoaded = true;
            }
        });
    }
}
