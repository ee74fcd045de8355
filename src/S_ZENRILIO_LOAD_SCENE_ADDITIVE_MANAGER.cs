/*
 * Loads the scene "testscene" on top of the open one and, after a fixed two-second wait, hands its
 * root object to the player-centering and floor-generation components. It then hides the
 * slideshow, menu and waiting room and shows the settings. Start finds the player rig, start-point
 * picker and floor generator by object name, so they must exist and be active by then. The loaded
 * scene's root must be an active object named "loadSceneAdditiveRoot". unLoadSceneAdditive removes
 * the same scene by name.
 */
using System.Collections.Generic;
using System.Diagnostics;
using SharpConfig;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class S_ZENRILIO_LOAD_SCENE_ADDITIVE_MANAGER : MonoBehaviour
{
    public GameObject ImageSlideshow;
    public GameObject Menu;
    public GameObject Settings;
    public GameObject Player;
    public GameObject S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION;

    public GameObject S_ZENRILIO_GENERATE_VIRTUAL_FLOOR;
    
    public GameObject loadedProject;
    public GameObject WaitingRoom;
    


    void Start()
    {
        // GameObject.Find sees only active objects, and a null here makes the later GetComponent
        // call on Player throw.
        Player = GameObject.Find("[VRTK_SDKManager]");
        S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION = GameObject.Find("S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION");

        S_ZENRILIO_GENERATE_VIRTUAL_FLOOR = GameObject.Find("S_ZENRILIO_GENERATE_VIRTUAL_FLOOR");
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void loadSceneAdditive()
    {
        UnityEngine.Debug.Log("Loading additive scene");
        // An additive LoadScene finishes on the next frame, not during this call, so the root is
        // looked up only in the coroutine.
        SceneManager.LoadScene("testscene", LoadSceneMode.Additive);
        StartCoroutine(loadSceneAdditiveCoroutine());
        
        
    }
    System.Collections.IEnumerator loadSceneAdditiveCoroutine()
    {
        // A fixed delay, not a check on the load, decides when the root is searched for.
        yield return new WaitForSeconds(2);
        loadedProject = GameObject.Find("loadSceneAdditiveRoot");

        //ImageSlideshow
        ImageSlideshow.SetActive(false);
        Menu.SetActive(false);
        Settings.SetActive(true);


        // Needs loadedProject to be set, so the root must have been found above.
        addNavMeshScript();
        
       
        Player.GetComponent<S_ZENRILIO_IVR_SET_PLAYER_CENTER>().setPlayerCenter(loadedProject);

        this.S_ZENRILIO_GENERATE_VIRTUAL_FLOOR.GetComponent<S_ZENRILIO_GENERATE_VIRTUAL_FLOOR>().generateFloor(loadedProject);


        // FindObjectsOfType lists active objects in every loaded scene. Destroy takes effect at
        // the end of the frame, so the loop can run on safely.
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

        WaitingRoom.SetActive(false);
    }



    public void addNavMeshScript()
    {
        // GetComponentsInChildren includes the root itself. A second call on the same hierarchy
        // adds a second collider and nav mesh component to each renderer object.
        foreach (Transform child in loadedProject.GetComponentsInChildren<Transform>())
        {
            if(child.gameObject.GetComponent<Renderer>() != null)
            {
                child.gameObject.AddComponent<MeshCollider>();
                child.gameObject.AddComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>();
            }
            
        }
    }

    

    public void unLoadSceneAdditive()
    {
        
        // The unload runs asynchronously and is not awaited, so UnloadUnusedAssets starts while
        // the scene may still be in memory.
        SceneManager.UnloadSceneAsync("testscene");
        Resources.UnloadUnusedAssets();
    }









}
