/*
 * Re-renders a reflection probe on every second trigger press of a VR controller. Two seconds
 * after Start, StartFunction publishes the inspector probe through a static field and subscribes
 * to TriggerPressed on the VRTK_ControllerEvents of the same object. Each press flips
 * teleportBeamIsOn, and the press that turns it back off calls renderProbe.
 */
using UnityEngine;
 
public class S_ZENRILIO_UPDATE_REFLECTION_PROBE : MonoBehaviour
{
    public ReflectionProbe reflectionProbe;
    /// <summary>
    /// Static so renderProbe needs no instance; if several instances exist, the last one to run
    /// StartFunction sets it.
    /// </summary>
    public static ReflectionProbe reflectionProbeStatic;
    public bool teleportBeamIsOn;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("StartFunction", 2);
    }

    void StartFunction()
    {
        teleportBeamIsOn = false;

        reflectionProbeStatic = reflectionProbe;

        if (GetComponent<VRTK.VRTK_ControllerEvents>() == null)
        {
            Debug.LogError("VRTK_ControllerEvents_ListenerExample is required to be attached to a Controller that has the VRTK_ControllerEvents script attached to it");
            return;
        }

        //Setup controller event listeners
        if (GetComponent<VRTK.VRTK_ControllerEvents>() != null)
        {
            GetComponent<VRTK.VRTK_ControllerEvents>().TriggerPressed += new VRTK.ControllerInteractionEventHandler(DoTriggerPressed);
        }


    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public static void renderProbe()
    {
        if(reflectionProbeStatic!=null)
        reflectionProbeStatic.RenderProbe();
    }


     void DoTriggerPressed(object sender, VRTK.ControllerInteractionEventArgs e)
    {
        if (teleportBeamIsOn)
        {
            renderProbe();
            teleportBeamIsOn = false;
        }
        else
        {
            teleportBeamIsOn = true;
        }

    }




}
