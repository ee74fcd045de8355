/*
 * Makes partly transparent materials of an imported model almost fully transparent.
 * optimizeMaterials stores the model root and starts a coroutine. In a single frame, the coroutine
 * scans every GameObject Unity holds, inactive ones included, and keeps those under the root that
 * have a renderer with a shared material. It sets alpha to 0.001 wherever alpha was below 0.99.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_ZENRILIO_AUTO_OPTIMIZE_2020_DAE_MATERIALS : MonoBehaviour
{
    public GameObject importedModelToOptimize;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void optimizeMaterials(GameObject newImportedModelToOptimize)
    {
        importedModelToOptimize = newImportedModelToOptimize;
        StartCoroutine(optimizeMaterialsCoroutine());
    }

    IEnumerator optimizeMaterialsCoroutine()
    {
        
        GameObject[] gameObjectsInTheLoadedScene =
            Resources.FindObjectsOfTypeAll(typeof(GameObject)) as
                GameObject[];
        
         foreach (GameObject go in gameObjectsInTheLoadedScene)
         {
             // IsChildOf is also true for the root itself, and importedModelToOptimize must be set
             // or reading its transform throws; for example, alpha 0.5 becomes 0.001, while 1.0 is
             // left as it is.
             if (go != null && go.transform.IsChildOf(importedModelToOptimize.transform)
                            && go.GetComponent<Renderer>() != null &&
                            go.GetComponent<Renderer>().sharedMaterial !=
                            null &&
                            go.GetComponent<Renderer>().sharedMaterial.color
                                .a < 0.99f)
             {
                 float newAlpha = 0.001f;

                 Color tempColor =
                     go.GetComponent<Renderer>().sharedMaterial.color;

                 tempColor.a = newAlpha;

                 // The shared material is changed, so every renderer using it is affected, not
                 // only those under this root.
                 go.GetComponent<Renderer>().sharedMaterial.color =
                     tempColor;

                 // A skinned mesh renderer has no mesh filter to count triangles from.
                 if (go.GetComponent<MeshFilter>() != null)
                     Debug.Log("Changing material transparency (less transparent) - Name : " +
                               go.GetComponent<Renderer>().sharedMaterial.name +
                               " - Triangles : " +
                               go.GetComponent<MeshFilter>().mesh.triangles.Length +
                               " - " + go.GetComponent<Renderer>().sharedMaterial
                                   .color.a.ToString("F2"));
             }
         }
        

        yield return null;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
