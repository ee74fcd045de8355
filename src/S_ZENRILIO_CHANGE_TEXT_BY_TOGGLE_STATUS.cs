using UnityEngine;
using UnityEngine.UI;

public class S_ZENRILIO_CHANGE_TEXT_BY_TOGGLE_STATUS : MonoBehaviour
{
    public Text text;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame; the GameObject must have a Toggle.
        if (GetComponent<Toggle>().isOn)
        {
            text.text = "ON";
        }

        if (!GetComponent<Toggle>().isOn)
        {
            text.text = "OFF";
        }
    }
}
