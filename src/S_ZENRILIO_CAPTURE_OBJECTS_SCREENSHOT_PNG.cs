/*
 * Saves a preview PNG of the first child at Start and offers static helpers that render the main
 * camera into a texture. Start creates the target folder under the project's data path when it is
 * missing and captures the screen to a file named after the child.
 */
using System;
using System.IO;
using UnityEngine;

public class S_ZENRILIO_CAPTURE_OBJECTS_SCREENSHOT_PNG : MonoBehaviour
{
    public GameObject theOBJ;
    public string savePath;
    
    // Start is called before the first frame update
    void Start()
    {
        // The object needs at least one child, or GetChild throws.
        theOBJ = this.transform.GetChild(0).gameObject;

        if (!Directory.Exists(Application.dataPath + "/" + savePath))
        {
            Directory.CreateDirectory(Application.dataPath + "/" + savePath);
        }
        
        ScreenCapture.CaptureScreenshot(Application.dataPath + "/" + savePath + "/" + theOBJ.name + "_preview.png");
        Debug.Log("screenshot");

    }
    

    public static Texture2D TakeScreenShot()
    {
        return Screenshot();
    }

    static Texture2D Screenshot()
    {
        Camera camera = Camera.main;

        int width = camera.pixelWidth;
        int height = camera.pixelHeight;
 
        RenderTexture rt = new RenderTexture(width, height, 32);
        camera.targetTexture = rt;
        Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
        CameraClearFlags oldCCF = camera.clearFlags;
        // A transparent clear color gives empty background pixels alpha zero in the ARGB32
        // texture; the target texture, active texture and clear flags are restored afterwards.
        camera.clearFlags = CameraClearFlags.Color;
        camera.backgroundColor = new Color(0, 0, 0, 0);
        camera.Render();
        RenderTexture.active = rt;
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        camera.targetTexture = null;
        RenderTexture.active = null;
        UnityEngine.Object.DestroyImmediate(rt);
        camera.clearFlags = oldCCF;
        return tex;
    }

    public static Texture2D SaveScreenshotToFile(string fileName)
    {
        var tex = Screenshot();
        var bytes = tex.EncodeToPNG();
        File.WriteAllBytes(fileName, bytes);
        return tex;
    }
}
