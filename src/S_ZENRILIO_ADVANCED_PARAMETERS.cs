/*
 * Drives a settings panel for graphics quality and shows licence details and a frame rate readout.
 * Half a second after Start, startfonction fills the licence texts from the shared config and
 * pushes default values into the UI controls, calling each matching handler so the engine state
 * follows the control. The same handlers serve as UI callbacks: each reads its toggle or slider
 * and applies it to quality settings, the XR resolution scale, the VAO effect scripts, the
 * post-processing layers or the first post-processing volume found. Update averages frames over
 * half-second windows for the FPS text.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;
using Wilberforce.VAO;

public class S_ZENRILIO_ADVANCED_PARAMETERS : MonoBehaviour
{
    public Slider aaSlider;

    public Text aaTxt;

    public Toggle taaToggle;

    public Slider rsSlider;

    public Text rsTxt;

    public Slider saturationSlider;

    public Text saturationTxt;

    public Toggle aoToggle;

    public GameObject[] VAOEffectCommandBufferScripts;

    public GameObject playerLight;

    public Toggle shadowsToggle;

    public Toggle bloomToggle;

    public Text fpsText;

    private const int targetFPS = 90;

    // How often the FPS updates
    private const float updateInterval = 0.5f;

    private int framesCount;
    private float framesTime;

    public Text licenceKeyText;

    public Text licenceKeyNameText;

    public Text clientText;

    public Text importDefaultPathText;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("startfonction", 0.5f);
    }

    public void startfonction()
    {
        licenceKeyText.text = "CLE DE LICENCE : " + S_ZENRILIO_IVR_CFG.licenceKey;
        licenceKeyNameText.text = "NOM DE LA LICENCE : " + S_ZENRILIO_IVR_CFG.licenceKeyName;
        clientText.text = "CLIENT : " + S_ZENRILIO_IVR_CFG.client;
        importDefaultPathText.text = "IMPORT DEFAULT PATH : " + S_ZENRILIO_IVR_CFG.importDefaultPath;


        // Defaults are 8x MSAA, TAA off, resolution scale 1.0, ambient occlusion from config,
        // shadows on, bloom off and saturation -15; each control is set before its handler because
        // the handler reads the control, not a parameter.
        updateAA();

        taaToggle.isOn = false;
        toggleTAA();

        rsSlider.value = 1.0f;
        updateRS();

        aoToggle.isOn = S_ZENRILIO_IVR_CFG.graphics_ao;
        toggleAO();

        shadowsToggle.isOn = true;
        toggleShadows();

        bloomToggle.isOn = false;
        toggleBloom();

        saturationSlider.value = -15;
        setSaturation();
    }


    public void updateAA()
    {
        QualitySettings.antiAliasing = 8;
    }

    public void updateRS()
    {
        // Rounded to one decimal: a slider at 1.26 gives 12.6, which rounds to 13, so the scale
        // becomes 1.3.
        XRSettings.eyeTextureResolutionScale =
            Mathf.Round(rsSlider.value * 10) / 10;
        rsTxt.text = "RS : " + rsSlider.value.ToString("F1");
    }

    public void setPlayerLightIntensity(GameObject go)
    {
        // go must carry a Slider, whose value becomes the light intensity directly.
        playerLight.GetComponent<Light>().intensity =
            go.GetComponent<Slider>().value;
    }

    public void toggleAO()
    {
        // Every entry in VAOEffectCommandBufferScripts must carry a VAOEffectCommandBuffer, or
        // GetComponent returns null and the assignment throws; toggleTAA likewise needs a
        // PostProcessLayer on each entry.
        if (aoToggle.isOn)
        {
            //enable VAO Script
            foreach (GameObject VAOEffectCommandBufferScript in VAOEffectCommandBufferScripts)
            {
                VAOEffectCommandBufferScript.GetComponent<VAOEffectCommandBuffer>().enabled = true;
            }
            
        }
        else
        {
            //disable VAO Script

            foreach (GameObject VAOEffectCommandBufferScript in VAOEffectCommandBufferScripts)
            {
                VAOEffectCommandBufferScript.GetComponent<VAOEffectCommandBuffer>().enabled = false;
            }
        }
    }

    public void toggleTAA()
    {
        // The VAO scripts' objects are the cameras, which also carry the post-processing layers.
        foreach (GameObject VAOEffectCommandBufferScript in VAOEffectCommandBufferScripts)
        {
            if (taaToggle.isOn)
            {
                VAOEffectCommandBufferScript.GetComponent<PostProcessLayer>().antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;
            }
            else
            {
                VAOEffectCommandBufferScript.GetComponent<PostProcessLayer>().antialiasingMode = PostProcessLayer.Antialiasing.None;
            }
        }
    }

    public void setSaturation()
    {
        // Uses the first PostProcessVolume found anywhere and relies on its profile holding a
        // ColorGrading override; toggleBloom relies on a Bloom override in the same way.
        FindObjectOfType<PostProcessVolume>().profile.TryGetSettings(out ColorGrading colorGrading);
        colorGrading.saturation.value = saturationSlider.value;
        saturationTxt.text = "SATURATION : " + saturationSlider.value.ToString("F0");
    }

    public void toggleShadows()
    {
        if (shadowsToggle.isOn)
        {
            QualitySettings.shadows = ShadowQuality.All;
        }
        else
        {
            QualitySettings.shadows = ShadowQuality.Disable;
        }
    }

    public void toggleBloom()
    {
        FindObjectOfType<PostProcessVolume>().profile.TryGetSettings(out Bloom bloom);
        bloom.enabled.value = bloomToggle.isOn;
    }

    public void openHelpPage()
    {
        Application.OpenURL("http://updates.example/help/");
    }

    public void Update()
    {
        ++framesCount;
        // Unscaled time keeps the readout independent of Time.timeScale.
        framesTime += Time.unscaledDeltaTime;

        // Example: 46 frames over 0.51 s gives about 90.2 FPS, shown green; above 60 up to 85
        // shows yellow, and 60 or less shows red.
        if (framesTime > updateInterval)
        {
            if (fpsText != null)
            {
                // Calculate FPS
                float currentFPS = (float) framesCount / framesTime;

                // Change text
                fpsText.text = string.Format("{0:F2} FPS", currentFPS);

                // Change color
                fpsText.color = currentFPS > 85
                    ? Color.green
                    : currentFPS > 60
                        ? Color.yellow
                        : Color.red;
            }

            // Reset timer
            framesCount = 0;
            // The window restarts even when no FPS text is assigned, so the counts never build up
            // past one interval.
            framesTime = 0;
        }
    }
}
