/*
 * Shows a button only when the scene has ghost openings, and opens or closes all of them together,
 * one every 0.05 seconds. The shared isOpened flag holds the requested state. Each opening, plus
 * its inverted copy, receives that state through its open field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_ZENRILIO_TOGGLE_GHOST_OPENINGS : MonoBehaviour
{
    public bool isOpened;
    public GameObject toggleButton;


    // Start is called before the first frame update
    void Start()
    {
        isOpened = false;
        toggleButton.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Stops at the first object that carries a ghost opening. Every object visited before it hides
    /// the button, and a scene with no active objects leaves the button as it was.
    /// </summary>
    public void checkIfSceneContainsGhostOpenings() {

        foreach (var current in FindObjectsOfType(typeof(GameObject)))
        {
            if (((GameObject)current).GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>() != null)
            {
                toggleButton.SetActive(true);
                return;
            }
            else 
            {
                toggleButton.SetActive(false);
            }
        }
    }



    /// <summary>
    /// The flag is flipped before the routine starts, so the routine sends the new state. A routine
    /// still running from an earlier press reads the same flag and sends the new state too.
    /// </summary>
    public void toggleGhostOpenings() {
        isOpened = !isOpened;
        StartCoroutine(toggleGhostOpeningsRoutine());
    } 


    IEnumerator toggleGhostOpeningsRoutine()
    {
        foreach (var current in FindObjectsOfType(typeof(GameObject)))
        {
            if (((GameObject)current).GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>() != null)
            {


                ((GameObject)current).GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>().open = isOpened;

                if (((GameObject)current).GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>().invertedOpeningReference != null)
                {
                    ((GameObject)current).GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>().invertedOpeningReference.GetComponent<S_ZENRILIO_ROTATE_TRANSLATE_GHOST_OPENING>().open = isOpened;
                }

                // The pause comes after each opening, so ten openings take about half a second.
                yield return new WaitForSeconds(0.05f);
            }   
        }

    } 






}
