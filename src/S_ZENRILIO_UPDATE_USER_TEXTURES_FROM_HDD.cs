/*
 * Applies JPEG textures from the folder of the last imported model to every active renderer whose
 * material name contains USER. goUpdate raises a static flag, and the next Update derives the
 * folder from the importer's static path and file name, clears the flag and starts LoadMat.
 * LoadMat turns each matching material name into a key, loads every .jpg in that folder whose name
 * contains the key, reads tiling from the file name and assigns the texture to the renderer,
 * yielding a frame per texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.IO;


public class S_ZENRILIO_UPDATE_USER_TEXTURES_FROM_HDD : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; the first Update that sees it clears it, so one request starts one
    /// coroutine.
    /// </summary>
    public static bool updateMaterial;
    public TriLib.Samples.S_ZENRILIO_IMPORT_FROM_2020_FUSION S_ZENRILIO_IMPORT_FROM_2020_FUSION;
    public string folderTolookFor;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (updateMaterial)
        {
            // Example: a path ending in /room.fbx with file name room.fbx leaves the folder with
            // its trailing slash, which the file read below needs because it joins folder and file
            // name directly. Replace removes every occurrence of the name, not only the last one.
            folderTolookFor = TriLib.Samples.S_ZENRILIO_IMPORT_FROM_2020_FUSION.loadedFilePath.Replace(TriLib.Samples.S_ZENRILIO_IMPORT_FROM_2020_FUSION.loadedFileName, "");
            StartCoroutine(LoadMat());

            updateMaterial = false;
        }
    }

    public IEnumerator LoadMat()
    {
        GameObject[] allObjects = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];

        for (int i = 0; i < allObjects.Length; i++)
        {
          
            GameObject go = allObjects[i];

            if (go.GetComponent<Renderer>() != null)
            {
               
                // Reading material gives this renderer its own material instance. Its string form
                // is the name followed by type and instance suffixes, which the next lines strip
                // to leave the bare name.
                string materialReference = go.GetComponent<Renderer>().material + "";

                materialReference = materialReference.Replace(" (UnityEngine.Material)", "");
                materialReference = materialReference.Replace(" (Instance)", "");
                

                if (materialReference.Contains("USER"))
                {
                    string finalName = "";

                    Debug.Log(materialReference);
                  

                    // The USER tag may sit after a 2, 3 or 4 character prefix; the first offset
                    // that starts with USER wins, else the name is taken from its first USER. Names
                    // shorter than 4 characters make Substring throw.
                    string USERTest1 = materialReference.Substring(2);
                    string USERTest2 = materialReference.Substring(3);
                    string USERTest3 = materialReference.Substring(4);

                    if (USERTest1.StartsWith("USER"))
                        finalName = USERTest1;
                    else
                    {
                        if (USERTest2.StartsWith("USER"))
                            finalName = USERTest2;
                        else
                        {
                            if (USERTest3.StartsWith("USER"))
                                finalName = USERTest3;
                            else
                                finalName = materialReference.Substring(materialReference.IndexOf("USER"));
                        }
                    }

                    Debug.Log("finalName : " + finalName);

                    

                    var folder = new DirectoryInfo(folderTolookFor);
                    FileInfo[] fileList = folder.GetFiles("*.jpg");

                    foreach (FileInfo file in fileList)
                    {


                        // This is a substring match, so a key of USER1 also picks up files for
                        // USER12. When several files match, each is applied in turn and the last
                        // one stays.
                        if (file.Name.Contains(finalName))
                        {
                           
                            // Example: AB_USER1_50_25.jpg splits into AB, USER1, 50 and 25, giving
                            // x tiling 50 and y tiling 25. Names with fewer than four fields, or
                            // with non-numeric fields, make the parse throw.
                            string[] fileNameInfos = file.Name.Replace(".jpg","").Split(char.Parse("_"));

                            float xTilling = float.Parse(fileNameInfos[2]);
                            float yTilling = float.Parse(fileNameInfos[3]);


                            Debug.Log("Chargement de la texture " + file.Name + " pour la matière " + finalName + "xTilling : " + xTilling + " yTilling : " + yTilling);

                            
                            Texture2D tex = null;
                            byte[] fileData = File.ReadAllBytes(folderTolookFor + file.Name);
                            tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                            tex.LoadImage(fileData);  //..this will auto-resize the texture dimensions.

                        

                           

                            Texture2D tex2 = Instantiate(tex);

                           TextureScale.Bilinear(tex2, 1024, 1024);

                            // Yielding a plain object waits one frame, so textures are applied one
                            // per frame.
                            yield return tex2;

                            go.GetComponent<Renderer>().material.mainTexture = tex2;
                            go.GetComponent<Renderer>().material.color = Color.white;

                            // Example: a tiling of 50 gives a scale of 25.4 / 50 = 0.508.
                            go.GetComponent<Renderer>().material.mainTextureScale = new Vector2(25.4f / xTilling, 25.4f / yTilling);

                            

                            tex2 = null;
                        }
                    }

                    fileList = null;

                    // These overrides run after the file loop, so they replace any scale taken
                    // from a file name.
                    if (go.name.Contains("TAPIS"))
                    {
                        go.GetComponent<Renderer>().material.mainTextureScale = new Vector2(2000, 2000);
                    }

                    if (go.name.Contains("TABLEAU"))
                    {
                        go.GetComponent<Renderer>().material.mainTextureScale = new Vector2(2000, 2000);
                    }

                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();

                    finalName = null;
                }
            }

            go = null;
        }

        allObjects = null;

       


    }

    public static void goUpdate()
    {
        updateMaterial = true;
    }



}
