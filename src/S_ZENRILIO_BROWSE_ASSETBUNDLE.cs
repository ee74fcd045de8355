using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRTK;
using System.Linq;

/// <summary>
/// Permet de parcourir les asset bundle pour trouver des matériaux ou prefab a instancier 
/// </summary>
public class S_ZENRILIO_BROWSE_ASSETBUNDLE : MonoBehaviour
{
    public int minLevel;
    public int currentLevel;
    public GameObject scrollviewContent;
    public GameObject scrollviewContentMaterial;
    public GameObject scrollviewContentPrefab;
    public string currentPath;
    public Text currentPathUI;
    public S_ZENRILIO_AB_MANAGER S_ZENRILIO_AB_MANAGER;
    bool GotAllAssetInfosLoadedInAllAssetBundles;
    public int nbColumn = 3;
    public int nbRow = 4;
    public GameObject goToChangeMaterial;
    public Transform instantiatePrefabTransform;
    public string browserMode;
    int folderCount;
    int fileCount;
    public Text pageNumberTxt;
    public Text pageNumberTxt2;
    public Button nextButton;
    public Button nextButton2;
    public Button prevButton;
    public Button prevButton2;
    public int pageNumber = 1;

    public bool changeAllIdenticalMaterials;
    public Toggle changeAllIdenticalMaterialsToggle;

    public ZENRILIOLocalizationManager ZENRILIOLocalizationManager;


    public class UniqueFolderLoadedInAllAssetBundles
    {
        public int Level;
        public string FolderPath;
        public string FolderName;

        public UniqueFolderLoadedInAllAssetBundles(int level, string folderPath, string folderName)
        {
            Level = level;
            FolderPath = folderPath;
            FolderName = folderName;
        }
    }
    public List<UniqueFolderLoadedInAllAssetBundles> uniqueFolderLoadedInAllAssetBundles = new List<UniqueFolderLoadedInAllAssetBundles>();

    public class AllAssetInfosLoadedInAllAssetBundles
    {
        public string AssetPath;
        public string AssetName;
        public AssetBundle AssetBundle;

        public AllAssetInfosLoadedInAllAssetBundles(string assetPath, string assetName, AssetBundle assetBundle)
        {
            AssetPath = assetPath;
            AssetName = assetName;
            AssetBundle = assetBundle;
        }
    }
    public List<AllAssetInfosLoadedInAllAssetBundles> allAssetInfosLoadedInAllAssetBundles = new List<AllAssetInfosLoadedInAllAssetBundles>();


    public void SetBrowserModeMaterial()
    {
        browserMode = "material";
        currentPath = "assets/ivr_assetbundles/tablet/materials/";
        // Splitting "assets/ivr_assetbundles/tablet/materials/" on '/' gives 5 parts, the last one
        // empty, so minLevel is 3. The level is the index of the last folder name, matching the
        // Level stored for folders.
        minLevel = currentPath.Split('/').Length - 2;
        currentLevel = minLevel;
        pageNumber = 1;
    }
    public void SetBrowserModePrefab()
    {
        browserMode = "prefab";
        currentPath = "assets/ivr_assetbundles/tablet/objects/";
        minLevel = currentPath.Split('/').Length - 2;
        currentLevel = minLevel;
        pageNumber = 1;
    }

    public void changeAllIdenticalMaterialsToggleFunction()
    {
        // Child 0 and child 1 of the toggle are the graphics for the on and off states, and
        // exactly one of them is shown at a time.
        changeAllIdenticalMaterials = changeAllIdenticalMaterialsToggle.isOn;
        if (changeAllIdenticalMaterialsToggle.isOn == true)
        {
            changeAllIdenticalMaterialsToggle.transform.GetChild(0).gameObject.SetActive(true);
            changeAllIdenticalMaterialsToggle.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            changeAllIdenticalMaterialsToggle.transform.GetChild(0).gameObject.SetActive(false);
            changeAllIdenticalMaterialsToggle.transform.GetChild(1).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// met a jour les boutons après avoir changé le contenu d'une page de la vue (files et folders)
    /// </summary>
    public void UpdateContentSize()
    {
        //gérer les éléments qui n'ont pas le style voulu a partir de leurs composants
        foreach (Transform child in scrollviewContent.transform)
        {
            // New cells are parented without keeping their world position, so their scale,
            // rotation and depth are reset to sit flat in the grid.
            child.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            child.GetComponent<RectTransform>().localRotation = Quaternion.identity;
            child.GetComponent<RectTransform>().localPosition = new Vector3(child.GetComponent<RectTransform>().localPosition.x, child.GetComponent<RectTransform>().localPosition.y, 0);
            // GetComponentInChildren throws a NullReferenceException on a child that has no Text
            // component.
            child.GetComponentInChildren<Text>(true).resizeTextForBestFit = false;
        }

        //désactiver le bouton previous folder icon dans les contenus au bon moment
        if (currentLevel == minLevel)
        {
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.previousFolderIconMat.SetActive(false);
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.previousFolderIconPrefab.SetActive(false);
        }
        else
        {
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.previousFolderIconMat.SetActive(true);
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.previousFolderIconPrefab.SetActive(true);
        }

        SetPageNumberText();
    }

    public void SetPageNumberText()
    {

        // Number of pages, rounded up. For 9 items shown 8 per page, that gives 2 pages. With no
        // items it is 0, and the label reads "1 / 0".
        int NbPages = Mathf.CeilToInt((float)(folderCount + fileCount) / (nbColumn * nbRow));
        if (browserMode == "material")
        {
            if (pageNumberTxt != null)
            {
                pageNumberTxt.text = pageNumber + " / " + NbPages;
            }
            if (pageNumberTxt2 != null)
            {
                pageNumberTxt2.text = pageNumber + " / " + NbPages;
            }
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.nbPagesMat.text = pageNumber + " / " + NbPages;
            if (pageNumber < NbPages)
            {
                // The fixed menu's Next and Previous buttons are found by name under the parent of
                // the page label, so those child names must not change.
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.nbPagesMat.transform.parent.Find("NextButton").gameObject.SetActive(true);
                if (nextButton != null)
                {
                    nextButton.gameObject.SetActive(true);
                }
                if (nextButton2 != null)
                {
                    nextButton2.gameObject.SetActive(true);
                }
            }
            else
            {
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.nbPagesMat.transform.parent.Find("NextButton").gameObject.SetActive(false);
                if (nextButton != null)
                {
                    nextButton.gameObject.SetActive(false);
                }
                if (nextButton2 != null)
                {
                    nextButton2.gameObject.SetActive(false);
                }
            }
            if (pageNumber > 1)
            {
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.nbPagesMat.transform.parent.Find("PreviousButton").gameObject.SetActive(true);
                if (prevButton != null)
                {
                    prevButton.gameObject.SetActive(true);
                }
                if (prevButton2 != null)
                {
                    prevButton2.gameObject.SetActive(true);
                }

            }
            else
            {
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.nbPagesMat.transform.parent.Find("PreviousButton").gameObject.SetActive(false);
                if (prevButton != null)
                {
                    prevButton.gameObject.SetActive(false);
                }
                if (prevButton2 != null)
                {
                    prevButton2.gameObject.SetActive(false);
                }
            }

        }
        else if (browserMode == "prefab")
        {
            if (pageNumberTxt != null)
            {
                pageNumberTxt.text = pageNumber + " / " + NbPages;
            }
            if (pageNumberTxt2 != null)
            {
                pageNumberTxt2.text = pageNumber + " / " + NbPages;
            }
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.nbPagesObj.text = pageNumber + " / " + NbPages;
            if (pageNumber < NbPages)
            {
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.nbPagesObj.transform.parent.Find("NextButton").gameObject.SetActive(true);
                if (nextButton != null)
                {
                    nextButton.gameObject.SetActive(true);
                }
            }
            else
            {
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.nbPagesObj.transform.parent.Find("NextButton").gameObject.SetActive(false);
                if (nextButton != null)
                {
                    nextButton.gameObject.SetActive(false);
                }
            }
            if (pageNumber > 1)
            {
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.nbPagesObj.transform.parent.Find("PreviousButton").gameObject.SetActive(true);
                if (prevButton != null)
                {
                    prevButton.gameObject.SetActive(true);
                }
            }
            else
            {
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.nbPagesObj.transform.parent.Find("PreviousButton").gameObject.SetActive(false);
                if (prevButton != null)
                {
                    prevButton.gameObject.SetActive(false);
                }
            }
        }
    }
    public void NextPage()
    {
        float totalItem = folderCount + fileCount;
        pageNumber++;
        // Stops one past the last page. createUI still runs, even when the page does not change.
        if (pageNumber > Mathf.CeilToInt(totalItem / (nbColumn * nbRow)))
        {
            pageNumber--;
        }
        createUI();
    }

    public void PreviousPage()
    {
        pageNumber--;
        // Page 1 is the lower limit. At page 1 nothing is redrawn.
        if (pageNumber < 1)
        {
            pageNumber++;
        }
        else
        {
            createUI();
        }
    }
    // Start is called before the first frame update
    public void Start()
    {
        if (S_ZENRILIO_AB_MANAGER == null)
        {
            S_ZENRILIO_AB_MANAGER = GameObject.Find("S_ZENRILIO_AB_MANAGER").GetComponent<S_ZENRILIO_AB_MANAGER>();
        }
        if (ZENRILIOLocalizationManager == null)
        {
            ZENRILIOLocalizationManager = GameObject.Find("ZENRILIOLocalizationManager").GetComponent<ZENRILIOLocalizationManager>();
        }
        changeAllIdenticalMaterialsToggleFunction();

        //minLevel est a mettre selon l'endroit le plus haut dans la hierarchie souhaité a afficher ici l'endroit le plus haut est le dossier assets donc dossier // donc minLevel = 0

        currentPath = "assets/";
        // "assets/" splits into 2 parts, the second empty, so minLevel is 0, the level of the top
        // folder "assets/".
        minLevel = currentPath.Split('/').Length - 2;
        currentLevel = minLevel;
    }

    // Update is called once per frame
    void Update()
    {
        //on active la fonction qui va chercher les infos necessaire pour l'affichage une fois que tous les assets bundle ont été chargé recupéré depuis le manager d'asset bundle (fait dans l'update pour attendre)
        if (S_ZENRILIO_AB_MANAGER.allAssetBundleAreLoaded && !GotAllAssetInfosLoadedInAllAssetBundles)
        {
            getAllAssetInfosLoadedInAllAssetBundles();
            GotAllAssetInfosLoadedInAllAssetBundles = true;
        }

    }

    /// <summary>
    /// Fonction qui va balayer les différents asset bundles pour recupérer les informations nécessaire a l'affichage 
    /// </summary>
    public void getAllAssetInfosLoadedInAllAssetBundles()
    {
        //Parcourir tous les assets bundles
        foreach (AssetBundle Abundle in S_ZENRILIO_AB_MANAGER.loadedAssetBundles)
        {
            //exclure les dossiers mat_2020design, mat_2020fusion et obj_2020design
            if (!(Abundle.name.StartsWith("mat_2020design") || Abundle.name.StartsWith("mat_2020fusion") || Abundle.name.StartsWith("obj_2020design")))
            {
                //récupérer les chemins d'accés de tous les assets
                string[] allAssetNames;
                allAssetNames = Abundle.GetAllAssetNames();


                foreach (var assetPath in allAssetNames)
                {
                    //recupérer le nom de l'asset depuis la fin du path

                    int lastIndex = assetPath.LastIndexOf("/");
                    // Asset paths with no '/' after the first character are dropped, since they
                    // have no folder to be listed under.
                    if (lastIndex > 0)
                    {
                        string assetName = assetPath.Remove(0, lastIndex + 1);
                        
                        allAssetInfosLoadedInAllAssetBundles.Add(new AllAssetInfosLoadedInAllAssetBundles(assetPath, assetName, Abundle));
                    }
                }
            }
        }
        addUniqueFolderName();
    }

    /// <summary>
    /// Sépare les différents dossiers pour identifier les dossiers uniques 
    /// </summary>
    void addUniqueFolderName ()
    {
        for (int i = 0; i < allAssetInfosLoadedInAllAssetBundles.Count; i++)
        {
            // Splitting "/"[0] splits on the single '/' character. Only the first seven parts of a
            // path become folders, so anything deeper than level 6 can never be opened from here.
            string[] subfolders = allAssetInfosLoadedInAllAssetBundles[i].AssetPath.Split("/"[0]);
            if (subfolders.Length>0)
            {
                //ajouter le premier dossier unique de type "assets/"
                string firstFolder = subfolders[0] + "/";
                //ajouter si ce n'est pas un dossier qui contient un .
                if(!firstFolder.Contains(".") && !uniqueFolderLoadedInAllAssetBundles.Any(x => x.FolderPath == firstFolder)) 
                {
                    uniqueFolderLoadedInAllAssetBundles.Add(new UniqueFolderLoadedInAllAssetBundles(0, firstFolder, subfolders[0]));
                }


            }
            if (subfolders.Length > 1)
            {
                //ajouter le deuxième dossier unique de type "assets/dossier/"
                string secondFolder = subfolders[0] + "/" + subfolders[1] + "/";
                //ajouter si ce n'est pas un dossier qui contient un .
                if (!secondFolder.Contains(".") && !uniqueFolderLoadedInAllAssetBundles.Any(x => x.FolderPath == secondFolder))
                {
                    uniqueFolderLoadedInAllAssetBundles.Add(new UniqueFolderLoadedInAllAssetBundles(1, secondFolder, subfolders[1]));
                }
            }
            if (subfolders.Length > 2)
            {
                //ajouter le troisième dossier unique de type "assets/dossier/exemple/"
                string thirdFolder = subfolders[0] + "/" + subfolders[1] + "/" + subfolders[2] + "/";
                //ajouter si ce n'est pas un dossier qui contient un .
                if (!thirdFolder.Contains(".") && !uniqueFolderLoadedInAllAssetBundles.Any(x => x.FolderPath == thirdFolder))
                {
                    uniqueFolderLoadedInAllAssetBundles.Add(new UniqueFolderLoadedInAllAssetBundles(2, thirdFolder, subfolders[2]));
                }
            }
            if (subfolders.Length > 3)
            {
                //ajouter le quatrième dossier unique de type "assets/dossier/exemple/exemple/"
                string fourthFolder = subfolders[0] + "/" + subfolders[1] + "/" + subfolders[2] + "/" + subfolders[3] + "/";
                //ajouter si ce n'est pas un dossier qui contient un .
                if (!fourthFolder.Contains(".") && !uniqueFolderLoadedInAllAssetBundles.Any(x => x.FolderPath == fourthFolder))
                {
                    uniqueFolderLoadedInAllAssetBundles.Add(new UniqueFolderLoadedInAllAssetBundles(3, fourthFolder, subfolders[3]));
                }
            }
            if (subfolders.Length > 4)
            {
                //ajouter le cinquième dossier unique de type "assets/dossier/exemple/exemple/Objects/"
                string fifthFolder = subfolders[0] + "/" + subfolders[1] + "/" + subfolders[2] + "/" + subfolders[3] + "/" + subfolders[4] + "/";
                //ajouter si ce n'est pas un dossier qui contient un .
                if (!fifthFolder.Contains(".") && !uniqueFolderLoadedInAllAssetBundles.Any(x => x.FolderPath == fifthFolder))
                {
                    uniqueFolderLoadedInAllAssetBundles.Add(new UniqueFolderLoadedInAllAssetBundles(4, fifthFolder, subfolders[4]));
                }
            }
            if (subfolders.Length > 5)
            {
                //ajouter le sixième dossier unique de type "assets/dossier/exemple/exemple/Objects/prefabs/"
                string sixthFolder = subfolders[0] + "/" + subfolders[1] + "/" + subfolders[2] + "/" + subfolders[3] + "/" + subfolders[4] + "/" + subfolders[5] + "/";
                //ajouter si ce n'est pas un dossier qui contient un .
                if (!sixthFolder.Contains(".") && !uniqueFolderLoadedInAllAssetBundles.Any(x => x.FolderPath == sixthFolder))
                {
                    uniqueFolderLoadedInAllAssetBundles.Add(new UniqueFolderLoadedInAllAssetBundles(5, sixthFolder, subfolders[5]));
                }
            }
            if (subfolders.Length > 6)
            {
                //ajouter le septième dossier unique de type "assets/dossier/exemple/exemple/Objects/prefabs/Blender/"
                string seventhFolder = subfolders[0] + "/" + subfolders[1] + "/" + subfolders[2] + "/" + subfolders[3] + "/" + subfolders[4] + "/" + subfolders[5] + "/" + subfolders[6] + "/";
                //ajouter si ce n'est pas un dossier qui contient un .
                if (!seventhFolder.Contains(".") && !uniqueFolderLoadedInAllAssetBundles.Any(x => x.FolderPath == seventhFolder))
                {
                    uniqueFolderLoadedInAllAssetBundles.Add(new UniqueFolderLoadedInAllAssetBundles(6, seventhFolder, subfolders[6]));
                }
            }

           
        }
        createUI();
    }

    private void instantiatePrefab(string path, AssetBundle assetBundle)
    {
        // Only one object can be auto-grabbed at a time. Until the current one is released, the
        // user gets a popup message in its place.
        if (!S_ZENRILIO_CONTROLLER_EVENTS.controllerHaveGotAnObjectAutoGrabbed)
        {
            Debug.Log("Trying to load asset at path " + path + " in assetBundle : " + assetBundle.name);
            var prefab = assetBundle.LoadAsset<GameObject>(path);
            if (prefab != null)
            {
                //crée un asset instantiated Container s'il en existe pas déjà
                var instantiatedObjectsContainer = GameObject.Find("instantiatedObjectsContainer");
                if (instantiatedObjectsContainer == null)
                {
                    instantiatedObjectsContainer = new GameObject();
                    instantiatedObjectsContainer.name = "instantiatedObjectsContainer";
                }

                //instancie le prefab hors de la vue puis le fait saisir par la manette droite
                var instantiatedPrefab = Instantiate(prefab, new Vector3(1000, 1000, 1000), Quaternion.identity);
                instantiatedPrefab.GetComponent<Rigidbody>().isKinematic = true;
                instantiatedPrefab.GetComponent<Rigidbody>().mass = 1000;

                // Touch is forced before the grab because AttemptGrab acts on the object that is
                // touched. AutoGrab is turned on last so it keeps hold of this object.
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_InteractTouch>().ForceTouch(instantiatedPrefab);
                // Throws if the forced touch did not register, because GetTouchedObject would
                // return null.
                Debug.Log(S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_InteractTouch>().GetTouchedObject().name);
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_InteractGrab>().AttemptGrab();
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_ObjectAutoGrab>().objectToGrab = instantiatedPrefab.GetComponent<VRTK_InteractableObject>();
                S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_ObjectAutoGrab>().enabled = true;


                Debug.Log("Prefab" + path + " found in assetBundle: " + assetBundle.name);
                // Parenting is the last step, so every spawned object ends up under one shared
                // container that is created on first use.
                instantiatedPrefab.transform.parent = instantiatedObjectsContainer.transform;
            }
        }
        else
        {
            S_ZENRILIO_POPUP_MESSAGE.displayMessage("Veuillez d'abord lacher l'objet en cours");
        }
    }

    private void changeMaterial(string path, AssetBundle assetBundle)
    {
        Debug.Log("Trying to load material at path " + path + " in assetBundle : " + assetBundle.name);
        var newMaterial = assetBundle.LoadAsset<Material>(path);
        if (newMaterial != null && goToChangeMaterial && goToChangeMaterial.GetComponent<Renderer>())
        {
            // The old material name is read before the swap. It is used to find every other object
            // that shares it.
            string previousMaterialName = goToChangeMaterial.GetComponent<Renderer>().sharedMaterial.name;
            //réassigne le shader du matériel en le retrouvant par son nom
            Shader shader = Shader.Find(newMaterial.shader.name);
            newMaterial.shader = shader;
            // The shared material is set, so every renderer that already uses the old material
            // instance changes as well.
            goToChangeMaterial.GetComponent<Renderer>().sharedMaterial = newMaterial;
            Debug.Log("Material" + path + " found in assetBundle: " + assetBundle.name + " and applied on object : " + goToChangeMaterial.name);

            //mettre le nouveau matériel en texture sur le color picker
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.matObjSelected.material = newMaterial;
            GameObject playerEl = GameObject.Find("P_ZENRILIO_PLAYER_VR_MENU_NONAVMESH");
            GameObject playerElUI = GameObject.Find("ScreenUI");
            if (changeAllIdenticalMaterials)
            {
                // Matches by material name on every GameObject in the scene except the player rig
                // and the screen UI. Both must exist, because a null from GameObject.Find throws
                // here.
                GameObject[] sceneObjects = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
                foreach (GameObject obj in sceneObjects)
                {
                    if (obj != null && !obj.transform.IsChildOf(playerEl.transform) && !obj.transform.IsChildOf(playerElUI.transform))
                    {
                        if (obj.GetComponent<Renderer>() != null &&
                            obj.GetComponent<Renderer>().sharedMaterial != null &&
                            obj.GetComponent<Renderer>().sharedMaterial.name == previousMaterialName)
                        {
                            obj.GetComponent<Renderer>().sharedMaterial = newMaterial;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// fonction qui maintient les attributs dans un matériel lors d'un switch de matériel 
    /// </summary>
    /// <param name="material"></param>
    /// <param name="blendMode"></param>
    public static void SetupMaterialWithBlendMode(Material material, string blendMode)
    {
        switch (blendMode)
        {
            case "Opaque":
                material.SetFloat("_Mode", 0);
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = -1;
                break;
            case "Cutout":
                material.SetFloat("_Mode", 1);
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.EnableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 2450;
                break;
            case "Fade":
                material.SetFloat("_Mode", 2);
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.EnableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
                break;
            case "Transparent":
                material.SetFloat("_Mode", 3);
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
                break;
        }
    }
    /// <summary>
    /// Treats anchoredPosition as the centre of the rect, which only holds when the pivot is
    /// centred and the anchors are together.
    /// </summary>
    private bool IsPointInRT(Vector2 point, RectTransform rt)
    {
        // Get the rectangular bounding box of your UI element
        Rect rect = rt.rect;

        // Get the left, right, top, and bottom boundaries of the rect
        var leftSide = rt.anchoredPosition.x - rect.width / 2;
        var rightSide = rt.anchoredPosition.x + rect.width / 2;
        var topSide = rt.anchoredPosition.y + rect.height / 2;
        var bottomSide = rt.anchoredPosition.y - rect.height / 2;

        // Check to see if the point is in the calculated bounds
        if (point.x >= leftSide &&
            point.x <= rightSide &&
            point.y >= bottomSide &&
            point.y <= topSide)
        {

            return true;
        }

        return false;
    }

    /// <summary>
    /// Permet de créer l'UI du browser 
    /// </summary>
    public void createUI()
    {
        //selectionner le content dans le bon référenciel 
        GameObject bonnescrollviewContent = null;

        if (browserMode == "material") { bonnescrollviewContent = scrollviewContentMaterial; }
        else if (browserMode == "prefab") { bonnescrollviewContent = scrollviewContentPrefab; }
        else { bonnescrollviewContent = scrollviewContentMaterial; }

        scrollviewContent = bonnescrollviewContent;

        folderCount = 0;
        fileCount = 0;

        // Counts the cells that Destroy leaves in place until the frame ends, so the paging below
        // can skip them.
        int nbChildsToNotCount = 0;

        foreach (Transform child in scrollviewContent.transform)
        {

            Destroy(child.gameObject);
            nbChildsToNotCount++;

        }

        //éléments unique ajouté dans le grid
        for (int i = 0; i < uniqueFolderLoadedInAllAssetBundles.Count; i++)
        {
            //ne prendre en compte que les éléments du level suivant
            if (uniqueFolderLoadedInAllAssetBundles[i].Level == (currentLevel + 1))
            {
                string nextPath = uniqueFolderLoadedInAllAssetBundles[i].FolderPath;
                // Contains is a substring test, not a prefix test. A folder path at the next level
                // that holds currentPath anywhere inside it is also listed.
                if (nextPath.Contains(currentPath))
                {
                    // Génère une instance du prefab
                    var folderToInstantiate = Instantiate(
                        Resources.Load<GameObject>("FolderListVertical")
                    );
                    folderToInstantiate.transform.SetParent(scrollviewContent.transform);
                    //UI scrollview content item doit etre de taille petite assez pour ne pas provoquer de recalcul 


                    char[] charfolderName = uniqueFolderLoadedInAllAssetBundles[i].FolderName.ToCharArray();
                    // Throws IndexOutOfRangeException if FolderName is empty. Split yields an
                    // empty part for a path such as "assets//x", so this can happen.
                    charfolderName[0] = char.ToUpper(charfolderName[0]);
                    string newfolderDisplayName = new string(charfolderName);
                    //change le nom du dossier et y ajoute une majuscule

                    folderToInstantiate.GetComponentInChildren<Text>().text = newfolderDisplayName;
                    // The capitalised name is used as the translation key, so the localisation
                    // keys must match that capitalised form.
                    folderToInstantiate.GetComponentInChildren<Text>().text = ZENRILIOLocalizationManager.GetTranslation(folderToInstantiate.GetComponentInChildren<Text>().text, S_ZENRILIO_IVR_CFG.language);
                    //change le nom du dossier

                    folderToInstantiate.name = uniqueFolderLoadedInAllAssetBundles[i].FolderPath;
                    //ajouter l'action de changer de dossier en sélectionnant le prefab dossier qui a été créé
                    Button[] allButtonInProfab = folderToInstantiate.GetComponentsInChildren<Button>();
                    foreach (Button tmpButton in allButtonInProfab)
                    {
                        string folderName = uniqueFolderLoadedInAllAssetBundles[i].FolderName;
                        // folderName is copied inside the loop so each listener keeps its own
                        // folder name and not the value of i when the click happens.
                        tmpButton.onClick.AddListener(() => addPath(folderName));
                    }
                    folderCount++;
                }
            }
        }
        //éléments comprenant le path du niveau 
        for (int i = 0; i < allAssetInfosLoadedInAllAssetBundles.Count; i++)
        {
            string assetBrowserType;
            //Versions par defaut même si la taille que dans le mat est basée sur la prévisulisation des matériaux
            if (browserMode == "prefab")
            {
                assetBrowserType = ".prefab";
                nbColumn = 4;
            }
            else if (browserMode == "material")
            {
                assetBrowserType = ".mat";
                nbColumn = 4;
            }
            else
            {
                assetBrowserType = "";
            }

            // A plain substring test, so ".mat" also matches paths such as ".material" or a folder
            // name holding ".mat". In any other mode the key is "" and every asset passes.
            if (allAssetInfosLoadedInAllAssetBundles[i].AssetPath.Contains(assetBrowserType))
            {
                int lastIndex = allAssetInfosLoadedInAllAssetBundles[i].AssetPath.LastIndexOf("/");
                // Row and column counts are reset for every matching asset. The page size used
                // below is the value left after the last asset and the folder-only case that
                // follows.
                nbRow = 2;
                nbColumn = 4;
                //si model/texture
                //GridLayoutGroup Component

                GridLayoutGroup gridLayoutGroup = scrollviewContent.GetComponent<GridLayoutGroup>();

                //Grid Layout Group, you can access it from the dropdown menu or from the scripting side as well
                gridLayoutGroup.padding.left = 10;
                gridLayoutGroup.padding.right = 0;
                gridLayoutGroup.padding.top = 10;
                gridLayoutGroup.padding.bottom = 0;
                gridLayoutGroup.cellSize = new Vector2(70, 70); //The resolution of each cell object
                gridLayoutGroup.spacing = new Vector2(13, 10); //The vertical and horizontal gap


                if (lastIndex > 0)
                {
                    string allCarateresPath = allAssetInfosLoadedInAllAssetBundles[i].AssetPath.Substring(0, lastIndex + 1);

                    // Only assets sitting directly in currentPath are shown. Deeper assets are
                    // reached through the folder cells.
                    if (currentPath == allCarateresPath)
                    {
                        //Instancier un Prefab de fichier avec les bonnes informations pour afficher le bon type de fichier
                        var fileToInstantiate = Instantiate(
                        Resources.Load<GameObject>("FileList")
                        );
                        fileToInstantiate.name = allAssetInfosLoadedInAllAssetBundles[i].AssetPath;
                        fileToInstantiate.transform.SetParent(scrollviewContent.transform);
                        //UI scrollview content item doit etre de taille petite assez pour ne pas provoquer de recalcul 
                        //Nom du fichier 
                        fileToInstantiate.transform.Find("Text").GetComponent<Text>().text = allAssetInfosLoadedInAllAssetBundles[i].AssetName.Replace(".mat", "");
                        var button = fileToInstantiate.GetComponent<Button>();
                        string assetPath = allAssetInfosLoadedInAllAssetBundles[i].AssetPath;
                        AssetBundle assetBundle = allAssetInfosLoadedInAllAssetBundles[i].AssetBundle;

                        if (browserMode == "prefab")
                        {

                            fileCount++;


                            string[] prefabPath = allAssetInfosLoadedInAllAssetBundles[i].AssetPath.Split(new char[] { '.' });
                            // The preview sprite is looked up at the asset path cut at the first
                            // '.', plus "_preview.png". A dot earlier in the path cuts the name
                            // too early and no sprite is found.
                            Sprite previewSprite = allAssetInfosLoadedInAllAssetBundles[i].AssetBundle.LoadAsset<Sprite>(prefabPath[0] + "_preview.png");
                            if (previewSprite)
                            {
                                fileToInstantiate.GetComponent<Image>().sprite = previewSprite;
                                //change l'image par défaut la preview
                                fileToInstantiate.GetComponent<Image>().color = Color.white;
                                //change la couleur par défaut pour une couleur blanche (cache le scintillement de l'affichage texte image)
                                fileToInstantiate.GetComponentInChildren<Text>().enabled = false;
                                //désactive le texte 
                                fileToInstantiate.GetComponentInChildren<Renderer>().enabled = false;
                                //disable le material de preview 
                                fileToInstantiate.transform.GetChild(0).gameObject.SetActive(false);
                            }
                            else
                            {
                                Debug.Log("no sprite");
                            }

                            //crée le bouton pour instancier le prefab
                            button.onClick.AddListener(() => instantiatePrefab(assetPath, assetBundle));
                        }
                        else if (browserMode == "material")
                        {
                            //change material preview

                            Material material = allAssetInfosLoadedInAllAssetBundles[i].AssetBundle.LoadAsset<Material>(allAssetInfosLoadedInAllAssetBundles[i].AssetPath);
                            if (material)
                            {

                                //change color material preview                                
                                fileToInstantiate.GetComponentInChildren<Renderer>().material = material;
                                //enable text inside material name
                                GameObject TextinsideMaterialGameobject = fileToInstantiate.GetComponentInChildren<Text>().gameObject;
                                TextinsideMaterialGameobject.GetComponent<UnityEngine.UI.Text>().enabled = true;
                                TextinsideMaterialGameobject.GetComponent<UnityEngine.UI.Text>().text = ZENRILIOLocalizationManager.GetTranslation(TextinsideMaterialGameobject.GetComponent<UnityEngine.UI.Text>().text, S_ZENRILIO_IVR_CFG.language);


                                // Makes a black copy of the label, moved 1 unit right and 1 unit
                                // down and placed behind it as a drop shadow. It gets its own copy
                                // of the material so the colour change does not spread to the
                                // shared text material.
                                GameObject TextShadowInsideMaterialGameobject = Instantiate(fileToInstantiate.GetComponentInChildren<Text>().gameObject, fileToInstantiate.GetComponentInChildren<Text>().transform.parent);
                                Material tempTextShadowmaterial = Instantiate(TextShadowInsideMaterialGameobject.GetComponent<UnityEngine.UI.Text>().material);
                                tempTextShadowmaterial.color = new Color(0f, 0f, 0f);
                                TextShadowInsideMaterialGameobject.GetComponent<UnityEngine.UI.Text>().material = tempTextShadowmaterial;
                                TextShadowInsideMaterialGameobject.GetComponent<UnityEngine.UI.Text>().color = new Color(0f, 0f, 0f);
                                TextShadowInsideMaterialGameobject.transform.localPosition += new Vector3(1, -1, 0);
                                TextShadowInsideMaterialGameobject.transform.SetSiblingIndex(1);
                                //change the scale by multipling gridLayoutGroup.cellSize by 0.3 on the x then replicate it to z


                                GameObject prefabMaterialPreview = fileToInstantiate.GetComponentInChildren<Renderer>().gameObject;

                                Vector2 cellSize = scrollviewContent.GetComponent<GridLayoutGroup>().cellSize; //Uniform material!
                                // The preview object is scaled along x and z from the cell width.
                                // With the 70 by 70 cell set above, the scale is (7, 1, 7).
                                prefabMaterialPreview.GetComponent<RectTransform>().localScale = new Vector3(cellSize.x / 10, 1, cellSize.x / 10);


                                //change le style du bouton en fonction de l'environemnet UI ou VR
                                //si dans l'UI
                                if (fileToInstantiate.transform.root.name == "ScreenUI")
                                {
                                    //remove les components de shaders pour déclarer des matériaux simple à traitement simple pour l'UI
                                    TextinsideMaterialGameobject.GetComponent<UnityEngine.UI.Text>().material = null;
                                    TextShadowInsideMaterialGameobject.GetComponent<UnityEngine.UI.Text>().material = null;

                                    if (material.mainTexture != null)
                                    {
                                        // The UI copy uses an unlit shader that matches whether
                                        // the material has a texture. The asset's own material is
                                        // never changed.
                                        Material tempmaterial1 = new Material(Shader.Find("Unlit/Texture"));
                                        tempmaterial1.CopyPropertiesFromMaterial(material);
                                        fileToInstantiate.GetComponent<Image>().material = tempmaterial1;
                                        fileToInstantiate.GetComponent<Image>().material.name = fileToInstantiate.GetComponent<Image>().material.name + "_uiMat";
                                    }
                                    else
                                    {
                                        Material tempmaterial2 = new Material(Shader.Find("Unlit/Color"));
                                        tempmaterial2.CopyPropertiesFromMaterial(material);
                                        fileToInstantiate.GetComponent<Image>().material = tempmaterial2;
                                        fileToInstantiate.GetComponent<Image>().material.name = fileToInstantiate.GetComponent<Image>().material.name + "_uiMat";
                                    }

                                }


                            }

                            fileCount++;

                            //crée le bouton pour changer de material
                            button.onClick.AddListener(() => changeMaterial(assetPath, assetBundle));
                        }

                    }
                }

            }
        }


        // A page of folders only switches to a grid of 2 columns by 4 rows with wide, short cells,
        // still 8 per page.
        if (folderCount > 0 && fileCount == 0)
        {
            nbRow = 4;
            nbColumn = 2;
            //si folder only GridLayoutGroup Component
            GridLayoutGroup gridLayoutGroup = scrollviewContent.GetComponent<GridLayoutGroup>();

            //Grid Layout Group, you can access it from the dropdown menu or from the scripting side as well
            gridLayoutGroup.padding.left = 10;
            gridLayoutGroup.padding.right = 0;
            gridLayoutGroup.padding.top = 16;
            gridLayoutGroup.padding.bottom = 0;
            gridLayoutGroup.cellSize = new Vector2(160, 30); //The resolution of each cell object
            gridLayoutGroup.spacing = new Vector2(10, 10); //The vertical and horizontal gap




        }
        // Page slice over the new cells, with start inclusive and end exclusive. With 2 rows and 4
        // columns, page 3 covers items 16 to 23.
        var end = pageNumber * (nbColumn * nbRow);
        var start = (pageNumber - 1) * (nbColumn * nbRow);
        foreach (Transform child in scrollviewContent.transform)
        {
            // Destroy only takes effect at the end of the frame, so the old cells are still
            // children here and come first; subtracting nbChildsToNotCount shifts indices past
            // them. With 5 old cells and 8 per page, page 2 shows sibling indices 13 to 20.
            if ((child.transform.GetSiblingIndex() - nbChildsToNotCount >= start && child.transform.GetSiblingIndex() - nbChildsToNotCount < end))
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }


        }


        currentPathUI.text = currentPath;
        UpdateContentSize();
        // Marks the data as ready once the asset infos are gathered; reached from a page button
        // before the bundles have loaded, it leaves Update to gather them.
        GotAllAssetInfosLoadedInAllAssetBundles = GotAllAssetInfosLoadedInAllAssetBundles || allAssetInfosLoadedInAllAssetBundles.Count > 0;

    }
    /// <summary>
    /// Permet d'ajouter un sous dossier au path courant et refresh l'UI
    /// </summary>
    /// <param name="pathToAdd">nom du dossier de type string dossier/ </param>
    public void addPath(string pathToAdd)
    {
        // pathToAdd is the bare folder name, so "assets/" plus "ivr" becomes "assets/ivr/". The
        // level rises by one to stay in step with the path depth.
        currentPath = currentPath + pathToAdd + "/";
        currentLevel++;
        pageNumber = 1;
        createUI();
    }

    public void goBackInPath()
    {

        if (currentLevel > minLevel)
        {
            // Removes the trailing folder. "assets/a/b/" becomes "assets/a/". The level is never
            // lowered below minLevel, the top folder of the current mode.
            int lastIndex = currentPath.Substring(0, currentPath.Length - 1).LastIndexOf("/");
            if (lastIndex > 0)
            {
                string allCarateresPath = currentPath.Substring(0, lastIndex + 1);
                currentPath = allCarateresPath;
                currentLevel--;
                pageNumber = 1;
                createUI();
            }

        }
    }

}
