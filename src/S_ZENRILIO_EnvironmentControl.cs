/*
 * Drives the scene light from two scrollbars and cycles a background label. Update calls
 * LightUpdate every frame, so the More/Less handlers only nudge scrollbar values and the light
 * follows on the next frame. The background methods only change the label text, moving through a
 * fixed loop of five names.
 */
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;
using UnityEngine.SceneManagement;
using System.IO.Compression;

public class S_ZENRILIO_EnvironmentControl : MonoBehaviour
{
    /// <summary>
    /// Read as well as written: its current text decides the next label, so it must hold one of the
    /// five names for the cycle to advance.
    /// </summary>
    public Text textBakcground;
    public Light sceneLight;
    public Scrollbar lightOrientation;
    public Scrollbar lightIntensity;
    

    public Image orientationRight;
    public Image orientationLeft;
    public Image intensityRight;
    public Image intensityLeft;

    void Start()
    {
    }
  
    void Update()
    {
        LightUpdate();
    }


    public void LightUpdate()
    {
        // Pitch is fixed at 50; yaw scales the scrollbar value, so 0.5 gives 181.5 and 1 gives
        // 363.
        sceneLight.transform.eulerAngles = new Vector3(50, (363 * lightOrientation.value), 0);
        // Offset of 0.5 keeps the light on: 0 maps to 0.5, 0.5 to 1.0 and 1 to 1.5.
        sceneLight.intensity = lightIntensity.value + 0.5f;
    }

    public void MoreOrientation()
    {
        // One step is 0.1, so ten presses cover the whole 0–1 range of the scrollbar.
        lightOrientation.value += 0.1f;
    }

    public void LesOrientation()
    {
        lightOrientation.value -= 0.1f;
    }

    public void MoreIntensity()
    {
        lightIntensity.value += 0.1f;
    }

    public void LessIntensity()
    {
        lightIntensity.value -= 0.1f;
    }



    public void NextBackground()
    {
        // Forward loop: Campagne → Ville → Ville Altitude → Lotissement → Bord de mer → Campagne;
        // any other text is left unchanged.
        if (textBakcground.text == "Campagne")
        {
            textBakcground.text = "Ville";
            
        }
        else if (textBakcground.text == "Ville")
        {
            textBakcground.text = "Ville Altitude";
            
        }
        else if (textBakcground.text == "Ville Altitude")
        {
            textBakcground.text = "Lotissement";
            
        }
        else if (textBakcground.text == "Lotissement")
        {
            textBakcground.text = "Bord de mer";
            
        }
        else if (textBakcground.text == "Bord de mer")
        {
            textBakcground.text = "Campagne";
           
        }
    }

    public void PreviousBackground()
    {
        // Same loop in reverse order; unknown text is left unchanged.
        if (textBakcground.text == "Campagne")
        {
            textBakcground.text = "Bord de mer";
           
            
        }
        else if (textBakcground.text == "Bord de mer")
        {
            textBakcground.text = "Lotissement";
           
        }
        else if (textBakcground.text == "Lotissement")
        {
            textBakcground.text = "Ville Altitude";

        }
        else if (textBakcground.text == "Ville Altitude")
        {
            textBakcground.text = "Ville";
           
        }
        else if (textBakcground.text == "Ville")
        {
            textBakcground.text = "Campagne";
            
        }
    }

    
}
