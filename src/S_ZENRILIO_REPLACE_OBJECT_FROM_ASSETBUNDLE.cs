/*
 * Loads an asset bundle named objrb and uses its asset names to swap or hide matching objects
 * inside an imported model's hierarchy. Start begins the asynchronous bundle load and creates two
 * empty root containers. When loading ends, each asset's bare name becomes a key.
 * searchForObjectToReplace moves each object whose name contains a key into oldObjectContainer and
 * spawns the matching asset at the same position under replacedObjectContainer.
 * searchForObjectToHide only deactivates the matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_ZENRILIO_REPLACE_OBJECT_FROM_ASSETBUNDLE : MonoBehaviour
{
    public S_ZENRILIO_IVR_IMPORT_3D_MODEL S_ZENRILIO_IVR_IMPORT_3D_MODEL;
    public AssetBundle loadedBundle;
    /// <summary>
    /// Full asset paths from GetAllAssetNames, which are lowercase; loadedBundleContentsName holds
    /// the bare name at the same index.
    /// </summary>
    public string[] loadedBundleContents;
    public string[] loadedBundleContentsName;

    /// <summary>
    /// Parent of every spawned replacement.
    /// </summary>
    public GameObject replacedObjectContainer;
    public GameObject oldObjectContainer;

    // Start is called before the first frame update
    void Start()
    {
        // The bundle loads asynchronously. The search methods use loadedBundleContentsName and
        // throw until this coroutine has filled it.
        // objrb sits in the resources folder named by resourcespath.txt, beside rescommon and resrb.
        StartCoroutine(loadBundle(System.IO.File.ReadAllText(Application.dataPath + "/StreamingAssets" + "/" + "resourcespath.txt").TrimEnd('\r', '\n') + "objrb"));

        GameObject newGOreplacedObjectContainer = new GameObject();
        newGOreplacedObjectContainer.name = "replacedObjectContainer";
        replacedObjectContainer = newGOreplacedObjectContainer;

        GameObject newGOoldObjectContainer = new GameObject();
        newGOoldObjectContainer.name = "oldObjectContainer";
        oldObjectContainer = newGOoldObjectContainer;

        oldObjectContainer.AddComponent<S_ZENDARIX_SET_INACTIVE_AFTER_A_DELAY>();
    }

    /// <summary>
    /// Name matching ignores case and tests for containment. An object named "Chair_01" matches
    /// both "chair" and "chair_01", so it spawns two replacements. Moving a match changes the root
    /// of its children, so a child met after its parent no longer passes the root test.
    /// </summary>
    public void searchForObjectToReplace(GameObject containerWhereToLook)
    {
        foreach (GameObject obj in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
        {
            if(obj.transform.root == containerWhereToLook.transform)
            { 
                foreach (string assetName in loadedBundleContentsName)
                {
                    if (obj.name.IndexOf(assetName, System.StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        Debug.Log("Found object name : " + obj.name + " corresponding with asset : " + assetName);
                        obj.transform.parent = oldObjectContainer.transform;
                        // Position and rotation are read now, while the asset loads on later
                        // frames.
                        StartCoroutine(loadAssetInAssetBundle(assetName, obj.transform.position, obj.transform.eulerAngles));
                        obj.SetActive(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Deactivates matches in place, without moving them or loading anything.
    /// </summary>
    public void searchForObjectToHide(GameObject containerWhereToLook)
    {
        foreach (GameObject obj in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
        {
            if (obj.transform.root == containerWhereToLook.transform)
            {
                foreach (string assetName in loadedBundleContentsName)
                {
                    if (obj.name.IndexOf(assetName, System.StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        obj.SetActive(false);
                    }
                }
            }
        }
    }

    //Load the asset bundle
    IEnumerator loadBundle(string bundlePath)
    {
        // Logs once per frame until the load request completes.
        AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(bundlePath);
        while(!bundleLoadRequest.isDone)
        {
            Debug.Log("Loading assetbundle at path" + bundlePath);
            yield return null;
        }
        yield return bundleLoadRequest;
        var myLoadedAssetBundle = bundleLoadRequest.assetBundle;
        // On failure the name arrays stay null.
        if (myLoadedAssetBundle == null)
        {
            Debug.Log("Loading failed of assetbundle at path" + bundlePath);
            yield break;
        }

        if (myLoadedAssetBundle)
        {
            // Waits until every asset in the bundle has loaded before the names are published.
            AssetBundleRequest request = myLoadedAssetBundle.LoadAllAssetsAsync();
            yield return request;
        }

        loadedBundle = myLoadedAssetBundle;
        if(loadedBundle!= null)
        {
            Debug.Log("Loading succeed of assetbundle at path "+bundlePath+ " réussi");
        }

        loadedBundleContents = loadedBundle.GetAllAssetNames();
        loadedBundleContentsName = new string[loadedBundleContents.Length];
        for (int i = 0; i < loadedBundleContents.Length; i++)
        {
            // Example: "assets/models/chair_01.prefab" splits into parts ending in
            // "chair_01.prefab", and the text before the first dot gives "chair_01".
            string[] splitCurrentPath = loadedBundleContents[i].Split("/"[0]);
            string justname = loadedBundleContents[i].Split("/"[0])[splitCurrentPath.Length - 1].Split("."[0])[0];
            loadedBundleContentsName[i] = justname;
        }
    }

    IEnumerator loadAssetInAssetBundle(string assetName, Vector3 assetPosition, Vector3 assetRotation)
    {
        Debug.Log("loading asset name : " + assetName);

        // The asset is requested by its bare name.
        AssetBundleRequest requestAsset = loadedBundle.LoadAssetAsync(assetName, typeof(GameObject));
        yield return requestAsset;
        
        GameObject requestGameObject = requestAsset.asset as GameObject;
        if (requestGameObject != null)
        {
            Debug.Log("Instantiate object name : " + requestAsset);
            GameObject objectToInstantiateInScene = Instantiate(requestGameObject, assetPosition, Quaternion.Euler(assetRotation), replacedObjectContainer.transform);
            // Adds 180° around x on top of the rotation copied from the replaced object.
            objectToInstantiateInScene.transform.eulerAngles = new Vector3(objectToInstantiateInScene.transform.eulerAngles.x + 180.0f, objectToInstantiateInScene.transform.eulerAngles.y, objectToInstantiateInScene.transform.eulerAngles.z);
        } else
        {
            Debug.Log("requestGameObject is null");
        }
    }
}
