/*
 * Attaches prefabs from loaded bundles whose names start with hol_wd_ to the matching scene
 * objects under the object named Root. place first lists every asset in those bundles with its
 * file name. It then scans the scene objects below Root and compares the first word of each
 * object's name with each asset name without .prefab, ignoring case. On a match, it instantiates
 * the prefab as a child when the object's meshes total under 3000 triangles. Start finds the
 * bundle manager by name if none is assigned, so place must run after Start.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public class S_ZENRILIO_PLACE_GHOST_OPENINGS : MonoBehaviour
{

    public GameObject root;

    public S_ZENRILIO_AB_MANAGER S_ZENRILIO_AB_MANAGER;

    void Start()
    {
        if (S_ZENRILIO_AB_MANAGER == null)
        {
            S_ZENRILIO_AB_MANAGER = GameObject.Find("S_ZENRILIO_AB_MANAGER").GetComponent<S_ZENRILIO_AB_MANAGER>();
        }

    }
    void Update()
    {

    }

    public void place()
    {
        root = GameObject.Find("Root");
        // Clearing first keeps repeated calls from adding the same entries twice. The list is
        // rebuilt from the bundles that are loaded at the time of the call.
        allAssetInfosLoadedInAllAssetBundles.Clear();

        foreach (AssetBundle assetBundle in S_ZENRILIO_AB_MANAGER.loadedAssetBundles)
        {
            if (assetBundle.name.StartsWith("hol_wd_"))
            {
                foreach (string assetPath in assetBundle.GetAllAssetNames())
                {
                    int LastSlashAssetPathIndex = assetPath.LastIndexOf("/");
                    // Paths with no slash, or with a slash only at index 0, are skipped. For
                    // example, assets/x/door.prefab gives door.prefab.
                    if (LastSlashAssetPathIndex > 0)
                    {
                        string assetName = assetPath.Remove(0, LastSlashAssetPathIndex + 1);
                        allAssetInfosLoadedInAllAssetBundles.Add(new AllAssetInfosLoadedInAllAssetBundles(assetPath, assetName, assetBundle));
                    }
                }

            }
        }

        // IsChildOf is also true when the transform is Root itself, so Root is tested as well.
        foreach (GameObject sceneObject in GameObject.FindObjectsOfType<GameObject>())
        {
            if (sceneObject.transform.IsChildOf(root.transform))
            {
                // The name checks sit inside the asset loop, so each object is compared against
                // every asset. An object can receive several holograms if several assets share its
                // name.
                for (int i = 0; i < allAssetInfosLoadedInAllAssetBundles.Count; i++)
                {
                    if (sceneObject.transform.name.Contains("Hologram_Opening"))
                    {
                        Debug.Log("The object is a hologram opening - do nothing");
                    }

                    else if (sceneObject.transform.name.Contains("Réfrigérateur"))
                    {

                    }

                    else
                    {

                        // Keeps the text before the first space and strips double quotes, e.g.
                        // "Door 1" (copy) gives Door.
                        string objectName = sceneObject.name.Split(" "[0])[0];
                        objectName = objectName.Replace("\"", "");
                        string assetName = allAssetInfosLoadedInAllAssetBundles[i].AssetName.Replace(".prefab", "");
                        if (objectName.Contains("/"))
                        {
                            Debug.Log("Le nom de cet objet : " + objectName + " contient le caractère /, nous le remplacons par -");
                            objectName = objectName.Replace("/", "-");
                            Debug.Log("Le nouveau nom de cet objet est : " + objectName);
                        }

                        // For example, the object Door_A matches the asset door_a.prefab.
                        if (objectName.ToLower() == assetName.ToLower())
                        {

                            Component[] mfs = sceneObject.GetComponentsInChildren(typeof(MeshFilter));
                            int numberOfTriangles = 0;
                            foreach (MeshFilter mf in mfs)
                            {
                                // Dividing the index count by three gives the triangles in each
                                // mesh, summed over all child mesh filters.
                                numberOfTriangles += mf.sharedMesh.triangles.Length / 3;
                            }
                            // Objects with 3000 or more triangles get no hologram.
                            if (numberOfTriangles < 3000)
                            {
                                Debug.Log("object" + sceneObject.name + " found !! Number of triangles : " + numberOfTriangles);
                                GameObject go = Instantiate(allAssetInfosLoadedInAllAssetBundles[i].AssetBundle.LoadAsset<GameObject>(allAssetInfosLoadedInAllAssetBundles[i].AssetPath), sceneObject.transform.position, sceneObject.transform.rotation);
                                // The prefab is instantiated at the object's position and
                                // rotation, then parented to it. The name suffix lets the
                                // Hologram_Opening check skip it on later calls.
                                go.transform.parent = sceneObject.transform;
                                go.transform.name += "_Hologram_Opening";
                            }
                            else
                            {
                                Debug.Log("The object" + sceneObject.name + " has too much triangles in it (" + numberOfTriangles + "), it must be a decoration object so we don't place the hologram opening.");
                            }


                        }
                    }
                }
            }
        }

    }

    public List<AllAssetInfosLoadedInAllAssetBundles> allAssetInfosLoadedInAllAssetBundles = new List<AllAssetInfosLoadedInAllAssetBundles>();

    /// <summary>
    /// Holds one bundle asset: the full path used by LoadAsset, the file name used for matching,
    /// and the bundle it belongs to.
    /// </summary>
    public class AllAssetInfosLoadedInAllAssetBundles
    {
        public string AssetPath;
        public string AssetName;
        public AssetBundle AssetBundle;

        public AllAssetInfosLoadedInAllAssetBundles(string assetPath, string assetName, AssetBundle assetBundle)
        {
            this.AssetPath = assetPath;
            this.AssetName = assetName;
            this.AssetBundle = assetBundle;
        }
    }

}
