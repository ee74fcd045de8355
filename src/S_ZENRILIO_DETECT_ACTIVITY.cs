/*
 * Screensaver exit: hides the cursor, then any leftward or downward mouse movement, or any held
 * key, shows the cursor again and loads scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class S_ZENRILIO_DETECT_ACTIVITY : MonoBehaviour
{


    // Use this for initialization
    void Start()
    {
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {


        // Only negative axis values count, so moving the mouse only right or up does not trigger
        // the exit.
        if (Input.GetAxis("Mouse X") < 0)
        {
            doTheThing();
        }
        if (Input.GetAxis("Mouse Y") < 0)
        {
            doTheThing();
        }
        if (Input.anyKey)
        {
            doTheThing();
        }
    }
    public void doTheThing()
    {
        Cursor.visible = true;
        SceneManager.LoadScene(0);
    }
}
