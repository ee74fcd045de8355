using UnityEngine;

/// <summary>
/// Contains no behaviour; attaching it changes nothing at runtime.
/// </summary>
public class S_ZENRILIO_IMPORT_PRITEZA_PREMIUM : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
