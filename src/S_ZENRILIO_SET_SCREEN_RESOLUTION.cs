using UnityEngine;

public class S_ZENRILIO_SET_SCREEN_RESOLUTION : MonoBehaviour {

    public int screenResolutionX = 1920;
    public int screenResolutionY = 1080;

    // Use this for initialization
    void Start () {
        // Forces fullscreen at the given size, 1920x1080 by default.
        UnityEngine.Screen.SetResolution(screenResolutionX, screenResolutionY, true);
        UnityEngine.Screen.fullScreen = true;
        // Quality level 5 is applied along with its costly changes.
        QualitySettings.SetQualityLevel(5, true);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
