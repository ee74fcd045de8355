using UnityEngine;
using VRTK;

/// <summary>
/// Recolours the right controller's straight pointer while its trigger collider touches objects.
/// The colours read in Start are the defaults restored on exit.
/// </summary>
public class S_ZENRILIO_CUSTOM_CURSOR_POINTER : MonoBehaviour
{
    public static S_ZENRILIO_CUSTOM_CURSOR_POINTER customPointer;
    private VRTK_StraightPointerRenderer straightPointerRenderer;

    public Color wrongColor;
    public Color goodColor;

    void Start()
    {
        // This is a static handle for other scripts; the last instance to start wins.
        customPointer = this;
        // The S_ZENRILIO_UI_INTERACTIONS instance must already be set when this Start runs.
        straightPointerRenderer = S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_StraightPointerRenderer>();
        // The colours are copied once, so later changes on the renderer don't change what is
        // restored.
        wrongColor = straightPointerRenderer.invalidCollisionColor;
        goodColor = straightPointerRenderer.validCollisionColor;
    }


    private void OnTriggerEnter(Collider other)
    {
        // if pointer is on an object
        if (other.GetComponent<VRTK_InteractableObject>() && S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.UIRayPointer == true && !S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.pipetteActivated)
        {
            // In ray-pointer mode, painting the invalid colour with the good one makes an
            // interactable object look like a valid hit.
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_StraightPointerRenderer>().invalidCollisionColor = goodColor;
        }
        else if (S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.UIRayPointer == false)
        {
            // if pointer is on a UI element
            // pointer gets its default colors
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_StraightPointerRenderer>().invalidCollisionColor = wrongColor;
            // The pipette check below runs after this and can override the valid colour with the
            // wrong one for grabbable objects.
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_StraightPointerRenderer>().validCollisionColor = goodColor;
        }

        // if pointer is on an object in pipette mode
        if (other.GetComponent<VRTK_InteractableObject>() && other.GetComponent<VRTK_InteractableObject>().isGrabbable == true && S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.UIRayPointer == false && S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.pipetteActivated == true)
        {
            // pointer turns to wrong color
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_StraightPointerRenderer>().validCollisionColor = wrongColor;
        }
    }


    /// <summary>
    /// Exit restores the Start colours. In ray mode only the invalid colour was changed, so only it
    /// is reset.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        // if pointer is on an object
        if (other.GetComponent<VRTK_InteractableObject>() && S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.UIRayPointer == true)
        {
            // pointer turns back to default color
           S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_StraightPointerRenderer>().invalidCollisionColor = wrongColor;

        }
        else if (S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.UIRayPointer == false)
        {
            // if pointer is on a UI element
            // pointer turns back to default colors
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_StraightPointerRenderer>().invalidCollisionColor = wrongColor;
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.rightController.GetComponent<VRTK_StraightPointerRenderer>().validCollisionColor = goodColor;
        }
    }
}
