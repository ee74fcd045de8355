using UnityEngine;

/// <summary>
/// Sits beside the controller's VRTK_Pointer; the menus switch it on with the pointer (UI and long pointer modes) and
/// off again. Nothing else is asked of it.
/// </summary>
public class S_ZENRILIO_CONTROLLER_POINTER_EVENTS_LISTENER : MonoBehaviour
{
}
