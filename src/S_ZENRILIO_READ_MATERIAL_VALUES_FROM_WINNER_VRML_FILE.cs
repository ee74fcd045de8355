/*
 * Adjusts scene materials from a VRML file: readAndApplyMaterialValues stores the path and starts
 * three coroutines, each of which starts the next. The first collects the distinct shared-material
 * names containing "Matr". The second scans the file line by line for those names and for the
 * shininess and transparency that follow them. The third writes those values onto every renderer
 * whose shared material name matches. The value list is never cleared, so a second call appends
 * new entries after the old ones.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class S_ZENRILIO_READ_MATERIAL_VALUES_FROM_WINNER_VRML_FILE : MonoBehaviour
{
    /// <summary>
    /// One entry per matched name occurrence in the file, in file order; the parsing step writes
    /// its values into the last entry.
    /// </summary>
    public List<OptimizedMaterialsFromDataInFile> optimizedMaterialsFromDataInFile = new List<OptimizedMaterialsFromDataInFile>();
    /// <summary>
    /// Distinct material names found in the scene, used as the search keys for the file scan.
    /// </summary>
    public List<MatrInScene> matrInScene = new List<MatrInScene>();

    public string fileContent;
    public string VrmlPath;

    IEnumerator checkMaterialsInScene()
    {
        // Checking material in current scene :
        GameObject[] objects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        foreach (GameObject gameObj in objects)
        {
            // Resources.FindObjectsOfTypeAll also returns inactive objects and loaded assets such
            // as prefabs; the Any check stores each name once.
            if (gameObj != null && gameObj.GetComponent<Renderer>() != null && gameObj.GetComponent<Renderer>().sharedMaterial != null && gameObj.GetComponent<Renderer>().sharedMaterial.name.Contains("Matr") && !matrInScene.Any(x => x.Name == gameObj.GetComponent<Renderer>().sharedMaterial.name))
            {
                matrInScene.Add(new MatrInScene(gameObj.GetComponent<Renderer>().sharedMaterial.name));
                Debug.Log("Adding material named : " + gameObj.GetComponent<Renderer>().sharedMaterial.name + " in list");
            }
        }
        yield return null;

        // Scanning the file starts only after the name list is complete, since the scan matches
        // lines against it.
        StartCoroutine(readAndApplyMaterialValuesRoutine());
    }

    public void readAndApplyMaterialValues(string vrmlPath)
    {
        VrmlPath = vrmlPath;
        StartCoroutine(checkMaterialsInScene());
    }

    IEnumerator readAndApplyMaterialValuesRoutine()
    {
        Debug.Log("readAndApplyMaterialValues of file path : " + VrmlPath);
        StreamReader reader = new StreamReader(VrmlPath);
        
        string line;

        bool matrFound = false;
        bool shininessFound = false;

        while ((line = reader.ReadLine()) != null)
        {
            
            // If file contains a material we are interested in :
            for (int i = 0; i < matrInScene.Count; i++)
            {
                // The name must be surrounded by spaces, so a scene name "Matr1" does not match a
                // line containing " Matr12 ".
                if (line.Contains(" " + matrInScene[i].Name + " "))
                {
                    Debug.Log("Matr : " + matrInScene[i].Name);

                    // The entry starts with shininess 0 and transparency 0, which the apply step
                    // treats as opaque with zero glossiness.
                    optimizedMaterialsFromDataInFile.Add(new OptimizedMaterialsFromDataInFile(matrInScene[i].Name, 0f, 0f));
                    matrFound = true;
                }
            }

            // Setting only shininess :
            if (line.Contains("shininess"))
            {
                // matrFound is set by a matched name earlier in the file or on this same line; a
                // shininess with no matched name before it is skipped.
                if (matrFound)
                {
                    Debug.Log("shininess" + line);
                    // Takes the text after the keyword, so "shininess 0.25" gives " 0.25" and
                    // "shininess 0" gives " 0"; float.Parse reads it with VRML's decimal dot and
                    // throws if the rest is not a number.
                    line = line.Substring(line.IndexOf("shininess") + "shininess".Length);

                    float shininess = float.Parse(line, System.Globalization.CultureInfo.InvariantCulture);

                    // Writes to the newest entry, which belongs to the material matched most
                    // recently.
                    optimizedMaterialsFromDataInFile[optimizedMaterialsFromDataInFile.Count - 1].Shininess = shininess;

                    matrFound = false;
                    shininessFound = true;
                }
            }

            if (line.Contains("transparency"))
            {
                // Only the first transparency after a stored shininess is read; without one, the
                // material keeps transparency 0.
                if(shininessFound)
                {
                    Debug.Log("transparency" + line);
                    line = line.Substring(line.IndexOf("transparency") + "transparency".Length);

                    float transparency = float.Parse(line, System.Globalization.CultureInfo.InvariantCulture);
                    optimizedMaterialsFromDataInFile[optimizedMaterialsFromDataInFile.Count - 1].Transparency = transparency;

                    shininessFound = false;
                }
            }
        }
        reader.Close();

        yield return null;

        // Applying starts only after the whole file has been read into the list.
        StartCoroutine(applyParametersToSceneMaterials());
    }

    IEnumerator applyParametersToSceneMaterials()
    {
        GameObject[] objects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        foreach (GameObject gameObj in objects)
        {
            if (gameObj != null && gameObj.GetComponent<Renderer>() != null && gameObj.GetComponent<Renderer>().sharedMaterial != null)
            {
                for (int i = 0; i < optimizedMaterialsFromDataInFile.Count; i++)
                {
                    // Several entries can carry the same name, in which case each is applied in
                    // turn and the last one wins.
                    if (gameObj.GetComponent<Renderer>().sharedMaterial.name == optimizedMaterialsFromDataInFile[i].MatName)
                    {
                        if (optimizedMaterialsFromDataInFile[i].Transparency < 0.1)
                        {
                            // Standard Shader, use Rendering mode : Opaque
                            gameObj.GetComponent<Renderer>().sharedMaterial.SetFloat("_Mode", 0);

                            // Scale shininess values from Winner to glossiness
                            gameObj.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", optimizedMaterialsFromDataInFile[i].Shininess * 0.65f);
                            Debug.Log("Changing rendering mode to Legacy Specular Opaque");

                            // Textured materials on meshes with fewer triangles than
                            // wrlWhiteAlbedoThreshold get a white tint, so the texture shows
                            // unmodified; 36 triangle indices count as 12 triangles.
                            if (gameObj.GetComponent<Renderer>().sharedMaterial.mainTexture != null && (gameObj.GetComponent<MeshFilter>().mesh.triangles.Length/3) < S_ZENRILIO_IVR_CFG.wrlWhiteAlbedoThreshold)
                            {
                                gameObj.GetComponent<Renderer>().sharedMaterial.color = Color.white;
                            }
                        }

                        // A transparency of exactly 0.1 matches neither branch and leaves the
                        // material unchanged.
                        if (optimizedMaterialsFromDataInFile[i].Transparency > 0.1)
                        {
                            // Transparent shader for transparency
                            gameObj.GetComponent<Renderer>().material.shader = Shader.Find("Legacy Shaders/Transparent/Specular");
                            // The file's shininess is written as it was read, without the 0.65
                            // factor used in the opaque branch.
                            gameObj.GetComponent<Renderer>().material.SetFloat("_Shininess", optimizedMaterialsFromDataInFile[i].Shininess);

                            Debug.Log("Changing rendering mode to Legacy Specular Transparent");
                        }
                    }
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Values parsed for one file occurrence of a scene material name.
    /// </summary>
    public class OptimizedMaterialsFromDataInFile
    {
        public string MatName;
        public float Shininess;
        public float Transparency;

        public OptimizedMaterialsFromDataInFile(string matname, float shininess, float transparency)
        {
            this.MatName = matname;
            this.Shininess = shininess;
            this.Transparency = transparency;
        }
    }

    public class MatrInScene
    {
        public string Name;
        
        public MatrInScene(string name)
        {
            this.Name = name;
        }
    }
}
