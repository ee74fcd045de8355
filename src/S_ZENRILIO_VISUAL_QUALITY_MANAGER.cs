/*
 * Switches rendering quality among three presets chosen by four UI toggles, the fourth being an
 * automatic mode driven by the measured frame rate. Start clears the toggles, and one second later
 * startFunction attaches listeners, reads the saved level from S_ZENRILIO_IVR_CFG, turns on the
 * matching toggle and applies it. applyQualityLevel runs the preset of each toggle that is on and
 * saves its number to the config. Update samples fps every half second and, in auto mode, moves
 * one preset up or down once more than 500 frames outside the 30 to 80 fps band have been counted.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Wilberforce.VAO;

public class S_ZENRILIO_VISUAL_QUALITY_MANAGER : MonoBehaviour
{
    public GameObject[] cameras;

    


    /// <summary>
    /// Toggles one to three select fixed presets; the fourth selects auto mode, which adapts
    /// between them.
    /// </summary>
    public Toggle qualityLevel1Toggle, qualityLevel2Toggle, qualityLevel3Toggle, qualityLevel4Toggle;

    public GameObject playerLight;

    /// <summary>
    /// Mirrors the last preset applied; auto mode reads it to decide the next step.
    /// </summary>
    public int qualityLevel = 0;


    // FPS TEST
    protected const float updateInterval = 0.5f;
    protected int framesCount;
    protected float framesTime;
    public float currentFPS;
    public Text fpsText;

    public Text autoLevelText;

    /// <summary>
    /// Counts frames outside the 30 to 80 fps band, not seconds, and is not reset when the rate
    /// returns to the band. Near 30 fps, 500 frames take about 17 s.
    /// </summary>
    public int changeQuelityLevelTimer = 0;
 
    // Start is called before the first frame update
    void Start()
    {
        // These are cleared before the listeners exist, so the changes trigger no apply.
        qualityLevel1Toggle.isOn = false;
        qualityLevel2Toggle.isOn = false;
        qualityLevel3Toggle.isOn = false;
        qualityLevel4Toggle.isOn = false;

        Invoke("startFunction", 1);
    }

    void startFunction()
    {
        qualityLevel1Toggle.onValueChanged.AddListener((bool value) =>
        {
            applyQualityLevel();
        });


        qualityLevel2Toggle.onValueChanged.AddListener((bool value) =>
        {
            applyQualityLevel();
        });



        qualityLevel3Toggle.onValueChanged.AddListener((bool value) =>
        {
            applyQualityLevel();
        });





        qualityLevel4Toggle.onValueChanged.AddListener((bool value) =>
        {
            applyQualityLevel();
        });

        // Setting a toggle on below fires its listener, so a saved level of 1 to 4 is applied and
        // saved twice. Any other value leaves all toggles off, and the final apply does nothing.
        qualityLevel = S_ZENRILIO_IVR_CFG.graphics_quality_level;

        Debug.Log("qualityLevel : " + qualityLevel);

        if (qualityLevel == 1)
        {
            qualityLevel1Toggle.isOn = true;
        }

        if (qualityLevel == 2)
        {
            qualityLevel2Toggle.isOn = true;
        }

        if (qualityLevel == 3)
        {
            qualityLevel3Toggle.isOn = true;
        }

        if (qualityLevel == 4)
        {
            qualityLevel4Toggle.isOn = true;
        }

        applyQualityLevel();
    }

    // Update is called once per frame
    void Update()
    {
        // Increments fps counters
        framesCount++;
        // Unscaled time keeps the measurement independent of Time.timeScale.
        framesTime += Time.unscaledDeltaTime;
        // After fps interval has passed
        if (framesTime > updateInterval) {
            // Calculates fps
            currentFPS = framesCount / framesTime;
            // Example: 31 frames over 0.52 s gives 59.6, shown as 60 fps.
            fpsText.text = Mathf.Round(currentFPS) + " fps";
            // Resets fps interval and counter
            framesCount = 0;
            framesTime = 0;        
    }

        // currentFPS changes only every half second, so between samples the same value adds one to
        // the timer each frame.
        if (qualityLevel4Toggle.isOn)
        {
            if (Mathf.Round(currentFPS) < 30)
            {
                changeQuelityLevelTimer++;

                // Stepping down resets the timer, so the level 2 check below cannot also fire in
                // the same frame.
                if (qualityLevel == 3 && changeQuelityLevelTimer>500)
                {
                    setQuality2();
                    autoLevelText.text = "Auto (2/3)";
                    changeQuelityLevelTimer = 0;
                    Debug.Log("Auto Changing Quality");
                }

                if (qualityLevel == 2 && changeQuelityLevelTimer > 500)
                {
                    setQuality1();
                    autoLevelText.text = "Auto (1/3)";
                    changeQuelityLevelTimer = 0;
                    Debug.Log("Auto Changing Quality");
                }

           

            }

            if (Mathf.Round(currentFPS) > 80)
            {
                changeQuelityLevelTimer++;

                if (qualityLevel == 1 && changeQuelityLevelTimer > 500)
                {
                    setQuality2();
                    autoLevelText.text = "Auto (2/3)";
                    changeQuelityLevelTimer = 0;
                    Debug.Log("Auto Changing Quality");
                }

                if (qualityLevel == 2 && changeQuelityLevelTimer > 500)
                {
                    setQuality3();
                    autoLevelText.text = "Auto (3/3)";
                    changeQuelityLevelTimer = 0;
                    Debug.Log("Auto Changing Quality");
                }
          
            }
        }
      

        if (!qualityLevel4Toggle.isOn)
        {
            autoLevelText.text = "Auto";
        }
    }

    /// <summary>
    /// Runs every toggle that is on, in order, so the last one wins if several are on. Auto mode
    /// applies preset 2 but saves 4, so the next start restores auto.
    /// </summary>
    void applyQualityLevel()
    {
        if (qualityLevel1Toggle.isOn)
        {
        
            setQuality1();
            S_ZENRILIO_IVR_CFG.cfg["Graphics"]["QualityLevel"].IntValue = 1;
            S_ZENRILIO_IVR_CFG.SaveConfig();
        }

        if (qualityLevel2Toggle.isOn)
        {
           
            setQuality2();
            S_ZENRILIO_IVR_CFG.cfg["Graphics"]["QualityLevel"].IntValue = 2;
            S_ZENRILIO_IVR_CFG.SaveConfig();
        }

        if (qualityLevel3Toggle.isOn)
        {
            setQuality3();
            S_ZENRILIO_IVR_CFG.cfg["Graphics"]["QualityLevel"].IntValue = 3;
            S_ZENRILIO_IVR_CFG.SaveConfig();
        }

        if (qualityLevel4Toggle.isOn)
        {
            setQuality2();
            S_ZENRILIO_IVR_CFG.cfg["Graphics"]["QualityLevel"].IntValue = 4;
            S_ZENRILIO_IVR_CFG.SaveConfig();
        }
    }

    /// <summary>
    /// Every entry of cameras must carry a VAOEffectCommandBuffer and playerLight must carry a
    /// Light. Each preset disables that effect. Preset 1 also turns off post-processing and shadows
    /// and uses 2x MSAA.
    /// </summary>
    void setQuality1()
    {
        qualityLevel = 1;

        foreach (GameObject camera in cameras)
        {
            camera.GetComponent<VAOEffectCommandBuffer>().enabled = false;

            if (camera.GetComponent<PostProcessLayer>() != null)
            {
                camera.GetComponent<PostProcessLayer>().enabled = false;
                camera.GetComponent<PostProcessLayer>().antialiasingMode = PostProcessLayer.Antialiasing.None;
            }

        }

        QualitySettings.shadows = ShadowQuality.Disable;

        playerLight.GetComponent<Light>().enabled = false;

        QualitySettings.antiAliasing = 2;

        Debug.Log("Setting quality 1");
    }

    /// <summary>
    /// Preset 2 keeps post-processing off but enables all shadows with 4x MSAA. The player light
    /// stays off with its shadows cleared.
    /// </summary>
    void setQuality2()
    {
       
        qualityLevel = 2;

        foreach (GameObject camera in cameras)
        {
            camera.GetComponent<VAOEffectCommandBuffer>().enabled = false;

            if (camera.GetComponent<PostProcessLayer>() != null)
            {
                camera.GetComponent<PostProcessLayer>().enabled = false;
                camera.GetComponent<PostProcessLayer>().antialiasingMode = PostProcessLayer.Antialiasing.None;
            }
        }

        QualitySettings.shadows = ShadowQuality.All;
        QualitySettings.antiAliasing = 4;
        playerLight.GetComponent<Light>().enabled = false;

        playerLight.GetComponent<Light>().shadows = LightShadows.None;

        Debug.Log("Setting quality 2");
    }



    /// <summary>
    /// Preset 3 enables the PostProcessLayer, where present, with temporal antialiasing on top of
    /// 8x MSAA and all shadows.
    /// </summary>
    void setQuality3()
    {
     
        qualityLevel = 3;

        foreach (GameObject camera in cameras)
        {
            camera.GetComponent<VAOEffectCommandBuffer>().enabled = false;

            if (camera.GetComponent<PostProcessLayer>() != null)
            {
                camera.GetComponent<PostProcessLayer>().enabled = true;
                camera.GetComponent<PostProcessLayer>().antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;
            }

        }
        

        QualitySettings.shadows = ShadowQuality.All;
        QualitySettings.antiAliasing = 8;
        playerLight.GetComponent<Light>().enabled = false;

        playerLight.GetComponent<Light>().shadows = LightShadows.None;

        Debug.Log("Setting quality 3");
    }
}
