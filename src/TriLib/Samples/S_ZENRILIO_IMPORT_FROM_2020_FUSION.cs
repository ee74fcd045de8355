/*
 * Loads a 3D file picked in a file dialog through TriLib and prepares it in the scene. The main
 * loader clears the previous import, loads with extension-specific options, copies the model for a
 * reverse-sided pass, swaps in same-named Resources materials, tags collider objects with a
 * navmesh component and finds Ceiling and Floor objects. One second later a coroutine rescales
 * .dae imports, hides heavy meshes in the copy, counts triangles, computes bounds, places the
 * player and records the import. Update then reports elapsed time while a project is imported. A
 * second loader brings a separate model into its own container and adjusts its cameras and
 * materials.
 */
using TriLib;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using System.Collections;
using TriLib.Samples;

namespace TriLib.Samples
{
    public class S_ZENRILIO_IMPORT_FROM_2020_FUSION : MonoBehaviour
    {
        public GameObject projectNotLoadedBackground;

        /// <summary>
        /// Set in Awake. With more than one instance in a scene, the last one to wake is the one
        /// other code reaches through this property.
        /// </summary>
        public static S_ZENRILIO_IMPORT_FROM_2020_FUSION Instance
        {
            get;
            private set;
        }

        public S_ZENRILIO_DB_MANAGER S_ZENRILIO_DB_MANAGER;
        public S_ZENRILIO_REPLACE_OBJECT_FROM_ASSETBUNDLE S_ZENRILIO_REPLACE_OBJECT_FROM_ASSETBUNDLE;
        public GameObject S_ZENRILIO_AB_MANAGER;

        /// <summary>
        /// Start overwrites this with 10, so the inspector value has no effect at run time. Update
        /// compares timeSinceLastTimeUpdate against it.
        /// </summary>
        public float timeUpdateRate = 3f;
        public float timeSinceLastTimeUpdate = 0f;
        public float timeSinceImport = 0f;
        /// <summary>
        /// Set true only at the end of PostLoadFunctions. From then on, Update accumulates time and
        /// sends periodic reports.
        /// </summary>
        public bool projectIsImported = false;

        public GameObject importedModelContainer;
        public GameObject importedArchicadModelContainer;
        public GameObject importedModel;
        public GameObject importedModel2;
        /// <summary>
        /// Copy of importedModel made in PostLoadSetup. Its mesh objects get ReverseNormalsScript,
        /// and OptimiseDoubleSize hides those of its meshes that are above the slider threshold.
        /// </summary>
        public GameObject importedModelInvertedSided;
        public GameObject importedArchicadModel;

        public UnityEngine.UI.Slider backfaceThresholdSlider;
        public UnityEngine.UI.Text backfaceThresholdText;

        /// <summary>
        /// The Ceiling and Floor objects and their counterparts in the copy are found by name after
        /// each main load. toggleCeiling and toggleFloor flip each pair.
        /// </summary>
        public GameObject ceiling;
        public GameObject invertedCeiling;
        public UnityEngine.UI.Toggle ceilingToggle;
        public GameObject floor;
        public GameObject invertedFloor;
        public UnityEngine.UI.Toggle floorToggle;
        /// <summary>
        /// Stamp created in PostLoadFunctions and passed back with every time report, so each
        /// report is tied to the import it belongs to.
        /// </summary>
        public string importedModelDateTime;

        public UnityEngine.UI.Text polyCountText;
        public UnityEngine.UI.Text infoText;
        public GameObject player;
        public GameObject assetBundleContainerObject;

        [SerializeField] private Button _loadLocalAssetButton;
        public Button _loadArchicadLocalAssetButton;

        /// <summary>
        /// These are static, so the path, name and extension of the last file loaded by either
        /// loader are shared by every instance.
        /// </summary>
        public static string loadedFilePath;
        public static string loadedFileName;
        public string loadedFileNameWithoutExtension;
        public string loadedFileExtension;
        public static string loadedFileExtensionStatic;

        public GameObject virtualFloor;
        public Vector3 sourceObjectboundsCenter;
        public Vector3 sourceObjectboundsSize;
        /// <summary>
        /// Computed by updateImportedModelBounds; its center and size are copied into the two
        /// vectors above and drawn by OnDrawGizmos.
        /// </summary>
        public Bounds boundssourceObject;

        public void DestroyItems()
        {
            // Unity's Destroy takes effect at the end of the frame, so the children are still in
            // the hierarchy for the rest of the current frame.
            foreach (Transform t in importedModelContainer.transform) Destroy(t.gameObject);
        }

        protected void Awake()
        {
            // Both load buttons are wired here rather than in the inspector, so each Awake adds
            // one more listener per button.
            _loadLocalAssetButton.onClick.AddListener(LoadLocalAssetButtonClick);
            _loadArchicadLocalAssetButton.onClick.AddListener(LoadArchicadLocalAssetButtonClick);
            HideControls();
            Instance = this;

        }

        private void Start()
        {
            projectNotLoadedBackground.SetActive(true);
            // Forces a ten-second reporting interval regardless of the serialized value.
            timeUpdateRate = 10f;
            // GameObject.Find matches by name among active objects and yields null if no such
            // object exists.
            this.S_ZENRILIO_AB_MANAGER = GameObject.Find("S_ZENRILIO_AB_MANAGER");
            // Starts the backface threshold at 20000 triangles per mesh and applies it at once
            // through updatebackfaceThreshold.
            backfaceThresholdSlider.value = 20000f;
            updatebackfaceThreshold();
        }

        public GameObject startPositionObject;

        public void Update()
        {

            if (this.projectIsImported == true)
            {
                // Both counters grow by the frame time. At about 0.016 s per frame,
                // timeSinceLastTimeUpdate reaches 10 after roughly 625 frames, and the report
                // carries timeSinceImport rounded to whole seconds, such as "10".
                this.timeSinceImport = this.timeSinceImport + UnityEngine.Time.deltaTime;
                this.timeSinceLastTimeUpdate = this.timeSinceLastTimeUpdate + UnityEngine.Time.deltaTime;

                if (this.timeSinceLastTimeUpdate >= this.timeUpdateRate && this.projectIsImported == true)
                {
                    this.S_ZENRILIO_DB_MANAGER.DBupdateProjectTime(this.importedModelDateTime, this.loadedFileNameWithoutExtension, (this.timeSinceImport).ToString("F0"));
                    // Reset to zero rather than reduced by the rate, so any overshoot past the
                    // interval is dropped and each interval starts at the reporting frame.
                    this.timeSinceLastTimeUpdate = 0f;

                }

            }

            // Runs every frame, so the status text is reset whenever no main model is loaded,
            // including after a failed load and while only the second loader's model is present.
            if (importedModel == null)
            {
                infoText.text = "Aucun fichier n'est chargé";
                polyCountText.text = "";
            }

        }

        public void updatebackfaceThreshold()
        {
            // Shows the raw slider value, then reapplies the threshold to the reverse-sided copy.
            backfaceThresholdText.text = "BFT : " + backfaceThresholdSlider.value;
            OptimiseDoubleSize();
            Debug.Log("backfaceThreshold value setting is now : " + backfaceThresholdSlider.value);
        }

        private void HideControls()
        {
            // Only makes the main load button interactable; it changes no other control.
            _loadLocalAssetButton.interactable = true;
        }

        private void LoadLocalAssetButtonClick()
        {

            var fileOpenDialog = FileOpenDialog.Instance;
            fileOpenDialog.Title = "SELECTIONNEZ UN FICHIER";
            fileOpenDialog.Filter = AssetLoaderBase.GetSupportedFileExtensions();
            // Everything below runs in the dialog's callback, only once a file has been chosen.
            fileOpenDialog.ShowFileOpenDialog((string filename) =>
            {
                // Clears the previous model first, so a failed load leaves importedModel null and
                // PostLoadSetup is skipped.
                PreLoadSetup();
                // The extension must be set before GetAssetLoaderOptions, which picks its settings
                // from it.
                loadedFileExtension = Path.GetExtension(filename);
                loadedFileExtensionStatic = loadedFileExtension;
                var assetLoaderOptions = GetAssetLoaderOptions();

                using (var assetLoader = new AssetLoader())
                {
                    try
                    {
                        // If LoadFromFile throws, the assignments below are skipped, and the
                        // previous path and name values stay as they were.
                        importedModel = assetLoader.LoadFromFile(filename, assetLoaderOptions);
                        loadedFilePath = filename;
                        loadedFileName = Path.GetFileName(loadedFilePath);
                        // Strips the extension by text replacement, for example "plan.obj" with
                        // ".obj" gives "plan".
                        loadedFileNameWithoutExtension = loadedFileName.Replace(loadedFileExtension, "");
                    }
                    catch (Exception exception) { ErrorDialog.Instance.ShowDialog(exception.ToString()); }
                }

                if (importedModel != null) PostLoadSetup();


                // A second load of the same file, using GetAssetLoaderOptions2, runs whether or
                // not the first load succeeded.
                var assetLoaderOptions2 = GetAssetLoaderOptions2();
                using (var assetLoader = new AssetLoader())
                {
                    try
                    {
                        importedModel2 = assetLoader.LoadFromFile(filename, assetLoaderOptions2);
                    }
                    catch (Exception exception) { ErrorDialog.Instance.ShowDialog(exception.ToString()); }
                }

            });

        }

        private void LoadArchicadLocalAssetButtonClick()
        {
            Debug.Log("LoadArchicadLocalAssetButtonClick");
            var fileOpenDialog = FileOpenDialog.Instance;
            fileOpenDialog.Title = "SELECTIONNEZ UN FICHIER";
            fileOpenDialog.Filter = AssetLoaderBase.GetSupportedFileExtensions();
            fileOpenDialog.ShowFileOpenDialog((string filename) =>
            {

                // Only one model is kept in this slot; the previous one is destroyed before the
                // new load.
                if (importedArchicadModel != null)
                {
                    Destroy(importedArchicadModel);
                    importedArchicadModel = null;
                }

                loadedFileExtension = Path.GetExtension(filename);
                loadedFileExtensionStatic = loadedFileExtension;
                // Cameras and lights are loaded and no asset unloader is added; the
                // post-processing is limited to left-handed conversion, mesh optimisation and a
                // winding-order flip.
                var assetLoaderOptions = AssetLoaderOptions.CreateInstance();

                assetLoaderOptions.DontLoadCameras = false;
                assetLoaderOptions.DontLoadMaterials = false;
                assetLoaderOptions.DontLoadLights = false;
                assetLoaderOptions.AddAssetUnloader = false;
                assetLoaderOptions.UseStandardSpecularMaterial = false;
                assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.MakeLeftHanded | AssimpPostProcessSteps.OptimizeMeshes | AssimpPostProcessSteps.FlipWindingOrder;

                using (var assetLoader = new AssetLoader())
                {
                    try
                    {
                        // On an exception the dialog shows the error, and importedArchicadModel
                        // stays null, so the setup block below is skipped.
                        importedArchicadModel = assetLoader.LoadFromFile(filename, assetLoaderOptions);
                        loadedFilePath = filename;
                        loadedFileName = Path.GetFileName(loadedFilePath);
                        loadedFileNameWithoutExtension = loadedFileName.Replace(loadedFileExtension, "");
                    }
                    catch (Exception exception) { ErrorDialog.Instance.ShowDialog(exception.ToString()); }

                }

                if (importedArchicadModel != null)
                {
                    // Parenting first matters, because the camera and material passes below select
                    // objects by their root name.
                    importedArchicadModel.transform.SetParent(importedArchicadModelContainer.transform);

                    // Rotates −90° about X at unit scale, unlike the main loader, which uses +90°
                    // and 0.001.
                    importedArchicadModel.transform.rotation = Quaternion.Euler(-90f, 0, 0);
                    importedArchicadModel.transform.localScale = new Vector3(1f, 1f, 1f);

                    // floor is only set by a main load, so the floor, ceiling and virtual floor
                    // are switched off only if one has happened.
                    if (floor != null)
                    {
                        floorToggle.isOn = false;
                        ceilingToggle.isOn = false;
                        virtualFloor.SetActive(false);
                    }


                    // Walks six levels below the container and adds the navmesh component to each
                    // object with a MeshCollider; objects deeper than that are not reached.
                    foreach (Transform t in importedArchicadModelContainer.transform) //LvL1
                    {
                        if (t.GetComponent<MeshCollider>() != null)
                        {
                            t.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                        }

                        foreach (Transform t2 in t) //LvL2
                        {
                            if (t2.GetComponent<MeshCollider>() != null)
                            {
                                t2.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                            }

                            foreach (Transform t3 in t2)
                            {
                                if (t3.GetComponent<MeshCollider>() != null)
                                {
                                    t3.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                                }

                                foreach (Transform t4 in t3)
                                {
                                    if (t4.GetComponent<MeshCollider>() != null)
                                    {
                                        t4.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                                    }

                                    foreach (Transform t5 in t4)
                                    {
                                        if (t5.GetComponent<MeshCollider>() != null)
                                        {
                                            t5.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                                        }

                                        foreach (Transform t6 in t5)
                                        {
                                            if (t6.GetComponent<MeshCollider>() != null)
                                            {
                                                t6.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // FindObjectsOfType returns only active objects, and this pass turns off any
                    // camera whose root is the named container, such as cameras loaded with the
                    // model.
                    foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)) as GameObject[])
                    {
                        if (obj.GetComponent<Camera>() != null)
                        {
                            if (obj.transform.root.name == "ImportedArchicadModelContainer")
                            {
                                obj.GetComponent<Camera>().enabled = false;
                            }
                        }
                    }



                    // Each material access through Renderer.material gives the renderer its own
                    // material copy, so the changes below do not touch shared material assets.
                    foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)) as GameObject[])
                    {
                        if (obj.GetComponent<Renderer>() != null)
                        {
                            if (obj.transform.root.name == "ImportedArchicadModelContainer")
                            {
                                if (obj.GetComponent<Renderer>().material.mainTexture != null)
                                {
                                    // On Standard-shader materials, _Mode 0 is opaque; textured
                                    // opaque materials lose their normal map and are set to a
                                    // white tint with no gloss or metalness.
                                    if (obj.GetComponent<Renderer>().material.GetFloat("_Mode") == 0)
                                    {
                                        obj.GetComponent<Renderer>().material.SetTexture("_BumpMap", null);
                                        obj.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
                                        obj.GetComponent<Renderer>().material.SetFloat("_Glossiness", 0f);
                                        obj.GetComponent<Renderer>().material.SetFloat("_Metallic", 0f);
                                    }
                                }

                                Debug.Log(obj.GetComponent<Renderer>().material.name);
                                // Materials with _Mode 1 are replaced by a new material on the
                                // legacy transparent diffuse shader, with their properties copied
                                // over.
                                if (obj.GetComponent<Renderer>().material.GetFloat("_Mode") == 1f)
                                {
                                    Debug.Log("Transparent materials : " + obj.GetComponent<Renderer>().material.name);
                                    Material newMat = new Material(Shader.Find("Legacy Shaders/Transparent/Diffuse"));
                                    newMat.CopyPropertiesFromMaterial(obj.GetComponent<Renderer>().material);
                                    newMat.name = "coucou";
                                    obj.GetComponent<Renderer>().material = newMat;




                                }

                            }
                        }

                    }
                }
            });
        }

        /// <summary>
        /// Only ".dae" and ".obj" get custom settings, and the comparison is case-sensitive, so
        /// ".DAE" or ".fbx" fall through to TriLib's defaults.
        /// </summary>
        private AssetLoaderOptions GetAssetLoaderOptions()
        {
            var assetLoaderOptions = AssetLoaderOptions.CreateInstance();

            // For .dae files, meshes are kept separate and a full post-processing chain is
            // applied, including mesh optimisation and a winding-order flip.
            if (loadedFileExtension == ".dae")
            {
                assetLoaderOptions.DontLoadCameras = false;
                assetLoaderOptions.DontLoadMaterials = false;
                assetLoaderOptions.DontLoadLights = false;
                assetLoaderOptions.AddAssetUnloader = true;
                assetLoaderOptions.UseStandardSpecularMaterial = false;
                assetLoaderOptions.CombineMeshes = false;
                assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.CalcTangentSpace |
                                                      AssimpPostProcessSteps.JoinIdenticalVertices |
                                                      AssimpPostProcessSteps.MakeLeftHanded |
              AssimpPostProcessSteps.Triangulate |
                                                      AssimpPostProcessSteps.GenNormals |
                                                      AssimpPostProcessSteps.ValidateDataStructure |
                                                      AssimpPostProcessSteps.SortByPType |
                                                      AssimpPostProcessSteps.FindInvalidData |
                                                      AssimpPostProcessSteps.GenUvCoords |
                                                      AssimpPostProcessSteps.FindInstances |
                                                      AssimpPostProcessSteps.OptimizeMeshes |
                                                      AssimpPostProcessSteps.FlipWindingOrder;
            }

            else if (loadedFileExtension == ".obj")
            {
                assetLoaderOptions.DontLoadCameras = false;
                assetLoaderOptions.DontLoadMaterials = false;
                assetLoaderOptions.DontLoadLights = false;
                assetLoaderOptions.AddAssetUnloader = true;
                assetLoaderOptions.UseStandardSpecularMaterial = false;
                // For .obj files, meshes are combined and the default post-processing steps are
                // kept.
                assetLoaderOptions.CombineMeshes = true;

            }

            return assetLoaderOptions;
        }

        /// <summary>
        /// Builds the settings for the second load regardless of extension: the same chain as the
        /// .dae branch without OptimizeMeshes, and with meshes kept separate.
        /// </summary>
        private AssetLoaderOptions GetAssetLoaderOptions2()
        {
            var assetLoaderOptions = AssetLoaderOptions.CreateInstance();


            assetLoaderOptions.DontLoadCameras = false;
            assetLoaderOptions.DontLoadMaterials = false;
            assetLoaderOptions.DontLoadLights = false;
            assetLoaderOptions.AddAssetUnloader = true;
            assetLoaderOptions.UseStandardSpecularMaterial = false;
            assetLoaderOptions.CombineMeshes = false;
            assetLoaderOptions.PostProcessSteps = AssimpPostProcessSteps.CalcTangentSpace |
                                                      AssimpPostProcessSteps.JoinIdenticalVertices |
                                                      AssimpPostProcessSteps.MakeLeftHanded |
                                                  AssimpPostProcessSteps.Triangulate |
                                                      AssimpPostProcessSteps.GenNormals |
                                                      AssimpPostProcessSteps.ValidateDataStructure |
                                                      AssimpPostProcessSteps.SortByPType |
                                                      AssimpPostProcessSteps.FindInvalidData |
                                                      AssimpPostProcessSteps.GenUvCoords |
                                                      AssimpPostProcessSteps.FindInstances |
                                                      AssimpPostProcessSteps.FlipWindingOrder;

            return assetLoaderOptions;
        }


        /// <summary>
        /// DestroyItems clears every child of the container; the inverted clone, made at the scene
        /// root, is destroyed with it.
        /// </summary>
        private void PreLoadSetup()
        {
            HideControls();

            // Nothing is destroyed on the first load, when no model exists yet.
            if (importedModel != null)
            {
                DestroyItems();
                Destroy(importedModelInvertedSided);
                importedModel = null;
            }
        }

        private void PostLoadSetup()
        {
            infoText.text = "Le fichier " + loadedFileNameWithoutExtension + " est chargé";
            Debug.Log("Chargement réussi du modèle 3D :" + loadedFileName);

            // The copy made next inherits this rotation; its scale is set again explicitly.
            importedModel.transform.rotation = Quaternion.Euler(90f, 0, 0);
            importedModel.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
            importedModelInvertedSided = Instantiate(importedModel);
            importedModelInvertedSided.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

            // Adds the component only to mesh objects within four levels below the copy's root;
            // the root itself is not checked.
            foreach (Transform t in importedModelInvertedSided.transform) //LvL1
            {
                if (t.GetComponent<MeshFilter>() != null)
                {
                    t.gameObject.AddComponent<ReverseNormalsScript>();
                }

                foreach (Transform t2 in t) //LvL2
                {
                    if (t2.GetComponent<MeshFilter>() != null)
                    {
                        t2.gameObject.AddComponent<ReverseNormalsScript>();
                    }

                    foreach (Transform t3 in t2)
                    {
                        if (t3.GetComponent<MeshFilter>() != null)
                        {
                            t3.gameObject.AddComponent<ReverseNormalsScript>();
                        }

                        foreach (Transform t4 in t3)
                        {
                            if (t4.GetComponent<MeshFilter>() != null)
                            {
                                t4.gameObject.AddComponent<ReverseNormalsScript>();
                            }
                        }

                    }
                }
            }

            // Covers every active renderer in the scene, not only the import. ToString gives "name
            // (UnityEngine.Material)", and a per-renderer copy adds " (Instance)". So "Wood
            // (Instance) (UnityEngine.Material)" becomes "Wood", which is loaded from
            // "Material/Wood" in Resources.
            foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)) as GameObject[])
            {
                if (obj.GetComponent<Renderer>() != null)
                {
                    string Name = (obj.GetComponent<Renderer>().material).ToString();
                    Name = Name.Replace(" (UnityEngine.Material)", "");
                    Name = Name.Replace(" (Instance)", "");
                    // If no material of that name exists, Resources.Load returns null and the
                    // renderer keeps its current material.
                    Material material = (Material)Resources.Load("Material/" + Name, typeof(Material));
                    if (material != null)
                    {
                        obj.GetComponent<Renderer>().material = material;
                    }
                }
            }

            // The same six-level navmesh tagging as the second loader, applied to the main
            // container.
            foreach (Transform t in importedModelContainer.transform) //LvL1
            {
                if (t.GetComponent<MeshCollider>() != null)
                {
                    t.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                }

                foreach (Transform t2 in t) //LvL2
                {
                    if (t2.GetComponent<MeshCollider>() != null)
                    {
                        t2.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                    }

                    foreach (Transform t3 in t2)
                    {
                        if (t3.GetComponent<MeshCollider>() != null)
                        {
                            t3.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                        }

                        foreach (Transform t4 in t3)
                        {
                            if (t4.GetComponent<MeshCollider>() != null)
                            {
                                t4.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                            }

                            foreach (Transform t5 in t4)
                            {
                                if (t5.GetComponent<MeshCollider>() != null)
                                {
                                    t5.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                                }

                                foreach (Transform t6 in t5)
                                {
                                    if (t6.GetComponent<MeshCollider>() != null)
                                    {
                                        t6.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                                    }
                                }
                            }
                        }
                    }

                }
            }

            // détermine la présence du plafond
            foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)) as GameObject[])
            {
                // The three parent checks prevent null references on objects that sit fewer than
                // three levels deep.
                if (obj.name == "Ceiling" && obj.transform.parent != null && obj.transform.parent.parent != null && obj.transform.parent.parent.parent != null)
                {
                    // Assumes Ceiling sits exactly three levels under the wrapper; a shallower
                    // object is skipped.
                    if (obj.transform.parent.parent.parent.name == "Wrapper_myScene")
                    {
                        ceiling = obj;
                    }

                    // Instantiate appends "(Clone)" to the copy's root name, and that is how the
                    // copy's Ceiling is told apart from the original's.
                    if (obj.transform.parent.parent.parent.name == "Wrapper_myScene(Clone)")
                    {
                        invertedCeiling = obj;
                    }
                }
            }

            // If several matches exist, the last one found wins for each field.
            foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)) as GameObject[])
            {
                if (obj.name == "Floor" && obj.transform.parent != null && obj.transform.parent.parent != null && obj.transform.parent.parent.parent != null)
                {
                    if (obj.transform.parent.parent.parent.name == "Wrapper_myScene")
                    {
                        floor = obj;
                    }

                    if (obj.transform.parent.parent.parent.name == "Wrapper_myScene(Clone)")
                    {
                        invertedFloor = obj;
                    }
                }
            }

              // The remaining setup is deferred to the coroutine, so PostLoadSetup returns in the
              // same frame.
              StartCoroutine(PostLoadFunctions());

        }

        public IEnumerator PostLoadFunctions()
        {
            // Everything after this waits one second after PostLoadSetup.
            yield return new WaitForSeconds(1);

            // .dae files get their rescale before the threshold, count and bounds passes, so those
            // passes use the final size.
            if (loadedFileExtension == ".dae")
            {
                setDAEImportParameters();
            }

            OptimiseDoubleSize();
            updatePolyCount();
            updateImportedModelBounds();
            updatePlayerCenter();
            // The stamp is made and sent before projectIsImported is set, so the first report in
            // Update already carries this import's stamp and name.
            importedModelDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            this.S_ZENRILIO_DB_MANAGER.DBaddImportedProject(importedModelDateTime, loadedFileNameWithoutExtension, loadedFileExtension);
            this.timeSinceImport = 0f;
            this.timeSinceLastTimeUpdate = 0f;
            this.projectIsImported = true;
            projectNotLoadedBackground.SetActive(false);

        }


        /// <summary>
        /// Replaces the 0.001 scale from PostLoadSetup with 0.0254 on both the model and its copy,
        /// and reapplies the 90° rotation.
        /// </summary>
        public void setDAEImportParameters()
        {
            Debug.Log("Le projet est un DAE, application des paramètres en conséquence");

            importedModel.transform.localScale = new Vector3(0.0254f, 0.0254f, 0.0254f);
            importedModel.transform.rotation = Quaternion.Euler(90f, 0, 0);
            importedModelInvertedSided.transform.localScale = new Vector3(0.0254f, 0.0254f, 0.0254f);
            importedModelInvertedSided.transform.rotation = Quaternion.Euler(90f, 0, 0);

            foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)) as GameObject[])
            {
                if (obj.GetComponent<Renderer>() != null)
                {
                    // Only renderers whose root is named "ImportedModelContainer" get the texture
                    // scale, so the container must be a scene root with that exact name.
                    if (obj.transform.root.name == "ImportedModelContainer") { obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.0254f, 0.0254f); }
                }
            }

        }

        /// <summary>
        /// Flips the copy's active state, then reruns the threshold and triangle count. While the
        /// copy is off, the threshold pass finds no meshes.
        /// </summary>
        public void toggleDoubleSide()
        {
            importedModelInvertedSided.SetActive(!importedModelInvertedSided.activeInHierarchy);
            OptimiseDoubleSize();
            updatePolyCount();
        }

        public void toggleCeiling()
        {
            // Each object of a pair is flipped on its own, so they only stay in step if they
            // started in the same state.
            ceiling.SetActive(!ceiling.activeInHierarchy);
            invertedCeiling.SetActive(!invertedCeiling.activeInHierarchy);
        }

        public void toggleFloor()
        {
            floor.SetActive(!floor.activeInHierarchy);
            invertedFloor.SetActive(!invertedFloor.activeInHierarchy);
        }

        public void OptimiseDoubleSize()
        {

            // Reactivates everything up to four levels below the copy's root first, so meshes
            // hidden by an earlier, lower threshold can reappear.
            foreach (Transform t in importedModelInvertedSided.transform) //LvL1
            {
                t.gameObject.SetActive(true);
                foreach (Transform t2 in t) //LvL2
                {
                    t2.gameObject.SetActive(true);
                    foreach (Transform t3 in t2)
                    {
                        t3.gameObject.SetActive(true);
                        foreach (Transform t4 in t3)
                        {
                            t4.gameObject.SetActive(true);
                        }
                    }
                }
            }
            // GetComponentsInChildren skips inactive objects by default, which is why the
            // reactivation above has to come first.
            foreach (MeshFilter mesh in importedModelInvertedSided.GetComponentsInChildren(typeof(MeshFilter)))
            {
                // Triangles are counted as index count divided by three. At a threshold of 20000,
                // a mesh with 90000 indices has 30000 triangles and is hidden.
                if (mesh.sharedMesh.triangles.Length / 3 > backfaceThresholdSlider.value)
                {
                    mesh.gameObject.SetActive(false);
                }
            }

        }

        /// <summary>
        /// Counts only active meshes under importedModelContainer and shows the total, for example
        /// 300 and 600 indices give "300 tris".
        /// </summary>
        public void updatePolyCount()
        {
            var polyCountObjectA = importedModelContainer.GetComponentsInChildren(typeof(MeshFilter));
            var polyCountA = 0; var vertCountA = 0;
            foreach (MeshFilter mesh in polyCountObjectA)
            {
                polyCountA += mesh.sharedMesh.triangles.Length / 3;
                vertCountA += mesh.sharedMesh.vertexCount;
            }
            polyCountText.text = polyCountA + " tris";
        }

        public void updateImportedModelBounds()
        {
            sourceObjectboundsCenter = new Vector3(0f, 0f, 0f);
            sourceObjectboundsSize = new Vector3(0f, 0f, 0f);

            // Starts as a zero-size box at the container's position, so the container origin is
            // always included. With the container at the origin and one renderer centered at
            // (5,1,3) of size 2, the result runs from (0,0,0) to (6,2,4), with center (3,1,2).
            boundssourceObject = new Bounds(importedModelContainer.transform.position, Vector3.zero);

            foreach (Renderer childRenderer in importedModelContainer.GetComponentsInChildren<Renderer>())
            {
                boundssourceObject.Encapsulate(childRenderer.bounds);
            }

            if (importedModelContainer.GetComponent<Renderer>() != null) { boundssourceObject.Encapsulate(importedModelContainer.GetComponent<MeshRenderer>().bounds); }
            sourceObjectboundsCenter = boundssourceObject.center;
            sourceObjectboundsSize = boundssourceObject.size;
        }

        public void updatePlayerCenter()
        {
            updateImportedModelBounds();
            // The default spot is one unit off the bounds center in x and z, at height 0.
            player.transform.position = new Vector3(sourceObjectboundsCenter.x + 1f, 0f, sourceObjectboundsCenter.z + 1f);

            // Any active object whose name contains one of the two markers overrides the default;
            // the last match wins, and each marker is hidden afterwards, so later searches no
            // longer find it.
            foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)) as GameObject[])
            {
                if (obj.name.Contains("HOMME"))
                {
                    player.transform.position = obj.transform.position;
                    obj.SetActive(false);
                }
            }

            foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)) as GameObject[])
            {
                if (obj.name.Contains("(HOM3)"))
                {
                    player.transform.position = obj.transform.position;
                    obj.SetActive(false);
                }
            }

            // Calls a static method on another class once the player is in place.
            S_ZENRILIO_UPDATE_REFLECTION_PROBE.renderProbe();
        }

      

        /// <summary>
        /// Draws the last computed bounds in the editor. Before any import, these are a zero-size
        /// box at the origin.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(boundssourceObject.center, boundssourceObject.size);
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(boundssourceObject.center, 0.1f);

        }
    }
}
