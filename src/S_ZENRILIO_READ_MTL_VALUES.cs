/*
 * Parses an .mtl file into one record per material, then rewrites the shared materials of every
 * loaded object whose root carries S_ZENRILIO_IVR_IMPORT_3D_MODEL. readMtlValues fills
 * optimizedMaterialsFromDataInFile and MtlPath, then starts applyParametersToSceneMaterials, which
 * reads both. Each matching material is first given glossiness 0.5 and either an opaque or a
 * premultiplied transparent Standard setup, chosen by its alpha. Records whose name matches the
 * material then supply glossiness from Ns and, optionally, a normal map. Mirror-like materials
 * become fully glossy and metallic, and gain a MeshCollider and a realtime reflection probe.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.IO.Compression;

/// <summary>
/// Reads Ka, Kd, Ks, Ns and map_bump per material from an .mtl file, then rewrites the shared
/// materials of objects whose root carries S_ZENRILIO_IVR_IMPORT_3D_MODEL. Unlike the SKP variant,
/// it does not whiten textured materials and it detects more kinds of mirror.
/// </summary>
public class S_ZENRILIO_READ_MTL_VALUES : MonoBehaviour
{
    /// <summary>
    /// Start forces this to false, so normal maps load only if it is set to true after Start has
    /// run.
    /// </summary>
    public bool load_map_bump = false;

    /// <summary>
    /// Name of the material whose values are being gathered, with "§" replaced by "___" so it can
    /// match the scene material name.
    /// </summary>
    public string Mtlnewmtl = "";
    public string MtlMap_Bump = "";

    public string MtlKa = "";
    public string MtlKd = "";
    public string MtlKs = "";
    /// <summary>
    /// Folder of the last .mtl read, which is the text before its last backslash; map_bump paths
    /// are joined to it with a backslash.
    /// </summary>
    public string MtlPath = "";
    public float MtlNs = 0.0f;
    /// <summary>
    /// Records are appended on every read and never cleared, so a second file adds to the first;
    /// the apply pass checks all of them.
    /// </summary>
    public List<OptimizedMaterialsFromDataInFile> optimizedMaterialsFromDataInFile = new List<OptimizedMaterialsFromDataInFile>();
    // Transparent materials already halved, so a material shared by several renderers or met again
    // by a later import is halved once.
    List<Material> halvedMaterials = new List<Material>();

    void Start()
    {
        load_map_bump = false;
    }

    /// <summary>
    /// Ka, Kd and Ks keep the whole raw line; only Ns is parsed to a number.
    /// </summary>
    public class OptimizedMaterialsFromDataInFile
    {

        public string MatName;
        public string Ka;
        public string Kd;
        public string Ks;
        public float Ns;
        public string Map_Bump;

        public OptimizedMaterialsFromDataInFile(string matname, string ka, string kd, string ks, float ns, string map_bump)
        {
            MatName = matname;
            Ka = ka;
            Kd = kd;
            Ks = ks;
            Ns = ns;
            Map_Bump = map_bump;
        }
    }
    /// <summary>
    /// Example: "C:\m\a.mtl" gives MtlPath "C:\m". If the file is missing, no record is added, but
    /// the apply pass still runs over the records already held.
    /// </summary>
    public void readMtlValues(string Path)
    {


        var mtlfile = Path;
        var mtlFolder = mtlfile;
        int LastIndexSlash = mtlFolder.LastIndexOf(@"\");
        if (LastIndexSlash > 0)
        {
            mtlFolder = mtlFolder.Substring(0, LastIndexSlash);
        }
        MtlPath = mtlFolder;

        if (File.Exists(mtlfile))
        {
            using StreamReader mtlstreamReader = new StreamReader(mtlfile);

            string mtlcurrentLine;
            // Lines before the first newmtl are ignored, because values are only collected once
            // this is true.
            bool firststart = false;

            while ((mtlcurrentLine = mtlstreamReader.ReadLine()) != null)
            {
                //We first import the value in the list of OptimizedMaterialsFromDataInFile every time we find a new material .

                if (firststart == true)
                {
                    if (mtlcurrentLine.Contains("map_bump"))
                    {
                        // Keeps everything after the first space, so "map_bump n.png" becomes
                        // "n.png".
                        MtlMap_Bump = mtlcurrentLine.Substring(mtlcurrentLine.IndexOf(' ') + 1); ; //Removing map_bump part of the line
                    }
                    // The K checks are substring tests, so a "newmtl" name containing "Ka" also
                    // sets that value. Ns is read only from a line that starts with the Ns keyword.
                    if (mtlcurrentLine.Contains("Ka")) MtlKa = mtlcurrentLine;
                    if (mtlcurrentLine.Contains("Kd")) MtlKd = mtlcurrentLine;
                    if (mtlcurrentLine.Contains("Ks")) MtlKs = mtlcurrentLine;
                    if (mtlcurrentLine.TrimStart().StartsWith("Ns "))
                    {
                        // Trace: "Ns 96.078431" becomes "96.078431", is cut at the last dot to
                        // "96", and parses to 96, which the apply pass turns into glossiness
                        // 0.096.
                        string extractNsValue = mtlcurrentLine.Replace(@"Ns ", "");
                        int LastIndexDot = extractNsValue.LastIndexOf(@".");
                        if (LastIndexDot > 0)
                        {
                            extractNsValue = extractNsValue.Substring(0, LastIndexDot);
                        }
                        Debug.Log("extractNsValue : " + extractNsValue);
                        MtlNs = float.Parse(extractNsValue);
                    }

                    // This test runs after the value tests on the same line, so the record for the
                    // previous material is stored before the name switches. Ka, Kd and Ns are
                    // cleared for the next material.
                    if (mtlcurrentLine.Contains("newmtl"))
                    {
                        optimizedMaterialsFromDataInFile.Add(new OptimizedMaterialsFromDataInFile(Mtlnewmtl, MtlKa, MtlKd, MtlKs, MtlNs, MtlMap_Bump));
                        Mtlnewmtl = mtlcurrentLine.Replace(@"newmtl ", "");
                        Mtlnewmtl = Mtlnewmtl.Replace(@"§", "___"); //We can't stand the chariter ´so in generated mtl

                        MtlKa = "";
                        MtlKd = "";
                        MtlNs = 0.0f;
                    }
                }

                // The first newmtl only sets the name. The true branch above is tested first, so
                // this line is not also stored as a record.
                if (firststart == false)
                {
                    if (mtlcurrentLine.Contains("newmtl"))
                    {
                        Mtlnewmtl = mtlcurrentLine.Replace(@"newmtl ", "");
                        Mtlnewmtl = Mtlnewmtl.Replace(@"§", "___"); //We can't stand the chariter ´so in generated mtl

                        firststart = true;
                    }
                }

            }

            //Save last Material in file
            optimizedMaterialsFromDataInFile.Add(new OptimizedMaterialsFromDataInFile(Mtlnewmtl, MtlKa, MtlKd, MtlKs, MtlNs, MtlMap_Bump));
        }

        // This runs even when the file was not found.
        StartCoroutine(applyParametersToSceneMaterials());
    }
    /// <summary>
    /// Everything happens before the single yield at the end, so the whole pass runs inside the
    /// StartCoroutine call. FindObjectsOfTypeAll also returns inactive objects, and the root test
    /// narrows them. Because sharedMaterial is edited, each change reaches every renderer that uses
    /// that material.
    /// </summary>
    IEnumerator applyParametersToSceneMaterials()
    {
        var objs = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in objs)
        {
            if (go != null)
            {
                if (go.GetComponent<Renderer>() != null)
                {
                    if (go.GetComponent<Renderer>().sharedMaterial != null)
                    {
                        if (go.transform.root.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>() != null)
                        {
                            // Baseline glossiness; it is replaced below by Ns or by the mirror
                            // setup.
                            go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", 0.5f);

                            // Above 0.95 the material is opaque and below 0.94 it is transparent.
                            // An alpha from 0.94 to 0.95 keeps its current mode.
                            if (go.GetComponent<Renderer>().sharedMaterial.color.a > 0.95)
                            {
                                go.GetComponent<Renderer>().sharedMaterial.shader = UnityEngine.Shader.Find("Standard");
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 0.0f);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_ZWrite", 1);
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHATEST_ON");
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHABLEND_ON");
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                                go.GetComponent<Renderer>().sharedMaterial.renderQueue = -1;
                            }

                            // Alpha is halved, so 0.8 becomes 0.4. A shared material met again, in
                            // this pass or a later one, keeps its halved alpha.
                            if (go.GetComponent<Renderer>().sharedMaterial.color.a < 0.94 && !halvedMaterials.Contains(go.GetComponent<Renderer>().sharedMaterial))
                            {
                                //Set transparent material
                                go.GetComponent<Renderer>().sharedMaterial.shader = UnityEngine.Shader.Find("Standard");
                                // Mode 3 with _ALPHAPREMULTIPLY_ON and the Transparent queue is
                                // the Standard shader's premultiplied transparent setup.
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 3.0f);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                                go.GetComponent<Renderer>().sharedMaterial.SetInt("_ZWrite", 0);
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHATEST_ON");
                                go.GetComponent<Renderer>().sharedMaterial.DisableKeyword("_ALPHABLEND_ON");
                                go.GetComponent<Renderer>().sharedMaterial.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                                go.GetComponent<Renderer>().sharedMaterial.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
                                float alpha = 0.5f;
                                Color newObjectColor = go.GetComponent<Renderer>().sharedMaterial.color;
                                newObjectColor.a = go.GetComponent<Renderer>().sharedMaterial.color.a * alpha;
                                go.GetComponent<Renderer>().sharedMaterial.color = newObjectColor;
                                halvedMaterials.Add(go.GetComponent<Renderer>().sharedMaterial);
                            }

                            // Every record with the same name is applied in list order, so a later
                            // duplicate overrides an earlier one.
                            for (int i = 0; i < optimizedMaterialsFromDataInFile.Count; i++)
                            {
                                if (go.GetComponent<Renderer>().sharedMaterial.name == optimizedMaterialsFromDataInFile[i].MatName)
                                {
                                    if (optimizedMaterialsFromDataInFile[i].Ns > 0.0f) //If there is no Ns in the .obj, use a default value.
                                    {
                                        go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", optimizedMaterialsFromDataInFile[i].Ns / 1000.0f);
                                    }

                                    //Then, load the normal map
                                    if ((optimizedMaterialsFromDataInFile[i].Map_Bump != "") && (load_map_bump == true))
                                    {
                                        Debug.Log("Found material " + go.GetComponent<Renderer>().sharedMaterial.name + " - with Map_Bump : " + optimizedMaterialsFromDataInFile[i].Map_Bump + " at Path : " + MtlPath + @"\" + optimizedMaterialsFromDataInFile[i].Map_Bump);
                                        // The path is joined with a backslash. The texture is only
                                        // loaded when that file exists.
                                        var Map_Bump = MtlPath + @"\" + optimizedMaterialsFromDataInFile[i].Map_Bump;
                                        if (File.Exists(Map_Bump))
                                        {
                                            // The PNG is used as the bump map as loaded, without
                                            // passing through getNormalTexture.
                                            Texture2D mapbump = LoadPNG(Map_Bump);

                                            go.GetComponent<Renderer>().sharedMaterial.SetTexture("_BumpMap", mapbump);
                                        }
                                    }
                                }
                            }

                            // Find MIRROR
                            if (go.GetComponent<Renderer>().sharedMaterial.name.Contains("MIRROR") || go.GetComponent<Renderer>().sharedMaterial.name.Contains("Mirror") || (go.GetComponent<Renderer>().sharedMaterial.GetFloat("_Glossiness") == 0.999f && ColorUtility.ToHtmlStringRGB(go.GetComponent<Renderer>().sharedMaterial.color) == "E5E5E5" && go.GetComponent<MeshFilter>().mesh.vertexCount < 100))
                            {
                                // Reached by name, or when glossiness is exactly 0.999f (Ns 999
                                // gives 999/1000), the colour is E5E5E5 and the mesh has fewer
                                // than 100 vertices.
                                Debug.Log("It's a mirror");

                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", 1.0f);
                                go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Metallic", 1.0f);

                                //Create a reflection probe to reflect the mirror and reflect necessary environment
                                GameObject reflectedObject = new GameObject("Mirror reflection probe");
                                Debug.Log("Creating a mirror reflection probe");
                                ReflectionProbe newProbe = reflectedObject.AddComponent<ReflectionProbe>();
                                // The probe is parented to the mirror, so it follows the mirror's
                                // transform.
                                reflectedObject.transform.parent = go.gameObject.transform;

                                // The collider is added so its world-space bounds can size the
                                // probe. Each pass that reaches a mirror adds another collider and
                                // another probe.
                                go.gameObject.AddComponent<MeshCollider>();
                                Collider getGoRendererBound = go.gameObject.GetComponent<MeshCollider>();
                                Vector3 center = getGoRendererBound.bounds.center;
                                Vector3 size;
                                // Example: bounds 2 × 1 × 0.1 give boundsMax 2 and a 4 × 4 × 4
                                // probe box centred on the mirror.
                                float boundsMax = Mathf.Max(Mathf.Max(getGoRendererBound.bounds.size.x, getGoRendererBound.bounds.size.y), getGoRendererBound.bounds.size.z);
                                float sizeMultiplier = 2.0f;
                                size = new Vector3(boundsMax * sizeMultiplier, boundsMax * sizeMultiplier, boundsMax * sizeMultiplier);
                                reflectedObject.transform.position = center;

                                newProbe.resolution = 1024;
                                newProbe.mode = UnityEngine.Rendering.ReflectionProbeMode.Realtime;
                                // In ViaScripting mode the probe renders only when a script calls
                                // RenderProbe.
                                newProbe.refreshMode = UnityEngine.Rendering.ReflectionProbeRefreshMode.ViaScripting;
                                newProbe.timeSlicingMode = UnityEngine.Rendering.ReflectionProbeTimeSlicingMode.AllFacesAtOnce;
                                newProbe.boxProjection = true;
                                newProbe.size = size;
                                // A random importance from 1 to 100 sets the blend priority where
                                // several probes overlap.
                                newProbe.importance = (int)UnityEngine.Random.Range(1.0f, 100.0f);
                                newProbe.nearClipPlane = 0.1f;
                                // A mask of 1 means only layer 0 (Default) appears in the
                                // reflection.
                                newProbe.cullingMask = 1;

                                reflectedObject.AddComponent<S_ZENRILIO_MIRROR_REFLECTION_PROBE_MANAGER>();
                            }
                        }
                    }
                }
            }
        }
        // This is the only yield, reached after all objects have been processed.
        yield return null;

    }

    void Update()
    {

    }

    public Texture2D txt2Ddebug;
    /// <summary>
    /// Builds an ARGB32 texture with mipmaps, the same size as the source. Green is copied to g,
    /// red to alpha, and r and b are set to zero. Reading the source with GetPixel requires it to
    /// be CPU-readable.
    /// </summary>
    public static Texture2D getNormalTexture(Texture2D source)
    {
        Texture2D normalTexture = new Texture2D(source.width, source.height, TextureFormat.ARGB32, true);
        Color normalPixel = new Color(); //hold the "normal" pixel we create from the bump map
        for (int i = 0; i < source.width; i++)
        {
            for (int j = 0; j < source.height; j++)
            {
                normalPixel.r = 0.0f; //the x value of the normal - 0 in this case so that light only reflects on the y and z
                normalPixel.g = source.GetPixel(i, j).g; //the y value - y controls the up and down movement of the light
                normalPixel.b = 0.0f; //the z is the depth - we don't really need it
                normalPixel.a = source.GetPixel(i, j).r; //not needed but included for completeness
                normalTexture.SetPixel(i, j, normalPixel);
            }
        }
        normalTexture.Apply();
        return normalTexture;
    }
    /// <summary>
    /// Returns null when the file is missing. LoadImage replaces the 2×2 placeholder with the size
    /// and format of the decoded image.
    /// </summary>
    public static Texture2D LoadPNG(string filePath)
    {
        Texture2D tex = null;
        byte[] fileData;
        if (File.Exists(filePath))
        {
            fileData = File.ReadAllBytes(filePath);
            tex = new Texture2D(2, 2, UnityEngine.Experimental.Rendering.GraphicsFormat.RGBA_DXT5_UNorm, UnityEngine.Experimental.Rendering.TextureCreationFlags.None);
            tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
        }
        return tex;
    }
}
