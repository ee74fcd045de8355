/*
 * Every half second, deactivates one of two openings when the other reports IsOpened, testing
 * opening first. When neither is opened, both are set active again.
 */
using UnityEngine;
using UnityEngine.UI;


public class S_ZENRILIO_GHOST_OPENING_SHOW_ONLY_ONE_OPENED_AT_THE_TIME : MonoBehaviour
{
    public GameObject opening;
    public GameObject opening_inverted;

    void Start()
    {
        InvokeRepeating("check", 0.5f, 0.5f);
    }
    void check()
    {
        if(opening.GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>().IsOpened)
        {
            opening_inverted.SetActive(false);
            return;
        }

        if(opening_inverted.GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>().IsOpened)
        {
            opening.SetActive(false);
            return;
        }

        // Reached only when neither opening is open, so a hidden twin comes back after its partner
        // closes.
        opening.SetActive(true);
        opening_inverted.SetActive(true);

        return;
        
    }
}
