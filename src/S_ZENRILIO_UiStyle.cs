/*
 * Holds three UI colors and pushes them to every S_ZENRILIO_UiStyleImageColor in the scene, at
 * Start and from OnValidate, which the editor calls when a value changes. Toggling the update
 * field in the inspector also triggers that call.
 */
using UnityEngine;
 
public class S_ZENRILIO_UiStyle : MonoBehaviour {
    public Color background;

  
    public Color solidWindow;
    public Color transparentWindow;

    // Start is called before the first frame update
    void Start ()
    {
        S_ZENRILIO_UiStyleImageColor[] s = FindObjectsOfType<S_ZENRILIO_UiStyleImageColor>();

        foreach (S_ZENRILIO_UiStyleImageColor s2 in s)
        {
            s2.applyColor();
        }
    }

    // Update is called once per frame
    void Update ()
    {
	}

    public bool update;

    void OnValidate()
    {
        S_ZENRILIO_UiStyleImageColor[] s = FindObjectsOfType<S_ZENRILIO_UiStyleImageColor>();

        foreach (S_ZENRILIO_UiStyleImageColor s2 in s)
        {
            s2.applyColor();
        }
    }
}
