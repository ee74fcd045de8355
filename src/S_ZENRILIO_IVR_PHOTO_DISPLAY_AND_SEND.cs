/*
 * Lists the jpg screenshots saved for the current project under the persistent data folder and
 * shows each one as a thumbnail in UIContainer. The camera object OVcamera is switched on when the
 * list is shown and off when it is hidden. updateDisplay starts a coroutine that clears the old
 * thumbnails, reads the folder and loads one file per yield. The folder path is built from
 * S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME, so that name must be set before these methods run.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO; 
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class S_ZENRILIO_IVR_PHOTO_DISPLAY_AND_SEND : MonoBehaviour
{

    public GameObject UIContainer;
    public string[] photosPath;
    public GameObject[] photosUI;
    public GameObject photoUIContainer;

    public GameObject noPhotoUI;

    public GameObject showPhotosButton;

    public bool thereIsSomePhotos;


    
    public S_ZENDARIX_APPAREIL_PHOTO S_ZENDARIX_APPAREIL_PHOTO;

    // Start is called before the first frame update
    void Start()
    {

        photoUIContainer.SetActive(false);
        S_ZENDARIX_APPAREIL_PHOTO.OVcamera.SetActive(false);
    }
    



    public void updateDisplay() {

        S_ZENDARIX_APPAREIL_PHOTO.OVcamera.SetActive(true);

        noPhotoUI.SetActive(false);
        photoUIContainer.SetActive(true);
        updateDisplayStartCoroutine();

    }

    /// <summary>
    /// The coroutine started here still rebuilds the thumbnails inside the now hidden container.
    /// CancelInvoke stops only a pending timed call of updateDisplayStartCoroutine.
    /// </summary>
    public void hideDisplay()
    {
        S_ZENDARIX_APPAREIL_PHOTO.OVcamera.SetActive(false);

        photoUIContainer.SetActive(false);
        StartCoroutine("updateDisplayCoroutine");
        CancelInvoke("updateDisplayStartCoroutine");
    }


    public void updateDisplayStartCoroutine() {
        StartCoroutine("updateDisplayCoroutine");
    }



    /// <summary>
    /// The short wait comes before the clearing step, and each file load yields, so loading is
    /// spread over several frames. If the folder does not exist, the list stays empty and noPhotoUI
    /// keeps the state updateDisplay gave it.
    /// </summary>
    IEnumerator updateDisplayCoroutine() {
        UnityEngine.Debug.Log("Updating photos");
        yield return new WaitForSeconds(0.1f);

        DestroyItems();
        //Pour chaque image dans le dossier, on les charge.
        photosPath = new string[0];
        string path = Application.persistentDataPath + "/screenshots/"+S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME+"/";
        if (Directory.Exists((path)))     {

            //Load new Photos in array
            photosPath = Directory.GetFiles(Application.persistentDataPath + "/screenshots/" + S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME + "/", "*.jpg");
            UnityEngine.Debug.Log("Loading photos in directory : " + Application.persistentDataPath + "/screenshots/" + S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME + "/");
            photosUI = new GameObject[photosPath.Length];
            for (int i = 0; i < photosPath.Length; i++) {

                //Instantiate new photoUI
                GameObject newDisplayPhotoPrefab = Instantiate<GameObject>(Resources.Load("DisplayPhotoPrefab") as GameObject);
                newDisplayPhotoPrefab.transform.parent = UIContainer.transform;
                // The full file path is used as the thumbnail's name.
                newDisplayPhotoPrefab.name = photosPath[i];


                if (File.Exists(photosPath[i]))
                {
                    // The file's image is loaded into this texture, and the sprite covers the
                    // whole texture with its pivot at the center.
                    var tex = new Texture2D(312, 175, TextureFormat.DXT5, false);
                    var www = new WWW(photosPath[i]);
                    yield return www;
                    www.LoadImageIntoTexture(tex);
                    www.Dispose();
                    Sprite newSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    newDisplayPhotoPrefab.GetComponent<Image>().sprite = newSprite;
                }

                photosUI[i] = newDisplayPhotoPrefab;
            }

            if (photosUI.Length == 0) {noPhotoUI.SetActive(true);} else { noPhotoUI.SetActive(false); }



            // Lays out three thumbnails per row at 190 units per row and keeps the width. For
            // example, 7 photos give ceil(7/3) = 3 rows, so the height is 570.
            UIContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(UIContainer.GetComponent<RectTransform>().sizeDelta.x, Mathf.CeilToInt((float)photosPath.Length / 3) * 190);

        }


    }



    /// <summary>
    /// Opens the project's screenshot folder in Windows Explorer, which needs backslash separators
    /// in the path.
    /// </summary>
    public void ShowPhotosInExplorer() {

        string directoryPath = Application.persistentDataPath + "/screenshots/" + S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME + "/";

        directoryPath = directoryPath.Replace("/", "\\");
        Process.Start("explorer.exe", @directoryPath);
    }


    /// <summary>
    /// Runs at the start of each refresh so the previous thumbnails are removed before the new ones
    /// are added.
    /// </summary>
    public void DestroyItems() {
        foreach (Transform child in UIContainer.transform)
        {
            // The thumbnail's sprite and texture were made for it and are not freed with the object.
            Sprite sprite = child.GetComponent<Image>().sprite;
            if (sprite != null) { Destroy(sprite.texture); Destroy(sprite); }
            GameObject.Destroy(child.gameObject);
        }
    }


    /// <summary>
    /// Only checks that the folder exists, so the flag is true even when the folder holds no jpg
    /// files.
    /// </summary>
    public void checkIfThereIsSomePhotos() {
        if (Directory.Exists(Application.persistentDataPath + "/screenshots/" + S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME + "/"))
        {
            thereIsSomePhotos = true;
        }
        else
        {
            thereIsSomePhotos = false;
        }
    }
}
