/*
 * Switches between two UI layouts and their camera viewports, and Start picks the windowed layout.
 * Viewport rects are normalised, so the windowed layout gives the simulator camera the right 70%
 * of the screen, and the fullscreen layout gives both cameras the whole screen.
 */
using UnityEngine;

public class S_ZENRILIO_FullScreenMode : MonoBehaviour
{
    //UI
    public GameObject windowedUI;
    public GameObject fullscreenUI; 

    public Camera simulatorCamera;
    public Camera headsetCamera;

    void Start()
    {
        goWindowedUI();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void goWindowedUI()
    {
        windowedUI.SetActive(true);
        fullscreenUI.SetActive(false);

        simulatorCamera.rect = new Rect(0.3f, 0, 0.7f, 1);
        headsetCamera.rect = new Rect(0, 0, 1, 1);
    }

    public void goFullscreenUI()
    {
        windowedUI.SetActive(false);
        fullscreenUI.SetActive(true);

        simulatorCamera.rect = new Rect(0, 0, 1, 1);
        headsetCamera.rect = new Rect(0, 0, 1, 1);
    }

}
