/*
 * Keeps the I2 Localization language, five UI toggles and the saved config in agreement. Start
 * clears all toggles, applies the configured language after 3 s, and sets the toggles to match 0.5
 * s later. Each setLanguage handler, when its toggle is on, switches the language, writes it to
 * the config's Language section, saves the config and resyncs the toggles.
 */
using UnityEngine;
using I2.Loc;
using Michsky.UI.ModernUIPack; 
using UnityEngine.UI;

public class S_ZENRILIO_SET_LANGUAGE : MonoBehaviour {

    public Toggle toggleEnglish;
    public Toggle toggleFrench;
    public Toggle toggleGerman;
    public Toggle toggleSpanish;
    public Toggle toggleDutch;

    void Start () {
        // All toggles start off, so none shows as selected before a language has been applied.
        toggleEnglish.isOn = false;
        toggleFrench.isOn = false;
        toggleGerman.isOn = false;
        toggleSpanish.isOn = false;
        toggleDutch.isOn = false;

        // The language is applied after a 3 s delay and setToggles runs 0.5 s after that, so the
        // toggles are set only after CurrentLanguage has been assigned.
        Invoke("setLanguageAtStart", 3.0f);
    }

    public void setLanguageAtStart() {
        LocalizationManager.CurrentLanguage = S_ZENRILIO_IVR_CFG.language;
        Invoke("setToggles", 0.5f);
    }

    /// <summary>
    /// Turns on exactly the toggle whose language equals CurrentLanguage and clears the others;
    /// with any other language name, all five end up off.
    /// </summary>
    public void setToggles() {
        if (LocalizationManager.CurrentLanguage == "English") {
            toggleEnglish.isOn = true;
        } else {
            toggleEnglish.isOn = false;
        }
        if (LocalizationManager.CurrentLanguage == "French") {
            toggleFrench.isOn = true;
        } else {
            toggleFrench.isOn = false;
        }
        if (LocalizationManager.CurrentLanguage == "German") {
            toggleGerman.isOn = true;
        } else {
            toggleGerman.isOn = false;
        }
        if (LocalizationManager.CurrentLanguage == "Spanish") {
            toggleSpanish.isOn = true;
        } else {
            toggleSpanish.isOn = false;
        }
        if (LocalizationManager.CurrentLanguage == "Dutch (Netherlands)") {
            toggleDutch.isOn = true;
        } else {
            toggleDutch.isOn = false;
        }
    }

    public void setLanguageEnglish() {
        // The isOn check makes a call while this toggle is off do nothing, so only a toggle that
        // is on changes the language.
        if (toggleEnglish.isOn) {
            Debug.Log("Setting language to English");
            LocalizationManager.CurrentLanguage = "English";
            // Writes the choice into the config's Language/language entry and saves it, besides
            // changing the live language.
            S_ZENRILIO_IVR_CFG.cfg["Language"]["language"].StringValue = "English";
            S_ZENRILIO_IVR_CFG.SaveConfig();

            // Resyncing turns off the toggles of the other four languages.
            setToggles();
        }
    }

    public void setLanguageFrench() {
        if (toggleFrench.isOn) {
            Debug.Log("Setting language to French");
            LocalizationManager.CurrentLanguage = "French";
            S_ZENRILIO_IVR_CFG.cfg["Language"]["language"].StringValue = "French";
            S_ZENRILIO_IVR_CFG.SaveConfig();

            setToggles();
        }
    }

    public void setLanguageGerman() {
        if (toggleGerman.isOn) {
            Debug.Log("Setting language to German");
            LocalizationManager.CurrentLanguage = "German";
            S_ZENRILIO_IVR_CFG.cfg["Language"]["language"].StringValue = "German";
            S_ZENRILIO_IVR_CFG.SaveConfig();

            setToggles();
        }
    }

    public void setLanguageSpanish() {
        if (toggleSpanish.isOn) {
            Debug.Log("Setting language to Spanish");
            LocalizationManager.CurrentLanguage = "Spanish";
            S_ZENRILIO_IVR_CFG.cfg["Language"]["language"].StringValue = "Spanish";
            S_ZENRILIO_IVR_CFG.SaveConfig();

            setToggles();
        }
    }

    public void setLanguageDutch() {
        if (toggleDutch.isOn) {
            Debug.Log("Setting language to Dutch (Netherlands)");
            LocalizationManager.CurrentLanguage = "Dutch (Netherlands)";
            S_ZENRILIO_IVR_CFG.cfg["Language"]["language"].StringValue = "Dutch (Netherlands)";
            S_ZENRILIO_IVR_CFG.SaveConfig();

            setToggles();
        }
    }

}
