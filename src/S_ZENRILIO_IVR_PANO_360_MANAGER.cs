/*
 * Shows one panorama material from a list on this object's renderer, with a matching preview
 * sprite. The user can step forward or back with wraparound, or pick from a dropdown. Start sets
 * the index to -1 so that its first nextPano360 call lands on index 0.
 */
using TMPro;
using UnityEngine;

public class S_ZENRILIO_IVR_PANO_360_MANAGER : MonoBehaviour
{


    public UnityEngine.UI.Dropdown pano360Dropdown;
    public Material[] pano360Materials;
    public string[] pano360NamesEnglish;
    public string[] pano360NamesFrench;
    public string[] pano360NamesGerman;
    public string[] pano360NamesSpanish;

    public Sprite[] pano360previewSprites;

    public int currentPano360;
    public UnityEngine.UI.Text pano360NameText;
    public GameObject pano360preview;
    

    public void Start() {
        currentPano360 = -1;
        nextPano360();

    }



    /// <summary>
    /// The dropdown value indexes the material array directly, so the option order must match the
    /// array order.
    /// </summary>
    public void updatePano360() {
        GetComponent<Renderer>().material = pano360Materials[pano360Dropdown.value];

    }


    /// <summary>
    /// Past the last material it wraps to 0. The preview sprite array is read at the same index, so
    /// it needs at least as many entries as the material array.
    /// </summary>
    public void nextPano360() {

        currentPano360 = currentPano360 + 1;

        if (currentPano360 > pano360Materials.Length - 1) { currentPano360 = 0; }

        GetComponent<Renderer>().material = pano360Materials[currentPano360];
        pano360preview.GetComponent<UnityEngine.UI.Image>().sprite = pano360previewSprites[currentPano360];
    }




    /// <summary>
    /// Below 0 it wraps to the last material.
    /// </summary>
    public void previousPano360()
    {

        currentPano360 = currentPano360 - 1;

        if (currentPano360 < 0) { currentPano360 = pano360Materials.Length - 1; }

        GetComponent<Renderer>().material = pano360Materials[currentPano360];
        pano360preview.GetComponent<UnityEngine.UI.Image>().sprite = pano360previewSprites[currentPano360];
    }

}
