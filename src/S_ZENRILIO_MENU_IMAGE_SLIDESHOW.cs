/*
 * Shows a menu background slideshow built from the JPEG files in a backgroundImages folder under
 * Application.persistentDataPath, and keeps that folder in step with a comma-separated list
 * returned by a server. Start creates the folder and records the local file names. It builds one
 * child Image per file and then cycles the visible picture on a timer. Three seconds after Start,
 * the server list is fetched and compared by exact name: local files the server does not list are
 * deleted, and listed files missing locally are downloaded. Each deletion or download calls
 * createImages again, which rebuilds every child from whatever is on disk at that moment.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;
using System.Net;
using System;

public class S_ZENRILIO_MENU_IMAGE_SLIDESHOW : MonoBehaviour
{
       
    /// <summary>
    /// One child transform per loaded JPEG, in Directory.GetFiles order; createImages allocates 99
    /// slots and then trims the array to the number actually loaded.
    /// </summary>
    public Transform[] imageArray;
    public int totalNumberOfImages; 
    public int currentImageIndex;
    /// <summary>
    /// Read once in Start, as both the first delay and the repeat interval of the timer.
    /// </summary>
    public float timeBetweenImages;
    int loadedImageCount;
    public float scaleSpeed;
    /// <summary>
    /// Built by appending each file name plus a comma; for a.jpg and b.jpg it becomes
    /// "a.jpg,b.jpg," and the trailing comma is then cut.
    /// </summary>
    public string imageList;
    public string[] localCustomBackgroundImagesList;
    /// <summary>
    /// Compared entry by entry with the local list using exact, case-sensitive string equality.
    /// </summary>
    public string[] serverCustomBackgroundImagesList;

    public float lastScreenHeight;

    void Start()
    {
        // The folder must exist before any GetFiles call, because Directory.GetFiles throws on a
        // missing directory.
        if (!Directory.Exists(Application.persistentDataPath + "/" + "backgroundImages" + "/"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/" + "backgroundImages" + "/");
        }
        // StartCoroutine runs this coroutine synchronously up to its first yield, so the local
        // name list is filled before the server coroutine starts.
        StartCoroutine(checkImageSlideshowUpdate());
        StartCoroutine(updateServerCustomBackgroundImagesList());
        createImages();
        InvokeRepeating("changeCurrentImageIndex", timeBetweenImages, timeBetweenImages);
    }

    /// <summary>
    /// Rebuilds the slideshow from the files currently on disk. If there are none, it shows this
    /// object's own Image as the fallback background. Otherwise it hides that Image and adds one
    /// transparent child per file, making only the first child opaque.
    /// </summary>
    void createImages()
    {
        foreach (Transform childT in transform)
        {
            // The texture and sprite made for each picture go with it, so a rebuild frees them.
            Destroy(childT.GetComponent<Image>().sprite.texture);
            Destroy(childT.GetComponent<Image>().sprite);
            Destroy(childT.gameObject);
        }
        // Files beyond the 99th cannot be stored here.
        imageArray = new Transform[99];
        loadedImageCount = 0;

        string savePath = Application.persistentDataPath + "/" + "backgroundImages" + "/";
        int numImages = Directory.GetFiles(Application.persistentDataPath + "/" + "backgroundImages" + "/", "*.jpg").Length;
        if (numImages == 0)
        {
            Debug.Log("There is no background images found");
            GetComponent<Image>().enabled = true;
            return;
        }
        else
        {
            GetComponent<Image>().enabled = false;
        }

        foreach (string objectFile in Directory.GetFiles(savePath,"*.jpg"))
        {            
            byte[] imagebytes = System.IO.File.ReadAllBytes(objectFile);
                // LoadImage resizes the texture to the decoded image, so 1920x1080 is only the
                // starting size and the Rect below uses the loaded width and height.
                Texture2D temporaryTexture = new Texture2D(1920, 1080,TextureFormat.ARGB32,false);
                temporaryTexture.LoadImage(imagebytes);
                Sprite tempSprite = Sprite.Create(temporaryTexture, new Rect(0, 0, temporaryTexture.width, temporaryTexture.height), new Vector2(0.5f, 0.5f), 1000.0f);

                GameObject go = new GameObject("MyGO", typeof(RectTransform));
                go.AddComponent<Image>();
                go.GetComponent<Image>().sprite = tempSprite;
                // Alpha 0 hides each picture; visibility is switched only by changing this alpha.
                go.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f,0.0f);
                go.GetComponent<RectTransform>().anchoredPosition = transform.position;
                go.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                go.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                go.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                // Each picture is centred and given this object's current rect size.
                go.GetComponent<RectTransform>().sizeDelta = transform.GetComponent<RectTransform>().rect.size;
                go.GetComponent<RectTransform>().transform.SetParent(transform);
                go.GetComponent<RectTransform>().transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                imageArray[loadedImageCount] = go.transform;
                loadedImageCount++;
            
        }
        // Trimming makes Length equal the loaded count, which the wrap-around in
        // changeCurrentImageIndex depends on.
        Array.Resize(ref imageArray, loadedImageCount);
        currentImageIndex = 0;
        imageArray[0].GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Called by InvokeRepeating. It counts the files on disk again, and if there are none it
    /// cancels the timer. With three images, the index goes 0, 1, 2 and then back to 0. Every
    /// picture is made transparent and then only the current one is made opaque.
    /// </summary>
    public void changeCurrentImageIndex()
    {
        int numImages = Directory.GetFiles(Application.persistentDataPath + "/" + "backgroundImages" + "/", "*.jpg").Length;
        if (numImages == 0)
        {
            CancelInvoke("changeCurrentImageIndex");
            return;
        }
        currentImageIndex += 1;
        if (currentImageIndex > imageArray.Length-1)
        {
            currentImageIndex = 0;
        }
        foreach (Transform gtemp in imageArray)
        {
            gtemp.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }
        imageArray[currentImageIndex].GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    IEnumerator checkImageSlideshowUpdate()
    {
        int numImages = Directory.GetFiles(Application.persistentDataPath + "/" + "backgroundImages" +"/", "*.jpg").Length;
        if (numImages == 0)
        {
            Debug.Log("There is no background images found");
            yield break;
        }

        foreach (System.IO.FileInfo fileTemp in new DirectoryInfo(Application.persistentDataPath + "/" + "backgroundImages" + "/").GetFiles("*.jpg"))
        {
            imageList = imageList + fileTemp.Name + ",";
        }
        imageList = imageList.Substring(0, imageList.Length - 1);
        localCustomBackgroundImagesList = imageList.Split(char.Parse(","));
        yield return null;
    }

    IEnumerator updateServerCustomBackgroundImagesList()
    {
        yield return new WaitForSeconds(3);
        // The licence key value is sent as a query parameter.
        string url = "http://www.slideshow-server.example/service/checkcustombackgroundimageslist.php?licenceKey=" + S_ZENRILIO_IVR_CFG.licenceKey;
        WWW www = new WWW(url);
        yield return www;

        //Check if there is an error
        if (!string.IsNullOrEmpty(www.error))
        {
            //If there is, show the error on console
            Debug.Log("Load request error: " + www.error);
            // Without the server's list nothing is compared, so the local pictures stay.
            yield break;
        }
        else
        {
            // An empty reply or "none" leaves the server list as it was; any other text is split
            // on commas.
            if (www.text != "" && www.text != "none")
            {
                serverCustomBackgroundImagesList = www.text.Split(char.Parse(","));
            }
            // "none" with local files present deletes all of them and rebuilds, which shows the
            // fallback background.
            if (www.text == "none" && localCustomBackgroundImagesList.Length != 0)
            {
                foreach (string s in localCustomBackgroundImagesList)
                {
                    File.Delete(Application.persistentDataPath + "/" + "backgroundImages" + "/" + s);
                }
                createImages();
            }
        }

        // The comparison runs only once the server has answered.
        StartCoroutine(compareLocalAndServerCustomBackgroundImages());
    }

    /// <summary>
    /// First pass: each local name missing from the server list is deleted and the slideshow is
    /// rebuilt. Second pass: each server name missing from the local list starts its own download
    /// coroutine, so several downloads can run at once.
    /// </summary>
    IEnumerator compareLocalAndServerCustomBackgroundImages()
    {
        foreach (string f1 in localCustomBackgroundImagesList)
        {
            bool isFound = false;
            foreach (string f2 in serverCustomBackgroundImagesList)
            {
                if (f1 == f2)
                {
                    isFound = true;
                }
            }
            //remove local file not found on the server
            if (!isFound)
            {
                File.Delete(Application.persistentDataPath + "/" + "backgroundImages" + "/" + f1);
                createImages();
            }
        }

        foreach (string f2 in serverCustomBackgroundImagesList)
        {
            bool isFound = false;
            foreach (string f1 in localCustomBackgroundImagesList)
            {
                if (f1 == f2)
                {
                    isFound = true;
                }
            }
            //download server files not found on the local device
            if (!isFound)
            {
                StartCoroutine(downloadServerCustomBackgroundImages(f2));
            }
        }
        yield return null;
    }

    /// <summary>
    /// The name is checked before it is used in a URL or a path. A HEAD request, polled every
    /// frame, confirms the file exists. Only then is the full file fetched with WWW, written under
    /// the same name and the slideshow rebuilt.
    /// </summary>
    IEnumerator downloadServerCustomBackgroundImages(string fileName)
    {                
        if (!isInsideBackgroundImagesFolder(fileName))
        {
            Debug.Log("WARNING : the file name " + fileName + " is not valid");
            yield break;
        }
        bool doesURLExist = false;
        string url = "http://www.slideshow-server.example/app/backgroundImages/" + fileName;
        HttpWebResponse response = null;
        var request = (HttpWebRequest)WebRequest.Create(url);
        request.Method = "HEAD";
        // The answer is awaited frame by frame, so a slow server does not freeze the menu.
        IAsyncResult pending = request.BeginGetResponse(null, null);
        while (!pending.IsCompleted)
        {
            yield return null;
        }
        try
        {
            // EndGetResponse throws WebException for error statuses such as 404, so in that case
            // response stays null and no download follows.
            response = (HttpWebResponse)request.EndGetResponse(pending);
        }
        catch (WebException)
        {
            Debug.Log("WARNING : the url http://www.slideshow-server.example/app/backgroundImages/" + fileName + " is not valid");
        }
        finally
        {
            // response is non-null only when EndGetResponse returned, which makes it the sole
            // signal that the URL exists.
            if (response != null)
            {
                response.Close();
                doesURLExist = true;
            }
        }
        if (doesURLExist)
        {
            WWW www4 = new WWW("http://www.slideshow-server.example/app/backgroundImages/" + fileName);
            while (!www4.isDone)
            {
                Debug.Log("Downloading " + fileName + " : " + www4.progress);
                yield return null;
            }

            if (www4 != null && www4.bytes != null)
            {
                // Saving under the server's name lets a later comparison match it exactly.
                File.WriteAllBytes(Application.persistentDataPath + "/" + "backgroundImages" + "/" + fileName, www4.bytes);
                createImages();
            }
        }
    }

    /// <summary>
    /// Resolves the combined path and accepts it only if it lies strictly below the folder. "a.jpg"
    /// passes. "../x.jpg" resolves outside and fails, and so do the folder itself and null or empty
    /// names. Path.Combine returns a rooted name unchanged, so absolute paths fail the prefix test.
    /// Because the base keeps its trailing separator, a sibling such as backgroundImagesX does not
    /// match.
    /// </summary>
    private static bool isInsideBackgroundImagesFolder(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return false;
        }
        try
        {
            string basePath = Path.GetFullPath(Application.persistentDataPath + "/" + "backgroundImages" + "/");
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            return fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            // GetFullPath throws on malformed paths; any such failure counts as outside the
            // folder.
            return false;
        }
    }
}
