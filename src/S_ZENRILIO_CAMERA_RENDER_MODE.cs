using UnityEngine;

public class S_ZENRILIO_CAMERA_RENDER_MODE : MonoBehaviour
{
    public Shader newShader;
    
    // Start is called before the first frame update
    void Start()
    {
        // Objects are drawn only if their shader's "LightMode" tag value matches a subshader in
        // newShader.
        GetComponent<Camera>().SetReplacementShader(newShader, "LightMode");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
