using UnityEngine;

/// <summary>
/// Sits on the right controller beside its VRTK_UIPointer; S_ZENRILIO_MENU_PC switches it on in
/// expert mode and off in beginner mode, with the UI pointer.
/// </summary>
public class S_ZENRILIO_CONTROLLER_UI_POINTER_EVENTS_LISTENER : MonoBehaviour
{

}
