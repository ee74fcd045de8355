using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Colours this object's Image from the shared style; flags are checked in order, so the last set
/// flag wins.
/// </summary>
public class S_ZENRILIO_UiStyleImageColor : MonoBehaviour
{
    public bool background;

   
    public bool solidWindow;
    public bool transparentWindow;

    // Start is called before the first frame update
    void Start ()
    {
        applyColor();
    }

    // Update is called once per frame
    void Update ()
    {
	}

    public void applyColor()
    {
        // Relies on a scene object named exactly S_ZENRILIO_UiStyle; if it is absent Find returns
        // null and GetComponent throws before the null check.
        S_ZENRILIO_UiStyle s = GameObject.Find("S_ZENRILIO_UiStyle").GetComponent<S_ZENRILIO_UiStyle>();

        if (s != null)
        {
            if (background)
                GetComponent<Image>().color = s.background;

          

            if (solidWindow)
                GetComponent<Image>().color = s.solidWindow;

            if (transparentWindow)
                GetComponent<Image>().color = s.transparentWindow;
        }
    }
}
