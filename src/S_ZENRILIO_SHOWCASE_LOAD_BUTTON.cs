/*
 * Turns a showcase list button into a loader: on click it calls loadSceneAB on the scene object
 * named S_ZENRILIO_LOAD_SHOWCASE, passing this button's GameObject name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class S_ZENRILIO_SHOWCASE_LOAD_BUTTON : MonoBehaviour {

    public GameObject S_ZENRILIO_LOAD_SHOWCASE;

	// Use this for initialization
	void Start () {
        S_ZENRILIO_LOAD_SHOWCASE = GameObject.Find("S_ZENRILIO_LOAD_SHOWCASE");

        this.GetComponent<Button>().onClick.AddListener(loadProjectOnClick);
	}

    void loadProjectOnClick() {
        // The showcase menu names each item after its file, so the name passed here is the file
        // name.
        S_ZENRILIO_LOAD_SHOWCASE.GetComponent<S_ZENRILIO_LOAD_SHOWCASE>().loadSceneAB(this.name);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
