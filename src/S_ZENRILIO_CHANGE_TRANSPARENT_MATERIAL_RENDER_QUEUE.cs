using UnityEngine;

public class S_ZENRILIO_CHANGE_TRANSPARENT_MATERIAL_RENDER_QUEUE : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Queue 4000 draws after the default transparent queue (3000). It is set on
        // sharedMaterial, so every user of the material is affected.
        GetComponent<Renderer>().sharedMaterial.renderQueue = 4000;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
