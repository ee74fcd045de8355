using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads shininess and texture scale per effect from a DAE file and copies them onto scene
/// materials whose name matches the effect name.
/// </summary>
public class S_ZENRILIO_READ_2020_DAE_VALUES : MonoBehaviour
{
    public string MtlPath;

    /// <summary>
    /// The values are accumulated while lines are read and then stored when the next effect starts
    /// or when the file ends.
    /// </summary>
    public string Mtlnewmtl = "";
    public float MatNewShininess;
    public float MatNewScaleX = 1.0f;
    public float MatNewScaleY = 1.0f;

    public List<OptimizedMaterialsFromDataInFile> optimizedMaterialsFromDataInFile = new List<OptimizedMaterialsFromDataInFile>();

    public class OptimizedMaterialsFromDataInFile
    {
        public string MatName;
        public float MatShininess;
        public float MatScaleX;
        public float MatScaleY;

        public OptimizedMaterialsFromDataInFile(string matname, float matshininess, float matscalex, float matscaley)
        {
            this.MatName = matname;
            this.MatShininess = matshininess;
            this.MatScaleX = matscalex;
            this.MatScaleY = matscaley;
        }
    }    

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void readMtlValues(string Path)
    {
        string filePath = Path;
        MtlPath = filePath;
        Debug.Log("Reading dae values from file : " + filePath);

        StreamReader reader = new StreamReader(filePath);
        string line;

        bool firstMtlEffectFound = false;
        bool effectFound = false;

        // Reading stops after the line holding library_geometries, so only effects listed before
        // the geometry section are taken.
        while ((line = reader.ReadLine()) != null && effectFound == false)
        {
            if(line.Contains("<library_geometries>"))
            {
                effectFound = true;
            }

            // We skip first material, so we don't overwrite default texture :
            if (firstMtlEffectFound)
            {
                // Look for specific lines :
                if (line.Contains("<float sid=\"shininess\">"))
                {
                    MatNewShininess = findShininessValue(line);
                }
                if (line.Contains("<scaleX>"))
                {
                    MatNewScaleX = findScaleXValue(line);
                }
                if (line.Contains("<scaleY>"))
                {
                    MatNewScaleY = findScaleYValue(line);
                }

                // Complete material :
                if (line.Contains("<effect id="))
                {
                    optimizedMaterialsFromDataInFile.Add(new OptimizedMaterialsFromDataInFile(Mtlnewmtl, MatNewShininess, MatNewScaleX, MatNewScaleY));
                    
                    // Reseting values for next material effect :
                    Mtlnewmtl = findMatName(line);
                    // Zero shininess means nothing was found and is skipped when applied; scale 1
                    // means no tiling change.
                    MatNewShininess = 0;
                    MatNewScaleX = 1;
                    MatNewScaleY = 1;
                }
            }

            // This way, we look at the first specific material line, skipping the first one :
            if (!firstMtlEffectFound && line.Contains("<effect id="))
            {
                Mtlnewmtl = findMatName(line);
                firstMtlEffectFound = true;
            }
        }
        reader.Close();

        // Stores the effect still open at the end; with no effects found at all this adds an entry
        // with an empty name.
        optimizedMaterialsFromDataInFile.Add(new OptimizedMaterialsFromDataInFile(Mtlnewmtl, MatNewShininess, MatNewScaleX, MatNewScaleY));

        StartCoroutine(applyParametersToSceneMaterials());
    }

    IEnumerator applyParametersToSceneMaterials()
    {
        // Also finds inactive and non-scene objects, so shared materials on prefabs or assets can
        // be changed too.
        GameObject[] objects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        foreach (GameObject gameObj in objects)
        {
            if (gameObj != null && gameObj.GetComponent<Renderer>() != null && gameObj.GetComponent<Renderer>().sharedMaterial != null)
            {
                for (int i = 0; i < optimizedMaterialsFromDataInFile.Count; i++)
                {
                    // Changing sharedMaterial affects every renderer that uses that material, not
                    // just this object.
                    if (gameObj.GetComponent<Renderer>().sharedMaterial.name == optimizedMaterialsFromDataInFile[i].MatName)
                    {
                        if (optimizedMaterialsFromDataInFile[i].MatShininess > 0)
                        {
                            // Shininess is divided by 1000 for the glossiness value, so 59.5
                            // becomes 0.0595.
                            gameObj.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glossiness", optimizedMaterialsFromDataInFile[i].MatShininess / 1000);
                        }

                        // The scale is always applied, including the default 1 and the negated Y
                        // from findScaleYValue.
                        gameObj.GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(optimizedMaterialsFromDataInFile[i].MatScaleX, optimizedMaterialsFromDataInFile[i].MatScaleY);
                    }
                }
            }
        }

        yield return null;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // <effect id="Matr11275-effect">< profile_COMMON >< newparam sid = "Matr11275-surface" >< surface type = "2D" >< init_from > Matr11275 </ init_from ></ surface ></ newparam >< newparam sid = "Matr11275-sampler" >< sampler2D >< source > Matr11275 - surface </ source ></ sampler2D ></ newparam >< technique sid = "common" >< phong >< emission >< color sid="emission">0.025823 0.044712 0.059661 1</ color >< texture texture = "Matr11275-sampler" texcoord= "UVSET0" /></ emission >< ambient >< color sid="ambient">1 1 1 1</ color ></ ambient >< diffuse >< color sid="diffuse">0.311754 0.541689 0.805064 1</ color >< texture texture = "Matr11275-sampler" texcoord= "UVSET0" /></ diffuse >< specular >< color sid="specular">1 1 1 1</ color ></ specular >< shininess >< float sid="shininess">9.84615</ float ></ shininess ></ phong ></ technique >< extra >< technique profile = "MAX3D" >< double_sided > 1 </ double_sided ></ technique >< technique profile = "OpenCOLLADA3dsMax" >< reflect_level sid="reflect_level">0</ reflect_level >< reflectivity sid="reflectivity">0</ reflectivity >< texcoord semantic = "CHANNEL1" input_semantic= "TEXCOORD" input_set= "1" />< extended_shader >< apply_reflection_dimming > 0 </ apply_reflection_dimming >< dim_level > 0 </ dim_level >< falloff_type > 0 </ falloff_type >< falloff_amnt > 100 </ falloff_amnt >< fresnel_ior > 3 </ fresnel_ior >< index_of_refraction > 1.5 </ index_of_refraction >< indirect_bump_mult > 1 </ indirect_bump_mult >< opacity_type > 0 </ opacity_type >< reflection_dimming_lvl > 25 </ reflection_dimming_lvl >< wire_size > 1 </ wire_size ></ extended_shader ></ technique ></ extra ></ profile_COMMON ></ effect >

    string findMatName(string source)
    {
        // Takes the text between the last two quotes of the line, so effect id="Matr1-effect"
        // gives "Matr1-effect".
        string subString = "";
        int lastIndex = source.LastIndexOf("\"");
        if (lastIndex > 0)
        {
            subString = source.Substring(0, lastIndex);
        }

        string result = "";
        int lastIndex2 = subString.LastIndexOf("\"");
        if (lastIndex2 > 0)
        {
            result = subString.Remove(0, lastIndex2 + 1);
        }

        return result;
    }

    float findShininessValue(string source)
    {
        // <float sid="shininess">59.5</float>

        string subString = "";
        subString = source.Replace("<float sid=\"shininess\">", "").Replace("</float>", "");
        subString = subString.Replace(" ", "");
        // The dot becomes a comma, which the parses below read as the decimal separator on any
        // culture.
        subString = subString.Replace(".", ",");

        float floatValue = 0;
        // A failed TryParse sets the out value to 0.
        if (!float.TryParse(subString, System.Globalization.NumberStyles.Float, new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "," }, out floatValue))
        {
            Debug.Log("Attempted conversion of " + subString + " failed.");
        }

        return floatValue;
    }

    float findScaleXValue(string source)
    {
        // <scaleX>0.808476</scaleX>

        string subString = "";
        subString = source.Replace("<scaleX>", "").Replace("</scaleX>", "");
        subString = subString.Replace(" ", "");
        subString = subString.Replace(".", ",");

        float floatValue = 1;
        // A failed parse returns 0 here too, not the initial 1.
        if (!float.TryParse(subString, System.Globalization.NumberStyles.Float, new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "," }, out floatValue))
        {
            Debug.Log("Attempted conversion of " + subString + " failed.");
        }

        return floatValue;
    }

    float findScaleYValue(string source)
    {
        // <scaleY>0.94145</scaleY>

        string subString = "";
        subString = source.Replace("<scaleY>", "").Replace("</scaleY>", "");
        subString = subString.Replace(" ", "");
        subString = subString.Replace(".", ",");

        float floatValue = 1;
        if (!float.TryParse(subString, System.Globalization.NumberStyles.Float, new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "," }, out floatValue))
        {
            Debug.Log("Attempted conversion of " + subString + " failed.");
        }

        // Invert Y
        floatValue = -floatValue;

        return floatValue;
    }
}
