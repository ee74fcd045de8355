using UnityEngine;
using UnityEngine.UI;

public class S_ZENRILIO_WRITE_PROJECT_NAME : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Polls every second because the static name has no change notification.
        InvokeRepeating("updateName", 0.1f, 1.0f);
    }


    public void updateName() {
        GetComponent<Text>().text = S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME;
    }

}
