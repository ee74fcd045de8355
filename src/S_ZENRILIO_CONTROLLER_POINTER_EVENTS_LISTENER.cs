using UnityEngine;
using VRTK;

/// <summary>
/// Sits on the right controller beside its VRTK_Pointer and hands what the pointer sets to the tool
/// in use: a measure point, the pipette's target or the object to move.
/// </summary>
public class S_ZENRILIO_CONTROLLER_POINTER_EVENTS_LISTENER : MonoBehaviour
{

    private void OnEnable()
    {
        if (GetComponent<VRTK_DestinationMarker>() == null)
        {
            Debug.LogError("S_ZENRILIO_CONTROLLER_POINTER_EVENTS_LISTENER is required to be attached to a Controller that has the VRTK_Pointer script attached to it");
            return;
        }

        //Setup pointer event listeners, removed again while this is disabled
        GetComponent<VRTK_DestinationMarker>().DestinationMarkerSet += new DestinationMarkerEventHandler(DoPointerDestinationSet);
    }

    private void OnDisable()
    {
        if (GetComponent<VRTK_DestinationMarker>() != null)
        {
            GetComponent<VRTK_DestinationMarker>().DestinationMarkerSet -= new DestinationMarkerEventHandler(DoPointerDestinationSet);
        }
    }


    void DoPointerDestinationSet(object sender, DestinationMarkerEventArgs e)
    {
        // One hit goes to one tool: the measure first, then the pipette, then the moving.
        if (S_ZENRILIO_MEASURE_MANAGER.measureManager.CanCreateLine)
        {
            S_ZENRILIO_MEASURE_MANAGER.measureManager.SetPinOrientation(e.raycastHit.normal);
            S_ZENRILIO_MEASURE_MANAGER.measureManager.AddPointPosition(e.raycastHit.point);
        }
        else if (S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.pipetteActivated)
        {
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.GetTextureMatOfObj(e.target);
        }
        else if (S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.moveObject && S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.canClick)
        {
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.SelectObject(e.target.gameObject);
        }
    }
}
