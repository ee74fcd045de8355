using UnityEngine;

public class S_ZENRILIO_MIRROR_REFLECTION_PROBE_MANAGER : MonoBehaviour {

    public ReflectionProbe rp;
    public float randomUpdateValue;

    // Use this for initialization
    void Start()
    {
        // Each probe gets its own interval between 1 and 2 s, which spreads the renders of several
        // probes across different frames.
        randomUpdateValue = Random.Range(1f, 2f);

        // We use the result of GetComponent multiple times.  So Unity kindly allows us to store it
        rp = GetComponent<ReflectionProbe>();


        // We can setup the reflection probe any way we like. Here we manually control when it updates
        rp.resolution = 1024;
        rp.mode = UnityEngine.Rendering.ReflectionProbeMode.Realtime;

        // With the refresh mode set to "ViaScripting", the probe is rendered by calling rp.RenderProbe
        rp.refreshMode = UnityEngine.Rendering.ReflectionProbeRefreshMode.ViaScripting;


        rp.timeSlicingMode = UnityEngine.Rendering.ReflectionProbeTimeSlicingMode.AllFacesAtOnce;

        // Box Projection requires shaders to implement it and makes the reflections
        // look better if implemented. We need to turn it on for our probe as it is off
        // by default because it is a little more expensive to render.

        rp.boxProjection = true;
        // Truncating the float gives an importance from 1 to 99, except at exactly 100.
        rp.importance = (int)Random.Range(1f, 100f);


        //.   We also set the near clip plane that we will use when rendering the
        //    first cubemap from inside the box. This should ideally be set to
        //    the distance to the nearest object to create the least error.
        rp.nearClipPlane = 0.1f;
        // Mask 1 renders only layer 0, the Default layer.
        rp.cullingMask = 1;

        // UpdateProbe2 renders on every tick, whether or not the mirror is visible.
        InvokeRepeating("UpdateProbe2", randomUpdateValue, randomUpdateValue);
    }

    void UpdateProbe()
    {
        if (transform.parent.GetComponent<Renderer>().IsVisibleFrom(Camera.main))
        {
            rp.RenderProbe();
        }
    }

    void UpdateProbe2()
    {
        rp.RenderProbe();
    }
}
