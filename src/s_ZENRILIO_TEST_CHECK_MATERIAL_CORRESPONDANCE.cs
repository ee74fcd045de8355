/*
 * At start, checks whether the main texture of go's material matches that of any listed Resources
 * material and, on a match, swaps go's material for a transparent one loaded from Resources. Both
 * textures are first copied into readable Texture2D objects through a temporary RenderTexture,
 * since GetPixels works only on readable textures, and the copies are kept in the two public debug
 * fields for inspection. CompareTexture then decides the match pixel by pixel.
 */
using UnityEngine;

public class S_ZENRILIO_TEST_CHECK_MATERIAL_CORRESPONDANCE : MonoBehaviour
{

    public Texture2D sourceTex2Ddebug;
    public Texture2D checkAgainstTex2Ddebug;

    public GameObject go;
    // Start is called before the first frame update
    void Start()
    {

       Material windowsMat = Resources.Load("CompletlyTransparentMaterialForWindows", typeof(Material)) as Material;



        // Paths are relative to a Resources folder and name the materials to compare against.
        string[] allTheMatPath = new string[] { "WinnerDesignWindowsMaterialsToDelete/WinnerDesignWindowsMaterialsToDelete2" };


        if (go.GetComponent<Renderer>() != null)
        {
            foreach (var item in allTheMatPath)
            {
                Material mat = Resources.Load(item, typeof(Material)) as Material;

                // Without a Texture2D as main texture there is nothing to compare.
                if (mat != null && go.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D != null)
                {


                    Texture2D sourceTex2D = go.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D;
                    // Blitting onto a temporary sRGB render texture and reading it back gives a
                    // readable copy whatever the source texture's import settings.
                    var renderTex = RenderTexture.GetTemporary(sourceTex2D.width, sourceTex2D.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);

                    Graphics.Blit(sourceTex2D, renderTex);
                    // ReadPixels reads from RenderTexture.active, so the target is swapped in,
                    // read, and the previous active texture restored before the temporary one is
                    // released.
                    var previous = RenderTexture.active;
                    RenderTexture.active = renderTex;
                    var readableText = new Texture2D(sourceTex2D.width, sourceTex2D.height);
                    readableText.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
                    readableText.Apply();
                    RenderTexture.active = previous;
                    RenderTexture.ReleaseTemporary(renderTex);


                  
                    // The listed material is expected to have a Texture2D main texture; the
                    // condition above checks only go's.
                    Texture2D sourceTex2DCompareAgainst = mat.mainTexture as Texture2D;
                    var renderTex2 = RenderTexture.GetTemporary(sourceTex2DCompareAgainst.width, sourceTex2DCompareAgainst.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);

                    Graphics.Blit(sourceTex2DCompareAgainst, renderTex2);
                    var previous2 = RenderTexture.active;
                    RenderTexture.active = renderTex2;
                    var readableText2 = new Texture2D(sourceTex2DCompareAgainst.width, sourceTex2DCompareAgainst.height);
                    readableText2.ReadPixels(new Rect(0, 0, renderTex2.width, renderTex2.height), 0, 0);
                    readableText2.Apply();
                    RenderTexture.active = previous2;
                    RenderTexture.ReleaseTemporary(renderTex2);

                    sourceTex2Ddebug = readableText;
                    checkAgainstTex2Ddebug = readableText2;


                    if (CompareTexture(readableText, readableText2))
                    {
                        Debug.Log("!!!!!!!!!!!!! The material " + go.GetComponent<Renderer>().sharedMaterial.name+ " has the same maintexture as " + mat.name);
                        // Assigning sharedMaterial changes only this renderer's slot, not the
                        // material asset.
                        go.GetComponent<Renderer>().sharedMaterial = windowsMat;
                    }



                }
            }

        }


    }

    /// <summary>
    /// Returns false when pixel counts differ, otherwise true unless some pixel differs by more
    /// than 0.15 in all of r, g and b.
    /// </summary>
    bool CompareTexture(Texture2D first, Texture2D second)
    {
        var pixels1 = first.GetPixels();
        var pixels2 = second.GetPixels();
        // Only counts are compared, so 64x128 and 128x64 textures pass this check.
        if (pixels1.Length != pixels2.Length)
        {
            Debug.Log("The lengh is different : " + pixels1.Length + " vs "+ pixels2.Length);
            return false;
        }
        for (int i = 0; i < pixels1.Length; i++)
        {
            // A pixel is rejected only when all three channels exceed the threshold: (0.5,0.5,0.5)
            // against (0.7,0.6,0.5) differs by 0.2, 0.1 and 0 and is accepted, while against
            // (0.7,0.7,0.7) it is rejected. Alpha is ignored.
            if (Mathf.Abs(pixels1[i].r - pixels2[i].r) > 0.15f     &&     Mathf.Abs(pixels1[i].g - pixels2[i].g) > 0.15f     &&    Mathf.Abs(pixels1[i].b - pixels2[i].b) > 0.15f     )
            {
                Debug.Log("The value is different within threshold : " + pixels1[i] + " vs " + pixels2[i]);
                return false;
            }
        }

       
        return true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
