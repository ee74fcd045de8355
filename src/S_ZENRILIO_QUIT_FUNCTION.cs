using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;




public class S_ZENRILIO_QUIT_FUNCTION : MonoBehaviour
{
    public GameObject quitMessage;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Shows the message first, then waits half a second before switching scene so the message can
    /// be seen.
    /// </summary>
    public void startQuit() {

        quitMessage.SetActive(true);
        StartCoroutine(quitRoutine());

    }



    IEnumerator quitRoutine() {

        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene("quit_scene");
    }

}
