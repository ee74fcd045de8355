/*
 * Drives a controller-mounted tablet and its handedness toggles from the live detection state of
 * both controllers. Start hides the tablet and schedules continuousCheck every half second, so the
 * tablet and toggles keep following controller presence without user input. toggleTablet runs the
 * same checks on demand and also shows a popup in the current interface language when a controller
 * is missing. switchSide moves the tablet and both tooltips between right-hand and left-hand
 * positions. The side toggles can only be used while both controllers are detected and the
 * show-tablet toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_ZENRILIO_CONTROLLER_TABLET_MANAGER : MonoBehaviour
{
    /// <summary>
    /// Shown or hidden only through SetActive, driven by the state of showTabletToggle.
    /// </summary>
    public GameObject Tablet;
    public Toggle leftHandedToggle;
    public Toggle rightHandedToggle;
    public Toggle showTabletToggle;
    /// <summary>
    /// Field named after its type; only its isLeftControllerDetected and isRightControllerDetected
    /// flags are read here.
    /// </summary>
    public S_ZENRILIO_GET_VIVE_STATUS S_ZENRILIO_GET_VIVE_STATUS;
    /// <summary>
    /// Provides the objectTooltipLeft and objectTooltipRight objects that switchSide moves together
    /// with the tablet.
    /// </summary>
    public S_ZENRILIO_MENU_PC S_ZENRILIO_MENU_PC;

    void Start()
    {
        // Starts hidden, whatever state the toggle was saved in, until the first check or user
        // action shows it.
        Tablet.SetActive(false);

        // First check after 0.5 s, then every 0.5 s; the method is looked up by its string name,
        // so renaming continuousCheck silently stops the polling.
        InvokeRepeating("continuousCheck", 0.5f, 0.5f);

    }

    void Update()
    {

    }


    // Continuous check status of both controllers and uncheck tablet toggle if one is not detected
    public void continuousCheck()
    {
        // if left controller not on, uncheck toggles
        if (S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected == false)
        {
            // Forcing the toggle off here matters because the show/hide step below reads it on
            // this same tick, so the tablet hides at once.
            showTabletToggle.isOn = false;
            leftHandedToggle.interactable = false;
            rightHandedToggle.interactable = false;
        }

        // if right controller not on, uncheck toggles
        if (S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected == false)
        {
            showTabletToggle.isOn = false;
            leftHandedToggle.interactable = false;
            rightHandedToggle.interactable = false;
        }

        // if both controllers are fine, activate switching sides toggles
        if (S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected == true && S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected == true)
        {
            // Re-enabled only when both are detected, but the final else below disables them again
            // if the tablet is off, so they end up interactable only when both controllers are
            // present and the tablet is shown.
            leftHandedToggle.interactable = true;
            rightHandedToggle.interactable = true;
        }
        
        // show and hide Tablet function
        if (showTabletToggle.isOn == true)
        {
            // No controller test is needed here: if either controller were missing, the toggle
            // would already have been switched off above.
            Tablet.SetActive(true);
        }
        // if show tablet is off, hide tablet and switch toggles as off
        else if (showTabletToggle.isOn == false)
        {
            Tablet.SetActive(false);
            leftHandedToggle.interactable = false;
            rightHandedToggle.interactable = false;
        }
    }

    // show or hide tablet toggle check function
    public void toggleTablet()
    {
        // if left controller not on
        if (S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected == false)
        {
            showTabletToggle.isOn = false;
            leftHandedToggle.interactable = false;
            rightHandedToggle.interactable = false;
            // Matched by exact language name; any language other than these four shows no popup,
            // though the toggles are still reset.
            if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
            {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Please turn on both controllers before activating the tablet");
            }
            if (I2.Loc.LocalizationManager.CurrentLanguage == "French")
            {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Veuillez allumer les deux manettes avant d'activer la tablette");
            }
            if (I2.Loc.LocalizationManager.CurrentLanguage == "German")
            {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Bitte schalten Sie beide Controller ein, bevor Sie das Tablet aktivieren");
            }
            if (I2.Loc.LocalizationManager.CurrentLanguage == "Spanish")
            {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Encienda ambos controladores antes de activar la tableta");
            }
        }

        // if right controller not on
        if (S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected == false)
        {
            // Same handling as the left controller, so a missing controller on either side blocks
            // the tablet.
            showTabletToggle.isOn = false;
            leftHandedToggle.interactable = false;
            rightHandedToggle.interactable = false;
            if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
            {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Please turn on both controllers before activating the tablet");
            }
            if (I2.Loc.LocalizationManager.CurrentLanguage == "French")
            {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Veuillez allumer les deux manettes avant d'activer la tablette");
            }
            if (I2.Loc.LocalizationManager.CurrentLanguage == "German")
            {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Bitte schalten Sie beide Controller ein, bevor Sie das Tablet aktivieren");
            }
            if (I2.Loc.LocalizationManager.CurrentLanguage == "Spanish")
            {
                S_ZENRILIO_POPUP_MESSAGE.displayMessage("Encienda ambos controladores antes de activar la tableta");
            }
        }

        // if both controllers are fine, activate switching sides toggles
        if (S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected == true && S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected == true)
        {
            // These lines must come before the show/hide step, which has the final say on whether
            // the side toggles stay interactable.
            leftHandedToggle.interactable = true;
            rightHandedToggle.interactable = true;
        }
        // show and hide Tablet function
        if (showTabletToggle.isOn == true)
        {
            // Order matters: a toggle forced off in the controller checks above is already false
            // here, so the tablet stays hidden.
            Tablet.SetActive(true);
        }
        // if show tablet is off, hide tablet and switch toggles as off
        else if (showTabletToggle.isOn == false)
        {
            Tablet.SetActive(false);
            leftHandedToggle.interactable = false;
            rightHandedToggle.interactable = false;
        }
    }

    // switch side function
    public void switchSide()
    {
        // right = original side
        Tablet.transform.localPosition = new Vector3(0.00f, 0, 0);
        // The right-hand layout is applied first as the default, so turning leftHandedToggle off
        // returns everything to these positions.
        S_ZENRILIO_MENU_PC.objectTooltipLeft.transform.localPosition = new Vector3(-0.15f, -0.017f, -0.0608f);
        S_ZENRILIO_MENU_PC.objectTooltipRight.transform.localPosition = new Vector3(-0.15f, -0.017f, -0.0608f);
        // left
        if (leftHandedToggle.isOn == true)
        {
            // Left-handed layout: the tablet moves 0.44 along local x, and each tooltip's x goes
            // from -0.15 to 0.15 while y and z stay the same.
            Tablet.transform.localPosition = new Vector3(-0.44f, 0, 0);
            S_ZENRILIO_MENU_PC.objectTooltipLeft.transform.localPosition = new Vector3(0.15f, -0.017f, -0.0608f);
            S_ZENRILIO_MENU_PC.objectTooltipRight.transform.localPosition = new Vector3(0.15f, -0.017f, -0.0608f);
        }
    }
}
