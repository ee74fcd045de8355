using UnityEngine;

public class S_ZENRILIO_QUIT_AT_START : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Quit application");

        // Ends the player as soon as this object starts; in the editor Quit does nothing, so only
        // the log appears.
        Application.Quit();
    }

    void quitApp()
    {
    }
}
