/*
 * Loads a scene packed in an asset bundle stored under the app's persistent data folder, with a
 * two-stage loading text driven by one timer. It then sets up the player, start point and floor
 * for the scene's "Root" object. loadSceneAB stores projectName, which names both the bundle file
 * and the scene inside it, and starts the coroutine by its string name. The bundle stays in levels
 * until unLoadSceneAdditive unloads it together with the scene of the same name. Start sets the
 * bundle folder and finds the player rig, start-point picker and floor generator by name.
 */
using System.Collections;
using System.Collections.Generic;
using SharpConfig;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class S_ZENRILIO_LOAD_SHOWCASE : MonoBehaviour
{
    public GameObject ImageSlideshow;
    public GameObject Menu;
    public GameObject Settings;
    public GameObject Player;
    public GameObject S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION;

    public GameObject S_ZENRILIO_GENERATE_VIRTUAL_FLOOR;
    
    public GameObject loadedProject;
    public GameObject WaitingRoom;
    public GameObject Showcase_Menu_UI;
    public GameObject loading_UI;

    public Text loading_Text;

    public string AbStatus;
    /// <summary>
    /// Reset to false at each load and set true only when the bundle file gives no bundle.
    /// </summary>
    public bool loadingError;


    public string showcaseABpath;

    public string projectName;

    /// <summary>
    /// Kept so the bundle can be unloaded later; a null value also makes unLoadSceneAdditive do
    /// nothing.
    /// </summary>
    public AssetBundle levels;


    /// <summary>
    /// Not reset between the two stages, so the second stage's text goes on counting from where the
    /// first stopped.
    /// </summary>
    public float timer;


    void Start()
    {
        showcaseABpath = Application.persistentDataPath + "/showcase/";
        projectName = "";
        Player = GameObject.Find("[VRTK_SDKManager]");
        S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION = GameObject.Find("S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION");

        S_ZENRILIO_GENERATE_VIRTUAL_FLOOR = GameObject.Find("S_ZENRILIO_GENERATE_VIRTUAL_FLOOR");
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void loadSceneAB(string newprojectName)
    {
        projectName = newprojectName;
        // Starting by string lets StopCoroutine("loadSceneAdditiveCoroutine") stop it. A second
        // call while a load runs starts a second copy alongside it.
        StartCoroutine("loadSceneAdditiveCoroutine");
        
    }
    System.Collections.IEnumerator loadSceneAdditiveCoroutine()
    {
        
        Menu.SetActive(false);
        Showcase_Menu_UI.SetActive(false);
        loading_UI.SetActive(true);
        loadingError = false;

        // The path is the folder plus projectName; with projectName "A" it reads ".../showcase/A".
        AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(showcaseABpath + projectName);

        timer = 0f;

        while (!request.isDone)
        {

            
            timer += Time.deltaTime;
            // Seconds wrapped at 60; e.g. timer 75.3 displays "15.30 s".
            float seconds = timer % 60f;
            loading_Text.text = "Chargement en cours (1/2) " + seconds.ToString("F2") + " s";

            yield return null; // Attends la fin du chargement

            
        }
        yield return request;




        // assetBundle is null when the file is missing or cannot be read as a bundle.
        levels = request.assetBundle;
        // A missing or unreadable bundle has no scene to load: the error is flagged and the menu
        // comes back in place of the loading screen.
        if (levels == null)
        {
            loadingError = true;
            loading_UI.SetActive(false);
            Menu.SetActive(true);
            yield break;
        }




        yield return new WaitForSeconds(.5f);
        // The bundle must hold a scene named exactly projectName, since the scene is loaded by
        // that name.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(projectName, LoadSceneMode.Additive);

        // Attendre que la scène soit chargée
        while (!asyncLoad.isDone)
        {
           
            
            timer += Time.deltaTime;
            float seconds = timer % 60f;
            loading_Text.text = "Chargement en cours (2/2) " + seconds.ToString("F2") + " s";

            yield return null; // Attends la fin du chargement
        }
        yield return new WaitForSeconds(.5f);


        // Takes the first active object named "Root" in any loaded scene. If none is found, the
        // player and floor steps are skipped, but the UI still switches below.
        loadedProject = GameObject.Find("Root");



        if(loadedProject != null)
        {
            

            Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER>().setPlayerCenter(loadedProject);
            // Centering runs first, then the start-point picker.
            S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION.GetComponent<S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION>().selectStartPoint();

            S_ZENRILIO_GENERATE_VIRTUAL_FLOOR.GetComponent<S_ZENRILIO_GENERATE_VIRTUAL_FLOOR>().generateFloor(loadedProject);
        }


        foreach (GameObject childGameObject in FindObjectsOfType<GameObject>())
        {
            if (childGameObject.name == "instantiatedObjectsContainer")
            {
                Destroy(childGameObject);
            }
            if (childGameObject.name == "virtualFloor")
            {
                Destroy(childGameObject);
            }
        }
        // Find sees only active objects; an inactive or absent "Delete" is left alone.
        GameObject deleteButton = GameObject.Find("Delete");
        if (deleteButton != null)
        {
            deleteButton.SetActive(false);
        }



        ImageSlideshow.SetActive(false);
        Menu.SetActive(false);
        Settings.SetActive(true);

        WaitingRoom.SetActive(false);
        loading_UI.SetActive(false);
    }



    /// <summary>
    /// Each renderer object gets a MeshCollider and a nav mesh component, and its shadows are made
    /// two-sided. AddComponent returns the component it added, so the check passes whenever the
    /// collider was added.
    /// </summary>
    public void addNavMeshScript()
    {
        foreach (Transform child in loadedProject.GetComponentsInChildren<Transform>())
        {
            if(child.gameObject.GetComponent<Renderer>() != null)
            {
                if(child.gameObject.AddComponent<MeshCollider>() != null)
                {
                    child.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
                }
                
            }
            if(child.gameObject.GetComponent<Renderer>() != null)
            {


                Renderer rend = child.GetComponent<Renderer>();
                // TwoSided makes back faces cast shadows as well as front faces.
                rend.shadowCastingMode = ShadowCastingMode.TwoSided;



            }
        }
    }

    

    public void unLoadSceneAdditive()
    {
        if(levels != null)
        {
            // Unload(false) keeps objects already loaded from the bundle alive. The scene unload
            // that follows is asynchronous and not awaited.
            levels.Unload(false);
            SceneManager.UnloadSceneAsync(projectName);
            Resources.UnloadUnusedAssets();
        }
        
        
    }


  

    




}
