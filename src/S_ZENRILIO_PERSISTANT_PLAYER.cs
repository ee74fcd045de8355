using UnityEngine;

public class S_ZENRILIO_PERSISTANT_PLAYER : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Keeps the player rig alive across scene loads; a second instance is created if a later
        // scene also contains one.
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
