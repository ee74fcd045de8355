/*
 * Re-renders the ReflectionProbe on this object on a timer. The first render comes after
 * updateTime seconds, and later ones after updateTime plus a random 0 to 0.5 s fixed at Start.
 * Without a probe the countdown never resets.
 */
using UnityEngine;

public class S_ZENRILIO_UPDATE_REFLECTION_PROBE_AFTER_TIME : MonoBehaviour
{
    float initialUpdateTime;
    public float updateTime = 2;

    // Start is called before the first frame update
    void Start()
    {
        initialUpdateTime = (updateTime+Random.Range(0,0.5f));
    }

    // Update is called once per frame
    void Update()
    {
        updateTime -= Time.deltaTime;

       
            if (updateTime < 0)
            {
                if (GetComponent<ReflectionProbe>() != null)
                {
                    GetComponent<ReflectionProbe>().RenderProbe();
                    Debug.Log("Updating reflection probe " + transform.name);

                    updateTime = initialUpdateTime;
                }
            }
      
    }
}
