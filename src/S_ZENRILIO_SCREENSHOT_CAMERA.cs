/*
 * About one second after start, renders each active child camera once into an offscreen texture
 * and saves it as a JPEG in a Screenshots folder next to Assets, waiting one second after each
 * capture. The size is 1920x1080 times multiplicator; a multiplicator of 2 gives 3840x2160.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;

public class S_ZENRILIO_SCREENSHOT_CAMERA : MonoBehaviour
{
    int captureWidth = 1920;
    int captureHeight = 1080;
    public int multiplicator = 1;



    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(captureChildCameras());
    }

    IEnumerator captureChildCameras()
    {
        yield return new WaitForSeconds(1);	
        foreach (Transform child in transform){ // going through all children to get all of their cameras


            if (child.gameObject.GetComponent<Camera>() != null && child.gameObject.activeInHierarchy){
                // Application.dataPath ends in "/Assets", so this replacement gives, for example,
                // ".../Project/Assets" -> ".../Project/Screenshots/". The file name is the child's
                // name plus a timestamp to the second.
                string fileName = Application.dataPath.Replace("/Assets", "/Screenshots/") + child.name + "_"
                    + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".jpg";
                if (!Directory.Exists(Application.dataPath.Replace("/Assets", "/Screenshots/")))
                {
                    Directory.CreateDirectory(Application.dataPath.Replace("/Assets", "/Screenshots/"));
                }   
                // Uses a 24-bit depth buffer and 8 antialiasing samples.
                RenderTexture rt = RenderTexture.GetTemporary(captureWidth *  multiplicator, captureHeight *multiplicator, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB, 8);
                child.gameObject.GetComponent<Camera>().targetTexture = rt;
                Camera cam = child.gameObject.GetComponent<Camera>();
                // ReadPixels reads from the active render texture, so the previous one is saved
                // here and put back afterwards.
                RenderTexture currentRT = RenderTexture.active;
                RenderTexture.active = cam.targetTexture;
                cam.Render();
                Texture2D Image = new Texture2D(cam.targetTexture.width, cam.targetTexture.height, TextureFormat.ARGB32, false, false);
                Image.ReadPixels(new Rect(0, 0, cam.targetTexture.width, cam.targetTexture.height), 0, 0);
                Image.Apply();
                RenderTexture.active = currentRT;
                var Bytes = Image.EncodeToJPG();
                File.WriteAllBytes(fileName, Bytes);
                Debug.Log("Screenshot saved at path : " + fileName);


                yield return new WaitForSeconds(1);
            }

        
        }

    
    }

}
